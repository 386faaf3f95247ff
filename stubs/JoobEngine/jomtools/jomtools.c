/*
 * Stand-in for the object-database engine's schema loader library (jomtools), which cannot be had:
 * the JoobLoader* entry points that SelroVel.Joob.Interop's JomToolsNativeMethods imports, used by
 * SelroVel.Joob.Management's Tools.JoobLoader. It loads a schema file written in the engine
 * stand-in's plain format (samples/JoobSchema/SampleSchema.jschema, read by stubs/JoobEngine/jom.c):
 * every line is checked, then the file's classes are merged into the database's schema file (the
 * initialization file's [JoobEngine] SchemaFile): a class of the same name is replaced, a new one
 * is appended. Status messages, progress, errors and completion go to the managed callback as the
 * loader reports them. Only schema files are read (no command or data definition files).
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

/* Option numbers of JomToolsNativeMethods.JomLoaderOptionId. */
enum {
    OPT_HELP = 1, OPT_INI = 2, OPT_SERVER = 3, OPT_PATH = 4, OPT_SCMFILE = 5, OPT_DDBFILE = 6,
    OPT_SHOWPROGRESS = 26, OPT_JCFFILE = 40, OPT_ISMULTIUSER = 57, OPT_ISBUSY = 58, OPT_LAST = 62
};

/* Callback ids of JomToolsNativeMethods.JomLoaderCallbackDataId. */
enum {
    CB_HELP = 1, CB_MESSAGE = 2, CB_LOADCOMPLETE = 5, CB_ERROROPTION = 13, CB_SCHEMAFILEFAILED = 14,
    CB_PERCENTAGE = 21, CB_PROGRESSCREATE = 22, CB_PROGRESSUPDATE = 23, CB_PROGRESSDESTROY = 24
};

enum { E_OK = 0, E_INIFILE = 125, E_ARGUMENT = 1000, E_SCHEMALOAD = 1019, E_CANCELED = 8512 };

/* Field for field the record JomToolsNativeMethods.JomLoaderCallbackData marshals. */
typedef struct {
    int32_t id;
    const char *format, *message, *caption, *schemaName;
    uint32_t schemaNumber;
    const char *operation, *target, *progress;
    int32_t percentage;
    uint32_t messageBoxOptions;
    const char *schemaFileName;
    int32_t errorCode;
    uint32_t errorLength, errorPosition, errorLineNumber;
    const char *errorMessage;
} CallbackData;

typedef int32_t (*Callback)(CallbackData data);

typedef struct {
    Callback cb;
    char *str[OPT_LAST + 1];
    int32_t num[OPT_LAST + 1];
    volatile int busy, stop;
} Loader;

static int32_t callback(Loader *l, CallbackData d)
{
    return l->cb ? l->cb(d) : 0;
}

static const char *opt(Loader *l, int id) { return l->str[id] ? l->str[id] : ""; }

static int32_t option_error(Loader *l, const char *option, const char *message)
{
    CallbackData d = { .id = CB_ERROROPTION, .target = option, .errorMessage = message };
    callback(l, d);
    return E_ARGUMENT;
}

static int is_directory(const char *path)
{
    struct stat st;
    return stat(path, &st) == 0 && S_ISDIR(st.st_mode);
}

/* The initialization file: the ini option, else jade.ini in the database directory. */
static void ini_path(Loader *l, char *out, size_t cap)
{
    if (*opt(l, OPT_INI)) snprintf(out, cap, "%s", opt(l, OPT_INI));
    else snprintf(out, cap, "%s/jade.ini", opt(l, OPT_PATH));
}

static int32_t verify(Loader *l)
{
    char ini[2048];
    if (l->num[OPT_HELP]) return E_OK;
    if (!*opt(l, OPT_PATH)) return option_error(l, "path", "The database directory must be given");
    if (!is_directory(opt(l, OPT_PATH))) return option_error(l, "path", "The database directory does not exist");
    const char *server = opt(l, OPT_SERVER);
    if (*server && strcasecmp(server, "singleUser") != 0 && strcasecmp(server, "multiUser") != 0)
        return option_error(l, "server", "The server mode must be singleUser or multiUser");
    if (*opt(l, OPT_DDBFILE)) return option_error(l, "ddbFile", "Data definition files are not read by this loader");
    if (*opt(l, OPT_JCFFILE)) return option_error(l, "commandFile", "Command files are not read by this loader");
    if (!*opt(l, OPT_SCMFILE)) return option_error(l, "schemaFile", "A schema file must be given");
    ini_path(l, ini, sizeof ini);
    FILE *f = fopen(ini, "r");
    if (f == NULL) return option_error(l, "ini", "The initialization file does not exist");
    fclose(f);
    return E_OK;
}

/* ---------------------------------------------------------------- schema files ---- */

typedef struct { char **v; int n, cap; } Lines;

static void lines_add(Lines *ls, const char *s)
{
    if (ls->n == ls->cap) ls->v = realloc(ls->v, sizeof(char *) * (ls->cap = ls->cap ? ls->cap * 2 : 64));
    ls->v[ls->n++] = strdup(s);
}

static void lines_free(Lines *ls)
{
    for (int i = 0; i < ls->n; i++) free(ls->v[i]);
    free(ls->v);
    ls->v = NULL; ls->n = ls->cap = 0;
}

static int read_lines(const char *path, Lines *ls)
{
    FILE *f = fopen(path, "r");
    if (f == NULL) return 0;
    char line[2048];
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        lines_add(ls, line);
    }
    fclose(f);
    return 1;
}

/* Splits a line (comment after '#' dropped) into words; returns their count. */
static int words(const char *line, char w[8][101], int col[8])
{
    int n = 0;
    const char *s = line;
    while (*s && *s != '#' && n < 8) {
        while (*s && isspace((unsigned char)*s)) s++;
        if (!*s || *s == '#') break;
        col[n] = (int)(s - line) + 1;
        int k = 0;
        while (*s && !isspace((unsigned char)*s) && *s != '#') { if (k < 100) w[n][k++] = *s; s++; }
        w[n++][k] = 0;
    }
    return n;
}

static int is_type(const char *t)
{
    static const char *types[] = { "Boolean", "Byte", "Character", "Integer", "Integer64", "Real", "Decimal", "String",
        "StringUtf8", "Binary", "Date", "Time", "TimeStamp", "TimeStampInterval", "TimeStampOffset", "Point" };
    for (size_t i = 0; i < sizeof types / sizeof types[0]; i++) if (strcmp(types[i], t) == 0) return 1;
    return 0;
}

static int is_number(const char *s)
{
    if (!*s) return 0;
    for (; *s; s++) if (!isdigit((unsigned char)*s)) return 0;
    return 1;
}

/* The class a line of a schema file declares, or NULL: name and number. */
static int class_line(const char *line, char *name, char *number)
{
    char w[8][101]; int col[8];
    int n = words(line, w, col);
    if (n < 3 || strcmp(w[0], "class") != 0) return 0;
    if (name) strcpy(name, w[1]);
    if (number) strcpy(number, w[2]);
    return 1;
}

static int class_declared(const Lines *ls, const char *name)
{
    char n[101];
    for (int i = 0; i < ls->n; i++) if (class_line(ls->v[i], n, NULL) && strcmp(n, name) == 0) return 1;
    return 0;
}

/* Reports a bad line; the handler's answer decides: 0 skips the line, any other code ends the load. */
static int32_t line_error(Loader *l, const char *file, int line, int column, const char *word, const char *message)
{
    CallbackData d = { .id = CB_SCHEMAFILEFAILED, .schemaFileName = file, .errorCode = E_SCHEMALOAD,
        .errorLength = (uint32_t)strlen(word), .errorPosition = (uint32_t)column, .errorLineNumber = (uint32_t)line,
        .errorMessage = message };
    return callback(l, d);
}

/* Checks one line of the file being loaded against the schema file format of the engine stand-in. */
static const char *check_line(const char w[8][101], int n, int inClass, int *bad, const Lines *file, const Lines *db)
{
    *bad = 0;
    if (strcmp(w[0], "schema") == 0) return n == 2 ? NULL : "schema takes one name";
    if (strcmp(w[0], "class") == 0) {
        if (n < 3) return "class takes a name and a number";
        if (!is_number(w[2])) return (*bad = 2, "The class number must be a whole number");
        if (n >= 4 && !class_declared(file, w[3]) && !class_declared(db, w[3])) return (*bad = 3, "Unknown superclass");
        if (n >= 5 && strcmp(w[4], "duplicates") != 0 && !is_type(w[4]) && !class_declared(file, w[4]) && !class_declared(db, w[4]))
            return (*bad = 4, "Unknown member class or type");
        return NULL;
    }
    if (!inClass) return "A member line before any class";
    if (strcmp(w[0], "property") == 0 || strcmp(w[0], "dynamic") == 0) {
        if (n < 3) return "A property takes a name and a type";
        if (!is_type(w[2]) && !class_declared(file, w[2]) && !class_declared(db, w[2])) return (*bad = 2, "Unknown property type");
        return n >= 4 && !is_number(w[3]) ? (*bad = 3, "The length must be a whole number") : NULL;
    }
    if (strcmp(w[0], "method") == 0) return n >= 3 ? NULL : "method takes a name and an operation";
    if (strcmp(w[0], "key") == 0 || strcmp(w[0], "builtin") == 0) return n >= 2 ? NULL : "A name is missing";
    return "Unknown keyword";
}

/* The database's schema file: [JoobEngine] SchemaFile of the initialization file, relative to it. */
static int database_schema_file(const char *ini, char *out, size_t cap)
{
    FILE *f = fopen(ini, "r");
    if (f == NULL) return 0;
    char line[2048], value[1024] = "";
    int in = 0;
    while (fgets(line, sizeof line, f)) {
        char *s = line;
        while (isspace((unsigned char)*s)) s++;
        if (*s == '[') { in = strncasecmp(s, "[JoobEngine]", 12) == 0; continue; }
        if (in && strncasecmp(s, "SchemaFile", 10) == 0 && strchr(s, '=')) {
            char *v = strchr(s, '=') + 1;
            while (isspace((unsigned char)*v)) v++;
            snprintf(value, sizeof value, "%s", v);
            value[strcspn(value, "\r\n")] = 0;
        }
    }
    fclose(f);
    if (!value[0]) return 0;
    if (value[0] == '/') snprintf(out, cap, "%s", value);
    else {
        snprintf(out, cap, "%s", ini);
        char *slash = strrchr(out, '/');
        if (slash) slash[1] = 0; else out[0] = 0;
        strncat(out, value, cap - strlen(out) - 1);
    }
    return 1;
}

/* Lines from a class line up to the next class or schema line. */
static int block_end(const Lines *ls, int start)
{
    char w[8][101]; int col[8];
    int i = start + 1;
    for (; i < ls->n; i++) {
        int n = words(ls->v[i], w, col);
        if (n && (strcmp(w[0], "class") == 0 || strcmp(w[0], "schema") == 0)) break;
    }
    return i;
}

static int find_class(const Lines *ls, const char *name)
{
    char n[101];
    for (int i = 0; i < ls->n; i++) if (class_line(ls->v[i], n, NULL) && strcmp(n, name) == 0) return i;
    return -1;
}

/* The schema that the line at index belongs to in a schema file. */
static void schema_at(const Lines *ls, int index, char *schema)
{
    char w[8][101]; int col[8];
    strcpy(schema, "RootSchema");
    for (int i = 0; i < index && i < ls->n; i++) if (words(ls->v[i], w, col) == 2 && strcmp(w[0], "schema") == 0) strcpy(schema, w[1]);
}

static void progress(Loader *l, const char *operation, const char *target, int done, int total)
{
    if (!l->num[OPT_SHOWPROGRESS]) return;
    char text[64];
    snprintf(text, sizeof text, "%d of %d", done, total);
    CallbackData d = { .id = CB_PROGRESSUPDATE, .operation = operation, .target = target, .progress = text };
    callback(l, d);
    CallbackData p = { .id = CB_PERCENTAGE, .percentage = total ? done * 100 / total : 100 };
    callback(l, p);
}

static void message(Loader *l, const char *text, const char *elapsed)
{
    CallbackData d = { .id = CB_MESSAGE, .message = text, .caption = elapsed };
    callback(l, d);
}

static int32_t load(Loader *l, int *classesLoaded, char *done, size_t doneCap)
{
    char ini[2048], dbFile[2048], text[2600];
    const char *file = opt(l, OPT_SCMFILE);
    Lines in = { 0 }, db = { 0 };
    int32_t rc = E_OK;
    ini_path(l, ini, sizeof ini);
    if (!database_schema_file(ini, dbFile, sizeof dbFile)) return option_error(l, "ini", "The initialization file names no [JoobEngine] SchemaFile");
    if (!read_lines(dbFile, &db)) { lines_free(&db); return option_error(l, "ini", "The database's schema file cannot be read"); }
    if (!read_lines(file, &in)) {
        rc = line_error(l, file, 0, 0, "", "The schema file cannot be read");
        lines_free(&db);
        return rc ? rc : E_SCHEMALOAD;
    }
    snprintf(text, sizeof text, "Loading schema file %s", file);
    message(l, text, "");

    /* First pass: check every line; a line the handler accepts (answer 0) is left out. */
    char w[8][101]; int col[8];
    char *skip = calloc((size_t)in.n + 1, 1);
    int inClass = 0;
    for (int i = 0; i < in.n && rc == E_OK; i++) {
        if (l->stop) { rc = E_CANCELED; break; }
        int n = words(in.v[i], w, col), bad;
        if (n == 0) continue;
        const char *error = check_line(w, n, inClass, &bad, &in, &db);
        if (error) {
            int32_t answer = line_error(l, file, i + 1, col[bad], w[bad], error);
            if (answer) rc = answer; else skip[i] = 1;
            continue;
        }
        if (strcmp(w[0], "class") == 0) inClass = 1;
        else if (strcmp(w[0], "schema") == 0) inClass = 0;
        progress(l, "Checking", file, i + 1, in.n);
    }

    /* Second pass: merge each class block into the database's schema file. */
    char schema[101] = "RootSchema";
    *classesLoaded = 0;
    for (int i = 0; i < in.n && rc == E_OK; i++) {
        if (l->stop) { rc = E_CANCELED; break; }
        int n = words(in.v[i], w, col);
        if (skip[i] || n == 0) continue;
        if (strcmp(w[0], "schema") == 0) { strcpy(schema, w[1]); continue; }
        if (strcmp(w[0], "class") != 0) continue;
        int end = block_end(&in, i);
        char number[101], other[101], existingSchema[101];
        for (int j = 0; j < db.n; j++)
            if (class_line(db.v[j], other, number) && strcmp(number, w[2]) == 0 && strcmp(other, w[1]) != 0) {
                snprintf(text, sizeof text, "Class number %s is already used by %s", w[2], other);
                int32_t answer = line_error(l, file, i + 1, col[2], w[2], text);
                if (answer) rc = answer;
                goto next;
            }
        Lines merged = { 0 };
        int at = find_class(&db, w[1]);
        if (at >= 0) schema_at(&db, at, existingSchema);
        if (at >= 0 && strcmp(existingSchema, schema) == 0) {
            int atEnd = block_end(&db, at);
            for (int j = 0; j < at; j++) lines_add(&merged, db.v[j]);
            for (int j = i; j < end; j++) if (!skip[j]) lines_add(&merged, in.v[j]);
            for (int j = atEnd; j < db.n; j++) lines_add(&merged, db.v[j]);
        } else if (at >= 0) {
            snprintf(text, sizeof text, "Class %s belongs to schema %s", w[1], existingSchema);
            int32_t answer = line_error(l, file, i + 1, col[1], w[1], text);
            if (answer) rc = answer;
            goto next;
        } else {
            for (int j = 0; j < db.n; j++) lines_add(&merged, db.v[j]);
            schema_at(&db, db.n, existingSchema);
            if (strcmp(existingSchema, schema) != 0) {
                snprintf(text, sizeof text, "schema %s", schema);
                lines_add(&merged, text);
            }
            for (int j = i; j < end; j++) if (!skip[j]) lines_add(&merged, in.v[j]);
        }
        lines_free(&db);
        db = merged;
        (*classesLoaded)++;
        progress(l, "Loading", w[1], i + 1, in.n);
    next:;
    }
    free(skip);

    if (rc == E_OK) {
        /* Written beside the file and renamed over it, so the engine never reads half a file. */
        char tmp[2100];
        snprintf(tmp, sizeof tmp, "%s.load", dbFile);
        FILE *f = fopen(tmp, "w");
        if (f == NULL) rc = option_error(l, "ini", "The database's schema file cannot be written");
        else {
            for (int i = 0; i < db.n; i++) fprintf(f, "%s\n", db.v[i]);
            if (fclose(f) != 0 || rename(tmp, dbFile) != 0) { remove(tmp); rc = option_error(l, "ini", "The database's schema file cannot be written"); }
        }
    }
    if (rc == E_OK) {
        progress(l, "Loaded", dbFile, in.n, in.n);
        snprintf(done, doneCap, "%d classes loaded from %s into %s", *classesLoaded, file, dbFile);
    }
    lines_free(&in);
    lines_free(&db);
    return rc;
}

/* ---------------------------------------------------------------- entry points ---- */

int32_t JoobLoaderCreate(Loader **handle, Callback cb)
{
    if (handle == NULL) return E_ARGUMENT;
    *handle = calloc(1, sizeof(Loader));
    (*handle)->cb = cb;
    return E_OK;
}

int32_t JoobLoaderDestroy(Loader *l)
{
    if (l == NULL) return E_ARGUMENT;
    for (int i = 0; i <= OPT_LAST; i++) free(l->str[i]);
    free(l);
    return E_OK;
}

int32_t JoobLoaderSetStringArgument(Loader *l, int32_t id, const char *value)
{
    if (l == NULL || id < 1 || id > OPT_LAST) return E_ARGUMENT;
    free(l->str[id]);
    l->str[id] = value ? strdup(value) : NULL;
    return E_OK;
}

int32_t JoobLoaderGetStringArgument(Loader *l, int32_t id, char *value, int32_t capacity)
{
    if (l == NULL || id < 1 || id > OPT_LAST || value == NULL || capacity <= 0) return E_ARGUMENT;
    snprintf(value, (size_t)capacity, "%s", opt(l, id));
    return E_OK;
}

int32_t JoobLoaderSetIntegerArgument(Loader *l, int32_t id, int32_t value)
{
    if (l == NULL || id < 1 || id > OPT_LAST || id == OPT_ISBUSY || id == OPT_ISMULTIUSER) return E_ARGUMENT;
    l->num[id] = value;
    return E_OK;
}

int32_t JoobLoaderGetIntegerArgument(Loader *l, int32_t id, int32_t *value)
{
    if (l == NULL || id < 1 || id > OPT_LAST || value == NULL) return E_ARGUMENT;
    if (id == OPT_ISBUSY) *value = l->busy;
    else if (id == OPT_ISMULTIUSER) *value = strcasecmp(opt(l, OPT_SERVER), "multiUser") == 0;
    else *value = l->num[id];
    return E_OK;
}

int32_t JoobLoaderVerifyOptions(Loader *l)
{
    return l == NULL ? E_ARGUMENT : verify(l);
}

/* Runs the whole load on the calling thread and reports its end through the completion callback. */
int32_t JoobLoaderStart(Loader *l)
{
    if (l == NULL) return E_ARGUMENT;
    l->stop = 0;
    l->busy = 1;
    int32_t rc = verify(l);
    char done[4200] = "", elapsed[32];
    int classes = 0;
    clock_t started = clock();
    if (rc == E_OK && l->num[OPT_HELP]) {
        CallbackData d = { .id = CB_HELP };
        callback(l, d);
    } else if (rc == E_OK) {
        if (l->num[OPT_SHOWPROGRESS]) { CallbackData d = { .id = CB_PROGRESSCREATE }; callback(l, d); }
        rc = load(l, &classes, done, sizeof done);
        if (l->num[OPT_SHOWPROGRESS]) { CallbackData d = { .id = CB_PROGRESSDESTROY }; callback(l, d); }
        snprintf(elapsed, sizeof elapsed, "%.3f s", (double)(clock() - started) / CLOCKS_PER_SEC);
        if (rc == E_OK) message(l, done, elapsed);
    }
    l->busy = 0;
    CallbackData d = { .id = CB_LOADCOMPLETE, .errorCode = rc, .errorPosition = rc != E_OK,
        .errorMessage = rc == E_OK ? done : rc == E_CANCELED ? "The load was stopped" : "The load failed" };
    callback(l, d);
    return rc;
}

int32_t JoobLoaderStop(Loader *l)
{
    if (l == NULL) return E_ARGUMENT;
    l->stop = l->busy;
    return E_OK;
}

/* This loader never starts a reorganization (the engine stand-in keeps no stored data to reorganize). */
int32_t JoobLoaderSendMsgAbortReorg(Loader *l)
{
    return l == NULL ? E_ARGUMENT : E_OK;
}
