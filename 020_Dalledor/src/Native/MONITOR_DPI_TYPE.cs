namespace Native
{
  /// <summary>
  /// Which DPI of a monitor GetDpiForMonitor returns.
  /// </summary>
  internal enum MONITOR_DPI_TYPE
  {
    MDT_EFFECTIVE_DPI = 0,
    MDT_ANGULAR_DPI = 1,
    MDT_RAW_DPI = 2,
    MDT_DEFAULT = MDT_EFFECTIVE_DPI,
  }
}
