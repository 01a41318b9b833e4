/*
 * Stand-in for the Guardant SP activation library (grdspactivate), which can't be had here. It is
 * this project's own code, written from how 052_Dalledor/src/Guardant/GrdSpApi.cs calls it; the
 * codes match GrdSpE in 052_Dalledor/src/Guardant/GrdTypes.cs. It checks the arguments it is given
 * (licence file, serial number), but there is no Guardant SP dongle on this machine and no
 * activation service to reach, so every request is refused.
 *
 * Build (beside Recar2.Parts.dll, as GrdSpApi loads it):
 *   gcc -shared -fPIC -O2 -o <bin>/x64/grdspactivate.dll stubs/grdspactivate/grdspactivate.c
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

enum {
    SP_OK = 0,
    SP_INVALID_SERIAL_NUMBER = 128,
    SP_SERIAL_NUMBER_LEN_WRONG = 132,
    SP_INVALID_FILE_FORMAT = 133,
    SP_CANT_OPEN_FILE = 136,
    SP_ACTIVATION_REQUEST_FAILED = 137,
    SP_LICENSE_FILE_NOT_FOUND = 138,
    SP_DONGLE_DOES_NOT_EXIST = 139,
};

/* A serial number is groups of letters and digits joined by '-'. */
static int checkSerial(const char *serial)
{
    size_t i, n;
    if (serial == NULL) return SP_INVALID_SERIAL_NUMBER;
    n = strlen(serial);
    if (n < 8 || n > 64) return SP_SERIAL_NUMBER_LEN_WRONG;
    for (i = 0; i < n; i++) {
        char c = serial[i];
        int ok = (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '-';
        if (!ok || (c == '-' && (i == 0 || i == n - 1 || serial[i - 1] == '-')))
            return SP_INVALID_SERIAL_NUMBER;
    }
    return SP_OK;
}

/* The licence file must exist, be readable and hold something. */
static int checkLicenseFile(const char *fileName)
{
    FILE *f;
    long size;
    if (fileName == NULL || *fileName == '\0') return SP_LICENSE_FILE_NOT_FOUND;
    f = fopen(fileName, "rb");
    if (f == NULL) return SP_CANT_OPEN_FILE;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fclose(f);
    return size > 0 ? SP_OK : SP_INVALID_FILE_FORMAT;
}

int ActivateGuardantSPDongleA(const char *licenseFileName, const char *url, const char *serialNumber,
                              const char *proxyName, const char *proxyPassword)
{
    int e;
    (void)url; (void)proxyName; (void)proxyPassword;
    if ((e = checkLicenseFile(licenseFileName)) != SP_OK) return e;
    if ((e = checkSerial(serialNumber)) != SP_OK) return e;
    /* No activation service can be reached from here. */
    return SP_ACTIVATION_REQUEST_FAILED;
}

int GetSPDongleFirstActivationDateA(uint32_t dongleId, uint64_t *firstActivationTime)
{
    (void)dongleId;
    if (firstActivationTime) *firstActivationTime = 0;
    return SP_DONGLE_DOES_NOT_EXIST;
}

int CheckSPDongleSerialNumber(const char *serialNumber)
{
    int e = checkSerial(serialNumber);
    /* A well-formed number still can't be confirmed without the activation service. */
    return e != SP_OK ? e : SP_INVALID_SERIAL_NUMBER;
}

int GetSPDongleIdFromSerialNumber(const char *serialNumber, uint32_t *dongleId)
{
    int e = checkSerial(serialNumber);
    if (dongleId) *dongleId = 0;
    return e != SP_OK ? e : SP_DONGLE_DOES_NOT_EXIST;
}

int DeleteSPDongle(const char *serialNumber)
{
    int e = checkSerial(serialNumber);
    return e != SP_OK ? e : SP_DONGLE_DOES_NOT_EXIST;
}

int BackupSPDongleA(uint32_t dongleId, const char *backupFileName)
{
    (void)dongleId; (void)backupFileName;
    return SP_DONGLE_DOES_NOT_EXIST;
}

int PrepareSPLicenseToSendA(const char *licenseFileName, const char *serialNumber, const char *outFileName)
{
    int e;
    (void)outFileName;
    if ((e = checkLicenseFile(licenseFileName)) != SP_OK) return e;
    if ((e = checkSerial(serialNumber)) != SP_OK) return e;
    return SP_DONGLE_DOES_NOT_EXIST;
}
