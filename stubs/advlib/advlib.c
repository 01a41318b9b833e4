/*
 * Stand-in for the Advantech watchdog board library (advlib), which can't be had here. It is this
 * project's own code, written from how 052_Dalledor/src/Dalledor/AppUtility/AdvLibApi.cs calls it.
 * No such board is fitted to this machine: initialisation fails, no watchdog is available, and
 * every watchdog request is refused.
 *
 * Build (beside Recar2.Parts.dll, where mono looks for DllImport("advlib")):
 *   gcc -shared -fPIC -O2 -o <bin>/libadvlib.so stubs/advlib/advlib.c
 */
static int initialized;
static int boardsFound; /* boards found by AdvLibInit: none here */

int AdvLibInit(void)
{
    boardsFound = 0;
    initialized = boardsFound > 0;
    return initialized;
}

int AdvLibUnInit(void)
{
    int was = initialized;
    initialized = 0;
    return was;
}

int AdvLibWDAvailable(void) { return initialized && boardsFound > 0; }

int AdvLibWDGetRange(int *minimum, int *maximum, int *stepping)
{
    if (minimum) *minimum = 0;
    if (maximum) *maximum = 0;
    if (stepping) *stepping = 0;
    return AdvLibWDAvailable();
}

int AdvLibWDSetConfig(int firstTimeout, int timeout)
{
    (void)firstTimeout; (void)timeout;
    return AdvLibWDAvailable();
}

int AdvLibWDTrigger(void) { return AdvLibWDAvailable(); }

int AdvLibWDDisable(void) { return AdvLibWDAvailable(); }
