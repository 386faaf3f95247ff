/*
 * Shared declarations of the object-database engine stand-in (jom.c, jomutil.c): the packed
 * records that SelroVel.Joob.Interop passes (object ids, handles, parameter blocks) and the
 * texts of the errors the stand-in raises.
 */
#ifndef JOOBENGINE_H
#define JOOBENGINE_H
#include <stdint.h>
#include <stddef.h>

#pragma pack(push, 1)
typedef struct { uint32_t classNo; uint64_t instId; uint32_t parentClassNo; uint8_t sublevel; uint16_t subId; } Oid;
typedef struct { uint32_t number; void *pInternals; } Handle;
typedef struct { uint16_t format; uint8_t usage; uint8_t more; uint8_t pad[4]; uint8_t body[520]; } DskParam;
#pragma pack(pop)

/* Parameter formats (DSK numbers), as SelroVel.Joob.Interop's PFormat names them. */
enum {
    DSKUNDEF = 0, DSKCSTRING = 1, DSKOBJECTID = 3, DSKINTEGER = 4, DSKANY = 5, DSKCHARACTER = 6,
    DSKBOOLEAN = 7, DSKPOINT = 8, DSKBINARY = 11, DSKDATE = 16, DSKTIME = 17, DSKTIMESTAMP = 18,
    DSKDECIMAL = 19, DSKREAL = 21, DSKSHORTOBJECTID = 24, DSKJADESTRING = 25, DSKPARAMLIST = 30,
    DSKJADEBINARY = 33, DSKINTEGER64 = 42, DSKSTRINGUTF8 = 51, DSKBYTE = 52, DSKTIMESTAMPINTERVAL = 53,
    DSKJADESTRINGUTF8 = 54, DSKTIMESTAMPOFFSET = 57
};

/* A string or binary parameter keeps its bytes in engine memory: pointer, then length. */
#define joob_param_ptr(dp) (*(char **)((dp)->body))
#define joob_param_len(dp) (*(uint32_t *)((dp)->body + 8))

static inline const char *joob_error_text(int n)
{
    switch (n) {
    case 4: return "Object not found";
    case 125: return "Initialization file not found";
    case 1000: return "Invalid argument";
    case 1002: return "Invalid parameter value";
    case 1003: return "Class not found";
    case 1010: return "Method not found";
    case 1011: return "Property not found";
    case 1019: return "Schema could not be loaded";
    case 1025: return "Already in transaction state";
    case 1026: return "Not in transaction state";
    case 1027: return "Object locked by another process";
    case 1046: return "Invalid class number";
    case 1048: return "Attempted update outside transaction";
    case 1066: return "Notification not found";
    case 1072: return "Object has been deleted";
    case 1300: return "Index out of range";
    case 1301: return "Collection entry not found";
    case 1309: return "Duplicate key";
    }
    return NULL;
}
#endif
