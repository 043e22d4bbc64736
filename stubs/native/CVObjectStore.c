/*
 * Stand-in for the native object store library (CVObjectStore.dll) that NFSObjectStore/NFSNativeMethods.cs
 * calls: it serves documents from plain files under a folder instead of from backed-up storage.
 *
 * Layout: ObjectStoreCIntf_init is given a cache folder (the C# passes <restore folder>/CVRecall); its
 * parent folder is the store root. A store is opened with a share name and an id (the C# passes
 * "/" + sub-client name and the application id), and a document is opened by its id (the C# passes
 * the document id), so a document is the file
 *
 *     <root>/<share name without its leading "/">/<application id>/<document id>
 *
 * The cache folder, watermarks, cache sizes and snapshot time are accepted and not used: every read
 * goes to the file. Store indexes and file handles are numbers that are never given out twice, so a
 * second close of the same one is refused rather than closing someone else's.
 * Return codes: 0 on success, otherwise an errno value (ENOENT: no such document, EBADF: unknown
 * store or file handle).
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef struct
{
    int high;
    int low;
    int alarm;
} ObjectStoreCIntf_Watermarks;

typedef struct
{
    const char *share_name;
    uint32_t subclient_id;
    int64_t snapshotTime;
    int32_t guidCacheBytes;
    int32_t versionCacheBytes;
} ObjectStoreCIntf_Config;

typedef struct
{
    int open;
    int store;
    int fd;
} OpenFile;

typedef struct
{
    pthread_mutex_t lock;
    char *root;
    char **stores;      /* folder of each store index; NULL once closed */
    int storeCount;
    OpenFile *files;    /* handle n is files[n - 1] */
    int fileCount;
} Container;

static int grow(void **array, int count, size_t size)
{
    void *bigger = realloc(*array, (size_t)(count + 1) * size);
    if (bigger == NULL)
        return ENOMEM;
    *array = bigger;
    return 0;
}

void *ObjectStoreCIntf_init(const char *cacheDir, ObjectStoreCIntf_Watermarks waterMarks, uint64_t maxDiskCacheLRU)
{
    Container *c;
    const char *slash;
    (void)waterMarks;
    (void)maxDiskCacheLRU;
    if (cacheDir == NULL || (slash = strrchr(cacheDir, '/')) == NULL)
        return NULL;
    c = calloc(1, sizeof(Container));
    if (c == NULL)
        return NULL;
    c->root = strndup(cacheDir, slash == cacheDir ? 1 : (size_t)(slash - cacheDir));
    if (c->root == NULL)
    {
        free(c);
        return NULL;
    }
    pthread_mutex_init(&c->lock, NULL);
    return c;
}

int ObjectStoreCIntf_openObjectStore(void *container, int *storeIndex, ObjectStoreCIntf_Config config)
{
    Container *c = container;
    const char *share = config.share_name != NULL ? config.share_name : "";
    char *folder;
    int rc;
    if (c == NULL || storeIndex == NULL)
        return EINVAL;
    while (*share == '/')
        share++;
    if (asprintf(&folder, "%s/%s/%u", c->root, share, config.subclient_id) < 0)
        return ENOMEM;
    pthread_mutex_lock(&c->lock);
    rc = grow((void **)&c->stores, c->storeCount, sizeof(char *));
    if (rc == 0)
    {
        c->stores[c->storeCount] = folder;
        *storeIndex = c->storeCount++;
    }
    pthread_mutex_unlock(&c->lock);
    if (rc != 0)
        free(folder);
    return rc;
}

int ObjectStoreCIntf_closeObjectStore(void *container, int storeIndex)
{
    Container *c = container;
    int rc = EBADF;
    if (c == NULL)
        return EINVAL;
    pthread_mutex_lock(&c->lock);
    if (storeIndex >= 0 && storeIndex < c->storeCount && c->stores[storeIndex] != NULL)
    {
        free(c->stores[storeIndex]);
        c->stores[storeIndex] = NULL;
        rc = 0;
    }
    pthread_mutex_unlock(&c->lock);
    return rc;
}

int ObjectStoreCIntf_open(void *container, int storeIndex, void **fileHandle, const char *guid)
{
    Container *c = container;
    char *path = NULL;
    int rc = 0, fd;
    if (c == NULL || fileHandle == NULL || guid == NULL)
        return EINVAL;
    pthread_mutex_lock(&c->lock);
    if (storeIndex < 0 || storeIndex >= c->storeCount || c->stores[storeIndex] == NULL)
        rc = EBADF;
    else if (asprintf(&path, "%s/%s", c->stores[storeIndex], guid) < 0)
        rc = ENOMEM;
    pthread_mutex_unlock(&c->lock);
    if (rc != 0)
        return rc;
    fd = open(path, O_RDONLY | O_CLOEXEC);
    rc = fd < 0 ? errno : 0;
    free(path);
    if (rc != 0)
        return rc;
    pthread_mutex_lock(&c->lock);
    rc = grow((void **)&c->files, c->fileCount, sizeof(OpenFile));
    if (rc == 0)
    {
        c->files[c->fileCount].open = 1;
        c->files[c->fileCount].store = storeIndex;
        c->files[c->fileCount].fd = fd;
        *fileHandle = (void *)(intptr_t)++c->fileCount;
    }
    pthread_mutex_unlock(&c->lock);
    if (rc != 0)
        close(fd);
    return rc;
}

/* The file of a handle opened in that store, or -1. Called with the lock held. */
static int fileOf(Container *c, int storeIndex, void *fileHandle)
{
    intptr_t n = (intptr_t)fileHandle;
    if (n < 1 || n > c->fileCount || !c->files[n - 1].open || c->files[n - 1].store != storeIndex
        || c->stores[storeIndex] == NULL)
        return -1;
    return c->files[n - 1].fd;
}

/* Reads up to *len bytes at offset into data; *len becomes the number read (0 at end of file). */
int ObjectStoreCIntf_read(void *container, int storeIndex, void *fileHandle, unsigned char *data, uint64_t offset, uint64_t *len)
{
    Container *c = container;
    uint64_t done = 0;
    int fd;
    if (c == NULL || len == NULL || (data == NULL && *len > 0))
        return EINVAL;
    pthread_mutex_lock(&c->lock);
    fd = fileOf(c, storeIndex, fileHandle);
    pthread_mutex_unlock(&c->lock);
    if (fd < 0)
    {
        *len = 0;
        return EBADF;
    }
    while (done < *len)
    {
        ssize_t n = pread(fd, data + done, (size_t)(*len - done), (off_t)(offset + done));
        if (n < 0 && errno == EINTR)
            continue;
        if (n < 0)
        {
            *len = done;
            return errno;
        }
        if (n == 0)
            break;
        done += (uint64_t)n;
    }
    *len = done;
    return 0;
}

int ObjectStoreCIntf_close(void *container, int storeIndex, void *fileHandle)
{
    Container *c = container;
    int fd;
    if (c == NULL)
        return EINVAL;
    pthread_mutex_lock(&c->lock);
    fd = fileOf(c, storeIndex, fileHandle);
    if (fd >= 0)
        c->files[(intptr_t)fileHandle - 1].open = 0;
    pthread_mutex_unlock(&c->lock);
    if (fd < 0)
        return EBADF;
    return close(fd) == 0 ? 0 : errno;
}

void ObjectStoreCIntf_destroy(void *container)
{
    Container *c = container;
    int i;
    if (c == NULL)
        return;
    for (i = 0; i < c->fileCount; i++)
        if (c->files[i].open)
            close(c->files[i].fd);
    for (i = 0; i < c->storeCount; i++)
        free(c->stores[i]);
    free(c->files);
    free(c->stores);
    free(c->root);
    pthread_mutex_destroy(&c->lock);
    free(c);
}
