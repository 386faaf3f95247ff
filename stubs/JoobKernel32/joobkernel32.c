/*
 * Stand-in for the two kernel32 calls that SelroVel.Joob.Interop's NativeLibraryLocator makes to
 * load the engine's libraries by full path (LoadLibraryExA, FreeLibrary), for Mono off Windows.
 * SelroVel.Joob.Interop.dll.config maps those kernel32 entries here with a <dllmap>.
 * LoadLibraryExA opens the file with dlopen (a library already loaded by DllImport from the same
 * path gives the same handle) and sets the thread's last error as Windows does: 126 for a missing
 * module, 5 for one that cannot be read, 193 for a file that is no library.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stdint.h>
#include <string.h>
#include <unistd.h>

void *LoadLibraryExA(const char *path, void *file, uint32_t flags)
{
    (void)file; (void)flags;
    if (path == NULL || access(path, F_OK) != 0) { errno = 126; return NULL; }
    if (access(path, R_OK) != 0) { errno = 5; return NULL; }
    void *h = dlopen(path, RTLD_NOW | RTLD_GLOBAL);
    if (h == NULL) errno = 193;
    return h;
}

int FreeLibrary(void *handle)
{
    if (handle == NULL) { errno = 6; return 0; }
    return dlclose(handle) == 0;
}
