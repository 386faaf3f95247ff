/*
 * Stand-in for the GEOS wrappers of the engine's utility library (jomutil: GEOS_*), handing on
 * to Debian's GEOS C library (libgeos-c1v5, libgeos_c.so.1, opened on first use). Each wrapper
 * calls the reentrant GEOS function of the same meaning and reports failure as engine error 1345
 * (spatial), 126 when the caller's buffer is too small (the size needed comes back), 1006 when
 * the GEOS library is not installed. Part of the object-database engine stand-in (see jom.c).
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void *H;   /* GEOS context handle, geometries, readers, writers, coordinate sequences */

static void *geos;
static void *sym(const char *name)
{
    if (geos == NULL) geos = dlopen("libgeos_c.so.1", RTLD_NOW | RTLD_GLOBAL);
    return geos ? dlsym(geos, name) : NULL;
}

#define FN(type, name) static __typeof__(type) name##_f; if (name##_f == NULL) name##_f = (type)sym(#name)
#define ERR 1345
#define NOLIB 1006
#define MISSING(name) (name##_f == NULL)

/* a geometry (or reader, writer, sequence) result: NULL with the error code */
#define RESULT(expr, name) do { if (MISSING(name)) { *err = NOLIB; return NULL; } H r_ = (expr); *err = r_ ? 0 : ERR; return r_; } while (0)

typedef H (*h_h)(H);
typedef H (*h_hh)(H, H);
typedef H (*h_hhh)(H, H, H);
typedef int (*i_hh)(H, H);
typedef char (*c_hh)(H, H);
typedef char (*c_hhh)(H, H, H);
typedef int (*i_hhd)(H, H, double *);
typedef void (*v_hh)(H, H);

int GEOS_GetVersion(char *version, int size)
{
    FN(const char *(*)(void), GEOSversion);
    if (MISSING(GEOSversion)) return NOLIB;
    snprintf(version, size, "%s", GEOSversion_f());
    return 0;
}

H GEOS_Init(void *notice, void *error)
{
    FN(H (*)(void *, void *), initGEOS_r);
    return MISSING(initGEOS_r) ? NULL : initGEOS_r_f(notice, error);
}

int GEOS_Finish(H h) { FN(void (*)(H), finishGEOS_r); if (MISSING(finishGEOS_r)) return NOLIB; finishGEOS_r_f(h); return 0; }

H GEOS_WKTReaderCreate(H h, int *err) { FN(h_h, GEOSWKTReader_create_r); RESULT(GEOSWKTReader_create_r_f(h), GEOSWKTReader_create_r); }
H GEOS_WKTReaderRead(H h, H reader, const char *wkt, int *err)
{ FN(H (*)(H, H, const char *), GEOSWKTReader_read_r); RESULT(GEOSWKTReader_read_r_f(h, reader, wkt), GEOSWKTReader_read_r); }
int GEOS_WKTReaderDestroy(H h, H reader) { FN(v_hh, GEOSWKTReader_destroy_r); if (MISSING(GEOSWKTReader_destroy_r)) return NOLIB; GEOSWKTReader_destroy_r_f(h, reader); return 0; }
H GEOS_WKTWriterCreate(H h, int *err) { FN(h_h, GEOSWKTWriter_create_r); RESULT(GEOSWKTWriter_create_r_f(h), GEOSWKTWriter_create_r); }
int GEOS_WKTWriterDestroy(H h, H writer) { FN(v_hh, GEOSWKTWriter_destroy_r); if (MISSING(GEOSWKTWriter_destroy_r)) return NOLIB; GEOSWKTWriter_destroy_r_f(h, writer); return 0; }
H GEOS_WKBReaderCreate(H h, int *err) { FN(h_h, GEOSWKBReader_create_r); RESULT(GEOSWKBReader_create_r_f(h), GEOSWKBReader_create_r); }
H GEOS_WKBReaderRead(H h, H reader, const unsigned char *wkb, int size, int *err)
{ FN(H (*)(H, H, const unsigned char *, size_t), GEOSWKBReader_read_r); RESULT(GEOSWKBReader_read_r_f(h, reader, wkb, (size_t)size), GEOSWKBReader_read_r); }
int GEOS_WKBReaderDestroy(H h, H reader) { FN(v_hh, GEOSWKBReader_destroy_r); if (MISSING(GEOSWKBReader_destroy_r)) return NOLIB; GEOSWKBReader_destroy_r_f(h, reader); return 0; }
H GEOS_WKBWriterCreate(H h, int *err) { FN(h_h, GEOSWKBWriter_create_r); RESULT(GEOSWKBWriter_create_r_f(h), GEOSWKBWriter_create_r); }
int GEOS_WKBWriterDestroy(H h, H writer) { FN(v_hh, GEOSWKBWriter_destroy_r); if (MISSING(GEOSWKBWriter_destroy_r)) return NOLIB; GEOSWKBWriter_destroy_r_f(h, writer); return 0; }
int GEOS_Free(H h, void *buffer) { FN(v_hh, GEOSFree_r); if (MISSING(GEOSFree_r)) return NOLIB; GEOSFree_r_f(h, buffer); return 0; }
int GEOS_Destroy(H h, H g) { FN(v_hh, GEOSGeom_destroy_r); if (MISSING(GEOSGeom_destroy_r)) return NOLIB; GEOSGeom_destroy_r_f(h, g); return 0; }

/* Text written into the caller's buffer of *size characters; *size gives back the length needed. */
static int copy_text(H h, char *text, char *out, int *size)
{
    FN(v_hh, GEOSFree_r);
    if (text == NULL) return ERR;
    int n = (int)strlen(text);
    int rc = n + 1 > *size ? 126 : 0;
    if (rc == 0) memcpy(out, text, n + 1);
    *size = n + 1;
    if (!MISSING(GEOSFree_r)) GEOSFree_r_f(h, text);
    return rc;
}

int GEOS_WKTWriterWrite(H h, H writer, H g, char *wkt, int *size)
{ FN(char *(*)(H, H, H), GEOSWKTWriter_write_r); if (MISSING(GEOSWKTWriter_write_r)) return NOLIB; return copy_text(h, GEOSWKTWriter_write_r_f(h, writer, g), wkt, size); }

int GEOS_GeometryType(H h, H g, char *type, int size)
{ FN(char *(*)(H, H), GEOSGeomType_r); if (MISSING(GEOSGeomType_r)) return NOLIB; int n = size; return copy_text(h, GEOSGeomType_r_f(h, g), type, &n); }

int GEOS_WKBWriterWrite(H h, H writer, H g, unsigned char *buffer, int *size)
{
    FN(unsigned char *(*)(H, H, H, size_t *), GEOSWKBWriter_write_r);
    FN(v_hh, GEOSFree_r);
    if (MISSING(GEOSWKBWriter_write_r)) return NOLIB;
    size_t n = 0;
    unsigned char *wkb = GEOSWKBWriter_write_r_f(h, writer, g, &n);
    if (wkb == NULL) return ERR;
    int rc = (int)n > *size ? 126 : 0;
    if (rc == 0) memcpy(buffer, wkb, n);
    *size = (int)n;
    if (!MISSING(GEOSFree_r)) GEOSFree_r_f(h, wkb);
    return rc;
}

/* int results: -1 (or 0 for some) is a GEOS exception */
#define INT_OUT(wrapper, name, bad) \
    int wrapper(H h, H g, int *result) { FN(i_hh, name); if (MISSING(name)) return NOLIB; int r = name##_f(h, g); if (r == bad) return ERR; *result = r; return 0; }
INT_OUT(GEOS_GetDimensions, GEOSGeom_getDimensions_r, -1)
INT_OUT(GEOS_GetCoordinateDimensions, GEOSGeom_getCoordinateDimension_r, 0)
INT_OUT(GEOS_GetSRID, GEOSGetSRID_r, -1)
INT_OUT(GEOS_GetNumGeometries, GEOSGetNumGeometries_r, -1)
INT_OUT(GEOS_GetNumInteriorRings, GEOSGetNumInteriorRings_r, -1)
INT_OUT(GEOS_GetNumCoordinates, GEOSGetNumCoordinates_r, -1)

int GEOS_SetSRID(H h, H g, int srid) { FN(void (*)(H, H, int), GEOSSetSRID_r); if (MISSING(GEOSSetSRID_r)) return NOLIB; GEOSSetSRID_r_f(h, g, srid); return 0; }

/* predicates: 0 false, 1 true, 2 exception; the result is a 4-byte BOOL */
#define PRED1(wrapper, name) \
    int wrapper(H h, H g, int32_t *result) { FN(c_hh, name); if (MISSING(name)) return NOLIB; char r = name##_f(h, g); if (r == 2) return ERR; *result = r; return 0; }
#define PRED2(wrapper, name) \
    int wrapper(H h, H g, H g2, int32_t *result) { FN(c_hhh, name); if (MISSING(name)) return NOLIB; char r = name##_f(h, g, g2); if (r == 2) return ERR; *result = r; return 0; }
PRED1(GEOS_HasZ, GEOSHasZ_r)
PRED1(GEOS_IsEmpty, GEOSisEmpty_r)
PRED1(GEOS_IsSimple, GEOSisSimple_r)
PRED1(GEOS_IsRing, GEOSisRing_r)
PRED1(GEOS_IsValid, GEOSisValid_r)
PRED2(GEOS_Disjoint, GEOSDisjoint_r)
PRED2(GEOS_Touches, GEOSTouches_r)
PRED2(GEOS_Intersects, GEOSIntersects_r)
PRED2(GEOS_Crosses, GEOSCrosses_r)
PRED2(GEOS_Within, GEOSWithin_r)
PRED2(GEOS_Contains, GEOSContains_r)
PRED2(GEOS_Overlaps, GEOSOverlaps_r)
PRED2(GEOS_Equals, GEOSEquals_r)

int GEOS_EqualsExact(H h, H g, H g2, double tolerance, int32_t *result)
{ FN(char (*)(H, H, H, double), GEOSEqualsExact_r); if (MISSING(GEOSEqualsExact_r)) return NOLIB; char r = GEOSEqualsExact_r_f(h, g, g2, tolerance); if (r == 2) return ERR; *result = r; return 0; }

/* measures: 0 is a GEOS exception */
int GEOS_Area(H h, H g, double *result) { FN(i_hhd, GEOSArea_r); if (MISSING(GEOSArea_r)) return NOLIB; return GEOSArea_r_f(h, g, result) ? 0 : ERR; }
int GEOS_Length(H h, H g, double *result) { FN(i_hhd, GEOSLength_r); if (MISSING(GEOSLength_r)) return NOLIB; return GEOSLength_r_f(h, g, result) ? 0 : ERR; }
int GEOS_Distance(H h, H g, H g2, double *result)
{ FN(int (*)(H, H, H, double *), GEOSDistance_r); if (MISSING(GEOSDistance_r)) return NOLIB; return GEOSDistance_r_f(h, g, g2, result) ? 0 : ERR; }
int GEOS_Normalize(H h, H g) { FN(i_hh, GEOSNormalize_r); if (MISSING(GEOSNormalize_r)) return NOLIB; return GEOSNormalize_r_f(h, g) == -1 ? ERR : 0; }

/* new geometries */
#define GEOM1(wrapper, name) H wrapper(H h, H g, int *err) { FN(h_hh, name); RESULT(name##_f(h, g), name); }
#define GEOM2(wrapper, name) H wrapper(H h, H g, H g2, int *err) { FN(h_hhh, name); RESULT(name##_f(h, g, g2), name); }
GEOM1(GEOS_Envelope, GEOSEnvelope_r)
GEOM1(GEOS_Boundary, GEOSBoundary_r)
GEOM1(GEOS_UnionCascaded, GEOSUnionCascaded_r)
GEOM1(GEOS_PointOnSurface, GEOSPointOnSurface_r)
GEOM1(GEOS_GetCentroid, GEOSGetCentroid_r)
GEOM1(GEOS_ConvexHull, GEOSConvexHull_r)
GEOM1(GEOS_GetExteriorRing, GEOSGetExteriorRing_r)
GEOM1(GEOS_GetCoordSequence, GEOSGeom_getCoordSeq_r)
GEOM1(GEOS_CreatePoint, GEOSGeom_createPoint_r)
GEOM1(GEOS_CreateLineString, GEOSGeom_createLineString_r)
GEOM1(GEOS_CreateLinearRing, GEOSGeom_createLinearRing_r)
GEOM2(GEOS_Intersection, GEOSIntersection_r)
GEOM2(GEOS_Difference, GEOSDifference_r)
GEOM2(GEOS_SymDifference, GEOSSymDifference_r)
GEOM2(GEOS_Union, GEOSUnion_r)

H GEOS_Buffer(H h, H g, double width, int quadsegs, int *err)
{ FN(H (*)(H, H, double, int), GEOSBuffer_r); RESULT(GEOSBuffer_r_f(h, g, width, quadsegs), GEOSBuffer_r); }
H GEOS_BufferWithStyle(H h, H g, double width, int quadsegs, int endCap, int join, double mitre, int *err)
{ FN(H (*)(H, H, double, int, int, int, double), GEOSBufferWithStyle_r); RESULT(GEOSBufferWithStyle_r_f(h, g, width, quadsegs, endCap, join, mitre), GEOSBufferWithStyle_r); }
/* a single-sided buffer is GEOS's offset curve, on the left for a positive width */
H GEOS_BufferSingleSided(H h, H g, double width, int quadsegs, int join, double mitre, int leftSide, int *err)
{ FN(H (*)(H, H, double, int, int, double), GEOSOffsetCurve_r); RESULT(GEOSOffsetCurve_r_f(h, g, leftSide ? width : -width, quadsegs, join, mitre), GEOSOffsetCurve_r); }
H GEOS_GetGeometryN(H h, H g, int n, int *err) { FN(H (*)(H, H, int), GEOSGetGeometryN_r); RESULT(GEOSGetGeometryN_r_f(h, g, n), GEOSGetGeometryN_r); }
H GEOS_GetInteriorRingN(H h, H g, int n, int *err) { FN(H (*)(H, H, int), GEOSGetInteriorRingN_r); RESULT(GEOSGetInteriorRingN_r_f(h, g, n), GEOSGetInteriorRingN_r); }
H GEOS_CreatePolygon(H h, H shell, H *holes, unsigned int n, int *err)
{ FN(H (*)(H, H, H *, unsigned int), GEOSGeom_createPolygon_r); RESULT(GEOSGeom_createPolygon_r_f(h, shell, holes, n), GEOSGeom_createPolygon_r); }
H GEOS_CreateCollection(H h, int type, H *geoms, unsigned int n, int *err)
{ FN(H (*)(H, int, H *, unsigned int), GEOSGeom_createCollection_r); RESULT(GEOSGeom_createCollection_r_f(h, type, geoms, n), GEOSGeom_createCollection_r); }

/* coordinate sequences: 0 is a GEOS exception */
H GEOS_CoordSeq_Create(H h, unsigned int size, int dims, int *err)
{ FN(H (*)(H, unsigned int, unsigned int), GEOSCoordSeq_create_r); RESULT(GEOSCoordSeq_create_r_f(h, size, (unsigned int)dims), GEOSCoordSeq_create_r); }
int GEOS_CoordSeq_Destroy(H h, H s) { FN(v_hh, GEOSCoordSeq_destroy_r); if (MISSING(GEOSCoordSeq_destroy_r)) return NOLIB; GEOSCoordSeq_destroy_r_f(h, s); return 0; }
int GEOS_CoordSeq_GetSize(H h, H s, unsigned int *r) { FN(int (*)(H, H, unsigned int *), GEOSCoordSeq_getSize_r); if (MISSING(GEOSCoordSeq_getSize_r)) return NOLIB; return GEOSCoordSeq_getSize_r_f(h, s, r) ? 0 : ERR; }
int GEOS_CoordSeq_GetDimensions(H h, H s, unsigned int *r) { FN(int (*)(H, H, unsigned int *), GEOSCoordSeq_getDimensions_r); if (MISSING(GEOSCoordSeq_getDimensions_r)) return NOLIB; return GEOSCoordSeq_getDimensions_r_f(h, s, r) ? 0 : ERR; }
#define SEQ_GET(wrapper, name) \
    int wrapper(H h, H s, unsigned int i, double *r) { FN(int (*)(H, H, unsigned int, double *), name); if (MISSING(name)) return NOLIB; return name##_f(h, s, i, r) ? 0 : ERR; }
#define SEQ_SET(wrapper, name) \
    int wrapper(H h, H s, unsigned int i, double v) { FN(int (*)(H, H, unsigned int, double), name); if (MISSING(name)) return NOLIB; return name##_f(h, s, i, v) ? 0 : ERR; }
SEQ_GET(GEOS_CoordSeq_GetX, GEOSCoordSeq_getX_r)
SEQ_GET(GEOS_CoordSeq_GetY, GEOSCoordSeq_getY_r)
SEQ_GET(GEOS_CoordSeq_GetZ, GEOSCoordSeq_getZ_r)
SEQ_SET(GEOS_CoordSeq_SetX, GEOSCoordSeq_setX_r)
SEQ_SET(GEOS_CoordSeq_SetY, GEOSCoordSeq_setY_r)
SEQ_SET(GEOS_CoordSeq_SetZ, GEOSCoordSeq_setZ_r)
int GEOS_CoordSeq_GetOrdinate(H h, H s, unsigned int i, int dim, double *r)
{ FN(int (*)(H, H, unsigned int, unsigned int, double *), GEOSCoordSeq_getOrdinate_r); if (MISSING(GEOSCoordSeq_getOrdinate_r)) return NOLIB; return GEOSCoordSeq_getOrdinate_r_f(h, s, i, (unsigned int)dim, r) ? 0 : ERR; }
int GEOS_CoordSeq_SetOrdinate(H h, H s, unsigned int i, int dim, double v)
{ FN(int (*)(H, H, unsigned int, unsigned int, double), GEOSCoordSeq_setOrdinate_r); if (MISSING(GEOSCoordSeq_setOrdinate_r)) return NOLIB; return GEOSCoordSeq_setOrdinate_r_f(h, s, i, (unsigned int)dim, v) ? 0 : ERR; }

/* ---- R-tree search (RTREE_*): the tree's entries come from the engine (jom), their key
   geometries are read from well-known binary and tested with GEOS ---- */

#pragma pack(push, 1)
typedef struct { uint32_t classNo; uint64_t instId; uint32_t parentClassNo; uint8_t sublevel; uint16_t subId; } Oid;
typedef struct { uint32_t classNo; uint64_t instId; } ShortOid;
#pragma pack(pop)
typedef struct { Oid mdo, value; unsigned char *wkb; size_t wkbLength; } RTreeEntry;
/* one result, as SelroVel.Joob's GeometrySearchEntry reads it (48 bytes) */
typedef struct { H geometry; double distance; uint32_t duplicateCount; ShortOid mdo; ShortOid value; uint32_t pad; } SearchEntry;

static RTreeEntry *tree_entries(const Oid *tree, int *count)
{
    static RTreeEntry *(*entries)(const Oid *, int *);
    if (entries == NULL) {
        /* jom.dll, loaded already beside this library */
        Dl_info info;
        char path[4096];
        if (dladdr((void *)tree_entries, &info) && info.dli_fname) {
            snprintf(path, sizeof path, "%s", info.dli_fname);
            char *slash = strrchr(path, '/');
            snprintf(slash ? slash + 1 : path, sizeof path - (slash ? (size_t)(slash + 1 - path) : 0), "jom.dll");
            void *jom = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
            if (jom) entries = (RTreeEntry *(*)(const Oid *, int *))dlsym(jom, "joobStandInRTreeEntries");
        }
        if (entries == NULL) { *count = 0; return NULL; }
    }
    return entries(tree, count);
}

/* The matches, read from their well-known binary; NULL entries for those that do not match. */
static SearchEntry *found_entries(H h, RTreeEntry *list, int n, int *found)
{
    FN(h_h, GEOSWKBReader_create_r);
    FN(H (*)(H, H, const unsigned char *, size_t), GEOSWKBReader_read_r);
    FN(v_hh, GEOSWKBReader_destroy_r);
    *found = 0;
    if (MISSING(GEOSWKBReader_create_r) || MISSING(GEOSWKBReader_read_r) || MISSING(GEOSWKBReader_destroy_r)) return NULL;
    SearchEntry *out = calloc(n + 1, sizeof(SearchEntry));
    H reader = GEOSWKBReader_create_r_f(h);
    for (int i = 0; i < n; i++) {
        SearchEntry *e = &out[*found];
        e->geometry = list[i].wkbLength ? GEOSWKBReader_read_r_f(h, reader, list[i].wkb, list[i].wkbLength) : NULL;
        if (e->geometry == NULL) continue;
        e->mdo.classNo = list[i].mdo.classNo; e->mdo.instId = list[i].mdo.instId;
        e->value.classNo = list[i].value.classNo; e->value.instId = list[i].value.instId;
        e->duplicateCount = 1;
        (*found)++;
    }
    GEOSWKBReader_destroy_r_f(h, reader);
    return out;
}

/* The results replace the caller's buffer (count: its capacity in entries; entryCount: filled).
   The geometries in it belong to the geometry objects the caller makes of them. */
static void hand_back(SearchEntry *results, int n, void **buffer, int *count, int *entryCount)
{
    free(*buffer);
    *buffer = results;
    *count = n;
    *entryCount = n;
}

/* relationship (MultiDimensionalObjectRelationship): the entry's geometry contains / is within /
   is disjoint from / intersects / touches / crosses / overlaps / equals the search geometry */
int RTREE_Search(H h, int relationship, Oid *tree, Oid *searchOid, H search, void **buffer, int *count, int *entryCount)
{
    static const char *names[] = { "GEOSContains_r", "GEOSWithin_r", "GEOSDisjoint_r", "GEOSIntersects_r",
                                   "GEOSTouches_r", "GEOSCrosses_r", "GEOSOverlaps_r", "GEOSEquals_r" };
    (void)searchOid;
    if (relationship < 0 || relationship > 7) return 1002;
    char (*pred)(H, H, H) = (char (*)(H, H, H))sym(names[relationship]);
    FN(v_hh, GEOSGeom_destroy_r);
    if (pred == NULL || MISSING(GEOSGeom_destroy_r)) return NOLIB;
    int n = 0, found = 0;
    RTreeEntry *list = tree_entries(tree, &n);
    if (list == NULL) return 4;
    SearchEntry *all = found_entries(h, list, n, &found);
    free(list);
    int k = 0;
    for (int i = 0; i < found; i++) {
        if (pred(h, all[i].geometry, search) == 1) all[k++] = all[i];
        else GEOSGeom_destroy_r_f(h, all[i].geometry);
    }
    hand_back(all, k, buffer, count, entryCount);
    return 0;
}

static int by_distance(const void *a, const void *b)
{
    double x = ((const SearchEntry *)a)->distance, y = ((const SearchEntry *)b)->distance;
    return x < y ? -1 : x > y;
}

/* The k entries nearest the search geometry (all of those at distance 0 when there are more). */
int RTREE_SearchNearestNeighbour(H h, int options, int k, Oid *tree, Oid *searchOid, H search, void **buffer,
                                 int *count, int *entryCount, int *zeroDistanceCount)
{
    (void)options; (void)searchOid;
    FN(int (*)(H, H, H, double *), GEOSDistance_r);
    FN(v_hh, GEOSGeom_destroy_r);
    if (MISSING(GEOSDistance_r) || MISSING(GEOSGeom_destroy_r)) return NOLIB;
    int n = 0, found = 0;
    RTreeEntry *list = tree_entries(tree, &n);
    if (list == NULL) return 4;
    SearchEntry *all = found_entries(h, list, n, &found);
    free(list);
    int zeros = 0;
    for (int i = 0; i < found; i++) {
        if (!GEOSDistance_r_f(h, all[i].geometry, search, &all[i].distance)) all[i].distance = 1e308;
        zeros += all[i].distance == 0;
    }
    qsort(all, found, sizeof(SearchEntry), by_distance);
    int keep = found < k ? found : k;
    if (zeros > keep) keep = zeros;
    for (int i = keep; i < found; i++) GEOSGeom_destroy_r_f(h, all[i].geometry);
    *zeroDistanceCount = zeros;
    hand_back(all, keep, buffer, count, entryCount);
    return 0;
}

void RTREE_FreeSearchBuffer(void *buffer) { free(buffer); }
