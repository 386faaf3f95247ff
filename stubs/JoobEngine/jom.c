/*
 * Plain stand-in for the object-database engine (jom), the native host behind SelroVel.Joob,
 * which cannot be had. It keeps every object in memory (nothing is written to disk), takes its
 * schema from a plain file named by the initialization file ([JoobEngine] SchemaFile=, relative to
 * that file; see samples/JoobSchema/), fills the packed metadata records that
 * SelroVel.Joob.Internals reads (RuntimeTypes.cs), and answers what SelroVel.Joob calls: node
 * start and stop, sign-on and off, transactions (with undo on abort), create and delete,
 * property get and set, a few server methods bound in the schema file to built-in operations,
 * collections (object arrays, sets, member-key dictionaries, primitive arrays) with their key
 * and iterator calls, locks and notifications. Error results use the engine's numbers
 * (joobengine.h). One mutex serializes all calls; callbacks run outside it.
 */
#include <ctype.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>
#include "joobengine.h"

#define NAMELEN 101
#define MAXPROPS 32
#define MAXMETHODS 48
#define MAXKEYS 4

/* ---------------------------------------------------------------- schema ---- */

enum { K_OBJECT, K_ARRAY, K_SET, K_DICT, K_PRIMARRAY };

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

typedef struct Object {
    Oid oid;
    int persistence;           /* as ClassPersistence: 1 transient, 2 persistent, 3 shared transient */
    int deleted;
    Slot *slots; int nslots;
    Oid *members; int nmembers;         /* object collections, in order (dictionaries: by key) */
    Slot *entries; int nentries;        /* primitive arrays */
    int lockedBy; int lockType, lockDuration;
    int ownerProcess;                   /* transients */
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

static int ensure_schema(const char *iniFile)
{
    if (nclasses) return 0;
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
    snprintf(logDirectory, sizeof logDirectory, "%s", iniFile);
    char *last = strrchr(logDirectory, '/');
    if (last) *last = 0; else strcpy(logDirectory, ".");
    return load_schema(path);
}

/* ---------------------------------------------------------------- node ---- */

int joobInitialize(Handle *node, const char *pathDir, const char *serverMode, const char *iniFile)
{
    (void)pathDir; (void)serverMode;
    LOCK();
    int rc = ensure_schema(iniFile ? iniFile : "");
    if (rc == 0 && !nodeStarted) {
        nodeStarted = 1;
        globalObj = new_object(class_no_named("Global", 60), 1);
        systemObj = new_object(class_no_named("System", 61), 1);
        nodeObj = new_object(class_no_named("Node", 62), 1);
        rootSchemaObj = new_object(class_no_named("Schema", 63), 1);
    }
    UNLOCK();
    if (rc) return rc;
    node->number = 1;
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
    (void)node;
    /* fixed for the stand-in's one in-memory database */
    snprintf(env, envCap, "%s", "6a6f6f62-0000-4000-8000-656e67696e65");
    snprintf(db, dbCap, "%s", "6a6f6f62-0000-4000-8000-646174616261");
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
    if (p->process) p->process->deleted = 1;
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

int joobGetExecInstances(Handle *proc, Oid *global, Oid *app, Oid *rootschema, Oid *schema, Oid *system,
                         Oid *node, Oid *process, Oid *session)
{
    Process *p = proc_of(proc);
    if (p == NULL) return 1000;
    *global = globalObj->oid;
    memset(app, 0, sizeof *app);
    *rootschema = rootSchemaObj->oid;
    *schema = rootSchemaObj->oid;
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
    for (Class *k = c; k; k = super_of(k)) { for (int i = 0; i < k->nprops; i++) np += !k->props[i].dynamic; nm += k->nmethods; }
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

/* Before an update: persistent objects change only in a transaction, and not while another
   process holds a lock on them. The object's state is kept for an abort. */
static int touch(Process *p, Object *ob)
{
    if (ob->deleted) return 1072;
    if (ob->persistence == 1 || ob->persistence == 3) return 0;
    if (!p->inTransaction && !p->inLoad) return 1048;
    if (ob->lockedBy && ob->lockedBy != p->number) return 1027;
    undo_add(p, ob, 0);
    return 0;
}

int joobBeginTransaction(Handle *proc, int type)
{
    (void)type;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : p->inTransaction ? 1025 : 0;
    if (rc == 0) p->inTransaction = 1;
    UNLOCK();
    return rc;
}

int joobEndTransaction(Handle *proc, int type)
{
    (void)type;
    LOCK();
    Process *p = proc_of(proc);
    int rc = p == NULL ? 1000 : !p->inTransaction ? 1026 : 0;
    if (rc == 0) { p->inTransaction = 0; undo_free(p); release_locks(p, 1); }
    UNLOCK();
    return rc;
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
    }
    UNLOCK();
    return rc;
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
        if (persistence == 2) undo_add(p, ob, 1);
        *oid = ob->oid;
    }
    UNLOCK();
    return rc;
}

static void remove_from_collections(const Oid *o);

int joobDeleteObject(Handle *proc, Oid *oid, DskParam *in, DskParam *out)
{
    (void)in; (void)out;
    LOCK();
    Process *p = proc_of(proc);
    Object *ob = get_object(oid);
    int rc = p == NULL ? 1000 : ob == NULL ? 4 : touch(p, ob);
    if (rc == 0) { ob->deleted = 1; remove_from_collections(oid); }
    UNLOCK();
    return rc;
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
    if (update) { int rc = touch(p, ob); if (rc) return rc; }
    *pp = p; *obp = ob; *propp = pr;
    *slotp = get_slot(ob, owner->number, pr->number, update);
    return 0;
}

#define GET_PROLOGUE \
    Process *p; Object *ob; Prop *pr; Slot *sl; \
    LOCK(); \
    int rc = prop_access(proc, oid, classNo, feature, 0, &p, &ob, &pr, &sl); \
    if (rc) { UNLOCK(); return rc; }
#define SET_PROLOGUE \
    Process *p; Object *ob; Prop *pr; Slot *sl; \
    LOCK(); \
    int rc = prop_access(proc, oid, classNo, feature, 1, &p, &ob, &pr, &sl); \
    if (rc) { UNLOCK(); return rc; } \
    (void)p; (void)ob;

int joobGetPropertyIntegral(Handle *proc, Oid *oid, uint32_t classNo, uint32_t feature, uint8_t level, void **fh,
                            int type, int64_t *value)
{
    (void)level; (void)fh; (void)type;
    GET_PROLOGUE
    *value = sl ? sl->i : 0;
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
        if (ob && ob->lockedBy == p->number && (!transactionOnly || ob->lockDuration == 0)) ob->lockedBy = 0;
    }
}

/* ---------------------------------------------------------------- notifications ---- */

static void end_notifications_of(Process *p)
{
    (void)p;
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

/* ---------------------------------------------------------------- values ---- */

/* A value passed to or returned from a method: integral (i), real (r), text or bytes (s, len),
   or an object (o). */
typedef struct { uint8_t type; int64_t i; double r; const char *s; uint32_t len; Oid o; } Value;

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
        int k = 0;
        for (int j = 0; j < c->nmembers; j++)
            if (!(c->members[j].classNo == o->classNo && c->members[j].instId == o->instId)) c->members[k++] = c->members[j];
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

static int send_class_message(Process *p, Class *c, const char *name, Value *args, int nargs, Value *result)
{
    (void)p; (void)args; (void)nargs;
    if (strcmp(name, "firstInstance") == 0 || strcmp(name, "lastInstance") == 0) {
        Object *ob = next_instance(c, 0, name[0] == 'l');
        *result = v_oid(ob ? &ob->oid : NULL);
        return 0;
    }
    return 1010;
}

static int send_user_method(Process *p, Object *ob, Class *c, Method *m, Value *args, int nargs, Value *result)
{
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
static int property_message(Process *p, const Oid *oid, const char *msg, DskParam *in, DskParam *ret);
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
    if (rc == 1010) {
        rc = dispatch(p, oid, name, args, collect_args(in, args, 16), &result);
        if (rc == 0) value_to_result(ret, &result);
    }
    UNLOCK();
    return rc;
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
    if (rc) return rc;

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
{ (void)type; Value args[1] = { v_int(l) }; SEND_BEGIN(1) *out = result.i; return 0; }
int joobSendMsgReal1ByFeatureName(Handle *proc, Oid *oid, const char *name, void **fh, int64_t l, double *out)
{ Value args[1] = { v_int(l) }; SEND_BEGIN(1) *out = result.type == DSKREAL ? result.r : (double)result.i; return 0; }

static int send_collection_message(Process *p, Object *ob, Class *c, const char *name, Value *args, int nargs, Value *result)
{
    (void)p; (void)ob; (void)c; (void)name; (void)args; (void)nargs; (void)result;
    return 1010;
}

/* ---------------------------------------------------------------- properties by name ---- */

/* The value of a property as a method result, in the property's type. */
static Value slot_value(const Prop *pr, const Slot *sl)
{
    Value v; memset(&v, 0, sizeof v);
    v.type = pr->type;
    if (sl == NULL) { if (pr->type == DSKJADESTRING || pr->type == DSKJADESTRINGUTF8) v.s = ""; return v; }
    v.i = sl->i; v.r = sl->r; v.s = sl->s ? sl->s : ""; v.len = sl->len; v.o = sl->o;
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
    return rc;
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
    return rc;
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
