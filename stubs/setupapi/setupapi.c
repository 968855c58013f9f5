/* Stand-in for Windows SetupAPI (setupapi.dll): SetupCopyOEMInf copies a driver INF into the
   driver store, the folder $SUA_DRIVER_STORE (default "driverstore" in the working directory),
   as oem<N>.inf and gives back that name; an INF already there keeps its name. A missing INF
   fails with errno ENOENT. Built as libsetupapi.so, mapped by SUA's App.config. */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static long read_file(const char *path, char **data)
{
    FILE *f = fopen(path, "rb");
    long size;
    if (f == NULL)
        return -1;
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    rewind(f);
    *data = malloc(size + 1);
    size = (long)fread(*data, 1, size, f);
    fclose(f);
    return size;
}

int SetupCopyOEMInf(const char *source, const char *media, int mediaType, int copyStyle,
                    char *destination, int destinationSize, int *requiredSize, const char *component)
{
    char path[4096], target[4096], name[32];
    const char *store = getenv("SUA_DRIVER_STORE");
    char *inf, *other;
    long size, otherSize;
    int n, found = 0;
    FILE *out;

    strncpy(path, source, sizeof(path) - 1);
    path[sizeof(path) - 1] = 0;
    for (char *p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    size = read_file(path, &inf);
    if (size < 0) {
        errno = ENOENT;
        return 0;
    }
    if (store == NULL)
        store = "driverstore";
    mkdir(store, 0755);
    for (n = 0; !found; n++) {
        snprintf(name, sizeof(name), "oem%d.inf", n);
        snprintf(target, sizeof(target), "%s/%s", store, name);
        otherSize = read_file(target, &other);
        if (otherSize < 0)
            break;
        found = otherSize == size && memcmp(inf, other, size) == 0;
        free(other);
    }
    if (!found) {
        out = fopen(target, "wb");
        if (out == NULL) {
            free(inf);
            return 0;
        }
        fwrite(inf, 1, size, out);
        fclose(out);
    }
    free(inf);
    if (requiredSize)
        *requiredSize = (int)strlen(name) + 1;
    if (destination && destinationSize > (int)strlen(name))
        strcpy(destination, name);
    errno = 0;
    return 1;
}
