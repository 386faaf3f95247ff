/*
 * Replacement for the kernel32 profile (ini file) calls that Mono lacks off Windows:
 * GetPrivateProfileString and WritePrivateProfileString, the two that BrasaTec.Common's
 * FileIO/PInvokeIni declares (CharSet.Unicode: UTF-16 strings). BrasaTec.Common.dll.config maps
 * those kernel32.dll entries here with a Mono <dllmap>, and also GetModuleFileName, which
 * Extension/ApplicationX calls when the process has no managed entry assembly (a hosted library
 * or a test host): for the process itself it gives the running executable (/proc/self/exe).
 *
 * As on Windows: sections and keys match without regard to case, blanks around keys and values
 * are dropped, one pair of quotes around a value is removed, a NULL key lists the section's keys,
 * a NULL section lists the sections, a NULL value deletes the key and a NULL key (on write)
 * deletes the section. Files are read as UTF-8 (a BOM is skipped) and written with CRLF lines.
 * Paths may use backslashes, and a path that does not exist as written is looked up again
 * without regard to case (as MONO_IOMAP=all does for managed file access).
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

typedef uint16_t wchar16;

/* ---- UTF-16 <-> UTF-8 ---- */

static char *utf16_to_utf8(const wchar16 *s)
{
    if (!s)
        return NULL;
    size_t n = 0;
    while (s[n])
        n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c <= 0xDBFF && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] <= 0xDFFF) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xF0 | (c >> 18); *p++ = 0x80 | ((c >> 12) & 0x3F); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return out;
}

/* Appends UTF-8 text (len bytes) to a UTF-16 buffer; returns the new length. */
static size_t utf8_append16(wchar16 *buf, size_t pos, size_t cap, const char *s, size_t len)
{
    const unsigned char *u = (const unsigned char *)s;
    size_t i = 0;
    while (i < len && pos < cap) {
        uint32_t c = u[i];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) {
            c &= 0x3F >> extra;
            for (int k = 1; k <= extra && i + k < len; k++)
                c = (c << 6) | (u[i + k] & 0x3F);
        }
        i += extra + 1;
        if (c >= 0x10000) {
            if (pos + 1 >= cap)
                break;
            c -= 0x10000;
            buf[pos++] = 0xD800 + (c >> 10);
            buf[pos++] = 0xDC00 + (c & 0x3FF);
        } else {
            buf[pos++] = (wchar16)c;
        }
    }
    return pos;
}

/* ---- paths ---- */

static int exists(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0;
}

/* Backslashes become slashes; each missing component is looked up again without case. */
static char *resolve_path(const wchar16 *file16)
{
    char *path = utf16_to_utf8(file16);
    if (!path)
        return NULL;
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    if (exists(path))
        return path;

    size_t len = strlen(path);
    char *out = malloc(len + 2);
    out[0] = 0;
    const char *p = path;
    if (*p == '/') {
        strcpy(out, "/");
        while (*p == '/') p++;
    }
    while (*p) {
        const char *end = strchr(p, '/');
        size_t n = end ? (size_t)(end - p) : strlen(p);
        char part[1024];
        if (n >= sizeof part) n = sizeof part - 1;
        memcpy(part, p, n);
        part[n] = 0;
        size_t base = strlen(out);
        strcat(out, part);
        if (!exists(out)) {
            out[base] = 0;
            DIR *dir = opendir(base ? out : ".");
            struct dirent *entry;
            int found = 0;
            while (dir && (entry = readdir(dir)) != NULL) {
                if (strcasecmp(entry->d_name, part) == 0) {
                    strcat(out, entry->d_name);
                    found = 1;
                    break;
                }
            }
            if (dir) closedir(dir);
            if (!found)
                strcat(out, part);
        }
        p += n;
        while (*p == '/') p++;
        if (*p) strcat(out, "/");
    }
    free(path);
    return out;
}

/* ---- file as lines ---- */

typedef struct { char **lines; size_t count, cap; } lines_t;

static void lines_add(lines_t *l, const char *s, size_t n)
{
    if (l->count == l->cap) {
        l->cap = l->cap ? l->cap * 2 : 64;
        l->lines = realloc(l->lines, l->cap * sizeof(char *));
    }
    char *line = malloc(n + 1);
    memcpy(line, s, n);
    line[n] = 0;
    l->lines[l->count++] = line;
}

static void lines_insert(lines_t *l, size_t at, const char *s)
{
    lines_add(l, s, strlen(s));
    char *line = l->lines[l->count - 1];
    memmove(&l->lines[at + 1], &l->lines[at], (l->count - 1 - at) * sizeof(char *));
    l->lines[at] = line;
}

static void lines_remove(lines_t *l, size_t at)
{
    free(l->lines[at]);
    memmove(&l->lines[at], &l->lines[at + 1], (l->count - at - 1) * sizeof(char *));
    l->count--;
}

static void lines_free(lines_t *l)
{
    for (size_t i = 0; i < l->count; i++) free(l->lines[i]);
    free(l->lines);
}

static int read_lines(const char *path, lines_t *l)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *data = malloc(size + 1);
    size_t got = fread(data, 1, size, f);
    fclose(f);
    data[got] = 0;
    char *p = data;
    if (got >= 3 && (unsigned char)p[0] == 0xEF && (unsigned char)p[1] == 0xBB && (unsigned char)p[2] == 0xBF)
        p += 3;
    while (*p) {
        char *end = strpbrk(p, "\r\n");
        size_t n = end ? (size_t)(end - p) : strlen(p);
        lines_add(l, p, n);
        p += n;
        if (*p == '\r') p++;
        if (*p == '\n') p++;
    }
    free(data);
    return 1;
}

static int write_lines(const char *path, lines_t *l)
{
    FILE *f = fopen(path, "wb");
    if (!f)
        return 0;
    for (size_t i = 0; i < l->count; i++)
        fprintf(f, "%s\r\n", l->lines[i]);
    return fclose(f) == 0;
}

/* ---- parsing ---- */

static void trim(const char **s, size_t *n)
{
    while (*n && isspace((unsigned char)**s)) { (*s)++; (*n)--; }
    while (*n && isspace((unsigned char)(*s)[*n - 1])) (*n)--;
}

static int same(const char *a, size_t an, const char *b)
{
    return an == strlen(b) && strncasecmp(a, b, an) == 0;
}

/* The section name of a "[name]" line; 0 when the line is no section header. */
static int section_of(const char *line, const char **name, size_t *n)
{
    const char *s = line;
    size_t len = strlen(line);
    trim(&s, &len);
    if (len < 2 || s[0] != '[')
        return 0;
    const char *close = memchr(s, ']', len);
    if (!close)
        return 0;
    *name = s + 1;
    *n = (size_t)(close - s - 1);
    trim(name, n);
    return 1;
}

/* The key and value of a "key=value" line; 0 when the line has no '='. */
static int entry_of(const char *line, const char **key, size_t *kn, const char **val, size_t *vn)
{
    const char *eq = strchr(line, '=');
    if (!eq)
        return 0;
    *key = line;
    *kn = (size_t)(eq - line);
    trim(key, kn);
    *val = eq + 1;
    *vn = strlen(eq + 1);
    trim(val, vn);
    return *kn > 0 || 1;
}

/* Index of the header of section, or -1; *end gets the index after its last line. */
static long find_section(lines_t *l, const char *section, size_t *end)
{
    for (size_t i = 0; i < l->count; i++) {
        const char *name;
        size_t n;
        if (section_of(l->lines[i], &name, &n) && same(name, n, section)) {
            size_t j = i + 1;
            while (j < l->count && !section_of(l->lines[j], &name, &n))
                j++;
            *end = j;
            return (long)i;
        }
    }
    return -1;
}

/* ---- the kernel32 calls ---- */

static uint32_t copy_out(wchar16 *ret, uint32_t size, const char *text, size_t len)
{
    if (!ret || size == 0)
        return 0;
    size_t pos = utf8_append16(ret, 0, size - 1, text, len);
    ret[pos] = 0;
    return (uint32_t)pos;
}

/* Appends one NUL-terminated name of a double-NUL list; 0 once the buffer is full. */
static int list_add(wchar16 *ret, uint32_t size, size_t *pos, const char *s, size_t n)
{
    if (*pos + 2 >= size)
        return 0;
    size_t next = utf8_append16(ret, *pos, size - 2, s, n);
    ret[next] = 0;
    *pos = next + 1;
    return 1;
}

uint32_t GetPrivateProfileStringW(const wchar16 *section16, const wchar16 *key16, const wchar16 *def16,
                                  wchar16 *ret, uint32_t size, const wchar16 *file16)
{
    char *path = resolve_path(file16);
    char *section = utf16_to_utf8(section16);
    char *key = utf16_to_utf8(key16);
    char *def = def16 ? utf16_to_utf8(def16) : strdup("");
    lines_t l = {0};
    uint32_t result = 0;
    int have = path && read_lines(path, &l);

    if (!section || !key) {
        /* a list of section names, or of the keys of one section, ending in two NULs */
        size_t pos = 0;
        int in_section = 0;
        if (ret && size >= 2) {
            for (size_t i = 0; have && i < l.count; i++) {
                const char *name, *val;
                size_t n, vn;
                if (section_of(l.lines[i], &name, &n)) {
                    in_section = section && same(name, n, section);
                    if (!section && !list_add(ret, size, &pos, name, n))
                        break;
                } else if (section && in_section && entry_of(l.lines[i], &name, &n, &val, &vn) && n > 0) {
                    if (!list_add(ret, size, &pos, name, n))
                        break;
                }
            }
            ret[pos] = 0;
            if (pos == 0) ret[1] = 0;
            result = pos ? (uint32_t)pos - 1 : 0;
        }
    } else {
        const char *found = NULL;
        size_t found_len = 0;
        size_t end;
        long start = have ? find_section(&l, section, &end) : -1;
        for (size_t i = start >= 0 ? (size_t)start + 1 : l.count; start >= 0 && i < end; i++) {
            const char *k, *v;
            size_t kn, vn;
            if (entry_of(l.lines[i], &k, &kn, &v, &vn) && same(k, kn, key)) {
                if (vn >= 2 && (v[0] == '"' || v[0] == '\'') && v[vn - 1] == v[0]) {
                    v++;
                    vn -= 2;
                }
                found = v;
                found_len = vn;
                break;
            }
        }
        if (found)
            result = copy_out(ret, size, found, found_len);
        else {
            const char *d = def;
            size_t dn = strlen(def);
            while (dn && def[dn - 1] == ' ') dn--;
            result = copy_out(ret, size, d, dn);
        }
    }

    lines_free(&l);
    free(path);
    free(section);
    free(key);
    free(def);
    return result;
}

uint32_t GetPrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                                 wchar16 *ret, uint32_t size, const wchar16 *file)
{
    return GetPrivateProfileStringW(section, key, def, ret, size, file);
}

uint32_t WritePrivateProfileStringW(const wchar16 *section16, const wchar16 *key16, const wchar16 *val16,
                                    const wchar16 *file16)
{
    char *path = resolve_path(file16);
    char *section = utf16_to_utf8(section16);
    if (!path || !section) {
        free(path);
        free(section);
        return 0;
    }
    char *key = utf16_to_utf8(key16);
    char *val = utf16_to_utf8(val16);
    lines_t l = {0};
    read_lines(path, &l);

    size_t end;
    long start = find_section(&l, section, &end);
    int changed = 0;
    if (!key) {
        /* delete the whole section */
        if (start >= 0) {
            for (size_t i = end; i > (size_t)start; i--)
                lines_remove(&l, i - 1);
            changed = 1;
        }
    } else {
        long at = -1;
        for (size_t i = start >= 0 ? (size_t)start + 1 : l.count; start >= 0 && i < end; i++) {
            const char *k, *v;
            size_t kn, vn;
            if (entry_of(l.lines[i], &k, &kn, &v, &vn) && same(k, kn, key)) {
                at = (long)i;
                break;
            }
        }
        if (!val) {
            if (at >= 0) {
                lines_remove(&l, (size_t)at);
                changed = 1;
            }
        } else {
            char *line = malloc(strlen(key) + strlen(val) + 2);
            sprintf(line, "%s=%s", key, val);
            if (at >= 0) {
                free(l.lines[at]);
                l.lines[at] = line;
            } else {
                if (start < 0) {
                    char *header = malloc(strlen(section) + 3);
                    sprintf(header, "[%s]", section);
                    if (l.count && l.lines[l.count - 1][0])
                        lines_add(&l, "", 0);
                    lines_add(&l, header, strlen(header));
                    free(header);
                    end = l.count;
                }
                /* after the section's last non-blank line */
                size_t pos = end;
                while (pos > (size_t)(start >= 0 ? start + 1 : 0) && pos > 0 && l.lines[pos - 1][0] == 0)
                    pos--;
                lines_insert(&l, pos, line);
                free(line);
            }
            changed = 1;
        }
    }

    uint32_t ok = 1;
    if (changed || !exists(path))
        ok = (uint32_t)write_lines(path, &l);
    lines_free(&l);
    free(path);
    free(section);
    free(key);
    free(val);
    return ok;
}

uint32_t WritePrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *val,
                                   const wchar16 *file)
{
    return WritePrivateProfileStringW(section, key, val, file);
}

/* GetModuleFileName (CharSet.Auto: UTF-8 under Mono) for the process's own module (NULL handle). */
int32_t GetModuleFileName(void *module, char *buffer, int32_t size)
{
    if (module != NULL || !buffer || size <= 0)
        return 0;
    ssize_t n = readlink("/proc/self/exe", buffer, (size_t)size - 1);
    if (n < 0)
        return 0;
    buffer[n] = 0;
    return (int32_t)n;
}

int32_t GetModuleFileNameA(void *module, char *buffer, int32_t size)
{
    return GetModuleFileName(module, buffer, size);
}
