/*
 * Plain stand-in for the object-database engine (jom), the native host behind SelroVel.Joob,
 * which cannot be had. It keeps every object in memory (only journals, logs and backups go to disk), takes its
 * schema from a plain file named by the initialization file ([JoobEngine] SchemaFile=, relative to
 * that file; see samples/JoobSchema/), fills the packed metadata records that
 * SelroVel.Joob.Internals reads (RuntimeTypes.cs), and answers what SelroVel.Joob calls: node
 * start and stop, sign-on and off, transactions (with undo on abort), create and delete,
 * property get and set, a few server methods bound in the schema file to built-in operations,
 * collections (object arrays, sets, member-key dictionaries, primitive arrays, R-trees) with their
 * key and iterator calls, locks, notifications, the meta-schema objects (Schema, Class, Property)
 * and a few system-object messages (statistics, locks, nodes, processes, journals and their audit
 * records, database file backups written as a plain dump of the objects). Error results use the
 * engine's numbers (joobengine.h) and go to the process's exception callback first. One mutex
 * serializes all calls; callbacks run outside it. Nothing here is the product's code: it is
 * written from what SelroVel.Joob calls.
 */
#include <ctype.h>
#include <dirent.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include <sys/stat.h>
#include "joobengine.h"

#define NAMELEN 101
#define MAXPROPS 96
#define MAXMETHODS 96
#define MAXKEYS 4

/* ---------------------------------------------------------------- schema ---- */

enum { K_OBJECT, K_ARRAY, K_SET, K_DICT, K_PRIMARRAY, K_RTREE };

typedef struct {
    char name[NAMELEN];
    uint8_t type;              /* DSK format; DSKOBJECTID for a reference */
    char refClass[NAMELEN];
    uint32_t length;
    uint8_t precision, scale;
    uint16_t number;
    int dynamic;               /* in the class's dynamic property cluster */
} Prop;

typedef struct {
    char name[NAMELEN];
    uint16_t number;
    char op[NAMELEN];          /* built-in operation the method is bound to */
    char args[4][NAMELEN];
    int nargs;
} Method;

typedef struct {
    char prop[NAMELEN];
    int descending, caseInsensitive;
} Key;

typedef struct {
    char schema[NAMELEN];
    char name[NAMELEN];
    uint32_t number;
    int kind;
    uint8_t elemType;          /* primitive arrays: DSK format of the entries */
    char member[NAMELEN];      /* collections: member class */
    char super[NAMELEN];
    int allowDuplicates;
    Prop props[MAXPROPS]; int nprops;
    Method methods[MAXMETHODS]; int nmethods;
    Key keys[MAXKEYS]; int nkeys;
} Class;

static Class *classes;
static int nclasses;
static char loadedSchemaFile[2048];
static char logDirectory[2048];

static Class *class_by_no(uint32_t no)
{
    for (int i = 0; i < nclasses; i++) if (classes[i].number == no) return &classes[i];
    return NULL;
}

static Class *class_by_name(const char *schema, const char *name)
{
    for (int i = 0; i < nclasses; i++)
        if (strcmp(classes[i].name, name) == 0 && (schema == NULL || !*schema || strcasecmp(classes[i].schema, schema) == 0 || strcmp(classes[i].schema, "RootSchema") == 0))
            return &classes[i];
    return NULL;
}

static Class *super_of(Class *c) { return c && c->super[0] ? class_by_name(NULL, c->super) : NULL; }

static int is_kind_of(Class *c, Class *base)
{
    for (; c; c = super_of(c)) if (c == base) return 1;
    return 0;
}

static Prop *find_prop(Class *c, uint32_t classNo, uint32_t feature, Class **owner)
{
    for (; c; c = super_of(c)) {
        if (classNo && c->number != classNo) continue;
        for (int i = 0; i < c->nprops; i++) if (c->props[i].number == feature) { if (owner) *owner = c; return &c->props[i]; }
    }
    return NULL;
}

static Prop *find_prop_named(Class *c, const char *name, Class **owner)
{
    for (; c; c = super_of(c))
        for (int i = 0; i < c->nprops; i++) if (strcmp(c->props[i].name, name) == 0) { if (owner) *owner = c; return &c->props[i]; }
    return NULL;
}

static Method *find_method(Class *c, const char *name)
{
    for (; c; c = super_of(c))
        for (int i = 0; i < c->nmethods; i++) if (strcmp(c->methods[i].name, name) == 0) return &c->methods[i];
    return NULL;
}

static int type_from_name(const char *t, uint8_t *type)
{
    static const struct { const char *n; uint8_t t; } map[] = {
        {"Boolean", DSKBOOLEAN}, {"Byte", DSKBYTE}, {"Character", DSKCHARACTER}, {"Integer", DSKINTEGER},
        {"Integer64", DSKINTEGER64}, {"Real", DSKREAL}, {"Decimal", DSKDECIMAL}, {"String", DSKJADESTRING},
        {"StringUtf8", DSKJADESTRINGUTF8}, {"Binary", DSKJADEBINARY}, {"Date", DSKDATE}, {"Time", DSKTIME},
        {"TimeStamp", DSKTIMESTAMP}, {"TimeStampInterval", DSKTIMESTAMPINTERVAL},
        {"TimeStampOffset", DSKTIMESTAMPOFFSET}, {"Point", DSKPOINT},
    };
    for (size_t i = 0; i < sizeof map / sizeof map[0]; i++) if (strcmp(map[i].n, t) == 0) { *type = map[i].t; return 1; }
    return 0;
}

/* Schema file: see samples/JoobSchema/SampleSchema.jschema for the format. */
static int load_schema(const char *path)
{
    FILE *f = fopen(path, "r");
    if (f == NULL) return 1019;
    char line[1024], schema[NAMELEN] = "RootSchema";
    Class *c = NULL;
    free(classes); classes = NULL; nclasses = 0;
    int cap = 0;
    while (fgets(line, sizeof line, f)) {
        char *hash = strchr(line, '#');
        if (hash) *hash = 0;
        char w[32][NAMELEN] = {{0}};
        int n = 0;
        for (char *t = strtok(line, " \t\r\n"); t && n < 32; t = strtok(NULL, " \t\r\n")) snprintf(w[n++], NAMELEN, "%s", t);
        if (n <= 0) continue;
        if (strcmp(w[0], "schema") == 0 && n >= 2) { snprintf(schema, NAMELEN, "%s", w[1]); c = NULL; }
        else if (strcmp(w[0], "class") == 0 && n >= 3) {
            if (nclasses == cap) classes = realloc(classes, sizeof(Class) * (cap = cap ? cap * 2 : 32));
            c = &classes[nclasses++];
            memset(c, 0, sizeof *c);
            snprintf(c->schema, NAMELEN, "%s", schema);
            snprintf(c->name, NAMELEN, "%s", w[1]);
            c->number = (uint32_t)strtoul(w[2], NULL, 10);
            if (n >= 4) snprintf(c->super, NAMELEN, "%s", w[3]);
            else if (strcmp(c->name, "Object") != 0) snprintf(c->super, NAMELEN, "Object");
            if (n >= 5 && !type_from_name(w[4], &c->elemType)) snprintf(c->member, NAMELEN, "%s", w[4]);
            if (n >= 6 && strcmp(w[5], "duplicates") == 0) c->allowDuplicates = 1;
        } else if (c && strcmp(w[0], "property") == 0 && n >= 3 && c->nprops < MAXPROPS) {
            Prop *p = &c->props[c->nprops++];
            memset(p, 0, sizeof *p);
            snprintf(p->name, NAMELEN, "%s", w[1]);
            p->number = (uint16_t)c->nprops;
            if (!type_from_name(w[2], &p->type)) { p->type = DSKOBJECTID; snprintf(p->refClass, NAMELEN, "%s", w[2]); }
            if (n >= 4) p->length = (uint32_t)strtoul(w[3], NULL, 10);
            if (p->type == DSKDECIMAL) { p->precision = (uint8_t)(p->length ? p->length : 12); p->scale = n >= 5 ? (uint8_t)atoi(w[4]) : 2; p->length = 0; }
        } else if (c && strcmp(w[0], "method") == 0 && n >= 3 && c->nmethods < MAXMETHODS) {
            Method *m = &c->methods[c->nmethods++];
            memset(m, 0, sizeof *m);
            snprintf(m->name, NAMELEN, "%s", w[1]);
            snprintf(m->op, sizeof m->op, "%s", w[2]);
            m->number = (uint16_t)(100 + c->nmethods);
            for (int i = 3; i < n && m->nargs < 4; i++) snprintf(m->args[m->nargs++], NAMELEN, "%s", w[i]);
        } else if (c && strcmp(w[0], "dynamic") == 0 && n >= 3 && c->nprops < MAXPROPS) {
            /* a property of the class's dynamic property cluster: reached by name only */
            Prop *p = &c->props[c->nprops++];
            memset(p, 0, sizeof *p);
            snprintf(p->name, NAMELEN, "%s", w[1]);
            p->number = (uint16_t)(1000 + c->nprops);
            p->dynamic = 1;
            if (!type_from_name(w[2], &p->type)) { p->type = DSKOBJECTID; snprintf(p->refClass, NAMELEN, "%s", w[2]); }
        } else if (c && strcmp(w[0], "builtin") == 0) {
            for (int i = 1; i < n && c->nmethods < MAXMETHODS; i++) {
                Method *m = &c->methods[c->nmethods++];
                memset(m, 0, sizeof *m);
                snprintf(m->name, NAMELEN, "%s", w[i]);
                snprintf(m->op, NAMELEN, "builtin");
                m->number = (uint16_t)(100 + c->nmethods);
            }
        } else if (c && strcmp(w[0], "key") == 0 && n >= 2 && c->nkeys < MAXKEYS) {
            Key *k = &c->keys[c->nkeys++];
            memset(k, 0, sizeof *k);
            snprintf(k->prop, NAMELEN, "%s", w[1]);
            for (int i = 2; i < n; i++) {
                if (strcmp(w[i], "descending") == 0) k->descending = 1;
                if (strcmp(w[i], "ignorecase") == 0) k->caseInsensitive = 1;
            }
        }
    }
    fclose(f);
    /* the kind of collection, the member class and the entry type come from the superclasses */
    for (int i = 0; i < nclasses; i++) {
        Class *k = &classes[i];
        for (Class *a = k; a; a = super_of(a)) {
            if (!k->member[0] && a->member[0]) snprintf(k->member, NAMELEN, "%s", a->member);
            if (!k->elemType && a->elemType) k->elemType = a->elemType;
            if (k->kind == K_OBJECT) {
                if (strcmp(a->name, "ObjectArray") == 0) k->kind = K_ARRAY;
                else if (strcmp(a->name, "Set") == 0) k->kind = K_SET;
                else if (strcmp(a->name, "MemberKeyDictionary") == 0) k->kind = K_DICT;
                else if (strcmp(a->name, "Array") == 0 && k->elemType) k->kind = K_PRIMARRAY;
                else if (strcmp(a->name, "JadeExternalKeyRTree") == 0) k->kind = K_RTREE;
            }
        }
    }
    return nclasses ? 0 : 1019;
}

/* ---------------------------------------------------------------- objects ---- */

typedef struct {
    uint32_t cls;              /* class that defines the property */
    uint16_t feat;
    uint8_t type;
    int64_t i;
    double r;
    char *s; uint32_t len;     /* strings and binaries */
    Oid o;
    uint8_t dec[16];
} Slot;

/* A value passed to or returned from a method: integral (i), real (r), text or bytes (s, len),
   or an object (o). */
typedef struct { uint8_t type; int64_t i; double r; const char *s; uint32_t len; Oid o; } Value;

typedef struct Object {
    Oid oid;
    int persistence;           /* as ClassPersistence: 1 transient, 2 persistent, 3 shared transient */
    int deleted;
    Slot *slots; int nslots;
    Oid *members; int nmembers;         /* object collections, in order (dictionaries: by key) */
    Slot *entries; int nentries;        /* primitive arrays */
    struct Lock { int process, type, duration; } locks[8]; int nlocks;
    int ownerProcess;                   /* transients */
    int edition;                        /* persistent objects: commits that created or changed it */
} Object;

static Object **objects;       /* by instance id */
static uint64_t nobjects;
static pthread_mutex_t mtx = PTHREAD_MUTEX_INITIALIZER;
#define LOCK() pthread_mutex_lock(&mtx)
#define UNLOCK() pthread_mutex_unlock(&mtx)

static Object *get_object(const Oid *o)
{
    if (o->instId == 0 || o->instId >= nobjects) return NULL;
    Object *ob = objects[o->instId];
    return ob && ob->oid.classNo == o->classNo ? ob : NULL;
}

static Object *new_object(uint32_t classNo, int persistence)
{
    if (nobjects == 0) { objects = calloc(1024, sizeof *objects); nobjects = 1; }
    if ((nobjects & (nobjects - 1)) == 0 && nobjects >= 1024) objects = realloc(objects, sizeof *objects * nobjects * 2);
    Object *ob = calloc(1, sizeof *ob);
    ob->oid.classNo = classNo;
    ob->oid.instId = nobjects;
    ob->persistence = persistence;
    objects[nobjects++] = ob;
    return ob;
}

static Slot *get_slot(Object *ob, uint32_t cls, uint16_t feat, int create)
{
    for (int i = 0; i < ob->nslots; i++) if (ob->slots[i].cls == cls && ob->slots[i].feat == feat) return &ob->slots[i];
    if (!create) return NULL;
    ob->slots = realloc(ob->slots, sizeof(Slot) * (ob->nslots + 1));
    Slot *s = &ob->slots[ob->nslots++];
    memset(s, 0, sizeof *s);
    s->cls = cls; s->feat = feat;
    return s;
}

static void free_object_data(Object *ob)
{
    for (int i = 0; i < ob->nslots; i++) free(ob->slots[i].s);
    for (int i = 0; i < ob->nentries; i++) free(ob->entries[i].s);
    free(ob->slots); free(ob->members); free(ob->entries);
    ob->slots = NULL; ob->members = NULL; ob->entries = NULL;
    ob->nslots = ob->nmembers = ob->nentries = 0;
}

static void copy_object_data(Object *to, const Object *from)
{
    to->nslots = from->nslots; to->nmembers = from->nmembers; to->nentries = from->nentries;
    to->slots = from->nslots ? malloc(sizeof(Slot) * from->nslots) : NULL;
    to->members = from->nmembers ? malloc(sizeof(Oid) * from->nmembers) : NULL;
    to->entries = from->nentries ? malloc(sizeof(Slot) * from->nentries) : NULL;
    if (from->nslots) memcpy(to->slots, from->slots, sizeof(Slot) * from->nslots);
    if (from->nmembers) memcpy(to->members, from->members, sizeof(Oid) * from->nmembers);
    if (from->nentries) memcpy(to->entries, from->entries, sizeof(Slot) * from->nentries);
    for (int i = 0; i < to->nslots; i++) if (to->slots[i].s) { char *s = malloc(to->slots[i].len + 1); memcpy(s, to->slots[i].s, to->slots[i].len + 1); to->slots[i].s = s; }
    for (int i = 0; i < to->nentries; i++) if (to->entries[i].s) { char *s = malloc(to->entries[i].len + 1); memcpy(s, to->entries[i].s, to->entries[i].len + 1); to->entries[i].s = s; }
}

/* ---------------------------------------------------------------- processes ---- */

typedef void (*NoteCallback)(void *info);
typedef int (*ExceptionCallback)(void *info);

typedef struct {
    int used;
    int number;
    char schema[NAMELEN];
    int inTransaction, inLoad;
    NoteCallback noteCb;
    ExceptionCallback excCb;
    Object *process;           /* the process's own object (its oid identifies it) */
    Object *app;               /* the application object of the process */
    /* undo log of the open transaction: copies of objects as they were, and objects created */
    struct Undo { uint64_t inst; Object *before; int created; } *undo; int nundo;
} Process;

#define MAXPROC 64
static Process procs[MAXPROC];
static __thread Process *threadProcess;
static int nodeStarted;
static Object *systemObj, *nodeObj, *globalObj, *rootSchemaObj;

static Process *proc_of(const Handle *h)
{
    if (h == NULL || h->number == 0 || h->number > MAXPROC) return NULL;
    Process *p = &procs[h->number - 1];
    return p->used ? p : NULL;
}

static uint32_t class_no_named(const char *name, uint32_t fallback)
{
    Class *c = class_by_name(NULL, name);
    return c ? c->number : fallback;
}

/* The schema file is read again when it changed since it was read (a schema load merged
   classes into it); objects and the meta-schema objects made at node start stay. */
static time_t loadedSchemaTime;
static void refresh_schema(void)
{
    struct stat st;
    if (!loadedSchemaFile[0] || stat(loadedSchemaFile, &st) != 0 || st.st_mtime == loadedSchemaTime) return;
    if (load_schema(loadedSchemaFile) == 0) loadedSchemaTime = st.st_mtime;
}

static int ensure_schema(const char *iniFile)
{
    if (nclasses) { refresh_schema(); return 0; }
    char value[1024], path[2048];
    FILE *f = fopen(iniFile, "r");
    if (f == NULL) return 125;
    value[0] = 0;
    char line[2048]; int in = 0;
    while (fgets(line, sizeof line, f)) {
        char *s = line; while (isspace((unsigned char)*s)) s++;
        if (*s == '[') { in = strncasecmp(s, "[JoobEngine]", 12) == 0; continue; }
        if (in && strncasecmp(s, "SchemaFile", 10) == 0 && strchr(s, '=')) {
            char *v = strchr(s, '=') + 1; while (isspace((unsigned char)*v)) v++;
            snprintf(value, sizeof value, "%s", v);
            char *e = value + strlen(value); while (e > value && isspace((unsigned char)e[-1])) *--e = 0;
        }
    }
    fclose(f);
    if (!value[0]) return 1019;
    if (value[0] == '/') snprintf(path, sizeof path, "%s", value);
    else {
        snprintf(path, sizeof path, "%s", iniFile);
        char *slash = strrchr(path, '/');
        if (slash) slash[1] = 0; else path[0] = 0;
        strncat(path, value, sizeof path - strlen(path) - 1);
    }
    snprintf(loadedSchemaFile, sizeof loadedSchemaFile, "%s", path);
    struct stat st;
    if (stat(path, &st) == 0) loadedSchemaTime = st.st_mtime;
    snprintf(logDirectory, sizeof logDirectory, "%s", iniFile);
    char *last = strrchr(logDirectory, '/');
    if (last) *last = 0; else strcpy(logDirectory, ".");
    return load_schema(path);
}

static Object *build_meta(void);
static void journal_start(void);

/* Running counters that System::getStatistics reports, in its parameter order. */
enum { ST_COMMITS, ST_ABORTS, ST_GETS, ST_QUEUED_LOCKS, ST_CREATES, ST_DELETES, ST_UPDATES, ST_LOCKS, ST_UNLOCKS,
       ST_BEGIN_NOTES, ST_END_NOTES, ST_DELIVERED_NOTES, ST_METHODS, ST_COUNT };
static int64_t stats[ST_COUNT];
static void set_named(Object *ob, const char *prop, Value v);
static Object *named_oid(Object *ob, const char *prop);
static Value v_text(const char *t);
static Value v_int(int64_t i);
static Value v_oid(const Oid *o);
static void add_meta_member(Object *coll, Object *member);
static Object *new_meta_collection(Object *owner, const char *prop, const char *className);

/* ---------------------------------------------------------------- node ---- */

#define MAXNODES 16
static char nodePaths[MAXNODES][1024];

int joobInitialize(Handle *node, const char *pathDir, const char *serverMode, const char *iniFile)
{
    (void)pathDir; (void)serverMode;
    LOCK();
    int rc = ensure_schema(iniFile ? iniFile : "");
    if (rc == 0 && !nodeStarted) {
        nodeStarted = 1;
        rootSchemaObj = build_meta();
        journal_start();
        if (rootSchemaObj == NULL) rootSchemaObj = new_object(class_no_named("Schema", 1), 1);
        globalObj = new_object(class_no_named("Global", 60), 1);
        systemObj = new_object(class_no_named("System", 61), 1);
        nodeObj = new_object(class_no_named("Node", 62), 1);
        /* the node: this machine and process, with its processes; the system lists its nodes */
        char host[256] = "localhost";
        gethostname(host, sizeof host - 1);
        set_named(nodeObj, "name", v_text(host));
        set_named(nodeObj, "osID", v_int(getpid()));
        set_named(nodeObj, "system", v_oid(&systemObj->oid));
        new_meta_collection(nodeObj, "processes", "ProcessDict");
        set_named(systemObj, "name", v_text("SampleSystem"));
        add_meta_member(new_meta_collection(systemObj, "nodes", "NodeDict"), nodeObj);
    }
    /* each data source is a node of its own (its own database identity), over the one store */
    int number = 0;
    for (int i = 0; rc == 0 && i < MAXNODES; i++)
        if (nodePaths[i][0] == 0 || strcmp(nodePaths[i], pathDir ? pathDir : "") == 0) {
            snprintf(nodePaths[i], sizeof nodePaths[i], "%s", pathDir ? pathDir : "");
            number = i + 1;
            break;
        }
    UNLOCK();
    if (rc) return rc;
    node->number = (uint32_t)(number ? number : 1);
    node->pInternals = &procs;
    return 0;
}

int joobFinalize(Handle *node, int disposing)
{
    (void)disposing;
    node->number = 0;
    return 0;
}

int joobRegisterManagedCallBack(Handle *node, void *callback, int id)
{
    (void)node; (void)callback; (void)id;
    return 0;
}

int joobEnvironmentUUIDs(Handle *node, char *env, int envCap, char *db, int dbCap)
{
    /* the environment is the stand-in's; the database is told apart by the node's data source */
    uint64_t hash = 1469598103934665603ULL;
    for (const char *c = node && node->number >= 1 && node->number <= MAXNODES ? nodePaths[node->number - 1] : ""; *c; c++)
        hash = (hash ^ (unsigned char)*c) * 1099511628211ULL;
    snprintf(env, envCap, "%s", "6a6f6f62-0000-4000-8000-656e67696e65");
    snprintf(db, dbCap, "6a6f6f62-0000-4000-8000-%012llx", (unsigned long long)(hash & 0xffffffffffffULL));
    return 0;
}

uint32_t joobMapClassIdToClassNo(uint32_t classId, int isJadeUserClassOk)
{
    (void)isJadeUserClassOk;
    return classId;
}

/* ---------------------------------------------------------------- sign-on ---- */

int joobSignOn(Handle *node, Handle *proc, Handle *sec, const char *schema, const char *app, const char *user,
               const char *password, int integrated, int mode, int usage, ExceptionCallback excCb,
               NoteCallback noteCb, void *genericCb)
{
    (void)app; (void)user; (void)password; (void)integrated; (void)mode; (void)usage; (void)genericCb;
    if (node == NULL || node->number == 0) return 1000;
    LOCK();
    refresh_schema();
    int found = 0;
    for (int i = 0; i < nclasses; i++) if (strcasecmp(classes[i].schema, schema ? schema : "") == 0) found = 1;
    if (!found) { UNLOCK(); return 1213; }
    /* An agent that signs on again with its own callbacks (rehydrating a pooled agent) gets its
       process back, with the same process object. */
    for (int j = 0; j < MAXPROC; j++)
        if (procs[j].used && procs[j].excCb == excCb && procs[j].noteCb == noteCb) {
            snprintf(procs[j].schema, NAMELEN, "%s", schema);
            UNLOCK();
            proc->number = sec->number = (uint32_t)procs[j].number;
            proc->pInternals = &procs[j];
            sec->pInternals = NULL;
            threadProcess = &procs[j];
            return 0;
        }
    int i = 0;
    while (i < MAXPROC && procs[i].used) i++;
    if (i == MAXPROC) { UNLOCK(); return 1000; }
    Process *p = &procs[i];
    memset(p, 0, sizeof *p);
    p->used = 1;
    p->number = i + 1;
    snprintf(p->schema, NAMELEN, "%s", schema);
    p->excCb = excCb;
    p->noteCb = noteCb;
    p->process = new_object(class_no_named("Process", 64), 1);
    p->process->ownerProcess = p->number;
    /* the process's own object: who signed on, when, on which node */
    set_named(p->process, "userCode", v_text(user && *user ? user : "Guest"));
    set_named(p->process, "signOnUserCode", v_text(user && *user ? user : "Guest"));
    set_named(p->process, "number", v_int(p->number));
    set_named(p->process, "node", v_oid(&nodeObj->oid));
    set_named(p->process, "status", v_int(1));
    time_t now = time(NULL);
    struct tm tm; gmtime_r(&now, &tm);
    uint32_t day = (uint32_t)(now / 86400 + 2440588), ms = (uint32_t)((tm.tm_hour * 3600 + tm.tm_min * 60 + tm.tm_sec) * 1000);
    Value ts = v_int((int64_t)(((uint64_t)ms << 32) | day)); ts.type = DSKTIMESTAMP;
    set_named(p->process, "signOnTime", ts);
    add_meta_member(named_oid(nodeObj, "processes"), p->process);
    p->app = new_object(class_no_named("Application", 63), 1);
    p->app->ownerProcess = p->number;
    UNLOCK();
    proc->number = (uint32_t)p->number;
    proc->pInternals = p;
    sec->number = (uint32_t)p->number;
    sec->pInternals = NULL;
    threadProcess = p;
    return 0;
}

static void release_locks(Process *p, int transactionOnly);
static void end_notifications_of(Process *p);
static void remove_from_collections(const Oid *o);

int joobSignOff(Handle *proc, int disposing)
{
    (void)disposing;
    LOCK();
    Process *p = proc_of(proc);
    if (p == NULL) { UNLOCK(); return 0; }
    release_locks(p, 0);
    end_notifications_of(p);
    /* transients of the process go with it */
    for (uint64_t i = 1; i < nobjects; i++)
        if (objects[i] && objects[i]->persistence == 1 && objects[i]->ownerProcess == p->number) objects[i]->deleted = 1;
    if (p->process) { p->process->deleted = 1; remove_from_collections(&p->process->oid); }
    free(p->undo);
    memset(p, 0, sizeof *p);
    UNLOCK();
    if (threadProcess == p) threadProcess = NULL;
    return 0;
}

int joobClearThreadContext(Handle *proc)
{
    Process *p = threadProcess;
    proc->number = p ? (uint32_t)p->number : 0;
    proc->pInternals = p;
    threadProcess = NULL;
    return 0;
}

int joobSetThreadContext(Handle *proc)
{
    threadProcess = proc_of(proc);
    return 0;
}

int joobHibernateProcess(Handle *proc, int endNotifications, int purgeTransients)
{
    (void)purgeTransients;
    LOCK();
    Process *p = proc_of(proc);
    if (p && endNotifications) end_notifications_of(p);
    UNLOCK();
    return 0;
}

static Object *schema_object(const char *name);

/* The process's system variables; the current schema is the one it signed on to, and there is
   no web session. */
int joobGetExecInstances(Handle *proc, Oid *global, Oid *app, Oid *rootschema, Oid *schema, Oid *system,
                         Oid *node, Oid *process, Oid *session)
{
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    Object *current = schema_object(p->schema);
    *global = globalObj->oid;
    *app = p->app->oid;
    *rootschema = rootSchemaObj->oid;
    *schema = current ? current->oid : rootSchemaObj->oid;
    *system = systemObj->oid;
    *node = nodeObj->oid;
    *process = p->process->oid;
    memset(session, 0, sizeof *session);
    return 0;
}

int joobGetSystemStatus(Handle *proc, uint32_t *inTx, uint32_t *inTransientTx, uint32_t *inLoad, uint32_t *inLock,
                        uint32_t *inException, uint32_t *unicode, void *currMethod)
{
    (void)currMethod;
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    *inTx = (uint32_t)p->inTransaction;
    *inTransientTx = 0;
    *inLoad = (uint32_t)p->inLoad;
    *inLock = 0;
    *inException = 0;
    *unicode = 0;
    return 0;
}

int joobGetSchemaAndClassNameFromClassNo(Handle *proc, uint32_t classNo, int userOk, char *schema, int schemaCap,
                                         char *name, int nameCap, uint8_t *isJadeUserClass)
{
    (void)proc; (void)userOk;
    Class *c = class_by_no(classNo);
    *isJadeUserClass = 0;
    if (c == NULL) return 1046;
    snprintf(schema, schemaCap, "%s", c->schema);
    snprintf(name, nameCap, "%s", c->name);
    return 0;
}

/* ---------------------------------------------------------------- metadata ---- */

#pragma pack(push, 1)
typedef struct { uint32_t classNo; Oid oid; uint16_t propertyCount, methodCount, keyCount; uint8_t allowDuplicates; } MdClass;
typedef struct { char name[NAMELEN]; uint32_t classNo; uint16_t number; uint8_t level, isJade, isSafe, executionLocation; } MdMethod;
typedef struct {
    uint16_t number; char name[NAMELEN]; uint8_t type; char refClass[NAMELEN]; uint32_t refClassNumber;
    uint8_t precision, scaleFactor; uint32_t length; uint8_t level; uint16_t subID;
} MdProperty;
typedef struct { MdProperty key; uint8_t descending; uint32_t sortOrder; uint8_t caseInsensitive; uint16_t keypathCount; } MdKey;
#pragma pack(pop)

/* The class object (its oid answers class messages such as firstInstance) is instance 0 of a
   class's number with sublevel 1, so it never clashes with an instance. */
static Oid class_oid(Class *c)
{
    Oid o; memset(&o, 0, sizeof o);
    o.classNo = c->number; o.instId = 0; o.sublevel = 1;
    return o;
}

static void fill_md_property(MdProperty *mp, Class *owner, Prop *p)
{
    memset(mp, 0, sizeof *mp);
    mp->number = p->number;
    snprintf(mp->name, NAMELEN, "%s", p->name);
    mp->type = p->type;
    snprintf(mp->refClass, NAMELEN, "%s", p->refClass);
    Class *rc = p->refClass[0] ? class_by_name(NULL, p->refClass) : NULL;
    mp->refClassNumber = rc ? rc->number : 0;
    mp->precision = p->precision;
    mp->scaleFactor = p->scale;
    mp->length = p->length;
    mp->level = 2;
    (void)owner;
}

int joobGetMetaData(Handle *proc, const char *schema, const char *className, void **out)
{
    (void)proc;
    LOCK();
    Class *c = class_by_name(schema, className);
    if (c == NULL) { UNLOCK(); *out = NULL; return 1003; }
    /* own properties and those inherited */
    int np = 0, nm = 0;
    for (Class *k = c; k; k = super_of(k)) {
        for (int i = 0; i < k->nprops; i++) np += !k->props[i].dynamic;
        for (int i = 0; i < k->nmethods; i++) nm += find_method(c, k->methods[i].name) == &k->methods[i];
    }
    Class *member = c->member[0] ? class_by_name(NULL, c->member) : NULL;
    size_t size = sizeof(MdClass) + np * sizeof(MdProperty) + nm * sizeof(MdMethod) + c->nkeys * sizeof(MdKey);
    char *buf = calloc(1, size), *at = buf;
    MdClass *mc = (MdClass *)at; at += sizeof *mc;
    mc->classNo = c->number;
    mc->oid = class_oid(c);
    mc->propertyCount = (uint16_t)np;
    mc->methodCount = (uint16_t)nm;
    mc->keyCount = (uint16_t)c->nkeys;
    mc->allowDuplicates = (uint8_t)c->allowDuplicates;
    for (Class *k = c; k; k = super_of(k))
        for (int i = 0; i < k->nprops; i++)
            if (!k->props[i].dynamic) { fill_md_property((MdProperty *)at, k, &k->props[i]); at += sizeof(MdProperty); }
    for (Class *k = c; k; k = super_of(k))
        for (int i = 0; i < k->nmethods; i++) {
            if (find_method(c, k->methods[i].name) != &k->methods[i]) continue;   /* redefined below */
            MdMethod *mm = (MdMethod *)at; at += sizeof *mm;
            snprintf(mm->name, NAMELEN, "%s", k->methods[i].name);
            mm->classNo = k->number;
            mm->number = k->methods[i].number;
            mm->level = 2;
            mm->isJade = 1;
        }
    for (int i = 0; i < c->nkeys; i++) {
        MdKey *mk = (MdKey *)at; at += sizeof *mk;
        Class *owner = NULL;
        Prop *p = member ? find_prop_named(member, c->keys[i].prop, &owner) : NULL;
        if (p) fill_md_property(&mk->key, owner, p);
        else snprintf(mk->key.name, NAMELEN, "%s", c->keys[i].prop);
        mk->descending = (uint8_t)c->keys[i].descending;
        mk->sortOrder = 0;
        mk->caseInsensitive = (uint8_t)c->keys[i].caseInsensitive;
        mk->keypathCount = 0;
    }
    UNLOCK();
    *out = buf;
    return 0;
}

int joobFreeMetaData(void *md)
{
    free(md);
    return 0;
}

/* ---------------------------------------------------------------- transactions ---- */

static void *take_pending_v(Process *p, int *n);
static void *system_events_v(Process *p, int *n);
static void deliver_v(void *list, int n, int send);
static void journal_transaction(Process *p);

static void undo_free(Process *p)
{
    for (int i = 0; i < p->nundo; i++) if (p->undo[i].before) { free_object_data(p->undo[i].before); free(p->undo[i].before); }
    free(p->undo); p->undo = NULL; p->nundo = 0;
}

static void undo_add(Process *p, Object *ob, int created)
{
    for (int i = 0; i < p->nundo; i++) if (p->undo[i].inst == ob->oid.instId) return;
    p->undo = realloc(p->undo, sizeof *p->undo * (p->nundo + 1));
    struct Undo *u = &p->undo[p->nundo++];
    u->inst = ob->oid.instId;
    u->created = created;
    u->before = NULL;
    if (!created) { u->before = calloc(1, sizeof(Object)); *u->before = *ob; copy_object_data(u->before, ob); }
}

/* ---- locks: each object keeps the locks that processes hold on it ---- */

enum { LOCK_NONE, LOCK_SHARED, LOCK_RESERVE, LOCK_EXCLUSIVE, LOCK_UPDATE };

typedef struct { int duration, timeoutMs, type; Oid lockedBy, target; } LockInfo;

/* A lock held by another process that the request cannot share: an exclusive lock on either
   side, or two reserve locks. */
static struct Lock *lock_conflict(Object *ob, int process, int type)
{
    for (int i = 0; i < ob->nlocks; i++) {
        struct Lock *l = &ob->locks[i];
        if (l->process == process) continue;
        if (type == LOCK_EXCLUSIVE || l->type == LOCK_EXCLUSIVE || (type == LOCK_RESERVE && l->type == LOCK_RESERVE)) return l;
    }
    return NULL;
}

static void grant_lock(Object *ob, int process, int type, int duration)
{
    for (int i = 0; i < ob->nlocks; i++)
        if (ob->locks[i].process == process) {
            if (type == LOCK_EXCLUSIVE || ob->locks[i].type == LOCK_NONE) ob->locks[i].type = type;
            if (duration > ob->locks[i].duration) ob->locks[i].duration = duration;
            return;
        }
    if (ob->nlocks < 8) { struct Lock l = { process, type, duration }; ob->locks[ob->nlocks++] = l; stats[ST_LOCKS]++; }
}

static Oid process_oid(int number)
{
    Oid o; memset(&o, 0, sizeof o);
    if (number >= 1 && number <= MAXPROC && procs[number - 1].used && procs[number - 1].process) o = procs[number - 1].process->oid;
    return o;
}

static LockInfo lock_info(Object *ob, struct Lock *held, int type, int duration, int timeoutMs)
{
    LockInfo li; memset(&li, 0, sizeof li);
    li.type = type; li.duration = duration; li.timeoutMs = timeoutMs;
    li.target = ob->oid;
    li.lockedBy = process_oid(held->process);
    return li;
}

/* Before an update: persistent objects change only in a transaction; the process takes an
   exclusive lock for the transaction (refused while another process holds a lock). The
   object's state is kept for an abort. */
static __thread LockInfo lastConflict;
static int touch(Process *p, Object *ob)
{
    if (ob->deleted) return 1072;
    if (ob->persistence == 1 || ob->persistence == 3) return 0;
    if (!p->inTransaction && !p->inLoad) return 1048;
    struct Lock *held = lock_conflict(ob, p->number, LOCK_EXCLUSIVE);
    if (held) { lastConflict = lock_info(ob, held, LOCK_EXCLUSIVE, 0, 0); return 1027; }
    grant_lock(ob, p->number, LOCK_EXCLUSIVE, 0);
    undo_add(p, ob, 0);
    stats[ST_UPDATES]++;
    return 0;
}

/* ---- errors: the engine reports each error of a process to its exception callback first,
   as a parameter list (exception class, code, text, category, resumable, ... lock details),
   then returns it ---- */

static DskParam *new_param(uint16_t format)
{
    DskParam *dp = calloc(1, sizeof(DskParam));
    dp->format = format;
    return dp;
}

static DskParam *int_param(int32_t v) { DskParam *dp = new_param(DSKINTEGER); *(int32_t *)dp->body = v; return dp; }
static DskParam *oid_param(const Oid *o) { DskParam *dp = new_param(DSKOBJECTID); if (o) memcpy(dp->body, o, sizeof(Oid)); return dp; }
static DskParam *text_param(const char *t)
{
    DskParam *dp = new_param(DSKJADESTRING);
    size_t n = strlen(t ? t : "");
    char *s = malloc(n + 1);
    memcpy(s, t ? t : "", n + 1);
    joob_param_ptr(dp) = s;
    joob_param_len(dp) = (uint32_t)n;
    return dp;
}

static int raise_error(Process *p, int rc, const LockInfo *li)
{
    if (rc == 0 || p == NULL || p->excCb == NULL) return rc;
    DskParam *e[18];
    Oid none; memset(&none, 0, sizeof none);
    const char *text = joob_error_text(rc);
    e[0] = int_param(1024);                    /* exception class: a system exception */
    e[1] = int_param(rc);
    e[2] = text_param(text ? text : "");
    e[3] = int_param(0);
    e[4] = new_param(DSKBOOLEAN);             /* not resumable */
    e[5] = int_param(0);                       /* category */
    e[6] = text_param("");                     /* error item */
    e[7] = oid_param(li ? &li->target : &none);
    e[8] = text_param("");                     /* extended text */
    e[9] = new_param(DSKCHARACTER); *(uint16_t *)e[9]->body = '0';
    e[10] = int_param(0);
    e[11] = int_param(0);
    e[12] = int_param(li ? li->duration : 0);
    e[13] = int_param(li ? li->timeoutMs : 0);
    e[14] = int_param(li ? li->type : 0);
    e[15] = oid_param(li ? &li->lockedBy : &none);
    e[16] = oid_param(li ? &li->target : &none);
    e[17] = oid_param(&none);
    DskParam *list = new_param(DSKPARAMLIST);
    *(uint16_t *)list->body = 18;
    for (int i = 0; i < 18; i++) *(DskParam **)(list->body + 8 + 8 * i) = e[i];
    p->excCb(list);
    for (int i = 0; i < 18; i++) { if (e[i]->format == DSKJADESTRING) free(joob_param_ptr(e[i])); free(e[i]); }
    free(list);
    return rc;
}

/* The error of a process call, reported as above (lock conflicts with their details). */
static int fail(const Handle *proc, int rc)
{
    if (rc == 0) return 0;
    return raise_error(proc_of(proc), rc, rc == 1027 ? &lastConflict : NULL);
}

int joobBeginTransaction(Handle *proc, int type)
{
    (void)type;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : p->inTransaction ? 1025 : 0;
    if (rc == 0) p->inTransaction = 1;
    UNLOCK();
    return fail(proc, rc);
}

int joobEndTransaction(Handle *proc, int type)
{
    (void)type;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : !p->inTransaction ? 1026 : 0;
    void *events = NULL, *sysEvents = NULL; int nevents = 0, nsysEvents = 0;
    if (rc == 0) {
        sysEvents = system_events_v(p, &nsysEvents);
        journal_transaction(p);
        p->inTransaction = 0; undo_free(p); release_locks(p, 1); events = take_pending_v(p, &nevents); stats[ST_COMMITS]++;
    }
    UNLOCK();
    deliver_v(sysEvents, nsysEvents, 1);
    deliver_v(events, nevents, 1);
    return fail(proc, rc);
}

int joobAbortTransaction(Handle *proc, int type)
{
    (void)type;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : !p->inTransaction ? 1026 : 0;
    if (rc == 0) {
        for (int i = p->nundo - 1; i >= 0; i--) {
            Object *ob = objects[p->undo[i].inst];
            if (p->undo[i].created) { ob->deleted = 1; continue; }
            free_object_data(ob);
            Object *b = p->undo[i].before;
            ob->deleted = b->deleted;
            ob->slots = b->slots; ob->nslots = b->nslots;
            ob->members = b->members; ob->nmembers = b->nmembers;
            ob->entries = b->entries; ob->nentries = b->nentries;
            free(b);
            p->undo[i].before = NULL;
        }
        undo_free(p);
        p->inTransaction = 0;
        release_locks(p, 1);
        stats[ST_ABORTS]++;
    }
    int nevents = 0;
    void *events = rc == 0 ? take_pending_v(p, &nevents) : NULL;
    UNLOCK();
    deliver_v(events, nevents, 0);
    return fail(proc, rc);
}

int joobBeginLoad(Handle *proc)
{
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    p->inLoad = 1;
    return 0;
}

int joobEndLoad(Handle *proc)
{
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    p->inLoad = 0;
    return 0;
}

/* ---------------------------------------------------------------- create / delete ---- */

int joobCreateObject(Handle *proc, Oid *oid, int persistence, DskParam *in, DskParam *out)
{
    (void)in; (void)out;
    LOCK();
    Process *p = proc_of(proc);
    Class *c = class_by_no(oid->classNo);
    int rc = p == NULL ? 1000 : c == NULL ? 1046 : 0;
    if (persistence == 0) persistence = 2;
    if (rc == 0 && persistence == 2 && !p->inTransaction && !p->inLoad) rc = 1048;
    if (rc == 0) {
        Object *ob = new_object(c->number, persistence);
        ob->ownerProcess = p->number;
        if (persistence == 2) { undo_add(p, ob, 1); grant_lock(ob, p->number, LOCK_EXCLUSIVE, 0); }
        stats[ST_CREATES]++;
        *oid = ob->oid;
    }
    UNLOCK();
    return fail(proc, rc);
}

static void remove_from_collections(const Oid *o);

int joobDeleteObject(Handle *proc, Oid *oid, DskParam *in, DskParam *out)
{
    (void)in; (void)out;
    LOCK();
    Process *p = proc_of(proc);
    Object *ob = get_object(oid);
    int rc = p == NULL ? 1000 : ob == NULL ? 4 : touch(p, ob);
    if (rc == 0) { ob->deleted = 1; remove_from_collections(oid); stats[ST_DELETES]++; }
    UNLOCK();
    return fail(proc, rc);
}

int joobIsValidObject(Handle *proc, Oid *oid, uint8_t *valid)
{
    (void)proc;
    LOCK();
    Object *ob = get_object(oid);
    *valid = ob != NULL && !ob->deleted;
    UNLOCK();
    return 0;
}

/* ---------------------------------------------------------------- properties ---- */

/* Finds the object and the property slot for a read (create == 0) or an update. */
static int prop_access(const Handle *proc, const Oid *oid, uint32_t classNo, uint32_t feature, int update,
                       Process **pp, Object **obp, Prop **propp, Slot **slotp)
{
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    Object *ob = get_object(oid);
    if (ob == NULL) return 4;
    if (ob->deleted) return 1072;
    Class *owner = NULL;
    Prop *pr = find_prop(class_by_no(ob->oid.classNo), classNo, feature, &owner);
    if (pr == NULL) return 1011;
    if (update) { int rc = touch(p, ob); if (rc) return rc; } else stats[ST_GETS]++;
    *pp = p; *obp = ob; *propp = pr;
    *slotp = get_slot(ob, owner->number, pr->number, update);
    return 0;
}

#define GET_PROLOGUE \
    Process *p; Object *ob; Prop *pr; Slot *sl; \
    LOCK(); \
    int rc = prop_access(proc, oid, classNo, feature, 0, &p, &ob, &pr, &sl); \
    if (rc) { UNLOCK(); return fail(proc, rc); }
#define SET_PROLOGUE \
    Process *p; Object *ob; Prop *pr; Slot *sl; \
    LOCK(); \
    int rc = prop_access(proc, oid, classNo, feature, 1, &p, &ob, &pr, &sl); \
    if (rc) { UNLOCK(); return fail(proc, rc); } \
    (void)p; (void)ob;

/* An integral TimeStamp goes to the library with the day in the high half and the milliseconds in the
   low half (010's Helpers.Long2DateTime); it is stored as a DskTimestamp {date, time}. */
static int64_t integral_out(int type, int64_t v)
{
    uint64_t u = (uint64_t)v;
    return type == DSKTIMESTAMP ? (int64_t)((u << 32) | (u >> 32)) : v;
}

int joobGetPropertyIntegral(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, uint8_t level, void **fh,
                            int type, int64_t *value)
{
    (void)level; (void)fh;
    GET_PROLOGUE
    *value = integral_out(type, sl ? sl->i : 0);
    UNLOCK();
    return 0;
}

int joobGetPropertyReal(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, double *value)
{
    GET_PROLOGUE
    *value = sl ? sl->r : 0;
    UNLOCK();
    return 0;
}

int joobGetPropertyString(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, char *value, int maxLength)
{
    GET_PROLOGUE
    snprintf(value, (size_t)maxLength + 1, "%s", sl && sl->s ? sl->s : "");
    UNLOCK();
    return 0;
}

int joobGetPropertyBlock(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, int type, char **memory, uint32_t *size)
{
    (void)type;
    GET_PROLOGUE
    uint32_t n = sl && sl->s ? sl->len : 0;
    *memory = malloc(n + 1);
    if (n) memcpy(*memory, sl->s, n);
    (*memory)[n] = 0;
    *size = n;
    UNLOCK();
    return 0;
}

int joobGetPropertyBlockFree(void *memory)
{
    free(memory);
    return 0;
}

int joobGetPropertyDskObjectId(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, Oid *value)
{
    GET_PROLOGUE
    Object *target = sl ? get_object(&sl->o) : NULL;
    if (target && !target->deleted) *value = sl->o; else memset(value, 0, sizeof *value);
    UNLOCK();
    return 0;
}

int joobGetPropertyTimeStampOffset(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, void *value)
{
    GET_PROLOGUE
    if (sl) memcpy(value, sl->dec, 12); else memset(value, 0, 12);
    UNLOCK();
    return 0;
}

static int set_integral(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, int64_t v)
{
    SET_PROLOGUE
    sl->type = pr->type;
    sl->i = v;
    UNLOCK();
    return 0;
}

int joobSetPropertyBoolean(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int32_t v) { return set_integral(proc, oid, c, f, v != 0); }
int joobSetPropertyByte(Handle *proc, Oid *oid, uint32_t c, uint32_t f, uint32_t v) { return set_integral(proc, oid, c, f, (uint8_t)v); }
int joobSetPropertyCharacter(Handle *proc, Oid *oid, uint32_t c, uint32_t f, uint16_t v) { return set_integral(proc, oid, c, f, v); }
int joobSetPropertyDate(Handle *proc, Oid *oid, uint32_t c, uint32_t f, uint32_t v) { return set_integral(proc, oid, c, f, v); }
int joobSetPropertyTime(Handle *proc, Oid *oid, uint32_t c, uint32_t f, uint32_t v) { return set_integral(proc, oid, c, f, v); }
int joobSetPropertyInteger32(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int32_t v) { return set_integral(proc, oid, c, f, v); }
int joobSetPropertyInteger64(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int64_t v) { return set_integral(proc, oid, c, f, v); }
int joobSetPropertyTimeStamp(Handle *proc, Oid *oid, uint32_t c, uint32_t f, uint64_t v) { return set_integral(proc, oid, c, f, (int64_t)v); }
int joobSetPropertyTimeStampInterval(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int64_t v) { return set_integral(proc, oid, c, f, v); }

int joobSetPropertyPoint(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int32_t x, int32_t y)
{
    /* read back as one long: x in the low half, y in the high half */
    return set_integral(proc, oid, c, f, (int64_t)(((uint64_t)(uint32_t)y << 32) | (uint32_t)x));
}

int joobSetPropertyReal(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, double v)
{
    SET_PROLOGUE
    sl->type = pr->type;
    sl->r = v;
    UNLOCK();
    return 0;
}

static int set_bytes(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, const void *v, uint32_t n)
{
    SET_PROLOGUE
    if (pr->length && n > pr->length && pr->type == DSKJADESTRING) n = pr->length;
    free(sl->s);
    sl->s = malloc(n + 1);
    if (n) memcpy(sl->s, v, n);
    sl->s[n] = 0;
    sl->len = n;
    sl->type = pr->type;
    UNLOCK();
    return 0;
}

int joobSetPropertyString(Handle *proc, Oid *oid, uint32_t c, uint32_t f, const char *v)
{
    return set_bytes(proc, oid, c, f, v ? v : "", v ? (uint32_t)strlen(v) : 0);
}

int joobSetPropertyStringUtf8(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int32_t chars, int32_t bytes, const void *v)
{
    (void)chars;
    return set_bytes(proc, oid, c, f, v, (uint32_t)bytes);
}

int joobSetPropertyBinaryBlock(Handle *proc, Oid *oid, uint32_t c, uint32_t f, int32_t n, const void *v)
{
    return set_bytes(proc, oid, c, f, v, (uint32_t)n);
}

int joobSetPropertyDskObjectId(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, Oid *value)
{
    SET_PROLOGUE
    sl->type = DSKOBJECTID;
    sl->o = *value;
    UNLOCK();
    return 0;
}

int joobSetPropertyDecimal(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, const void *value)
{
    SET_PROLOGUE
    sl->type = DSKDECIMAL;
    memcpy(sl->dec, value, 16);
    UNLOCK();
    return 0;
}

int joobSetPropertyTimeStampOffset(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, const void *value)
{
    SET_PROLOGUE
    sl->type = DSKTIMESTAMPOFFSET;
    memcpy(sl->dec, value, 12);
    UNLOCK();
    return 0;
}

/* ---------------------------------------------------------------- locks ---- */

static void release_locks(Process *p, int transactionOnly)
{
    for (uint64_t i = 1; i < nobjects; i++) {
        Object *ob = objects[i];
        if (ob == NULL) continue;
        int k = 0;
        for (int j = 0; j < ob->nlocks; j++)
            if (!(ob->locks[j].process == p->number && (!transactionOnly || ob->locks[j].duration == 0))) ob->locks[k++] = ob->locks[j];
        ob->nlocks = k;
    }
}

/* Locks an object; while another process holds a lock that conflicts, waits up to waitTime
   milliseconds (-1: no limit). A conflict that remains is error 1027, reported to the exception
   handler when invokeHandler is set. */
int joobLockObject(Handle *proc, Oid *oid, int type, int duration, int32_t waitTime, uint32_t invokeHandler, uint32_t *success)
{
    *success = 0;
    struct timespec start; clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        LOCK();
        Process *p = proc_of(proc);
        Object *ob = get_object(oid);
        int rc = p == NULL ? 1000 : ob == NULL ? 4 : ob->deleted ? 1072 : 0;
        if (rc) { UNLOCK(); return fail(proc, rc); }
        struct Lock *held = type == LOCK_NONE ? NULL : lock_conflict(ob, p->number, type);
        if (held == NULL) {
            if (type != LOCK_NONE) grant_lock(ob, p->number, type, duration);
            *success = 1;
            UNLOCK();
            return 0;
        }
        struct timespec now; clock_gettime(CLOCK_MONOTONIC, &now);
        long waited = (now.tv_sec - start.tv_sec) * 1000 + (now.tv_nsec - start.tv_nsec) / 1000000;
        if (waitTime >= 0 && waited >= waitTime) {
            LockInfo li = lock_info(ob, held, type, duration, waitTime);
            UNLOCK();
            return invokeHandler ? raise_error(p, 1027, &li) : 1027;
        }
        if (waited == 0) stats[ST_QUEUED_LOCKS]++;
        UNLOCK();
        usleep(10000);
    }
}

int joobUnlockObject(Handle *proc, Oid *oid)
{
    LOCK();
    Process *p = proc_of(proc);
    Object *ob = get_object(oid);
    int rc = p == NULL ? 1000 : ob == NULL ? 4 : 0;
    if (rc == 0) {
        int k = 0;
        for (int j = 0; j < ob->nlocks; j++) if (ob->locks[j].process != p->number) ob->locks[k++] = ob->locks[j];
        stats[ST_UNLOCKS] += ob->nlocks - k;
        ob->nlocks = k;
    }
    UNLOCK();
    return fail(proc, rc);
}

/* The lock this process holds on the object (none: type 0), or else another process's. */
int joobGetLockStatus(Handle *proc, Oid *oid, int *type, int *duration, Oid *lockedBy)
{
    LOCK();
    Process *p = proc_of(proc);
    Object *ob = get_object(oid);
    int rc = p == NULL ? 1000 : ob == NULL ? 4 : 0;
    *type = LOCK_NONE; *duration = 0;
    if (rc == 0)
        for (int j = 0; j < ob->nlocks; j++)
            if (ob->locks[j].process == p->number || j == ob->nlocks - 1) {
                *type = ob->locks[j].type; *duration = ob->locks[j].duration;
                *lockedBy = process_oid(ob->locks[j].process);
                break;
            }
    UNLOCK();
    return fail(proc, rc);
}

/* ---------------------------------------------------------------- values ---- */

static Value v_int(int64_t i) { Value v; memset(&v, 0, sizeof v); v.type = DSKINTEGER; v.i = i; return v; }
static Value v_bool(int b) { Value v = v_int(b != 0); v.type = DSKBOOLEAN; return v; }
static Value v_oid(const Oid *o) { Value v; memset(&v, 0, sizeof v); v.type = DSKOBJECTID; if (o) v.o = *o; return v; }

static Value value_from_param(const DskParam *dp)
{
    Value v; memset(&v, 0, sizeof v);
    if (dp == NULL) return v;
    v.type = (uint8_t)dp->format;
    const uint8_t *b = dp->body;
    switch (dp->format) {
    case DSKBOOLEAN: case DSKBYTE: v.i = b[0]; break;
    case DSKCHARACTER: v.i = *(const uint16_t *)b; break;
    case DSKINTEGER: v.i = *(const int32_t *)b; break;
    case DSKDATE: case DSKTIME: v.i = *(const uint32_t *)b; break;
    case DSKINTEGER64: case DSKTIMESTAMP: case DSKTIMESTAMPINTERVAL: case DSKPOINT: v.i = *(const int64_t *)b; break;
    case DSKREAL: v.r = *(const double *)b; break;
    case DSKOBJECTID: case DSKSHORTOBJECTID: memcpy(&v.o, b, dp->format == DSKOBJECTID ? sizeof(Oid) : 12); break;
    case DSKCSTRING: v.s = *(char *const *)b; v.len = v.s ? (uint32_t)strlen(v.s) : 0; break;
    case DSKJADESTRING: case DSKJADEBINARY: v.s = joob_param_ptr(dp); v.len = joob_param_len(dp); break;
    }
    return v;
}

/* Writes a result into an output parameter in the parameter's own format. */
static void value_to_param(DskParam *dp, const Value *v)
{
    if (dp == NULL) return;
    uint8_t *b = dp->body;
    switch (dp->format) {
    case DSKBOOLEAN: case DSKBYTE: b[0] = (uint8_t)(v->i != 0 || dp->format == DSKBYTE ? v->i : 0); break;
    case DSKCHARACTER: *(uint16_t *)b = (uint16_t)v->i; break;
    case DSKINTEGER: *(int32_t *)b = (int32_t)(v->type == DSKREAL ? (int64_t)v->r : v->i); break;
    case DSKDATE: case DSKTIME: *(uint32_t *)b = (uint32_t)v->i; break;
    case DSKINTEGER64: case DSKTIMESTAMP: case DSKTIMESTAMPINTERVAL: case DSKPOINT: *(int64_t *)b = v->i; break;
    case DSKREAL: *(double *)b = v->type == DSKREAL ? v->r : (double)v->i; break;
    case DSKDECIMAL: {
        uint64_t m = v->i < 0 ? (uint64_t)-v->i : (uint64_t)v->i;
        uint32_t d[4] = { v->i < 0 ? 0x80000000u : 0, 0, (uint32_t)m, (uint32_t)(m >> 32) };
        memcpy(b, d, sizeof d);
        break;
    }
    case DSKOBJECTID: memcpy(b, &v->o, sizeof(Oid)); break;
    case DSKCSTRING: {
        char *t = malloc(v->len + 1);
        if (v->len) memcpy(t, v->s, v->len);
        t[v->len] = 0;
        *(char **)b = t;
        break;
    }
    case DSKJADESTRING: case DSKJADEBINARY: {
        free(joob_param_ptr(dp));
        char *t = malloc(v->len + 1);
        if (v->len) memcpy(t, v->s, v->len);
        t[v->len] = 0;
        joob_param_ptr(dp) = t;
        joob_param_len(dp) = v->len;
        break;
    }
    }
}

/* ---------------------------------------------------------------- collections ---- */

static void remove_from_collections(const Oid *o)
{
    for (uint64_t i = 1; i < nobjects; i++) {
        Object *c = objects[i];
        if (c == NULL || c->nmembers == 0) continue;
        Class *cc = class_by_no(c->oid.classNo);
        int rtree = cc && cc->kind == K_RTREE, k = 0;   /* an R-tree's keys stay beside their values */
        for (int j = 0; j < c->nmembers; j++)
            if (!(c->members[j].classNo == o->classNo && c->members[j].instId == o->instId)) {
                if (rtree && j < c->nentries) c->entries[k] = c->entries[j];
                c->members[k++] = c->members[j];
            }
        if (rtree && c->nentries > k) c->nentries = k;
        c->nmembers = k;
    }
}

/* ---------------------------------------------------------------- messages ---- */

static int is_class_oid(const Oid *o) { return o->instId == 0 && o->sublevel == 1; }

/* Instances of a class (and its subclasses), in order of creation. */
static Object *next_instance(Class *c, uint64_t after, int backwards)
{
    if (!backwards) {
        for (uint64_t i = after + 1; i < nobjects; i++) {
            Object *ob = objects[i];
            if (ob && !ob->deleted && is_kind_of(class_by_no(ob->oid.classNo), c)) return ob;
        }
    } else {
        for (uint64_t i = after ? after - 1 : nobjects - 1; i >= 1; i--) {
            Object *ob = objects[i];
            if (ob && !ob->deleted && is_kind_of(class_by_no(ob->oid.classNo), c)) return ob;
        }
    }
    return NULL;
}

static Value member_key(const Oid *member, const char *prop);
static int compare_values(const Value *a, const Value *b, int caseInsensitive);

/* Messages to a class (type messages): firstInstance, lastInstance, and the type methods bound
   to "find <property>" (the first instance whose property equals the argument, else null). */
static int send_class_message(Process *p, Class *c, const char *name, Value *args, int nargs, Value *result)
{
    (void)p;
    if (strcmp(name, "firstInstance") == 0 || strcmp(name, "lastInstance") == 0) {
        Object *ob = next_instance(c, 0, name[0] == 'l');
        *result = v_oid(ob ? &ob->oid : NULL);
        return 0;
    }
    Method *m = find_method(c, name);
    if (m && strcmp(m->op, "find") == 0 && m->nargs == 1 && nargs >= 1) {
        stats[ST_METHODS]++;
        Object *ob = next_instance(c, 0, 0);
        for (; ob; ob = next_instance(c, ob->oid.instId, 0)) {
            Value v = member_key(&ob->oid, m->args[0]);
            if (compare_values(&v, &args[0], 0) == 0) break;
        }
        *result = v_oid(ob ? &ob->oid : NULL);
        return 0;
    }
    return 1010;
}

static int send_user_method(Process *p, Object *ob, Class *c, Method *m, Value *args, int nargs, Value *result)
{
    stats[ST_METHODS]++;
    if (strcmp(m->op, "increment") == 0 && m->nargs == 1) {
        Class *owner; Prop *pr = find_prop_named(c, m->args[0], &owner);
        if (pr == NULL) return 1011;
        int rc = touch(p, ob);
        if (rc) return rc;
        Slot *sl = get_slot(ob, owner->number, pr->number, 1);
        sl->type = pr->type;
        sl->i += nargs > 0 ? args[0].i : 1;
        *result = v_int(sl->i);
        return 0;
    }
    if (strcmp(m->op, "concat") == 0) {
        static __thread char text[4096];
        text[0] = 0;
        for (int i = 0; i < m->nargs; i++) {
            Class *owner; Prop *pr = find_prop_named(c, m->args[i], &owner);
            if (pr == NULL) return 1011;
            Slot *sl = get_slot(ob, owner->number, pr->number, 0);
            if (i) strncat(text, " ", sizeof text - strlen(text) - 1);
            if (sl && sl->s) strncat(text, sl->s, sizeof text - strlen(text) - 1);
            else if (sl && pr->type != DSKREAL) { char n[32]; snprintf(n, sizeof n, "%lld", (long long)sl->i); strncat(text, n, sizeof text - strlen(text) - 1); }
        }
        memset(result, 0, sizeof *result);
        result->type = DSKJADESTRING; result->s = text; result->len = (uint32_t)strlen(text);
        return 0;
    }
    if (strcmp(m->op, "count") == 0) { *result = v_int(ob->nmembers + ob->nentries); return 0; }
    return 1010;
}

static int send_collection_message(Process *p, Object *ob, Class *c, const char *name, Value *args, int nargs, Value *result);
static int schema_message(Object *ob, const char *name, Value *args, int nargs, Value *result);
static int property_message(Process *p, const Oid *oid, const char *msg, DskParam *in, DskParam *ret);
static int array_iterator_next(Process *p, Object *it, DskParam *in, DskParam *ret);
static int iterator_message(Process *p, Object *it, const char *name, DskParam *in, DskParam *ret);
static int bounds_message(Process *p, const Oid *oid, const char *name, DskParam *in);
static int system_message(Process *p, const Oid *oid, const char *name, DskParam *in, DskParam *ret);
static Value slot_value(const Prop *pr, const Slot *sl);
static int set_slot_from_value(Slot *sl, const Prop *pr, const Value *v);
static void value_to_result(DskParam *dp, const Value *v);

/* Sends a message to an object, a class (its class oid) or the process; the caller holds the lock. */
static int dispatch(Process *p, const Oid *oid, const char *name, Value *args, int nargs, Value *result)
{
    memset(result, 0, sizeof *result);
    const char *trace = getenv("JOOB_ENGINE_TRACE");   /* a file that gets a line per message */
    FILE *tf = trace ? fopen(trace, "a") : NULL;
    if (tf) { fprintf(tf, "%u.%llu.%u (process %d) %s/%d\n", oid->classNo, (unsigned long long)oid->instId, oid->sublevel, p->number, name, nargs); fclose(tf); }
    if (is_class_oid(oid)) {
        Class *c = class_by_no(oid->classNo);
        return c ? send_class_message(p, c, name, args, nargs, result) : 1046;
    }
    Object *ob = get_object(oid);
    if (ob == NULL) return 4;
    if (ob->deleted) return 1072;
    if (ob == p->process) {
        if (strcmp(name, "isInTransactionState") == 0) { *result = v_bool(p->inTransaction); return 0; }
        if (strcmp(name, "getTransactionId64") == 0) { result->type = DSKINTEGER64; result->i = p->inTransaction ? p->number : 0; return 0; }
    }
    Class *c = class_by_no(ob->oid.classNo);
    Method *m = find_method(c, name);
    if (m && strcmp(m->op, "builtin") != 0) return send_user_method(p, ob, c, m, args, nargs, result);
    if (strcmp(c->name, "Schema") == 0 && strcmp(c->schema, "RootSchema") == 0) return schema_message(ob, name, args, nargs, result);
    /* a multi-dimensional object's envelope (its bounding region) */
    if (strcmp(name, "setEnvelope") == 0 && nargs >= 1) {
        int rc = touch(p, ob);
        if (rc == 0) get_slot(ob, 0, 10, 1)->o = args[0].o;
        return rc;
    }
    if (strcmp(name, "getEnvelope") == 0) {
        Slot *sl = get_slot(ob, 0, 10, 0);
        *result = v_oid(sl ? &sl->o : NULL);
        return 0;
    }
    if (c->kind != K_OBJECT) return send_collection_message(p, ob, c, name, args, nargs, result);
    return 1010;
}

static int collect_args(DskParam *in, Value *args, int max)
{
    if (in == NULL) return 0;
    if (in->format != DSKPARAMLIST) { args[0] = value_from_param(in); return 1; }
    int n = *(uint16_t *)in->body;
    if (n > max) n = max;
    for (int i = 0; i < n; i++) args[i] = value_from_param(*(DskParam **)(in->body + 8 + 8 * i));
    return n;
}

int joobSendMsgByName(Handle *proc, Oid *oid, const char *name, DskParam *in, DskParam *ret)
{
    Value args[16], result;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : property_message(p, oid, name, in, ret);
    if (rc == 1010) rc = system_message(p, oid, name, in, ret);
    if (rc == 1010 && (strcmp(name, "setBounds") == 0 || strcmp(name, "_appendBounds") == 0 || strcmp(name, "getBounds") == 0))
        rc = bounds_message(p, oid, name, in);
    if (rc == 1010) {
        Object *it = get_object(oid);
        Class *ic = it && !it->deleted ? class_by_no(it->oid.classNo) : NULL;
        if (ic && strcmp(ic->name, "ArrayIterator") == 0 && strcmp(name, "next") == 0) rc = array_iterator_next(p, it, in, ret);
        else if (ic && is_kind_of(ic, class_by_name(NULL, "Iterator"))) rc = iterator_message(p, it, name, in, ret);
    }
    if (rc == 1010) {
        rc = dispatch(p, oid, name, args, collect_args(in, args, 16), &result);
        if (rc == 0) value_to_result(ret, &result);
    }
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, DskParam *in, DskParam *ret)
{
    (void)fh;
    return joobSendMsgByName(proc, oid, name, in, ret);
}

int joobSendTypeMsgByName(Handle *proc, uint32_t classNo, const char *name, DskParam *in, DskParam *ret)
{
    Class *c = class_by_no(classNo);
    if (c == NULL) return 1046;
    Oid o = class_oid(c);
    return joobSendMsgByName(proc, &o, name, in, ret);
}

/* The typed sends: receiver, message name, then the arguments and the result as the entry names. */
#define SEND_BEGIN(nargs_) \
    (void)fh; Value result; LOCK(); Process *p = proc_of(proc); \
    int rc = p == NULL ? 1000 : dispatch(p, oid, name, args, nargs_, &result); \
    UNLOCK(); \
    if (rc) return fail(proc, rc);

int joobSendMsgBoolean1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int32_t *out)
{ Value *args = NULL; SEND_BEGIN(0) *out = result.i != 0; return 0; }
int joobSendMsgBoolean2ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, Oid *o, int32_t *out)
{ Value args[1] = { v_oid(o) }; SEND_BEGIN(1) *out = result.i != 0; return 0; }
int joobSendMsgBoolean3ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t l, Oid *o, int32_t *out)
{ Value args[2] = { v_int(l), v_oid(o) }; SEND_BEGIN(2) *out = result.i != 0; return 0; }
int joobSendMsgVoid1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh)
{ Value *args = NULL; SEND_BEGIN(0) return 0; }
int joobSendMsgVoid2ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, Oid *o)
{ Value args[1] = { v_oid(o) }; SEND_BEGIN(1) return 0; }
int joobSendMsgVoid3ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t l, Oid *o)
{ Value args[2] = { v_int(l), v_oid(o) }; SEND_BEGIN(2) return 0; }
int joobSendMsgLong1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t *out)
{ Value *args = NULL; SEND_BEGIN(0) *out = result.i; return 0; }
int joobSendMsgLong2ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, Oid *o, int64_t *out)
{ Value args[1] = { v_oid(o) }; SEND_BEGIN(1) *out = result.i; return 0; }
int joobSendMsgObject1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, Oid *out)
{ Value *args = NULL; SEND_BEGIN(0) *out = result.o; return 0; }
int joobSendMsgObject2ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, Oid *o, Oid *out)
{ Value args[1] = { v_oid(o) }; SEND_BEGIN(1) *out = result.o; return 0; }
int joobSendMsgObject3ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t l, Oid *out)
{ Value args[1] = { v_int(l) }; SEND_BEGIN(1) *out = result.o; return 0; }
int joobSendMsgIntegral1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int type, int64_t l, int64_t *out)
{ Value args[1] = { v_int(l) }; SEND_BEGIN(1) *out = integral_out(type, result.i); return 0; }
int joobSendMsgReal1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t l, double *out)
{ Value args[1] = { v_int(l) }; SEND_BEGIN(1) *out = result.type == DSKREAL ? result.r : (double)result.i; return 0; }

/* ---- member-key order of dictionaries ---- */

static Value member_key(const Oid *member, const char *prop)
{
    Value v; memset(&v, 0, sizeof v);
    Object *m = get_object(member);
    Class *owner;
    Prop *pr = m ? find_prop_named(class_by_no(m->oid.classNo), prop, &owner) : NULL;
    if (pr) v = slot_value(pr, get_slot(m, owner->number, pr->number, 0));
    return v;
}

static int compare_values(const Value *a, const Value *b, int caseInsensitive)
{
    if (a->type == DSKREAL || b->type == DSKREAL) {
        double x = a->type == DSKREAL ? a->r : (double)a->i, y = b->type == DSKREAL ? b->r : (double)b->i;
        return x < y ? -1 : x > y;
    }
    if (a->s || b->s) {
        const char *x = a->s ? a->s : "", *y = b->s ? b->s : "";
        return caseInsensitive ? strcasecmp(x, y) : strcmp(x, y);
    }
    if (a->type == DSKOBJECTID) return a->o.instId < b->o.instId ? -1 : a->o.instId > b->o.instId;
    return a->i < b->i ? -1 : a->i > b->i;
}

/* Compares a member's keys with the given key values (nkeys of them; fewer compare a prefix). */
static int compare_member_to_keys(Class *dict, const Oid *member, const Value *keys, int nkeys)
{
    for (int k = 0; k < dict->nkeys && k < nkeys; k++) {
        Value mv = member_key(member, dict->keys[k].prop);
        int c = compare_values(&mv, &keys[k], dict->keys[k].caseInsensitive);
        if (dict->keys[k].descending) c = -c;
        if (c) return c;
    }
    return 0;
}

static int member_keys(Class *dict, const Oid *member, Value *keys)
{
    for (int k = 0; k < dict->nkeys; k++) keys[k] = member_key(member, dict->keys[k].prop);
    return dict->nkeys;
}

/* First position whose member's keys are not below the keys. */
static int lower_bound(Object *ob, Class *dict, const Value *keys, int nkeys)
{
    int lo = 0, hi = ob->nmembers;
    while (lo < hi) {
        int mid = (lo + hi) / 2;
        if (compare_member_to_keys(dict, &ob->members[mid], keys, nkeys) < 0) lo = mid + 1; else hi = mid;
    }
    return lo;
}

static int upper_bound(Object *ob, Class *dict, const Value *keys, int nkeys)
{
    int lo = 0, hi = ob->nmembers;
    while (lo < hi) {
        int mid = (lo + hi) / 2;
        if (compare_member_to_keys(dict, &ob->members[mid], keys, nkeys) <= 0) lo = mid + 1; else hi = mid;
    }
    return lo;
}

static int index_of_member(Object *ob, const Oid *o)
{
    for (int i = 0; i < ob->nmembers; i++)
        if (ob->members[i].instId == o->instId && ob->members[i].classNo == o->classNo) return i;
    return -1;
}

static void insert_member(Object *ob, int at, const Oid *o)
{
    ob->members = realloc(ob->members, sizeof(Oid) * (ob->nmembers + 1));
    memmove(&ob->members[at + 1], &ob->members[at], sizeof(Oid) * (ob->nmembers - at));
    ob->members[at] = *o;
    ob->nmembers++;
}

static void remove_member_at(Object *ob, int at)
{
    memmove(&ob->members[at], &ob->members[at + 1], sizeof(Oid) * (ob->nmembers - at - 1));
    ob->nmembers--;
}

/* Adds a member: arrays append, sets keep one of each, dictionaries keep key order (a key
   already there is a duplicate unless the class allows them). */
static int add_member(Object *ob, Class *c, const Oid *o)
{
    Object *m = get_object(o);
    if (m == NULL || m->deleted) return 4;
    Class *member = c->member[0] ? class_by_name(NULL, c->member) : NULL;
    if (member && !is_kind_of(class_by_no(m->oid.classNo), member)) return 1002;
    if (c->kind == K_SET && index_of_member(ob, o) >= 0) return 1309;
    int at = ob->nmembers;
    if (c->kind == K_DICT) {
        Value keys[MAXKEYS];
        int n = member_keys(c, o, keys);
        at = upper_bound(ob, c, keys, n);
        if (!c->allowDuplicates && at > 0 && compare_member_to_keys(c, &ob->members[at - 1], keys, n) == 0) return 1309;
    }
    insert_member(ob, at, o);
    return 0;
}

/* Primitive arrays: entries are slots of the array's entry type. */
static void set_entry(Object *ob, int at, Class *c, const Value *v)
{
    Prop pr; memset(&pr, 0, sizeof pr);
    pr.type = c->elemType;
    set_slot_from_value(&ob->entries[at], &pr, v);
}

static int find_entry(Object *ob, Class *c, const Value *v)
{
    for (int i = 0; i < ob->nentries; i++) {
        Prop pr; memset(&pr, 0, sizeof pr); pr.type = c->elemType;
        Value e = slot_value(&pr, &ob->entries[i]);
        if (compare_values(&e, v, 0) == 0) return i;
    }
    return -1;
}

static void insert_entry(Object *ob, int at, Class *c, const Value *v)
{
    ob->entries = realloc(ob->entries, sizeof(Slot) * (ob->nentries + 1));
    memmove(&ob->entries[at + 1], &ob->entries[at], sizeof(Slot) * (ob->nentries - at));
    memset(&ob->entries[at], 0, sizeof(Slot));
    ob->nentries++;
    set_entry(ob, at, c, v);
}

static int primitive_array_message(Process *p, Object *ob, Class *c, const char *name, Value *args, int nargs, Value *result)
{
    int count = ob->nentries;
    Prop pr; memset(&pr, 0, sizeof pr); pr.type = c->elemType;
    if (strcmp(name, "size") == 0 || strcmp(name, "size64") == 0) { *result = v_int(count); return 0; }
    if (strcmp(name, "at") == 0) {
        if (nargs < 1 || args[0].i < 1 || args[0].i > count) return 1300;
        *result = slot_value(&pr, &ob->entries[args[0].i - 1]);
        return 0;
    }
    if (strcmp(name, "indexOf64") == 0 || strcmp(name, "indexOf") == 0) { *result = v_int(nargs ? find_entry(ob, c, &args[0]) + 1 : 0); return 0; }
    if (strcmp(name, "countOf64") == 0 || strcmp(name, "countOf") == 0) {
        int n = 0;
        for (int i = 0; i < count; i++) { Value e = slot_value(&pr, &ob->entries[i]); n += nargs && compare_values(&e, &args[0], 0) == 0; }
        *result = v_int(n);
        return 0;
    }
    if (strcmp(name, "createIterator") == 0) {
        Class *ic = class_by_name(NULL, "ArrayIterator");
        if (ic == NULL) return 1003;
        Object *it = new_object(ic->number, 1);
        it->ownerProcess = p->number;
        Slot *target = get_slot(it, 0, 1, 1); target->o = ob->oid;
        Slot *pos = get_slot(it, 0, 2, 1); pos->i = 0;
        *result = v_oid(&it->oid);
        return 0;
    }
    int rc = touch(p, ob);
    if (rc) return rc;
    if (strcmp(name, "add") == 0 && nargs >= 1) { insert_entry(ob, count, c, &args[0]); return 0; }
    if (strcmp(name, "insert") == 0 && nargs >= 2) {
        if (args[0].i < 1 || args[0].i > count + 1) return 1300;
        insert_entry(ob, (int)args[0].i - 1, c, &args[1]);
        return 0;
    }
    if ((strcmp(name, "atPut") == 0 || strcmp(name, "replace") == 0) && nargs >= 2) {
        if (args[0].i < 1 || args[0].i > count + (name[0] == 'a')) return 1300;
        if (args[0].i == count + 1) insert_entry(ob, count, c, &args[1]);
        else set_entry(ob, (int)args[0].i - 1, c, &args[1]);
        return 0;
    }
    if (strcmp(name, "remove") == 0 && nargs >= 1) {
        int at = find_entry(ob, c, &args[0]);
        if (at < 0) return 1301;
        free(ob->entries[at].s);
        memmove(&ob->entries[at], &ob->entries[at + 1], sizeof(Slot) * (count - at - 1));
        ob->nentries--;
        return 0;
    }
    if (strcmp(name, "clear") == 0) {
        for (int i = 0; i < count; i++) free(ob->entries[i].s);
        ob->nentries = 0;
        return 0;
    }
    return 1010;
}

static Object *new_iterator(Process *p, const char *className, const Oid *coll);
static int same_oid(const Oid *a, const Oid *b);

/* R-trees with external keys: the values are the members, each with its key object (a
   multi-dimensional object, e.g. a geometry) in the entry at the same position. */
static int rtree_message(Process *p, Object *ob, const char *name, Value *args, int nargs, Value *result)
{
    if (nargs < 2) return 1010;
    int rc = touch(p, ob);
    if (rc) return rc;
    const Oid *value = &args[0].o, *mdo = &args[1].o;
    if (strncmp(name, "addObject", 9) == 0) {
        if (get_object(value) == NULL || get_object(mdo) == NULL) return 4;
        insert_member(ob, ob->nmembers, value);
        ob->entries = realloc(ob->entries, sizeof(Slot) * (ob->nentries + 1));
        memset(&ob->entries[ob->nentries], 0, sizeof(Slot));
        ob->entries[ob->nentries].type = DSKOBJECTID;
        ob->entries[ob->nentries++].o = *mdo;
        *result = v_int(1);
        return 0;
    }
    for (int i = 0; i < ob->nmembers && i < ob->nentries; i++)
        if (same_oid(&ob->members[i], value) && same_oid(&ob->entries[i].o, mdo)) {
            remove_member_at(ob, i);
            memmove(&ob->entries[i], &ob->entries[i + 1], sizeof(Slot) * (ob->nentries - i - 1));
            ob->nentries--;
            return 0;
        }
    return 1301;
}

/* For the R-tree search of jomutil (RTREE_*): copies of a tree's entries — key object, value
   and the key geometry's well-known binary (geoData) — in one block the caller frees. */
typedef struct { Oid mdo, value; unsigned char *wkb; size_t wkbLength; } RTreeEntry;
RTreeEntry *joobStandInRTreeEntries(const Oid *tree, int *count)
{
    LOCK();
    Object *ob = get_object(tree);
    *count = 0;
    if (ob == NULL) { UNLOCK(); return NULL; }
    size_t size = sizeof(RTreeEntry) * (ob->nmembers + 1);
    for (int i = 0; i < ob->nmembers && i < ob->nentries; i++) {
        Object *m = get_object(&ob->entries[i].o);
        Class *owner; Prop *pr = m ? find_prop_named(class_by_no(m->oid.classNo), "geoData", &owner) : NULL;
        Slot *sl = pr ? get_slot(m, owner->number, pr->number, 0) : NULL;
        size += sl ? sl->len : 0;
    }
    RTreeEntry *list = malloc(size);
    unsigned char *data = (unsigned char *)(list + ob->nmembers + 1);
    for (int i = 0; i < ob->nmembers && i < ob->nentries; i++) {
        Object *m = get_object(&ob->entries[i].o);
        Class *owner; Prop *pr = m ? find_prop_named(class_by_no(m->oid.classNo), "geoData", &owner) : NULL;
        Slot *sl = pr ? get_slot(m, owner->number, pr->number, 0) : NULL;
        RTreeEntry *e = &list[(*count)++];
        e->mdo = ob->entries[i].o;
        e->value = ob->members[i];
        e->wkb = data;
        e->wkbLength = sl ? sl->len : 0;
        if (sl && sl->len) { memcpy(data, sl->s, sl->len); data += sl->len; }
    }
    UNLOCK();
    return list;
}

static int send_collection_message(Process *p, Object *ob, Class *c, const char *name, Value *args, int nargs, Value *result)
{
    if (c->kind == K_PRIMARRAY) return primitive_array_message(p, ob, c, name, args, nargs, result);
    if (c->kind == K_RTREE && (strncmp(name, "addObject", 9) == 0 || strcmp(name, "removeObject") == 0))
        return rtree_message(p, ob, name, args, nargs, result);
    int count = ob->nmembers;
    const Oid *arg = nargs ? &args[nargs - 1].o : NULL;
    int found = arg ? index_of_member(ob, arg) : -1;
    if (strcmp(name, "size") == 0 || strcmp(name, "size64") == 0) { *result = v_int(count); return 0; }
    if (strcmp(name, "isEmpty") == 0) { *result = v_bool(count == 0); return 0; }
    if (strcmp(name, "includes") == 0) { *result = v_bool(found >= 0); return 0; }
    if (strcmp(name, "indexOf") == 0 || strcmp(name, "indexOf64") == 0) { *result = v_int(found + 1); return 0; }
    if (strcmp(name, "countOf") == 0) {
        int n = 0;
        for (int i = 0; i < count && arg; i++) n += ob->members[i].instId == arg->instId;
        *result = v_int(n);
        return 0;
    }
    if (strcmp(name, "first") == 0) { *result = v_oid(count ? &ob->members[0] : NULL); return 0; }
    if (strcmp(name, "last") == 0) { *result = v_oid(count ? &ob->members[count - 1] : NULL); return 0; }
    if (strcmp(name, "maxSize") == 0) { *result = v_int(INT32_MAX); return 0; }
    if (strcmp(name, "at") == 0) {
        if (nargs < 1 || args[0].i < 1 || args[0].i > count) return 1300;
        *result = v_oid(&ob->members[args[0].i - 1]);
        return 0;
    }
    if (strcmp(name, "createIterator") == 0) {
        Object *it = new_iterator(p, "Iterator", &ob->oid);
        if (it == NULL) return 1003;
        *result = v_oid(&it->oid);
        return 0;
    }
    if (strcmp(name, "copy") == 0 && arg) {
        /* adds the members to the collection given (members it refuses, such as duplicate keys, are left out) */
        Object *to = get_object(arg);
        if (to == NULL) return 4;
        int rc = touch(p, to);
        if (rc) return rc;
        for (int i = 0; i < count; i++) add_member(to, class_by_no(to->oid.classNo), &ob->members[i]);
        *result = v_int(count);
        return 0;
    }
    int rc = touch(p, ob);
    if (rc) return rc;
    if (strncmp(name, "tryAdd", 6) == 0 || strcmp(name, "add") == 0) {
        if (strcmp(name, "tryAddIfNotNull") == 0 && (arg == NULL || arg->instId == 0)) { *result = v_bool(0); return 0; }
        if (arg == NULL) return 1000;
        rc = add_member(ob, c, arg);
        if (name[0] == 't' && rc == 1309) { *result = v_bool(0); return 0; }
        *result = v_bool(rc == 0);
        return rc;
    }
    if (strncmp(name, "tryRemove", 9) == 0 || strcmp(name, "remove") == 0) {
        if (found < 0) { *result = v_bool(0); return name[0] == 't' ? 0 : 1301; }
        remove_member_at(ob, found);
        *result = v_bool(1);
        return 0;
    }
    if (strcmp(name, "clear") == 0 || strcmp(name, "purge") == 0) {
        if (name[0] == 'p') for (int i = 0; i < count; i++) { Object *m = get_object(&ob->members[i]); if (m && touch(p, m) == 0) m->deleted = 1; }
        ob->nmembers = 0;
        return 0;
    }
    if (c->kind == K_ARRAY && nargs >= 2 && (strcmp(name, "atPut") == 0 || strcmp(name, "replace") == 0 || strcmp(name, "insert") == 0)) {
        long at = (long)args[0].i;
        if (at < 1 || at > count + (name[0] != 'r')) return 1300;
        if (name[0] == 'i' || at == count + 1) insert_member(ob, (int)at - 1, &args[1].o);
        else ob->members[at - 1] = args[1].o;
        return 0;
    }
    if (c->kind == K_ARRAY && strcmp(name, "removeAt") == 0 && nargs >= 1) {
        if (args[0].i < 1 || args[0].i > count) return 1300;
        *result = v_oid(&ob->members[args[0].i - 1]);
        remove_member_at(ob, (int)args[0].i - 1);
        return 0;
    }
    return 1010;
}

/* The iterator objects that primitive arrays create (createIterator): next delivers the entry
   through its parameter. */
static int array_iterator_next(Process *p, Object *it, DskParam *in, DskParam *ret)
{
    (void)p;
    Slot *target = get_slot(it, 0, 1, 0), *pos = get_slot(it, 0, 2, 0);
    Object *arr = target ? get_object(&target->o) : NULL;
    if (arr == NULL || pos == NULL) return 4;
    Class *c = class_by_no(arr->oid.classNo);
    Value more = v_bool(pos->i < arr->nentries);
    if (pos->i < arr->nentries) {
        Prop pr; memset(&pr, 0, sizeof pr); pr.type = c->elemType;
        Value v = slot_value(&pr, &arr->entries[pos->i++]);
        if (in) value_to_result(in, &v);
    }
    value_to_result(ret, &more);
    return 0;
}

/* ---- light iterators: a position in a collection's members, forwards or backwards ---- */

typedef struct { Oid coll; long pos; int started; } LightIterator;

int joobLightIteratorCreate(Handle *proc, Oid *coll, LightIterator **it)
{
    (void)proc;
    LOCK();
    Object *ob = get_object(coll);
    UNLOCK();
    if (ob == NULL) return 4;
    *it = calloc(1, sizeof **it);
    (*it)->coll = *coll;
    return 0;
}

static int light_step(LightIterator *it, int back, Oid *oid)
{
    LOCK();
    Object *ob = get_object(&it->coll);
    int rc = ob == NULL ? 4 : 0;
    if (rc == 0) {
        if (!it->started) { it->pos = back ? ob->nmembers : -1; it->started = 1; }
        it->pos += back ? -1 : 1;
        if (it->pos < 0 || it->pos >= ob->nmembers) { it->pos = it->pos < 0 ? -1 : ob->nmembers; rc = 4;   /* the end */ memset(oid, 0, sizeof *oid); }
        else *oid = ob->members[it->pos];
    }
    UNLOCK();
    return rc;
}

int joobLightIteratorNext(Handle *proc, LightIterator *it, Oid *oid) { (void)proc; return light_step(it, 0, oid); }
int joobLightIteratorBack(Handle *proc, LightIterator *it, Oid *oid) { (void)proc; return light_step(it, 1, oid); }

int joobLightIteratorStartAtIndex(Handle *proc, LightIterator *it, int64_t index)
{
    (void)proc;
    it->started = 1;
    it->pos = (long)index - 1;     /* the next step delivers the entry at the (1-based) index */
    return 0;
}

int joobLightIteratorStartAtObject(Handle *proc, LightIterator *it, Oid *oid)
{
    (void)proc;
    LOCK();
    Object *ob = get_object(&it->coll);
    int at = ob ? index_of_member(ob, oid) : -1;
    UNLOCK();
    if (at < 0) return 1301;
    it->started = 1;
    it->pos = at - 1;
    return 0;
}

int joobLightIteratorReset(Handle *proc, LightIterator *it)
{
    (void)proc;
    it->started = 0;
    return 0;
}

int joobLightIteratorDelete(Handle *proc, LightIterator *it)
{
    (void)proc;
    free(it);
    return 0;
}

/* The handle-less forms */
LightIterator *lightIterator__1create(Oid *coll)
{
    LightIterator *it = NULL;
    return joobLightIteratorCreate(NULL, coll, &it) == 0 ? it : NULL;
}

int lightIterator__2next(LightIterator *it, Oid *oid) { return light_step(it, 0, oid); }

int lightIterator__3next(LightIterator *it, Oid *oids, int32_t max)
{
    int n = 0;
    while (n < max && light_step(it, 0, &oids[n]) == 0) n++;
    return n;
}

void lightIterator__1delete(LightIterator *it) { free(it); }

/* ---------------------------------------------------------------- properties by name ---- */

/* The value of a property as a method result, in the property's type. */
static Value slot_value(const Prop *pr, const Slot *sl)
{
    Value v; memset(&v, 0, sizeof v);
    v.type = pr->type;
    if (sl == NULL) { if (pr->type == DSKJADESTRING || pr->type == DSKJADESTRINGUTF8) v.s = ""; return v; }
    v.i = sl->i; v.r = sl->r; v.len = sl->len; v.o = sl->o;
    if (pr->type == DSKJADESTRING || pr->type == DSKJADESTRINGUTF8 || pr->type == DSKJADEBINARY) v.s = sl->s ? sl->s : "";
    return v;
}

/* Writes a value into a result parameter; an "any" parameter takes the property's own format
   (texts as C strings). */
static void value_to_result(DskParam *dp, const Value *v)
{
    if (dp == NULL) return;
    if (dp->format == DSKANY) {
        switch (v->type) {
        case DSKJADESTRING: case DSKJADESTRINGUTF8: case DSKCSTRING: dp->format = DSKCSTRING; break;
        case DSKDECIMAL: dp->format = DSKREAL; break;
        default: dp->format = v->type ? v->type : DSKUNDEF;
        }
    }
    value_to_param(dp, v);
}

static int set_slot_from_value(Slot *sl, const Prop *pr, const Value *v)
{
    sl->type = pr->type;
    switch (pr->type) {
    case DSKREAL:
        sl->r = v->type == DSKREAL ? v->r : (double)v->i; break;
    case DSKJADESTRING: case DSKJADESTRINGUTF8: case DSKJADEBINARY:
        free(sl->s);
        sl->s = malloc(v->len + 1);
        if (v->len) memcpy(sl->s, v->s, v->len);
        sl->s[v->len] = 0;
        sl->len = v->len;
        break;
    case DSKOBJECTID: sl->o = v->o; break;
    default:
        if (v->type == DSKCSTRING || v->type == DSKJADESTRING) return 1073;
        sl->i = v->type == DSKREAL ? (int64_t)v->r : v->i;
    }
    return 0;
}

static int named_prop(const Oid *oid, const char *name, Object **obp, Prop **prp, Class **owner)
{
    Object *ob = get_object(oid);
    if (ob == NULL) return 4;
    if (ob->deleted) return 1072;
    Prop *pr = find_prop_named(class_by_no(ob->oid.classNo), name ? name : "", owner);
    if (pr == NULL) return 1011;
    *obp = ob; *prp = pr;
    return 0;
}

int joobGetProperty(Handle *proc, Oid *oid, DskParam *nameParam, DskParam *value)
{
    Value name = value_from_param(nameParam);
    Object *ob; Prop *pr; Class *owner;
    LOCK();
    int rc = proc_of(proc) == NULL ? 1000 : named_prop(oid, name.s, &ob, &pr, &owner);
    if (rc == 0) { Value v = slot_value(pr, get_slot(ob, owner->number, pr->number, 0)); value_to_result(value, &v); }
    UNLOCK();
    return fail(proc, rc);
}

int joobSetProperty(Handle *proc, Oid *oid, DskParam *nameParam, DskParam *value)
{
    Value name = value_from_param(nameParam), v = value_from_param(value);
    Object *ob; Prop *pr; Class *owner;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : named_prop(oid, name.s, &ob, &pr, &owner);
    if (rc == 0) rc = touch(p, ob);
    if (rc == 0) rc = set_slot_from_value(get_slot(ob, owner->number, pr->number, 1), pr, &v);
    UNLOCK();
    return fail(proc, rc);
}

/* Object's property messages that name the property: getPropertyValue, tryGetPropertyValue
   (found flag in the second parameter), setPropertyValue, deletePropertyValue (back to the
   property's null value). Return 1010 when the message is none of these. */
static int property_message(Process *p, const Oid *oid, const char *msg, DskParam *in, DskParam *ret)
{
    DskParam *args[4] = {0};
    int n = 0;
    if (in && in->format == DSKPARAMLIST) { n = *(uint16_t *)in->body; for (int i = 0; i < n && i < 4; i++) args[i] = *(DskParam **)(in->body + 8 + 8 * i); }
    else if (in) { args[0] = in; n = 1; }
    if (n < 1) return 1010;
    Value name = value_from_param(args[0]);
    Object *ob; Prop *pr; Class *owner;
    int rc;
    if (strcmp(msg, "tryGetPropertyValue") == 0) {
        rc = named_prop(oid, name.s, &ob, &pr, &owner);
        if (rc == 1011) { if (n > 1) args[1]->body[0] = 0; return 0; }
        if (rc) return rc;
        Slot *sl = get_slot(ob, owner->number, pr->number, 0);
        if (n > 1) args[1]->body[0] = sl != NULL;
        if (sl) { Value v = slot_value(pr, sl); value_to_result(ret, &v); }
        return 0;
    }
    if (strcmp(msg, "getPropertyValue") == 0) {
        if ((rc = named_prop(oid, name.s, &ob, &pr, &owner))) return rc;
        Value v = slot_value(pr, get_slot(ob, owner->number, pr->number, 0));
        value_to_result(ret, &v);
        return 0;
    }
    if (strcmp(msg, "setPropertyValue") == 0 && n > 1) {
        if ((rc = named_prop(oid, name.s, &ob, &pr, &owner)) || (rc = touch(p, ob))) return rc;
        Value v = value_from_param(args[1]);
        return set_slot_from_value(get_slot(ob, owner->number, pr->number, 1), pr, &v);
    }
    if (strcmp(msg, "deletePropertyValue") == 0) {
        if ((rc = named_prop(oid, name.s, &ob, &pr, &owner)) || (rc = touch(p, ob))) return rc;
        for (int i = 0; i < ob->nslots; i++)
            if (ob->slots[i].cls == owner->number && ob->slots[i].feat == pr->number) {
                free(ob->slots[i].s);
                ob->slots[i] = ob->slots[--ob->nslots];
                break;
            }
        return 0;
    }
    return 1010;
}

/* ---------------------------------------------------------------- iterators and keys ---- */

/* Iterator objects (class Iterator and its subclasses, created by createIterator, and merge
   iterators created by the client) keep their collection (slot 1), their position (slot 2) and
   whether the position is still to be delivered (slot 3); a merge iterator's collections are its
   members. */
#define IT_TARGET 1
#define IT_POS 2
#define IT_FRESH 3
#define IT_MOVED 4

static Object *new_iterator(Process *p, const char *className, const Oid *coll)
{
    Class *ic = class_by_name(NULL, className);
    if (ic == NULL) return NULL;
    Object *it = new_object(ic->number, 1);
    it->ownerProcess = p->number;
    get_slot(it, 0, IT_TARGET, 1)->o = *coll;
    get_slot(it, 0, IT_POS, 1)->i = -1;
    get_slot(it, 0, IT_FRESH, 1)->i = 0;
    get_slot(it, 0, IT_MOVED, 1)->i = 0;
    return it;
}

static int is_merge_iterator(Object *it)
{
    Class *c = class_by_no(it->oid.classNo);
    return c && strcmp(c->name, "MergeIterator") == 0;
}

/* The entries an iterator walks: its collection's members, or for a merge iterator the members
   of all its collections in key order (the first collection's keys), each object once when
   ignoreDuplicates is set. The returned array is the caller's to free. */
static Class *sortDict;
static int merged_compare(const void *a, const void *b)
{
    Value keys[MAXKEYS];
    int n = member_keys(sortDict, (const Oid *)b, keys);
    return compare_member_to_keys(sortDict, (const Oid *)a, keys, n);
}

static Oid *iterator_entries(Object *it, int *count, Class **dict)
{
    *count = 0; *dict = NULL;
    if (!is_merge_iterator(it)) {
        Slot *t = get_slot(it, 0, IT_TARGET, 0);
        Object *coll = t ? get_object(&t->o) : NULL;
        if (coll == NULL) return NULL;
        *dict = class_by_no(coll->oid.classNo);
        Oid *copy = malloc(sizeof(Oid) * (coll->nmembers + 1));
        memcpy(copy, coll->members, sizeof(Oid) * coll->nmembers);
        *count = coll->nmembers;
        return copy;
    }
    int total = 0;
    for (int i = 0; i < it->nmembers; i++) { Object *c = get_object(&it->members[i]); if (c) total += c->nmembers; }
    Oid *all = malloc(sizeof(Oid) * (total + 1));
    for (int i = 0; i < it->nmembers; i++) {
        Object *c = get_object(&it->members[i]);
        if (c == NULL) continue;
        if (*dict == NULL) *dict = class_by_no(c->oid.classNo);
        for (int j = 0; j < c->nmembers; j++) {
            int dup = 0;
            Class *mc = class_by_no(it->oid.classNo);
            Class *owner; Prop *pr = find_prop_named(mc, "ignoreDuplicates", &owner);
            Slot *ign = pr ? get_slot(it, owner->number, pr->number, 0) : NULL;
            if (ign && ign->i)
                for (int k = 0; k < *count; k++) if (all[k].instId == c->members[j].instId) { dup = 1; break; }
            if (!dup) all[(*count)++] = c->members[j];
        }
    }
    if (*dict && (*dict)->kind == K_DICT) { sortDict = *dict; qsort(all, *count, sizeof(Oid), merged_compare); }
    return all;
}

/* Moves the iterator and delivers the entry there (nothing at either end). */
static int iterator_step(Object *it, int back, Oid *out)
{
    int n; Class *dict;
    Oid *entries = iterator_entries(it, &n, &dict);
    get_slot(it, 0, IT_POS, 1); get_slot(it, 0, IT_FRESH, 1); get_slot(it, 0, IT_MOVED, 1);
    Slot *pos = get_slot(it, 0, IT_POS, 0), *fresh = get_slot(it, 0, IT_FRESH, 0), *moved = get_slot(it, 0, IT_MOVED, 0);
    long at;
    if (fresh->i) at = pos->i;
    else if (!moved->i) at = back ? n - 1 : 0;
    else at = pos->i + (back ? -1 : 1);
    moved->i = 1;
    fresh->i = 0;
    int found = at >= 0 && at < n;
    pos->i = found ? at : (at < 0 ? -1 : n);
    if (found) *out = entries[at]; else memset(out, 0, sizeof *out);
    free(entries);
    return found;
}

/* Positions the iterator at the first entry found by the strategy (next or back delivers it). */
static void iterator_position(Object *it, long at)
{
    get_slot(it, 0, IT_POS, 1)->i = at;
    get_slot(it, 0, IT_FRESH, 1)->i = 1;
    get_slot(it, 0, IT_MOVED, 1)->i = 1;
}

static int iterator_message(Process *p, Object *it, const char *name, DskParam *in, DskParam *ret)
{
    DskParam *arg = in && in->format == DSKPARAMLIST ? *(DskParam **)(in->body + 8) : in;
    if (strcmp(name, "next") == 0 || strcmp(name, "back") == 0) {
        Oid o;
        int found = iterator_step(it, name[0] == 'b', &o);
        if (arg) { Value v = v_oid(&o); value_to_result(arg, &v); }
        Value more = v_bool(found);
        value_to_result(ret, &more);
        return 0;
    }
    if (strcmp(name, "reset") == 0) {
        get_slot(it, 0, IT_POS, 1)->i = -1;
        get_slot(it, 0, IT_FRESH, 1)->i = 0;
        get_slot(it, 0, IT_MOVED, 1)->i = 0;
        return 0;
    }
    if (strcmp(name, "startAtIndex") == 0 && arg) {
        iterator_position(it, (long)value_from_param(arg).i - 1);
        return 0;
    }
    if (strcmp(name, "startAtObject") == 0 && arg) {
        Value v = value_from_param(arg);
        int n; Class *dict;
        Oid *entries = iterator_entries(it, &n, &dict);
        long at = -1;
        for (int i = 0; i < n; i++) if (entries[i].instId == v.o.instId) { at = i; break; }
        free(entries);
        if (at < 0) return 1301;
        iterator_position(it, at);
        return 0;
    }
    if (strcmp(name, "addCollection") == 0 && arg) {
        Value v = value_from_param(arg);
        Object *coll = get_object(&v.o);
        if (coll == NULL) return 4;
        it->members = realloc(it->members, sizeof(Oid) * (it->nmembers + 1));
        it->members[it->nmembers++] = v.o;
        return 0;
    }
    (void)p;
    return 1010;
}

/* ---- packed keys: each key in the dictionary's key order, strings as the property's length + 1
   bytes (read back without padding), integers 4 bytes, Integer64, Real and TimeStamp 8, Date and
   Time 4, Boolean, Byte and Character 1, objects as 12-byte short oids ---- */

static Prop *key_prop(Class *dict, int k)
{
    Class *member = class_by_name(NULL, dict->member);
    return member ? find_prop_named(member, dict->keys[k].prop, NULL) : NULL;
}

static int key_size(const Prop *pr, const char *text, int reading)
{
    switch (pr->type) {
    case DSKJADESTRING: case DSKCSTRING: case DSKJADESTRINGUTF8:
        return reading ? (int)pr->length + 1 : (int)strlen(text ? text : "") + 1;
    case DSKINTEGER: case DSKDATE: case DSKTIME: return 4;
    case DSKINTEGER64: case DSKREAL: case DSKTIMESTAMP: case DSKTIMESTAMPINTERVAL: return 8;
    case DSKBOOLEAN: case DSKBYTE: case DSKCHARACTER: return 1;
    case DSKOBJECTID: return 12;
    }
    return 0;
}

static int unpack_keys(Class *dict, int keyCount, const uint8_t *buf, int length, Value *keys)
{
    int off = 0, n = 0;
    for (int k = 0; k < dict->nkeys && k < keyCount; k++) {
        Prop *pr = key_prop(dict, k);
        if (pr == NULL || off >= length) break;
        Value v; memset(&v, 0, sizeof v);
        v.type = pr->type;
        const uint8_t *b = buf + off;
        switch (pr->type) {
        case DSKJADESTRING: case DSKCSTRING: case DSKJADESTRINGUTF8: v.s = (const char *)b; v.len = (uint32_t)strlen(v.s); break;
        case DSKINTEGER: v.i = *(const int32_t *)b; break;
        case DSKDATE: case DSKTIME: v.i = *(const uint32_t *)b; break;
        case DSKINTEGER64: case DSKTIMESTAMP: case DSKTIMESTAMPINTERVAL: v.i = *(const int64_t *)b; break;
        case DSKREAL: v.r = *(const double *)b; break;
        case DSKBOOLEAN: case DSKBYTE: case DSKCHARACTER: v.i = b[0]; break;
        case DSKOBJECTID: memcpy(&v.o, b, 12); break;
        }
        off += key_size(pr, NULL, 1);
        keys[n++] = v;
    }
    return n;
}

static int pack_keys(Class *dict, int keyCount, const Oid *member, uint8_t *buf, int capacity)
{
    int off = 0;
    for (int k = 0; k < dict->nkeys && k < keyCount; k++) {
        Prop *pr = key_prop(dict, k);
        if (pr == NULL) break;
        Value v = member_key(member, dict->keys[k].prop);
        int size = key_size(pr, v.s, 0);
        if (off + size > capacity) return -1;
        uint8_t *b = buf + off;
        switch (pr->type) {
        case DSKJADESTRING: case DSKCSTRING: case DSKJADESTRINGUTF8: memcpy(b, v.s ? v.s : "", size); break;
        case DSKINTEGER: *(int32_t *)b = (int32_t)v.i; break;
        case DSKDATE: case DSKTIME: *(uint32_t *)b = (uint32_t)v.i; break;
        case DSKINTEGER64: case DSKTIMESTAMP: case DSKTIMESTAMPINTERVAL: *(int64_t *)b = v.i; break;
        case DSKREAL: *(double *)b = v.r; break;
        case DSKBOOLEAN: case DSKBYTE: case DSKCHARACTER: b[0] = (uint8_t)v.i; break;
        case DSKOBJECTID: memcpy(b, &v.o, 12); break;
        }
        off += size;
    }
    return off;
}

/* The dictionary (and its process) a keyed message goes to. */
static int keyed(const Handle *proc, const Oid *oid, Process **pp, Object **obp, Class **cp)
{
    *pp = proc_of(proc);
    if (*pp == NULL) return 1000;
    *obp = get_object(oid);
    if (*obp == NULL) return 4;
    if ((*obp)->deleted) return 1072;
    *cp = class_by_no((*obp)->oid.classNo);
    if (is_merge_iterator(*obp)) {
        Object *first = (*obp)->nmembers ? get_object(&(*obp)->members[0]) : NULL;
        *cp = first ? class_by_no(first->oid.classNo) : NULL;
        return *cp ? 0 : 1302;
    }
    return (*cp)->kind == K_DICT ? 0 : 1302;
}

/* Finds the entry for getAtKey and its Geq/Gtr/Leq/Lss forms: the position, or -1. */
static int find_key(Object *ob, Class *c, const char *msg, const Value *keys, int n)
{
    const char *form = strncmp(msg, "getAtKey", 8) == 0 ? msg + 8 : strncmp(msg, "startKey", 8) == 0 ? msg + 8 : "";
    int lo = lower_bound(ob, c, keys, n), hi = upper_bound(ob, c, keys, n);
    if (strcmp(form, "Geq") == 0) return lo < ob->nmembers ? lo : -1;
    if (strcmp(form, "Gtr") == 0) return hi < ob->nmembers ? hi : -1;
    if (strcmp(form, "Leq") == 0) return hi - 1;
    if (strcmp(form, "Lss") == 0) return lo - 1;
    return lo < hi ? lo : -1;
}

int joobSendMsgGetAtKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *result)
{
    (void)fh;
    Process *p; Object *ob; Class *c; Value keys[MAXKEYS];
    LOCK();
    int rc = keyed(proc, oid, &p, &ob, &c);
    memset(result, 0, sizeof *result);
    if (rc == 0) {
        int at = find_key(ob, c, msg, keys, unpack_keys(c, keyCount, buf, length, keys));
        if (at >= 0) *result = ob->members[at];
    }
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgIncludesKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, int32_t *found)
{
    (void)fh; (void)msg;
    Process *p; Object *ob; Class *c; Value keys[MAXKEYS];
    LOCK();
    int rc = keyed(proc, oid, &p, &ob, &c);
    *found = 0;
    if (rc == 0) *found = find_key(ob, c, "getAtKey", keys, unpack_keys(c, keyCount, buf, length, keys)) >= 0;
    UNLOCK();
    return fail(proc, rc);
}

/* Removes the entry with the keys (and, for removeKeyEntry, that object): 1301 when there is none. */
static int remove_key(const Handle *proc, const Oid *oid, int32_t keyCount, uint8_t *buf, int32_t length, const Oid *value, Oid *removed)
{
    Process *p; Object *ob; Class *c; Value keys[MAXKEYS];
    int rc = keyed(proc, oid, &p, &ob, &c);
    if (rc) return rc;
    int n = unpack_keys(c, keyCount, buf, length, keys);
    int lo = lower_bound(ob, c, keys, n), hi = upper_bound(ob, c, keys, n);
    for (int i = lo; i < hi; i++)
        if (value == NULL || value->instId == 0 || ob->members[i].instId == value->instId) {
            if ((rc = touch(p, ob))) return rc;
            if (removed) *removed = ob->members[i];
            remove_member_at(ob, i);
            return 0;
        }
    return 1301;
}

int joobSendMsgRemoveKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *value)
{
    (void)fh; (void)msg;
    LOCK();
    int rc = remove_key(proc, oid, keyCount, buf, length, value, NULL);
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgTryRemoveKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *value)
{
    (void)fh; (void)msg;
    LOCK();
    memset(value, 0, sizeof *value);
    int rc = remove_key(proc, oid, keyCount, buf, length, NULL, value);
    UNLOCK();
    return fail(proc, rc == 1301 ? 0 : rc);
}

int joobSendMsgTryRemoveKeyEntry(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *value, int32_t *success)
{
    (void)fh; (void)msg;
    LOCK();
    int rc = remove_key(proc, oid, keyCount, buf, length, value, NULL);
    *success = rc == 0;
    UNLOCK();
    return fail(proc, rc == 1301 ? 0 : rc);
}

/* A member-key dictionary takes its keys from the member: putAtKey adds the member when the keys
   given are its keys. */
static int put_at_key(const Handle *proc, const Oid *oid, int32_t keyCount, uint8_t *buf, int32_t length, const Oid *value)
{
    Process *p; Object *ob; Class *c; Value keys[MAXKEYS];
    int rc = keyed(proc, oid, &p, &ob, &c);
    if (rc) return rc;
    int n = unpack_keys(c, keyCount, buf, length, keys);
    if (compare_member_to_keys(c, value, keys, n) != 0) return 1002;
    if ((rc = touch(p, ob))) return rc;
    return add_member(ob, c, value);
}

int joobSendMsgPutAtKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *value)
{
    (void)fh; (void)msg;
    LOCK();
    int rc = put_at_key(proc, oid, keyCount, buf, length, value);
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgTryPutAtKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *value, int32_t *success)
{
    (void)fh; (void)msg;
    LOCK();
    int rc = put_at_key(proc, oid, keyCount, buf, length, value);
    *success = rc == 0;
    UNLOCK();
    return fail(proc, rc == 1309 ? 0 : rc);
}

/* startKeyGeq/Gtr/Leq/Lss: positions the iterator (or the merge iterator itself) at the entry. */
static int start_key(const Handle *proc, const Oid *oid, const char *msg, int32_t keyCount, uint8_t *buf, int32_t length, const Oid *iterator)
{
    Process *p; Object *ob; Class *c; Value keys[MAXKEYS];
    int rc = keyed(proc, oid, &p, &ob, &c);
    if (rc) return rc;
    int n = unpack_keys(c, keyCount, buf, length, keys);
    Object *it = iterator ? get_object(iterator) : ob;
    if (it == NULL) return 4;
    if (is_merge_iterator(it)) {
        int count; Class *dict;
        Oid *entries = iterator_entries(it, &count, &dict);
        Object view; memset(&view, 0, sizeof view);
        view.members = entries; view.nmembers = count;
        long at = find_key(&view, c, msg, keys, n);
        const char *form = msg + 8;
        if (at < 0 && (strcmp(form, "Geq") == 0 || strcmp(form, "Gtr") == 0)) at = count;
        free(entries);
        iterator_position(it, at);
        return 0;
    }
    long at = find_key(ob, c, msg, keys, n);
    const char *form = msg + 8;
    if (at < 0 && (strcmp(form, "Geq") == 0 || strcmp(form, "Gtr") == 0)) at = ob->nmembers;
    iterator_position(it, at);
    return 0;
}

int joobSendMsgStartKey(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length, Oid *iterator)
{
    (void)fh;
    LOCK();
    int rc = start_key(proc, oid, msg, keyCount, buf, length, iterator);
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgStartKeyMergeIterator(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t length)
{
    (void)fh;
    LOCK();
    int rc = start_key(proc, oid, msg, keyCount, buf, length, NULL);
    UNLOCK();
    return fail(proc, rc);
}

/* The keys of the entry an iterator is at (getCurrentKeys to the iterator, getIteratorKeys to the
   dictionary with the iterator). */
static int current_keys(const Handle *proc, const Oid *iterator, int32_t keyCount, uint8_t *buf, int32_t *length)
{
    Object *it = get_object(iterator);
    if (proc_of(proc) == NULL) return 1000;
    if (it == NULL) return 4;
    int n; Class *dict;
    Oid *entries = iterator_entries(it, &n, &dict);
    Slot *pos = get_slot(it, 0, IT_POS, 0);
    int rc = 1301;
    if (pos && dict && dict->kind == K_DICT && pos->i >= 0 && pos->i < n) {
        int written = pack_keys(dict, keyCount, &entries[pos->i], buf, *length);
        rc = written < 0 ? 126 : 0;
        if (written >= 0) *length = written;
    }
    free(entries);
    return rc;
}

int joobSendMsgGetCurrentKeys(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t *length)
{
    (void)fh; (void)msg;
    LOCK();
    int rc = current_keys(proc, oid, keyCount, buf, length);
    UNLOCK();
    return fail(proc, rc);
}

int joobSendMsgGetIteratorKeys(Handle *proc, Oid *oid, const char *msg, void **fh, int32_t keyCount, uint8_t *buf, int32_t *length, Oid *iterator)
{
    (void)fh; (void)msg; (void)oid;
    LOCK();
    int rc = current_keys(proc, iterator, keyCount, buf, length);
    UNLOCK();
    return fail(proc, rc);
}

/* The member class of a dynamic dictionary. The stand-in has no dynamic dictionaries: a
   member-key dictionary answers the member class that the schema names. */
int joobGetDynaDictionaryMemberClass(Handle *proc, Oid *oid, uint32_t *classNo)
{
    Process *p; Object *ob; Class *c;
    LOCK();
    int rc = keyed(proc, oid, &p, &ob, &c);
    Class *member = rc == 0 ? class_by_name(NULL, c->member) : NULL;
    if (rc == 0 && member == NULL) rc = 1003;
    if (rc == 0) *classNo = member->number;
    UNLOCK();
    return fail(proc, rc);
}

/* ---------------------------------------------------------------- meta-schema ---- */

/* Schema, Class and Property objects for the loaded schema, made at node start: the root
   schema comes first (instance 1 of class Schema, number 1). */
#define MAXSCHEMAS 16
static struct { char name[NAMELEN]; Object *ob; } schemas[MAXSCHEMAS];
static int nschemas;
static Oid *classMeta;         /* the Class object of each class, by index in classes */
static int nclassMeta;         /* classes that were there at node start */

static Value v_text(const char *t)
{
    Value v; memset(&v, 0, sizeof v);
    v.type = DSKJADESTRING; v.s = t; v.len = (uint32_t)strlen(t);
    return v;
}

static void set_named(Object *ob, const char *prop, Value v)
{
    Class *owner;
    Prop *pr = find_prop_named(class_by_no(ob->oid.classNo), prop, &owner);
    if (pr) set_slot_from_value(get_slot(ob, owner->number, pr->number, 1), pr, &v);
}

static Object *named_oid(Object *ob, const char *prop)
{
    Class *owner;
    Prop *pr = find_prop_named(class_by_no(ob->oid.classNo), prop, &owner);
    Slot *sl = pr ? get_slot(ob, owner->number, pr->number, 0) : NULL;
    return sl ? get_object(&sl->o) : NULL;
}

static Object *new_meta(const char *className)
{
    Class *c = class_by_name("RootSchema", className);
    return c ? new_object(c->number, 2) : NULL;
}

static Object *new_meta_collection(Object *owner, const char *prop, const char *className)
{
    Object *coll = new_meta(className);
    if (coll) set_named(owner, prop, v_oid(&coll->oid));
    return coll;
}

static void add_meta_member(Object *coll, Object *member)
{
    if (coll && member) add_member(coll, class_by_no(coll->oid.classNo), &member->oid);
}

static Object *schema_object(const char *name)
{
    for (int i = 0; i < nschemas; i++) if (strcasecmp(schemas[i].name, name) == 0) return schemas[i].ob;
    return NULL;
}

static Object *build_meta(void)
{
    if (class_by_name("RootSchema", "Schema") == NULL) return NULL;
    /* schemas, in the order the file names them; each one's superschema is the root */
    for (int i = 0; i < nclasses && nschemas < MAXSCHEMAS; i++) {
        if (schema_object(classes[i].schema)) continue;
        Object *s = new_meta("Schema");
        snprintf(schemas[nschemas].name, NAMELEN, "%s", classes[i].schema);
        schemas[nschemas++].ob = s;
        set_named(s, "name", v_text(classes[i].schema));
        set_named(s, "number", v_int(nschemas));
        set_named(s, "jomVersion", v_text("1.0"));
        new_meta_collection(s, "classes", "ClassNDict");
        new_meta_collection(s, "_classesByNumber", "ClassNumberDict");
        new_meta_collection(s, "subschemas", "SchemaNDict");
        if (nschemas > 1) {
            set_named(s, "superschema", v_oid(&schemas[0].ob->oid));
            add_meta_member(named_oid(schemas[0].ob, "subschemas"), s);
        }
    }
    /* classes */
    classMeta = calloc((size_t)nclasses + 1, sizeof(Oid));
    nclassMeta = nclasses;
    for (int i = 0; i < nclasses; i++) {
        Class *c = &classes[i];
        Object *k = new_meta(c->kind == K_OBJECT ? "Class" : "CollClass");
        classMeta[i] = k->oid;
        set_named(k, "name", v_text(c->name));
        set_named(k, "number", v_int(c->number));
        Object *s = schema_object(c->schema);
        set_named(k, "schema", v_oid(&s->oid));
        new_meta_collection(k, "properties", "PropertyNDict");
        new_meta_collection(k, "subclasses", "ClassNDict");
        add_meta_member(named_oid(s, "classes"), k);
        add_meta_member(named_oid(s, "_classesByNumber"), k);
    }
    for (int i = 0; i < nclasses; i++) {
        Class *sup = super_of(&classes[i]);
        if (sup == NULL) continue;
        Object *k = get_object(&classMeta[i]), *sk = get_object(&classMeta[sup - classes]);
        set_named(k, "superclass", v_oid(&sk->oid));
        add_meta_member(named_oid(sk, "subclasses"), k);
        Class *member = classes[i].member[0] ? class_by_name(NULL, classes[i].member) : NULL;
        if (member) set_named(k, "memberType", v_oid(&classMeta[member - classes]));
    }
    /* properties; primitive types get a PrimType object each */
    Object *primTypes[64] = {0};
    for (int i = 0; i < nclasses; i++) {
        Object *k = get_object(&classMeta[i]);
        for (int j = 0; j < classes[i].nprops; j++) {
            Prop *pr = &classes[i].props[j];
            if (pr->dynamic) continue;
            Object *po = new_meta(pr->type == DSKOBJECTID ? "Reference" : "PrimAttribute");
            set_named(po, "name", v_text(pr->name));
            set_named(po, "number", v_int(pr->number));
            set_named(po, "length", v_int(pr->length));
            set_named(po, "precision", v_int(pr->precision));
            set_named(po, "scaleFactor", v_int(pr->scale));
            set_named(po, "schemaType", v_oid(&k->oid));
            Class *ref = pr->refClass[0] ? class_by_name(NULL, pr->refClass) : NULL;
            if (ref) set_named(po, "type", v_oid(&classMeta[ref - classes]));
            else if (pr->type < 64) {
                if (primTypes[pr->type] == NULL) {
                    static const struct { uint8_t t; const char *n; } names[] = {
                        {DSKBOOLEAN, "Boolean"}, {DSKBYTE, "Byte"}, {DSKCHARACTER, "Character"}, {DSKINTEGER, "Integer"},
                        {DSKINTEGER64, "Integer64"}, {DSKREAL, "Real"}, {DSKDECIMAL, "Decimal"}, {DSKJADESTRING, "String"},
                        {DSKJADESTRINGUTF8, "StringUtf8"}, {DSKJADEBINARY, "Binary"}, {DSKDATE, "Date"}, {DSKTIME, "Time"},
                        {DSKTIMESTAMP, "TimeStamp"}, {DSKTIMESTAMPINTERVAL, "TimeStampInterval"},
                        {DSKTIMESTAMPOFFSET, "TimeStampOffset"}, {DSKPOINT, "Point"} };
                    primTypes[pr->type] = new_meta("PrimType");
                    for (size_t n = 0; n < sizeof names / sizeof names[0]; n++)
                        if (names[n].t == pr->type) set_named(primTypes[pr->type], "name", v_text(names[n].n));
                    set_named(primTypes[pr->type], "schema", v_oid(&schemas[0].ob->oid));
                }
                set_named(po, "type", v_oid(&primTypes[pr->type]->oid));
            }
            add_meta_member(named_oid(k, "properties"), po);
        }
    }
    /* a database for each schema, with one file (named after the schema) in the database folder:
       the root schema's a system file, the others user data files */
    for (int i = 0; i < nschemas && class_by_name("RootSchema", "Database") && class_by_name("RootSchema", "DbFile"); i++) {
        Object *db = new_meta("Database"), *file = new_meta("DbFile");
        set_named(db, "name", v_text(schemas[i].name));
        set_named(db, "path", v_text(logDirectory));
        set_named(db, "schema", v_oid(&schemas[i].ob->oid));
        set_named(db, "defaultFile", v_oid(&file->oid));
        add_meta_member(new_meta_collection(db, "dbFiles", "DbFileNDict"), file);
        set_named(file, "name", v_text(schemas[i].name));
        set_named(file, "path", v_text(logDirectory));
        set_named(file, "database", v_oid(&db->oid));
        set_named(file, "kind", v_int(i == 0 ? 4 : 32));
        add_meta_member(new_meta_collection(schemas[i].ob, "databases", "DatabaseNDict"), db);
    }
    return schemas[0].ob;
}

/* getSchema, getClass (in the schema or its superschemas) and getClassByNumber. */
static int schema_message(Object *ob, const char *name, Value *args, int nargs, Value *result)
{
    if (nargs < 1) return 1010;
    if (strcmp(name, "_allSubschemasVer") == 0) {
        /* adds the schemas below this one to the collection given */
        Object *to = get_object(&args[0].o);
        if (to == NULL) return 4;
        for (int i = 0; i < nschemas; i++)
            for (Object *s = named_oid(schemas[i].ob, "superschema"); s; s = named_oid(s, "superschema"))
                if (s == ob) { add_meta_member(to, schemas[i].ob); break; }
        return 0;
    }
    if (strcmp(name, "getSchema") == 0) {
        Object *s = schema_object(args[0].s ? args[0].s : "");
        *result = v_oid(s ? &s->oid : NULL);
        return 0;
    }
    if (strcmp(name, "getClass") == 0 || strcmp(name, "getClassByNumber") == 0) {
        int byNumber = name[8] == 'B';
        for (Object *s = ob; s; s = named_oid(s, "superschema")) {
            Slot *sn = get_slot(s, class_by_name("RootSchema", "Schema")->number, find_prop_named(class_by_no(s->oid.classNo), "name", NULL)->number, 0);
            for (int i = 0; i < nclasses && i < nclassMeta; i++)
                if (sn && strcasecmp(classes[i].schema, sn->s) == 0 &&
                    (byNumber ? classes[i].number == (uint32_t)args[0].i : strcmp(classes[i].name, args[0].s ? args[0].s : "") == 0)) {
                    *result = v_oid(&classMeta[i]);
                    return 0;
                }
        }
        *result = v_oid(NULL);
        return 0;
    }
    return 1010;
}

/* ---------------------------------------------------------------- notifications ---- */

/* Subscriptions to an object's events, and the user events a process caused in its transaction
   (delivered when it commits, dropped when it aborts); immediate events and events caused
   outside a transaction are delivered at once, through the subscriber process's callback. */
#pragma pack(push, 1)
typedef struct {
    int64_t userInfo; char *userInfoPtr; int32_t eventNo, tag, userInfoLength; int16_t userInfoType;
    Oid subscriber, target, userInfoObjId; uint8_t isSystemNote;
} NotificationInfo;
#pragma pack(pop)

typedef struct { int process; Oid subscriber, target; int32_t eventNo; uint32_t tag; } Subscription;
static Subscription *subs; static int nsubs;
typedef struct { int process, cause; NotificationInfo info; } Pending;
static Pending *pending; static int npending;

static int same_oid(const Oid *a, const Oid *b) { return a->classNo == b->classNo && a->instId == b->instId; }

static void end_notifications_of(Process *p)
{
    int k = 0;
    for (int i = 0; i < nsubs; i++) if (subs[i].process != p->number) subs[k++] = subs[i];
    nsubs = k;
}

int joobBeginNotification(Handle *proc, DskParam *subscriber, void *feature, Oid *target, int32_t eventNo,
                          int responseType, int subscriberType, uint32_t tag)
{
    (void)feature; (void)responseType; (void)subscriberType;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : get_object(target) == NULL ? 4 : 0;
    if (rc == 0) {
        subs = realloc(subs, sizeof *subs * (nsubs + 1));
        Subscription *sb = &subs[nsubs++];
        sb->process = p->number;
        sb->subscriber = subscriber ? value_from_param(subscriber).o : p->process->oid;
        sb->target = *target;
        sb->eventNo = eventNo;
        sb->tag = tag;
        stats[ST_BEGIN_NOTES]++;
    }
    UNLOCK();
    return fail(proc, rc);
}

int joobEndNotification(Handle *proc, Oid *target, int32_t eventNo, DskParam *subscriber, void *feature, int subscriberType)
{
    (void)feature; (void)subscriberType;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : 1066;
    Oid who = subscriber ? value_from_param(subscriber).o : (p ? p->process->oid : *target);
    for (int i = 0; p && i < nsubs; i++)
        if (subs[i].process == p->number && same_oid(&subs[i].target, target) && subs[i].eventNo == eventNo && same_oid(&subs[i].subscriber, &who)) {
            subs[i] = subs[--nsubs];
            stats[ST_END_NOTES]++;
            rc = 0;
            break;
        }
    UNLOCK();
    return fail(proc, rc);
}

/* Takes out the events a process caused in its transaction. */
static Pending *take_pending(Process *p, int *n)
{
    Pending *mine = NULL; *n = 0;
    int k = 0;
    for (int i = 0; i < npending; i++) {
        if (pending[i].cause != p->number) { pending[k++] = pending[i]; continue; }
        mine = realloc(mine, sizeof(Pending) * (*n + 1));
        mine[(*n)++] = pending[i];
    }
    npending = k;
    return mine;
}

static void deliver(Pending *list, int n)
{
    for (int i = 0; i < n; i++) {
        Process *to = list[i].process >= 1 && list[i].process <= MAXPROC ? &procs[list[i].process - 1] : NULL;
        if (to && to->used && to->noteCb) { stats[ST_DELIVERED_NOTES]++; to->noteCb(&list[i].info); }
        free(list[i].info.userInfoPtr);
    }
}

static void *take_pending_v(Process *p, int *n) { return take_pending(p, n); }

/* The system events of a transaction that commits: an update (3) or a delete (6) of each
   persistent object it changed, for the subscribers to that event of the object or to any
   event (0). */
static void *system_events_v(Process *p, int *n)
{
    Pending *list = NULL; *n = 0;
    for (int i = 0; i < p->nundo; i++) {
        Object *ob = objects[p->undo[i].inst];
        if (p->undo[i].created) continue;
        int32_t eventNo = ob->deleted ? 6 : 3;
        for (int j = 0; j < nsubs; j++) {
            if (!same_oid(&subs[j].target, &ob->oid) || (subs[j].eventNo != eventNo && subs[j].eventNo != 0)) continue;
            list = realloc(list, sizeof(Pending) * (*n + 1));
            Pending *e = &list[(*n)++];
            memset(e, 0, sizeof *e);
            e->process = subs[j].process;
            e->cause = p->number;
            e->info.eventNo = eventNo;
            e->info.tag = (int32_t)subs[j].tag;
            e->info.subscriber = subs[j].subscriber;
            e->info.target = ob->oid;
            e->info.isSystemNote = 1;
        }
    }
    return list;
}

/* Delivers (send) or drops the events, and frees the list. */
static void deliver_v(void *list, int n, int send)
{
    Pending *l = list;
    if (send) deliver(l, n);
    else for (int i = 0; i < n; i++) free(l[i].info.userInfoPtr);
    free(l);
}

static int cause_event(Handle *proc, Oid *oid, uint32_t eventNo, uint16_t immediate, DskParam *info)
{
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : get_object(oid) == NULL ? 4 : 0;
    Pending *now = NULL; int nnow = 0;
    Value v = value_from_param(info);
    for (int i = 0; rc == 0 && i < nsubs; i++) {
        if (!same_oid(&subs[i].target, oid) || subs[i].eventNo != (int32_t)eventNo) continue;
        Pending e; memset(&e, 0, sizeof e);
        e.process = subs[i].process;
        e.cause = p->number;
        e.info.eventNo = (int32_t)eventNo;
        e.info.tag = (int32_t)subs[i].tag;
        e.info.subscriber = subs[i].subscriber;
        e.info.target = *oid;
        if (info) {
            switch (v.type) {
            case DSKCSTRING: case DSKJADESTRING: case DSKJADESTRINGUTF8:
                e.info.userInfoType = DSKCSTRING;
                e.info.userInfoPtr = malloc(v.len + 1);
                memcpy(e.info.userInfoPtr, v.s ? v.s : "", v.len);
                e.info.userInfoPtr[v.len] = 0;
                e.info.userInfoLength = (int32_t)v.len;
                break;
            case DSKOBJECTID: case DSKSHORTOBJECTID: e.info.userInfoType = DSKOBJECTID; e.info.userInfoObjId = v.o; break;
            default: e.info.userInfoType = v.type; e.info.userInfo = v.i;
            }
        }
        int queue = !immediate && p->inTransaction;
        Pending **list = queue ? &pending : &now;
        int *count = queue ? &npending : &nnow;
        *list = realloc(*list, sizeof(Pending) * (*count + 1));
        (*list)[(*count)++] = e;
    }
    UNLOCK();
    deliver(now, nnow);
    free(now);
    return fail(proc, rc);
}

int joobCauseEvent(Handle *proc, Oid *oid, uint32_t eventNo, uint16_t immediate, DskParam *info, Oid *causedBy)
{ (void)causedBy; return cause_event(proc, oid, eventNo, immediate, info); }
int joobCauseSDEEvent(Handle *proc, Oid *oid, uint32_t eventNo, uint16_t immediate, DskParam *info, Oid *causedBy)
{ (void)causedBy; return cause_event(proc, oid, eventNo, immediate, info); }
int joobCauseSDSEvent(Handle *proc, Oid *oid, uint32_t eventNo, uint16_t immediate, DskParam *info, Oid *causedBy)
{ (void)causedBy; return cause_event(proc, oid, eventNo, immediate, info); }


/* ---------------------------------------------------------------- decimals ---- */

/* The stand-in keeps a decimal as the 16 bytes of the CLR decimal itself. */
int joobDecimalFromCLRDecimal(const void *value, void *dskDecimal) { memcpy(dskDecimal, value, 16); return 0; }
int joobDecimalToCLRDecimal(const void *dskDecimal, void *value) { memcpy(value, dskDecimal, 16); return 0; }

/* ---------------------------------------------------------------- journals ---- */

/* The database journal: each commit appends the transaction's audit records to the current
   journal, the text file journals/journal<number>.log in the database folder (the folder of the
   initialization file), one record a line: record type, object type, timestamp, serial number,
   transaction id, oid, class number, edition. A transaction writes begin (51), a create (11),
   update (17) or delete (12) record for each persistent object it changed, then commit (52).
   closeCurrentJournal starts the next journal. */
static int journalNumber = 1;
static int64_t journalSerial, journalTransactions;

static void journal_directory(char *path, size_t cap) { snprintf(path, cap, "%s/journals", logDirectory); }

/* At node start the current journal follows the journals already in the folder. */
static void journal_start(void)
{
    char dir[4096];
    journal_directory(dir, sizeof dir);
    DIR *d = opendir(dir);
    struct dirent *e;
    int number;
    while (d && (e = readdir(d)) != NULL)
        if (sscanf(e->d_name, "journal%d.log", &number) == 1 && number >= journalNumber) journalNumber = number + 1;
    if (d) closedir(d);
}

static void journal_name(int number, char *name, size_t cap) { snprintf(name, cap, "journal%06d.log", number); }

static void journal_path(const char *dir, int number, char *path, size_t cap)
{
    char name[64];
    journal_name(number, name, sizeof name);
    snprintf(path, cap, "%s/%s", dir, name);
}

static int64_t timestamp_now(void)
{
    time_t now = time(NULL);
    struct tm tm; gmtime_r(&now, &tm);
    uint32_t day = (uint32_t)(now / 86400 + 2440588), ms = (uint32_t)((tm.tm_hour * 3600 + tm.tm_min * 60 + tm.tm_sec) * 1000);
    return (int64_t)(((uint64_t)ms << 32) | day);
}

static void journal_transaction(Process *p)
{
    if (p->nundo == 0) return;
    char dir[4096], path[4200];
    journal_directory(dir, sizeof dir);
    mkdir(dir, 0777);
    journal_path(dir, journalNumber, path, sizeof path);
    FILE *f = fopen(path, "a");
    if (f == NULL) return;
    long long ts = (long long)timestamp_now(), tx = (long long)++journalTransactions;
    fprintf(f, "51 0 %lld %lld %lld 0.0 0 0\n", ts, (long long)++journalSerial, tx);
    for (int i = 0; i < p->nundo; i++) {
        Object *ob = objects[p->undo[i].inst];
        if (p->undo[i].created && ob->deleted) continue;
        Class *c = class_by_no(ob->oid.classNo);
        int type = p->undo[i].created ? 11 : ob->deleted ? 12 : 17;
        fprintf(f, "%d %d %lld %lld %lld %u.%llu %u %d\n", type, c && c->kind != K_OBJECT ? 9 : 1, ts, (long long)++journalSerial,
                tx, ob->oid.classNo, (unsigned long long)ob->oid.instId, ob->oid.classNo, ++ob->edition);
    }
    fprintf(f, "52 0 %lld %lld %lld 0.0 0 0\n", ts, (long long)++journalSerial, tx);
    fclose(f);
}

static int copy_file(const char *from, const char *to, int overwrite)
{
    FILE *in = fopen(from, "rb");
    if (in == NULL) return 3036;
    if (!overwrite && access(to, F_OK) == 0) { fclose(in); return 3037; }
    FILE *out = fopen(to, "wb");
    if (out == NULL) { fclose(in); return 3036; }
    char buf[8192]; size_t n;
    while ((n = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, n, out);
    fclose(in); fclose(out);
    return 0;
}

/* JadeDatabaseAdmin's journal and SDS messages: the current journal's number, name and folder,
   closing it (the next one gets the next number), backing up a journal (a copy); the database
   is no SDS member (role 0, not running). */
static int database_admin_message(const char *name, DskParam **args, int n, DskParam *ret)
{
    char dir[4096], text[4096];
    journal_directory(dir, sizeof dir);
    Value v;
    if (strcmp(name, "beginBackup") == 0 || strcmp(name, "commitBackup") == 0 || strcmp(name, "_abortBackup") == 0) {
        /* a backup: its files are written by DbFile::backupFile; nothing to hold or undo here */
        return 0;
    }
    if (strcmp(name, "getCurrentJournalNumber") == 0) v = v_int(journalNumber);
    else if (strcmp(name, "closeCurrentJournal") == 0) { journalNumber++; return 0; }
    else if (strcmp(name, "getCurrentJournalName") == 0) { journal_name(journalNumber, text, sizeof text); v = v_text(text); }
    else if (strcmp(name, "getCurrentJournalDirectory") == 0) v = v_text(dir);
    else if (strcmp(name, "sdsGetDatabaseRole") == 0) v = v_int(0);
    else if (strcmp(name, "sdsIsRunning") == 0) v = v_bool(0);
    else if (strcmp(name, "backupJournal") == 0 && n >= 6) {
        Value number = value_from_param(args[0]), from = value_from_param(args[1]), to = value_from_param(args[2]);
        char src[4096], dst[4096], fromDir[2048], toDir[2048];
        snprintf(fromDir, sizeof fromDir, "%.*s", (int)from.len, from.s ? from.s : "");
        snprintf(toDir, sizeof toDir, "%.*s", (int)to.len, to.s ? to.s : "");
        journal_path(fromDir[0] ? fromDir : dir, (int)number.i, src, sizeof src);
        journal_path(toDir, (int)number.i, dst, sizeof dst);
        return copy_file(src, dst, value_from_param(args[5]).i != 0);
    }
    else return 1010;
    value_to_result(ret, &v);
    return 0;
}

/* JadeAuditAccess reads a journal: getJournal(dir, number, io offset) opens it at the offset
   (the path and the next offset are kept in the object), getNextRecord gives the next record
   in its output parameters and true, or false at the end. */
static int audit_access_message(Process *p, Object *ob, const char *name, DskParam **args, int n, DskParam *ret)
{
    if (strcmp(name, "getJournal") == 0 && n >= 3) {
        Value dirArg = value_from_param(args[0]), number = value_from_param(args[1]), offset = value_from_param(args[2]);
        char dir[2048], path[4096];
        snprintf(dir, sizeof dir, "%.*s", (int)dirArg.len, dirArg.s ? dirArg.s : "");
        journal_path(dir, (int)number.i, path, sizeof path);
        if (access(path, R_OK) != 0) return 3036;
        int rc = touch(p, ob);
        if (rc) return rc;
        Slot *ps = get_slot(ob, 0, 30, 1);
        free(ps->s);
        ps->s = strdup(path); ps->len = (uint32_t)strlen(path);
        get_slot(ob, 0, 31, 1)->i = offset.i;
        get_slot(ob, 0, 32, 1)->i = number.i;
        Value zero = v_int(0);
        value_to_result(ret, &zero);
        return 0;
    }
    if (strcmp(name, "getNextRecord") == 0 && n >= 9) {
        Slot *ps = get_slot(ob, 0, 30, 0), *os = get_slot(ob, 0, 31, 0);
        if (ps == NULL || os == NULL) return 3036;
        FILE *f = fopen(ps->s, "r");
        if (f == NULL) return 3036;
        fseek(f, (long)os->i, SEEK_SET);
        long at = ftell(f);
        char line[512], oid[64];
        int type, objectType, classNo, edition;
        long long ts, serial, tx;
        int found = fgets(line, sizeof line, f) != NULL &&
            sscanf(line, "%d %d %lld %lld %lld %63s %d %d", &type, &objectType, &ts, &serial, &tx, oid, &classNo, &edition) == 8;
        if (found) os->i = ftell(f);
        fclose(f);
        Value rv = v_bool(found);
        value_to_result(ret, &rv);
        if (!found) return 0;
        Value out[9] = { v_int(type), v_int(objectType), v_int(at), v_int(ts), v_int(serial), v_int(tx),
                         v_text(strcmp(oid, "0.0") == 0 ? "" : oid), v_int(classNo), v_int(edition) };
        for (int i = 0; i < 9; i++) value_to_param(args[i], &out[i]);
        return 0;
    }
    return 1010;
}

/* A database file: it is resident (status 4), neither frozen nor partitioned; backupFile(dir,
   verify, compress, overwrite) writes <dir>/<file name>.dat, a dump of the persistent objects of
   the file's schema (one line an object: its oid, then class.feature=value for each property
   value). A database or a file answers getName. */
static int db_file_message(Object *ob, Class *c, const char *name, DskParam **args, int n, DskParam *ret)
{
    Class *owner;
    Prop *np = find_prop_named(c, "name", &owner);
    Slot *ns = np ? get_slot(ob, owner->number, np->number, 0) : NULL;
    const char *fileName = ns && ns->s ? ns->s : "";
    Value v;
    if (strcmp(name, "getName") == 0) v = v_text(fileName);
    else if (strcmp(c->name, "DbFile") != 0) return 1010;
    else if (strcmp(name, "getFileStatus") == 0) v = v_int(4);
    else if (strcmp(name, "isFrozen") == 0 || strcmp(name, "isPartitioned") == 0) v = v_bool(0);
    else if (strcmp(name, "backupFile") == 0 && n >= 4) {
        Value dirArg = value_from_param(args[0]);
        char path[4200];
        snprintf(path, sizeof path, "%.*s/%s.dat", (int)dirArg.len, dirArg.s ? dirArg.s : "", fileName);
        if (value_from_param(args[3]).i == 0 && access(path, F_OK) == 0) return 3037;
        FILE *f = fopen(path, "w");
        if (f == NULL) return 3036;
        for (uint64_t i = 1; i < nobjects; i++) {
            Object *o = objects[i];
            Class *oc = o && !o->deleted && o->persistence == 2 ? class_by_no(o->oid.classNo) : NULL;
            if (oc == NULL || strcasecmp(oc->schema, fileName) != 0) continue;
            fprintf(f, "%u.%llu", o->oid.classNo, (unsigned long long)o->oid.instId);
            for (int j = 0; j < o->nslots; j++) {
                Slot *sl = &o->slots[j];
                fprintf(f, " %u.%u=", sl->cls, sl->feat);
                if (sl->s) fprintf(f, "\"%s\"", sl->s);
                else if (sl->type == DSKREAL) fprintf(f, "%g", sl->r);
                else if (sl->type == DSKOBJECTID) fprintf(f, "%u.%llu", sl->o.classNo, (unsigned long long)sl->o.instId);
                else fprintf(f, "%lld", (long long)sl->i);
            }
            fputc('\n', f);
        }
        fclose(f);
        return 0;
    }
    else return 1010;
    value_to_result(ret, &v);
    return 0;
}

/* ---------------------------------------------------------------- message log ---- */

/* Opens (appends to) the log file: the given name, else <selector>.log in the database folder
   (the folder of the initialization file). */
int joobOpenLogFile(FILE **handle, const char *selector, const char *fileName)
{
    char path[4096];
    if (fileName && *fileName) snprintf(path, sizeof path, "%s", fileName);
    else snprintf(path, sizeof path, "%s/%s.log", logDirectory, selector && *selector ? selector : "joob");
    *handle = fopen(path, "a");
    return *handle ? 0 : 1001;
}

int joobLogging(FILE *handle, int flush, const char *message)
{
    if (handle == NULL) return 1000;
    time_t now = time(NULL);
    char stamp[32];
    strftime(stamp, sizeof stamp, "%Y/%m/%d %H:%M:%S", localtime(&now));
    fprintf(handle, "%s %d %s\n", stamp, (int)getpid(), message ? message : "");
    if (flush) fflush(handle);
    return 0;
}

int joobCloseLogFile(FILE *handle)
{
    if (handle) fclose(handle);
    return 0;
}

/* ---------------------------------------------------------------- database service ---- */

/* The database service hosted in the process (JoobDatabaseService): load takes the schema of
   the initialization file, start gives the node handle, stop and unload end it. */
typedef struct { char name[NAMELEN]; char path[1024]; int started; int lastCommand; } Service;

int joobDbServiceLoad(Service **service, void **library, const char *name, const char *iniFile, const char *databasePath)
{
    LOCK();
    int rc = ensure_schema(iniFile ? iniFile : "");
    UNLOCK();
    if (rc) return rc;
    *service = calloc(1, sizeof **service);
    snprintf((*service)->name, NAMELEN, "%s", name ? name : "");
    snprintf((*service)->path, sizeof (*service)->path, "%s", databasePath ? databasePath : "");
    *library = *service;
    return 0;
}

int joobDbServiceOnStart(Service *service, Handle *node)
{
    if (service == NULL) return 1000;
    Handle h;
    int rc = joobInitialize(&h, service->path, "multiUser", NULL);
    if (rc) return rc;
    service->started = 1;
    *node = h;
    return 0;
}

int joobDbServiceOnCommand(Service *service, int32_t command)
{
    if (service == NULL || !service->started) return 1049;
    service->lastCommand = command;
    return 0;
}

int joobDbServiceOnStop(Service *service)
{
    if (service == NULL) return 1000;
    service->started = 0;
    return 0;
}

int joobDbServiceUnload(Service *service, void *library)
{
    (void)library;
    free(service);
    return 0;
}

/* ---------------------------------------------------------------- regions ---- */

/* A region's bounds: the lower bounds, then the upper bounds (reals). setBounds replaces them,
   _appendBounds adds dimensions (its first half lower, second half upper bounds), getBounds
   fills its output parameters in the same order. */
static int bounds_message(Process *p, const Oid *oid, const char *name, DskParam *in)
{
    Object *ob = get_object(oid);
    if (ob == NULL) return 4;
    int n = in == NULL ? 0 : in->format == DSKPARAMLIST ? *(uint16_t *)in->body : 1;
    DskParam **params = malloc(sizeof(DskParam *) * (n + 1));
    for (int i = 0; i < n; i++) params[i] = in->format == DSKPARAMLIST ? *(DskParam **)(in->body + 8 + 8 * i) : in;
    Prop real; memset(&real, 0, sizeof real); real.type = DSKREAL;
    int rc = 0;
    if (strcmp(name, "getBounds") == 0) {
        for (int i = 0; i < n && i < ob->nentries; i++) { Value v = slot_value(&real, &ob->entries[i]); value_to_param(params[i], &v); }
    } else if ((rc = touch(p, ob)) == 0) {
        if (name[0] == 's') { free(ob->entries); ob->entries = NULL; ob->nentries = 0; }
        int half = n / 2, mid = ob->nentries / 2;
        ob->entries = realloc(ob->entries, sizeof(Slot) * (ob->nentries + n + 1));
        memmove(&ob->entries[mid + half], &ob->entries[mid], sizeof(Slot) * (ob->nentries - mid));
        for (int i = 0; i < n; i++) {
            Slot *sl = &ob->entries[i < half ? mid + i : ob->nentries + i];
            memset(sl, 0, sizeof *sl);
            Value v = value_from_param(params[i]);
            set_slot_from_value(sl, &real, &v);
        }
        ob->nentries += n;
    }
    free(params);
    return rc;
}

/* ---------------------------------------------------------------- system classes ---- */

/* The messages of the system objects that take or fill parameters: System::getStatistics (the
   running counters), System::getLocks (a transient Lock object per lock held, into the array
   given), System::forceOffUser (ends the process), Lock::target. 1010 for any other. */
static int system_message(Process *p, const Oid *oid, const char *name, DskParam *in, DskParam *ret)
{
    Object *ob = get_object(oid);
    Class *c = ob ? class_by_no(ob->oid.classNo) : NULL;
    if (c == NULL || strcmp(c->schema, "RootSchema") != 0) return 1010;
    int n = in == NULL ? 0 : in->format == DSKPARAMLIST ? *(uint16_t *)in->body : 1;
    DskParam *args[16] = {0};
    for (int i = 0; i < n && i < 16; i++) args[i] = in->format == DSKPARAMLIST ? *(DskParam **)(in->body + 8 + 8 * i) : in;
    if (strcmp(c->name, "System") == 0 && strcmp(name, "getStatistics") == 0) {
        for (int i = 0; i < n && i < ST_COUNT; i++) { Value v = v_int(stats[i]); value_to_param(args[i], &v); }
        return 0;
    }
    if (strcmp(c->name, "System") == 0 && strcmp(name, "getLocks") == 0 && n >= 1) {
        Value arrayArg = value_from_param(args[0]);
        Object *array = get_object(&arrayArg.o);
        long max = n >= 2 ? (long)value_from_param(args[1]).i : 0;
        Class *lc = class_by_name("RootSchema", "Lock");
        if (array == NULL || lc == NULL) return 4;
        long count = 0;
        static const int typeCode[] = { 0, 0, 1, 2, 0 };     /* Read, ReadPromote, Write */
        for (uint64_t i = 1; i < nobjects; i++) {
            Object *target = objects[i];
            for (int j = 0; target && !target->deleted && j < target->nlocks && (max <= 0 || count < max); j++, count++) {
                struct Lock *l = &target->locks[j];
                Object *lock = new_object(lc->number, 1);
                lock->ownerProcess = p->number;
                Oid by = process_oid(l->process);
                set_named(lock, "type", v_int(typeCode[l->type < 5 ? l->type : 0]));
                set_named(lock, "duration", v_int(2 - l->duration));   /* Permanent 0, Query 1, Transaction 2 */
                set_named(lock, "kind", v_int(0));
                set_named(lock, "lockedBy", v_oid(&by));
                set_named(lock, "requestedBy", v_oid(&by));
                get_slot(lock, 0, 20, 1)->o = target->oid;
                insert_member(array, array->nmembers, &lock->oid);
            }
        }
        return 0;
    }
    if (strcmp(c->name, "System") == 0 && strcmp(name, "forceOffUser") == 0 && n >= 2) {
        Oid who = value_from_param(args[1]).o;
        for (int i = 0; i < MAXPROC; i++)
            if (procs[i].used && procs[i].process && same_oid(&procs[i].process->oid, &who)) {
                Process *q = &procs[i];
                release_locks(q, 0);
                end_notifications_of(q);
                q->process->deleted = 1;
                remove_from_collections(&q->process->oid);
                free(q->undo);
                memset(q, 0, sizeof *q);      /* its next request fails */
                return 0;
            }
        return 4;
    }
    if (strcmp(c->name, "JadeLicenceInfo") == 0 && strcmp(name, "getLicenceInfo") == 0) {
        /* the stand-in holds no licence and grants none: no name, no processes, expired */
        int rc = touch(p, ob);
        if (rc) return rc;
        static const char *zero[] = { "developmentLicences", "nCpuSockets", "jadeStandardMin", "jadeThinMin", "jadeVersion",
            "licenceRestriction", "licenceType", "maxDBSize", "nHtmlThinSessions", "nJadeDevProcesses",
            "nJadeThinNonJadeDevProcesses", "nNonJadeDevProcesses", "nProcessesLeft", "processLicences" };
        for (size_t i = 0; i < sizeof zero / sizeof zero[0]; i++) set_named(ob, zero[i], v_int(0));
        set_named(ob, "licenceName", v_text(""));
        set_named(ob, "uuid", v_text(""));
        set_named(ob, "expiryDate", v_int(2451545));   /* 1 January 2000 (Julian day) */
        return 0;
    }
    if (strcmp(c->name, "JadeDatabaseAdmin") == 0) return database_admin_message(name, args, n, ret);
    if (strcmp(c->name, "DbFile") == 0 || strcmp(c->name, "Database") == 0) return db_file_message(ob, c, name, args, n, ret);
    if (strcmp(c->name, "JadeAuditAccess") == 0) return audit_access_message(p, ob, name, args, n, ret);
    if (strcmp(c->name, "Lock") == 0 && strcmp(name, "target") == 0) {
        Slot *t = get_slot(ob, 0, 20, 0);
        Value v = v_oid(t ? &t->o : NULL);
        value_to_result(n >= 1 ? args[0] : ret, &v);
        return 0;
    }
    return 1010;
}
