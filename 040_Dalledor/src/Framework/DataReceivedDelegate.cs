namespace Dalledor.Framework;

/// <summary>
/// Receives one piece of data with its metadata; both are valid only during the call.
/// </summary>
public delegate void DataReceivedDelegate<T>(T data, IMetadataProvider metadata);
