/*
 * Stand-in for the engine's utility library (jomutil): initialization-file reading and writing,
 * the engine's message texts, and the string, binary and any parameter blocks that
 * SelroVel.Joob.Interop's JadeParam classes create. Part of the object-database engine stand-in
 * (see jom.c). Parameter blocks are a 8-byte header (format, usage, more) and a 520-byte body.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include "joobengine.h"

/* ---- initialization files: [section] key=value, names without regard to case ---- */

static char *trim(char *s)
{
    while (isspace((unsigned char)*s)) s++;
    char *e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

int josIniFileGetString(const char *file, const char *section, const char *key, const char *def, char *value, int size)
{
    if (size <= 0) return 0;
    snprintf(value, size, "%s", def ? def : "");
    FILE *f = fopen(file, "r");
    if (f == NULL) return 0;
    char line[4096];
    int in = 0;
    while (fgets(line, sizeof line, f)) {
        char *s = trim(line);
        if (*s == '[') {
            char *e = strchr(s, ']');
            if (e) *e = 0;
            in = strcasecmp(trim(s + 1), section) == 0;
        } else if (in && *s && *s != ';' && *s != '#') {
            char *eq = strchr(s, '=');
            if (eq == NULL) continue;
            *eq = 0;
            if (strcasecmp(trim(s), key) == 0) { snprintf(value, size, "%s", trim(eq + 1)); break; }
        }
    }
    fclose(f);
    return 0;
}

int josIniFileSetString(const char *file, const char *section, const char *key, const char *value)
{
    /* Rewrites the file with the key set (or added at the end of its section). */
    FILE *f = fopen(file, "r");
    size_t cap = 1 << 16, len = 0;
    char *out = malloc(cap), line[4096];
    int in = 0, done = 0, seen = 0;
    out[0] = 0;
#define APPEND(t) do { size_t n = strlen(t); while (len + n + 1 > cap) out = realloc(out, cap *= 2); memcpy(out + len, t, n + 1); len += n; } while (0)
    char kv[4200];
    snprintf(kv, sizeof kv, "%s=%s\n", key, value ? value : "");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char copy[4096];
            snprintf(copy, sizeof copy, "%s", line);
            char *s = trim(copy);
            if (*s == '[') {
                if (in && !done) { APPEND(kv); done = 1; }
                char *e = strchr(s, ']');
                if (e) *e = 0;
                in = strcasecmp(trim(s + 1), section) == 0;
                seen |= in;
            } else if (in && !done) {
                char *eq = strchr(s, '=');
                if (eq) { *eq = 0; if (strcasecmp(trim(s), key) == 0) { APPEND(kv); done = 1; continue; } }
            }
            APPEND(line);
        }
        fclose(f);
    }
    if (!done) {
        if (!seen) { char h[600]; snprintf(h, sizeof h, "[%s]\n", section); APPEND(h); }
        APPEND(kv);
    }
    f = fopen(file, "w");
    if (f == NULL) { free(out); return 1001; }
    fputs(out, f);
    fclose(f);
    free(out);
    return 0;
}

/* ---- message texts of the errors the stand-in raises ---- */

int jomGetMessageText(int number, char *text, uint32_t size)
{
    const char *t = joob_error_text(number);
    if (t) snprintf(text, size, "%s", t);
    else snprintf(text, size, "Engine error %d", number);
    return 0;
}

/* ---- parameter blocks ---- */

int paramCreateJadeString(DskParam *dp, const char *str, uint32_t length, uint32_t maxLength, uint8_t usage)
{
    (void)maxLength;
    dp->format = DSKJADESTRING;
    dp->usage = usage;
    char *s = malloc(length + 1);
    if (str) memcpy(s, str, length);
    s[str ? length : 0] = 0;
    joob_param_ptr(dp) = s;
    joob_param_len(dp) = str ? length : 0;
    return 0;
}

int paramDeleteJadeString(DskParam *dp)
{
    free(joob_param_ptr(dp));
    joob_param_ptr(dp) = NULL;
    return 0;
}

int jadeSetString(DskParam *dp, const char *str, uint32_t length)
{
    free(joob_param_ptr(dp));
    char *s = malloc(length + 1);
    memcpy(s, str, length);
    s[length] = 0;
    joob_param_ptr(dp) = s;
    joob_param_len(dp) = length;
    return 0;
}

int DerefString(DskParam *dp, char **out)
{
    *out = joob_param_ptr(dp);
    return 0;
}

int paramCreateJadeBinary(DskParam *dp, const void *bin, uint32_t length, uint32_t maxLength, uint8_t usage)
{
    (void)maxLength;
    dp->format = DSKJADEBINARY;
    dp->usage = usage;
    char *b = malloc(length + 1);
    if (bin) memcpy(b, bin, length);
    joob_param_ptr(dp) = b;
    joob_param_len(dp) = bin ? length : 0;
    return 0;
}

int paramDeleteJadeBinary(DskParam *dp) { return paramDeleteJadeString(dp); }

int DerefBinary(DskParam *dp, void **bytes, uint32_t *count)
{
    *bytes = joob_param_ptr(dp);
    *count = joob_param_len(dp);
    return 0;
}

int paramCreateJadeAny(DskParam *dp, uint8_t usage)
{
    dp->format = DSKANY;
    dp->usage = usage;
    memset(dp->body, 0, 32);   /* an any parameter is a short (40-byte) block */
    return 0;
}

int paramDeleteJadeAny(DskParam *dp)
{
    (void)dp;
    return 0;
}
