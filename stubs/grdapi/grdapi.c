/*
 * Stand-in for the Guardant dongle API library (grdapi), which can't be had here. It is this
 * project's own code, written from how 052_Dalledor/src/Guardant/GrdApi.cs calls it; the codes
 * match GrdTypes.cs there. It keeps the library state (startup, handles, search mode, login) but
 * no dongle is attached to this machine, so every search ends with "all dongles found" and every
 * call that needs a dongle is refused.
 *
 * Build (beside Recar2.Parts.dll, as GrdApi loads it):
 *   gcc -shared -fPIC -O2 -o <bin>/x64/grdapi.dll stubs/grdapi/grdapi.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum {
    GRD_OK = 0,
    GRD_DONGLE_NOT_FOUND = 1,
    GRD_ALL_DONGLES_FOUND = 2,
    GRD_NO_SERVICE = 3,
    GRD_ALREADY_INITIALIZED = 4,
    GRD_NOT_INITIALIZED = 5,
    GRD_INVALID_HANDLE = 6,
    GRD_INVALID_ARG = 7,
    GRD_NOT_LOGGED_IN = 8,
};

#define HANDLE_MAGIC 0x47524448u /* "GRDH" */
#define FIND_FIRST 0u
#define FIND_NEXT 1u

typedef struct {
    uint32_t dwID;
    uint8_t byNProg;
    uint8_t byVer;
    uint16_t wMask;
    uint8_t byMaxNetRes;
    uint16_t wRealNetRes;
    uint16_t wGlobalFlags;
} FindInfo;

typedef struct {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} GrdSystemTime;

typedef int (*NotifyCallback)(void *address, int message);

typedef struct {
    uint32_t magic;
    uint32_t mode;
    uint32_t publicCode, privateReadCode;
    uint32_t remoteMode, flags, programNumber, id, serialNumber, version, bitMask;
    int found;     /* a dongle was found by the last search */
    int loggedIn;
    NotifyCallback callback;
} Handle;

static int startedUp;
static uint32_t startupRemoteMode;
static int notificationApi;

/* The dongles attached to this machine: none. */
static const FindInfo *const attachedDongles[1] = { NULL };
static const int attachedCount = 0;

static int valid(const Handle *h) { return h != NULL && h->magic == HANDLE_MAGIC; }

int GrdStartup(uint32_t remoteMode)
{
    if (startedUp) return GRD_ALREADY_INITIALIZED;
    if ((remoteMode & 3u) == 0) return GRD_INVALID_ARG;
    startedUp = 1;
    startupRemoteMode = remoteMode;
    return GRD_OK;
}

int GrdCleanup(void)
{
    if (!startedUp) return GRD_NOT_INITIALIZED;
    startedUp = 0;
    return GRD_OK;
}

int GrdInitializeNotificationApi(void)
{
    if (!startedUp) return GRD_NOT_INITIALIZED;
    if (notificationApi) return GRD_ALREADY_INITIALIZED;
    notificationApi = 1;
    return GRD_OK;
}

int GrdUnInitializeNotificationApi(void)
{
    if (!notificationApi) return GRD_NOT_INITIALIZED;
    notificationApi = 0;
    return GRD_OK;
}

void *GrdCreateHandle(uint32_t mode)
{
    Handle *h;
    if (!startedUp) return NULL;
    h = calloc(1, sizeof *h);
    if (h == NULL) return NULL;
    h->magic = HANDLE_MAGIC;
    h->mode = mode;
    h->remoteMode = startupRemoteMode;
    return h;
}

int GrdCloseHandle(Handle *h)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    h->magic = 0;
    free(h);
    return GRD_OK;
}

int GrdIsValidHandle(Handle *h) { return valid(h); }

int GrdSetAccessCodes(Handle *h, uint32_t publicCode, uint32_t privateReadCode)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    h->publicCode = publicCode;
    h->privateReadCode = privateReadCode;
    return GRD_OK;
}

int GrdSetFindMode(Handle *h, uint32_t remoteMode, uint32_t flags, uint32_t programNumber, uint32_t id,
                   uint32_t serialNumber, uint32_t version, uint32_t bitMask, uint32_t type,
                   uint32_t models, uint32_t interfaces)
{
    (void)type; (void)models; (void)interfaces;
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if ((remoteMode & ~startupRemoteMode & 3u) != 0) return GRD_INVALID_ARG;
    h->remoteMode = remoteMode ? remoteMode : startupRemoteMode;
    h->flags = flags;
    h->programNumber = programNumber;
    h->id = id;
    h->serialNumber = serialNumber;
    h->version = version;
    h->bitMask = bitMask;
    return GRD_OK;
}

static int matches(const Handle *h, const FindInfo *d)
{
    if ((h->flags & 0x01u) && d->byNProg != h->programNumber) return 0;
    if ((h->flags & 0x02u) && d->dwID != h->id) return 0;
    if ((h->flags & 0x08u) && d->byVer != h->version) return 0;
    if ((h->flags & 0x10u) && d->wMask != h->bitMask) return 0;
    return 1;
}

int GrdFind(Handle *h, uint32_t mode, uint32_t *id, FindInfo *info)
{
    int i;
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if (h->loggedIn) return GRD_INVALID_ARG;
    if (id) *id = 0;
    h->found = 0;
    /* Goes through the attached dongles; with none attached, the search is over at once. */
    for (i = (mode == FIND_NEXT) ? 1 : 0; i < attachedCount; i++) {
        if (matches(h, attachedDongles[i])) {
            if (id) *id = attachedDongles[i]->dwID;
            if (info) *info = *attachedDongles[i];
            h->found = 1;
            return GRD_OK;
        }
    }
    return GRD_ALL_DONGLES_FOUND;
}

int GrdLogin(Handle *h, uint32_t licenseModule, uint32_t mode)
{
    (void)licenseModule; (void)mode;
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if (!h->found) return GRD_DONGLE_NOT_FOUND;
    h->loggedIn = 1;
    return GRD_OK;
}

int GrdLogout(Handle *h)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if (!h->loggedIn) return GRD_NOT_LOGGED_IN;
    h->loggedIn = 0;
    return GRD_OK;
}

/* Every call below needs a dongle this handle has logged in to. */
static int needDongle(const Handle *h)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if (!h->found) return GRD_DONGLE_NOT_FOUND;
    if (!h->loggedIn) return GRD_NOT_LOGGED_IN;
    return GRD_DONGLE_NOT_FOUND; /* the dongle is gone */
}

int GrdCheck(Handle *h) { return needDongle(h); }

int GrdSetWorkMode(Handle *h, uint32_t workMode, uint32_t modeFlags)
{
    (void)modeFlags;
    if (!valid(h)) return GRD_INVALID_HANDLE;
    return workMode > 1u ? GRD_INVALID_ARG : GRD_OK;
}

int GrdRead(Handle *h, uint32_t address, uint32_t length, void *data)
{
    (void)address;
    if (data == NULL && length != 0) return GRD_INVALID_ARG;
    return needDongle(h);
}

int GrdPI_Read(Handle *h, uint32_t item, uint32_t address, uint32_t length, void *data, uint32_t password)
{
    (void)item; (void)address; (void)password;
    if (data == NULL && length != 0) return GRD_INVALID_ARG;
    return needDongle(h);
}

int GrdPI_GetTimeLimit(Handle *h, uint32_t item, GrdSystemTime *time)
{
    (void)item;
    if (time == NULL) return GRD_INVALID_ARG;
    memset(time, 0, sizeof *time);
    return needDongle(h);
}

int GrdTransformEx(Handle *h, uint32_t algorithm, uint32_t length, void *data, uint32_t method,
                   uint32_t ivLength, void *iv)
{
    (void)algorithm; (void)method; (void)ivLength; (void)iv;
    if (data == NULL && length != 0) return GRD_INVALID_ARG;
    return needDongle(h);
}

int GrdCryptEx(Handle *h, uint32_t algorithm, uint32_t length, void *data, uint32_t method, void *iv,
               void *key, void *context)
{
    (void)algorithm; (void)method; (void)iv; (void)context;
    if ((data == NULL && length != 0) || key == NULL) return GRD_INVALID_ARG;
    return needDongle(h);
}

int GrdFormatMessageA(int errorCode, uint32_t language, char *buffer, int bufferLength)
{
    static const char *const messages[] = {
        "No error.",
        "Dongle not found.",
        "All dongles found: no more dongles match the search.",
        "The dongle has no such service.",
        "Already initialized.",
        "The library is not initialized.",
        "Invalid handle.",
        "Invalid argument.",
        "Not logged in.",
    };
    (void)language;
    if (buffer == NULL || bufferLength <= 0) return GRD_INVALID_ARG;
    if (errorCode < 0 || errorCode >= (int)(sizeof messages / sizeof messages[0])) {
        snprintf(buffer, (size_t)bufferLength, "Unknown error %d.", errorCode);
        return GRD_INVALID_ARG;
    }
    snprintf(buffer, (size_t)bufferLength, "%s", messages[errorCode]);
    return GRD_OK;
}

int GrdRegisterDongleNotification(Handle *h, NotifyCallback callback)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    if (!notificationApi) return GRD_NOT_INITIALIZED;
    if (callback == NULL) return GRD_INVALID_ARG;
    h->callback = callback;
    return GRD_OK;
}

int GrdUnRegisterDongleNotification(Handle *h)
{
    if (!valid(h)) return GRD_INVALID_HANDLE;
    h->callback = NULL;
    return GRD_OK;
}
