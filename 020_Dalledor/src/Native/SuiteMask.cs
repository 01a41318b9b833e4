/*
 * Bit flags for the product suites a Windows system reports. Several can combine, for example
 * ENTERPRISE|TERMINAL = 2 + 16 = 18.
 */
using System;

namespace Native;

[Flags]
enum SuiteMask : ushort
{
    VER_SUITE_BACKOFFICE = 4,
    VER_SUITE_BLADE = 1024,
    VER_SUITE_COMPUTE_SERVER = 16384,
    VER_SUITE_DATACENTER = 128,
    VER_SUITE_ENTERPRISE = 2,
    VER_SUITE_EMBEDDEDNT = 64,
    VER_SUITE_PERSONAL = 512,
    VER_SUITE_SINGLEUSERTS = 256,
    VER_SUITE_SMALLBUSINESS = 1,
    VER_SUITE_SMALLBUSINESS_RESTRICTED = 32,
    VER_SUITE_STORAGE_SERVER = 8192,
    VER_SUITE_TERMINAL = 16,
    VER_SUITE_WH_SERVER = 32768
}
