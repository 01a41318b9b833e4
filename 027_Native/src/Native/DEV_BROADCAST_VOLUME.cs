namespace Native;

// Broadcast message for logical volume.
internal struct DEV_BROADCAST_VOLUME {
    // Size of structure, in bytes.
    public uint dbch_Size;
    // Device type, DBT_DEVTYP_xxx
    public DBCH_DEVICETYPE dbch_Devicetype;
    // Reserved; do not use.
    public uint dbch_Reserved;
    // Bit-mask of logical drive (there might be several devices attached to a volume).
    public uint dbch_Unitmask;
    // Event-specific flags
    public DBCV_FLAGS dbch_Flags;
}
