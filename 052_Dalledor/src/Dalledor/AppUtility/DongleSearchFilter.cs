/*
 * Collects criteria for a dongle search. Each criterion setter stores its value and ORs a matching
 * GrdFM bit into Filter, which starts as GrdFM.ALL. Flags exposes those accumulated bits to
 * callers, and no member removes a bit once it is set.
 */
using Guardant;

namespace Dalledor.AppUtility
{
  public sealed class DongleSearchFilter
  {
    private uint _id;
    private byte _programNumber;
    private byte _programVersion;
    private ushort _serialNumber;
    private ushort _bitMask;

    public DongleSearchFilter()
    {
      Filter = GrdFM.ALL;
    }

    public uint Id
    {
      get { return _id; }
      set
      {
        _id = value;
        // Any assignment sets the bit, including assigning zero.
        Filter |= GrdFM.ID;
      }
    }

    public byte ProgramNumber
    {
      get { return _programNumber; }
      set
      {
        _programNumber = value;
        Filter |= GrdFM.NProg;
      }
    }

    public byte ProgramVersion
    {
      get { return _programVersion; }
      set
      {
        _programVersion = value;
        Filter |= GrdFM.Ver;
      }
    }

    public ushort SerialNumber
    {
      get { return _serialNumber; }
      set
      {
        _serialNumber = value;
        Filter |= GrdFM.SN;
      }
    }

    public ushort BitMask
    {
      get { return _bitMask; }
      set
      {
        _bitMask = value;
        Filter |= GrdFM.Mask;
      }
    }

    /// <summary>
    /// Models and Scope are plain properties, so setting them adds no bit to Filter.
    /// </summary>
    public GrdFMM Models { get; set; }
    public GuardantSearchScope Scope { get; set; }

    public uint Flags
    {
      // Returns the same bits as Filter, cast to uint for code outside the assembly.
      get { return (uint) Filter; }
    }

    internal GrdFM Filter { get; private set; }
  }
}
