namespace Native;

// Broadcast message header.
internal struct DEV_BROADCAST_HDR {
    // Size of structure, in bytes.
    public uint dbch_Size;
    // Device type, DBT_DEVTYP_xxx
    public DBCH_DEVICETYPE dbch_DeviceType;
    // Reserved; do not use.
    public uint dbch_Reserved;
}
