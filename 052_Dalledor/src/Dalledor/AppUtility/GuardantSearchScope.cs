using System;

namespace Dalledor.AppUtility;

/// <summary>
/// Where Guardant dongles are searched. Scopes combine as bits: a context's scope and a search
/// filter's scope are intersected, and only the Local and Remote bits reach the library.
/// </summary>
[Flags]
public enum GuardantSearchScope {
    None = 0,
    Local = 1,
    Remote = 2,
    /// <summary>Local dongles and dongles reached over the network.</summary>
    LocalAndChannelRemoteHaspKeys = Local | Remote,
    /// <summary>A context started by default admits searches in either scope.</summary>
    Default = Local | Remote,
}
