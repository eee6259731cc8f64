/* Stand-in for the accounting host's use of Windows' fusion.dll: CreateAssemblyCache hands out an
 * IAssemblyCache whose QueryAssemblyInfo finds an assembly by simple name in Mono's global assembly
 * caches (each MONO_GAC_PREFIX entry's lib/mono/gac, then the system one) and gives its path.
 * Built into bin/libfusion.so by Sage.LS1.Core.csproj; Mono's DllImport probing finds it there for
 * "fusion.dll" (lib prefix, .so suffix, the calling assembly's folder), so no dllmap is needed. */
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct {
    uint32_t cbAssemblyInfo;
    uint32_t dwAssemblyFlags;
    uint64_t uliAssemblySizeInKB;
    uint16_t *pszCurrentAssemblyPathBuf;
    uint32_t cchBuf;
} ASSEMBLY_INFO;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_POINTER ((HRESULT)0x80004003)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define HR_FILE_NOT_FOUND ((HRESULT)0x80070002)
#define HR_INSUFFICIENT_BUFFER ((HRESULT)0x8007007A)
#define ASSEMBLYINFO_FLAG_INSTALLED 1

typedef struct Cache Cache;
typedef struct {
    HRESULT (*QueryInterface)(Cache *, const GUID *, void **);
    uint32_t (*AddRef)(Cache *);
    uint32_t (*Release)(Cache *);
    HRESULT (*UninstallAssembly)(Cache *);
    HRESULT (*QueryAssemblyInfo)(Cache *, uint32_t, const uint16_t *, ASSEMBLY_INFO *);
} CacheVtbl;
struct Cache { const CacheVtbl *vtbl; uint32_t refs; };

static const GUID IID_IUnknown = {0x00000000, 0x0000, 0x0000, {0xc0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_IAssemblyCache = {0xe707dcde, 0xd1cd, 0x11d2, {0xba, 0xb9, 0x00, 0xc0, 0x4f, 0x8e, 0xce, 0xae}};

static HRESULT QueryInterface(Cache *self, const GUID *iid, void **out)
{
    if (!out)
        return E_POINTER;
    *out = NULL;
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_IAssemblyCache, sizeof(GUID)))
        return E_NOINTERFACE;
    *out = self;
    self->refs++;
    return S_OK;
}

static uint32_t AddRef(Cache *self) { return ++self->refs; }

static uint32_t Release(Cache *self)
{
    uint32_t refs = --self->refs;
    if (!refs)
        free(self);
    return refs;
}

static HRESULT UninstallAssembly(Cache *self) { return E_INVALIDARG; }

/* Highest version folder of <gac>/<name>/ that holds <name>.dll, written into path. */
static int FindInGac(const char *gac, const char *name, char *path, size_t size)
{
    char dir[4096], best[256] = "";
    struct dirent *e;
    struct stat st;
    snprintf(dir, sizeof dir, "%s/%s", gac, name);
    DIR *d = opendir(dir);
    if (!d)
        return 0;
    while ((e = readdir(d))) {
        snprintf(path, size, "%s/%s/%s.dll", dir, e->d_name, name);
        if (e->d_name[0] != '.' && !stat(path, &st) && strcmp(e->d_name, best) > 0)
            snprintf(best, sizeof best, "%s", e->d_name);
    }
    closedir(d);
    if (!best[0])
        return 0;
    snprintf(path, size, "%s/%s/%s.dll", dir, best, name);
    return 1;
}

static HRESULT QueryAssemblyInfo(Cache *self, uint32_t flags, const uint16_t *wname, ASSEMBLY_INFO *info)
{
    char name[256], gac[4096], path[4096];
    size_t n = 0;
    struct stat st;
    if (!wname || !info)
        return E_INVALIDARG;
    while (wname[n] && n < sizeof name - 1) {
        name[n] = (char)wname[n];
        n++;
    }
    name[n] = 0;
    int found = 0;
    const char *prefixes = getenv("MONO_GAC_PREFIX");
    while (prefixes && *prefixes && !found) {
        size_t len = strcspn(prefixes, ":");
        snprintf(gac, sizeof gac, "%.*s/lib/mono/gac", (int)len, prefixes);
        found = FindInGac(gac, name, path, sizeof path);
        prefixes += len + (prefixes[len] == ':');
    }
    if (!found && !FindInGac("/usr/lib/mono/gac", name, path, sizeof path))
        return HR_FILE_NOT_FOUND;
    n = strlen(path);
    info->dwAssemblyFlags = ASSEMBLYINFO_FLAG_INSTALLED;
    info->uliAssemblySizeInKB = stat(path, &st) ? 0 : (uint64_t)(st.st_size + 1023) / 1024;
    if (!info->pszCurrentAssemblyPathBuf || info->cchBuf < n + 1) {
        info->cchBuf = (uint32_t)n + 1;
        return HR_INSUFFICIENT_BUFFER;
    }
    for (size_t i = 0; i <= n; i++)
        info->pszCurrentAssemblyPathBuf[i] = (unsigned char)path[i];
    info->cchBuf = (uint32_t)n + 1;
    return S_OK;
}

static const CacheVtbl vtbl = {QueryInterface, AddRef, Release, UninstallAssembly, QueryAssemblyInfo};

HRESULT CreateAssemblyCache(Cache **out, uint32_t reserved)
{
    if (!out)
        return E_POINTER;
    *out = calloc(1, sizeof(Cache));
    if (!*out)
        return (HRESULT)0x8007000E;
    (*out)->vtbl = &vtbl;
    (*out)->refs = 1;
    return S_OK;
}
