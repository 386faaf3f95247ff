/*
 * Stand-in for the engine's operating-system layer library (jomos): the build check that
 * NativeLibraryLocator makes on every engine library, the default initialization-file name, and
 * the Julian day conversions of dates. Part of the object-database engine stand-in (see jom.c).
 */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static char ini_name[1024];
static int ini_state;

/* This build: not the JOOB product build, ANSI strings, 64-bit pointers. */
int josDotNetInitializer(uint8_t *isJoob, uint8_t *isUnicode, uint8_t *is64Bit)
{
    *isJoob = 0;
    *isUnicode = 0;
    *is64Bit = sizeof(void *) == 8;
    return 0;
}

/* The initialization file last set, else jade.ini in the current folder (state Defaulted). */
int joobGetGlbIniFileName(char *name, int capacity, int *state)
{
    if (ini_name[0] == 0) {
        char cwd[900];
        if (getcwd(cwd, sizeof cwd) == NULL) strcpy(cwd, ".");
        snprintf(ini_name, sizeof ini_name, "%s/jade.ini", cwd);
        ini_state = 1;
    }
    snprintf(name, capacity, "%s", ini_name);
    *state = ini_state;
    return 0;
}

int joobSetGlbIniFileName(const char *name, int state, int silent)
{
    (void)silent;
    snprintf(ini_name, sizeof ini_name, "%s", name ? name : "");
    ini_state = state;
    return 0;
}

static int started_as_service;
int startedAsService(uint8_t isService) { started_as_service = isService; return 0; }

/* Julian day number of a Gregorian date (Fliegel and Van Flandern). */
uint32_t julianDay(int d, int m, int y)
{
    long a = (14 - m) / 12, yy = y + 4800 - a, mm = m + 12 * a - 3;
    return (uint32_t)(d + (153 * mm + 2) / 5 + 365 * yy + yy / 4 - yy / 100 + yy / 400 - 32045);
}

uint32_t julianToGregorian(int jd, int *d, int *m, int *y)
{
    long a = jd + 32044, b = (4 * a + 3) / 146097, c = a - 146097 * b / 4;
    long dd = (4 * c + 3) / 1461, e = c - 1461 * dd / 4, mm = (5 * e + 2) / 153;
    *d = (int)(e - (153 * mm + 2) / 5 + 1);
    *m = (int)(mm + 3 - 12 * (mm / 10));
    *y = (int)(100 * b + dd - 4800 + mm / 10);
    return 0;
}
