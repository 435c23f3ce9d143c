/* Stand-in for Windows' path resolution, loaded with LD_PRELOAD into the project's Mono processes.
 * For the libc calls that take a path it turns each '\' into '/' and drops leading backslashes, so that
 * C:\Inetpub\wwwroot\x.mdb is the file x.mdb in the folder C:/Inetpub/wwwroot of the working folder and
 * \\MACHINE\Docs\Vault is MACHINE/Docs/Vault (a share is a link MACHINE/NAME to the shared folder).
 * Its mkdir makes the missing parent folders, as Mono asks for a whole Windows path at once.
 * A path with no '\' passes unchanged.
 *
 *   gcc -shared -fPIC -o stubs/winpaths/winpaths.so stubs/winpaths/winpaths.c -ldl
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <limits.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <sys/statvfs.h>
#include <sys/time.h>
#include <unistd.h>
#include <utime.h>

/* The libc function this one stands before */
#define REAL(name) static __typeof__(name) *real; if (real == NULL) real = (__typeof__(name) *)dlsym(RTLD_NEXT, #name)

/* The path as Windows resolves it here: in stBuf when it held a '\', else stPath itself */
static const char *WinPath(const char *stPath, char *stBuf)
{
    size_t n, nLen;

    if (stPath == NULL || strchr(stPath, '\\') == NULL || strlen(stPath) >= PATH_MAX)
    {
        return stPath;
    }
    while (*stPath == '\\')
    {
        stPath++;
    }
    nLen = strlen(stPath);
    for (n = 0; n <= nLen; n++)
    {
        stBuf[n] = stPath[n] == '\\' ? '/' : stPath[n];
    }
    return stBuf;
}

/* One path argument: the call with its path resolved */
#define PATH1(type, name, params, args) \
    type name params \
    { \
        char stBuf[PATH_MAX]; \
        REAL(name); \
        stPath = WinPath(stPath, stBuf); \
        return real args; \
    }

/* Two path arguments */
#define PATH2(name) \
    int name(const char *stFrom, const char *stTo) \
    { \
        char stBuf1[PATH_MAX], stBuf2[PATH_MAX]; \
        REAL(name); \
        return real(WinPath(stFrom, stBuf1), WinPath(stTo, stBuf2)); \
    }

/* open and open64 take a mode only when they create */
#define OPEN(name) \
    int name(const char *stPath, int nFlags, ...) \
    { \
        char stBuf[PATH_MAX]; \
        mode_t nMode = 0; \
        REAL(name); \
        if ((nFlags & O_CREAT) != 0 || (nFlags & O_TMPFILE) == O_TMPFILE) \
        { \
            va_list ap; \
            va_start(ap, nFlags); \
            nMode = va_arg(ap, mode_t); \
            va_end(ap); \
        } \
        return real(WinPath(stPath, stBuf), nFlags, nMode); \
    }

OPEN(open)
OPEN(open64)
PATH1(int, creat, (const char *stPath, mode_t nMode), (stPath, nMode))
PATH1(FILE *, fopen, (const char *stPath, const char *stMode), (stPath, stMode))
PATH1(FILE *, fopen64, (const char *stPath, const char *stMode), (stPath, stMode))
PATH1(int, stat, (const char *stPath, struct stat *st), (stPath, st))
PATH1(int, stat64, (const char *stPath, struct stat64 *st), (stPath, st))
PATH1(int, lstat, (const char *stPath, struct stat *st), (stPath, st))
PATH1(int, lstat64, (const char *stPath, struct stat64 *st), (stPath, st))
PATH1(int, fstatat, (int nDir, const char *stPath, struct stat *st, int nFlags), (nDir, stPath, st, nFlags))
PATH1(int, access, (const char *stPath, int nMode), (stPath, nMode))
PATH1(int, rmdir, (const char *stPath), (stPath))
PATH1(int, unlink, (const char *stPath), (stPath))
PATH2(rename)
PATH2(link)
PATH2(symlink)
PATH1(ssize_t, readlink, (const char *stPath, char *stOut, size_t nSize), (stPath, stOut, nSize))
PATH1(ssize_t, readlinkat, (int nDir, const char *stPath, char *stOut, size_t nSize), (nDir, stPath, stOut, nSize))
PATH1(char *, realpath, (const char *stPath, char *stOut), (stPath, stOut))
PATH1(int, chdir, (const char *stPath), (stPath))
PATH1(int, chmod, (const char *stPath, mode_t nMode), (stPath, nMode))
PATH1(int, utime, (const char *stPath, const struct utimbuf *times), (stPath, times))
PATH1(int, utimes, (const char *stPath, const struct timeval times[2]), (stPath, times))
PATH1(int, lutimes, (const char *stPath, const struct timeval times[2]), (stPath, times))
PATH1(int, utimensat, (int nDir, const char *stPath, const struct timespec times[2], int nFlags), (nDir, stPath, times, nFlags))
PATH1(int, truncate, (const char *stPath, off_t nLength), (stPath, nLength))
PATH1(int, statvfs, (const char *stPath, struct statvfs *st), (stPath, st))
PATH1(DIR *, opendir, (const char *stPath), (stPath))

/* A Windows path's missing parent folders are made first */
int mkdir(const char *stPath, mode_t nMode)
{
    char stBuf[PATH_MAX];
    char *pch;
    int rv;
    REAL(mkdir);

    stPath = WinPath(stPath, stBuf);
    rv = real(stPath, nMode);
    if (rv != 0 && errno == ENOENT && stPath == stBuf)
    {
        for (pch = strchr(stBuf + 1, '/'); pch != NULL; pch = strchr(pch + 1, '/'))
        {
            *pch = '\0';
            real(stBuf, nMode);
            *pch = '/';
        }
        rv = real(stBuf, nMode);
    }
    return rv;
}
