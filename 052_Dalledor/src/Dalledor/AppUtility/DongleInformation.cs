/*
 * Holds an immutable description of one dongle: its id, program number and version, bit mask,
 * network resource counts and whether it is a HID device. Only code in this assembly can create
 * one, and its text form is the id alone.
 */
namespace Dalledor.AppUtility
{
  public sealed class DongleInformation
  {
    /// <summary>
    /// Internal, so callers outside the assembly get instances only from library code such as the
    /// FindInfo conversion.
    /// </summary>
    internal DongleInformation(uint id,
                               byte programNumber,
                               byte programVersion,
                               ushort bitMask,
                               int maxNetResource,
                               int realNetResource,
                               bool isHidDevice)
    {
      Id = id;
      ProgramNumber = programNumber;
      ProgramVersion = programVersion;
      BitMask = bitMask;
      MaxNetResource = maxNetResource;
      RealNetResource = realNetResource;
      IsHidDevice = isHidDevice;
    }
    public uint Id { get; }
    public byte ProgramNumber { get; }
    public byte ProgramVersion { get; }
    public ushort BitMask { get; }
    public int MaxNetResource { get; }
    public int RealNetResource { get; }
    public bool IsHidDevice { get; }

    public override string ToString()
    {
      // Formats the id as lowercase hex with no prefix or padding, so an id of 255 prints as "ff".
      return $"{Id:x}";
    }
  }
}
