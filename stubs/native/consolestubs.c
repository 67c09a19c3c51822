/* Plain stand-in for the console libraries AccountSystemPlugin, MiiPlugin, OLVPlugin (the social posting service, with its posts kept in memory) and WiiU-nnPlugins (network auto-connect). Uses the system's libjpeg. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <pthread.h>
#include <setjmp.h>
#include <jpeglib.h>

#define OLV_ERROR_NO_SUCH_POST 1159404u
#define OLV_ERROR_BAD_STAMP 1159400u
#define MAX_TAGS 8
#define APP_DATA_MAX 1024
#define FFL_STORE_SIZE 96
#define BODY_W 320
#define BODY_H 120
#define BODY_IMAGE_SIZE (18 + BODY_W * BODY_H * 4)

typedef struct { int32_t netErrorCode; int32_t returnCode; int32_t isFail; } nnPluginResult;

typedef struct Post
{
    char id[32];
    char *nickname;
    char *topic;
    char *text;
    char *tags[MAX_TAGS];
    int ntags;
    uint8_t app[APP_DATA_MAX];
    uint32_t appLen;
    uint32_t yeahs;
    uint32_t comments;
    int64_t date;
    int feeling;
    uint8_t mii[FFL_STORE_SIZE];
    uint8_t *image;
    struct Post *next;
} Post;

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static Post *s_posts;
static int s_postCount;
static int64_t s_postBytes;
static Post **s_downloaded;
static int s_downloadedCount;
static volatile int s_downloading;
static volatile int s_cancelled;
static uint32_t s_postAppError;
static uint32_t s_postError;
static int s_stamps;
static int s_accountConnected;
static int s_networkConnected;
static uint8_t *s_renderStore;
static int s_renderFeeling;
static int s_renderReady;

static char *dup_or_empty(const char *s)
{
    return strdup(s ? s : "");
}

static const char *mii_name(void)
{
    const char *name = getenv("CONSOLE_MII_NAME");
    return name && *name ? name : "Player";
}

static uint32_t principal_id(void)
{
    const char *pid = getenv("CONSOLE_PRINCIPAL_ID");
    return pid && *pid ? (uint32_t)strtoul(pid, NULL, 10) : 1u;
}

static int utf8_to_utf16(const char *in, uint16_t *out, int cap)
{
    int n = 0;
    const unsigned char *s = (const unsigned char *)(in ? in : "");
    while (*s && n < cap - 1)
    {
        uint32_t c = *s++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        c &= extra == 3 ? 0x07 : extra == 2 ? 0x0F : extra == 1 ? 0x1F : 0x7F;
        while (extra-- > 0 && (*s & 0xC0) == 0x80)
        {
            c = (c << 6) | (*s++ & 0x3F);
        }
        if (c >= 0x10000)
        {
            if (n + 2 > cap - 1)
            {
                break;
            }
            c -= 0x10000;
            out[n++] = (uint16_t)(0xD800 | (c >> 10));
            out[n++] = (uint16_t)(0xDC00 | (c & 0x3FF));
        }
        else
        {
            out[n++] = (uint16_t)c;
        }
    }
    if (cap > 0)
    {
        out[n] = 0;
    }
    return n;
}

static char *utf16_to_utf8(const uint16_t *in)
{
    size_t len = 0;
    while (in && in[len])
    {
        len++;
    }
    char *out = malloc(len * 3 + 1);
    char *p = out;
    for (size_t i = 0; i < len; i++)
    {
        uint32_t c = in[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && in[i + 1] >= 0xDC00 && in[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (in[++i] - 0xDC00);
        }
        if (c < 0x80)
        {
            *p++ = (char)c;
        }
        else if (c < 0x800)
        {
            *p++ = (char)(0xC0 | (c >> 6));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            *p++ = (char)(0xE0 | (c >> 12));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            *p++ = (char)(0xF0 | (c >> 18));
            *p++ = (char)(0x80 | ((c >> 12) & 0x3F));
            *p++ = (char)(0x80 | ((c >> 6) & 0x3F));
            *p++ = (char)(0x80 | (c & 0x3F));
        }
    }
    *p = 0;
    return out;
}

static void fill_mii(uint8_t *store, const char *name, uint32_t pid)
{
    memset(store, 0, FFL_STORE_SIZE);
    memcpy(store, &pid, sizeof pid);
    utf8_to_utf16(name, (uint16_t *)(store + 8), 11);
}

/* AccountSystemPlugin */

int AccountSystem_Init(void) { return 1; }
void AccountSystem_Finalize(void) { }
int AccountSystem_GetCurrentAccountSlotNumber(void) { return 1; }
int AccountSystem_GetNumberOfAccounts(void) { return 1; }
int AccountSystem_IsNetworkAccount(int slot) { return slot == 1; }

uint32_t AccountSystem_GetPrincipalId(int slot, uint32_t *err)
{
    *err = 0;
    return principal_id();
}

int AccountSystem_GetUtcOffsetHours(int slot)
{
    time_t now = time(NULL);
    struct tm local;
    localtime_r(&now, &local);
    return (int)(local.tm_gmtoff / 3600);
}

int AccountSystem_QuitApplication(void)
{
    fflush(stdout);
    exit(0);
}

char *AccountSystem_GetIndependentServerToken(const char *clientId, uint32_t *err)
{
    *err = 0;
    char *token = malloc(strlen(clientId ? clientId : "") + 32);
    sprintf(token, "%s.%u", clientId ? clientId : "", principal_id());
    return token;
}

/* The friends' principal ids from CONSOLE_FRIEND_IDS, separated by commas. */
int AccountSystem_GetFriendListIDs(int32_t *ids, int cap, uint32_t *err)
{
    *err = 0;
    const char *s = getenv("CONSOLE_FRIEND_IDS");
    char *end;
    int n = 0;
    while (s && *s && n < cap)
    {
        uint32_t id = (uint32_t)strtoul(s, &end, 10);
        if (end == s)
        {
            break;
        }
        ids[n++] = (int32_t)id;
        s = *end == ',' ? end + 1 : end;
    }
    return n;
}

int AccountSystem_GetMiiName(uint16_t *buf, int cap, int slot, uint32_t *err)
{
    *err = 0;
    utf8_to_utf16(mii_name(), buf, cap);
    return 1;
}

uint8_t AccountSystem_GetFriendPresenceLanguageCode(uint32_t *err)
{
    *err = 0;
    return 1;
}

int AccountSystem_AddRecentPlayRecords(int n, const uint8_t *me, const uint8_t *names, const uint8_t *lang, const uint32_t *pids, uint32_t *err)
{
    *err = 0;
    for (int i = 0; i < n; i++)
    {
        uint16_t name[17];
        for (int c = 0; c < 17; c++)
        {
            name[c] = (uint16_t)(names[i * 34 + c * 2] << 8 | names[i * 34 + c * 2 + 1]);
        }
        name[16] = 0;
        char *utf8 = utf16_to_utf8(name);
        printf("account: played with %s (principal id %u, language %u)\n", utf8, pids[i], lang[i]);
        free(utf8);
    }
    fflush(stdout);
    return n >= 0;
}

int AccountSystem_ConnectAsync(uint32_t *err)
{
    *err = 0;
    s_accountConnected = 1;
    return 1;
}

int AccountSystem_GetConnectAsyncResult(uint32_t *err)
{
    *err = 0;
    return s_accountConnected;
}

/* MiiPlugin */

void Mii_Init(void) { }
void Mii_Shutdown(void) { }

void *Mii_AllocateFFLStoreData(void)
{
    return calloc(1, FFL_STORE_SIZE);
}

int Mii_GetMainAccountMiiData(void *store, int *err)
{
    *err = 0;
    fill_mii(store, mii_name(), principal_id());
    return 1;
}

int Mii_FillInFaceDataFromPostPtr(void *store, void *post)
{
    if (!store || !post)
    {
        return 0;
    }
    memcpy(store, ((Post *)post)->mii, FFL_STORE_SIZE);
    return 1;
}

void Mii_SetMiiData(void *store, int feeling)
{
    s_renderStore = store;
    s_renderFeeling = feeling;
    s_renderReady = 1;
}

int Mii_IsReady(void)
{
    return s_renderReady;
}

int Mii_ReadFaceTexture(uint8_t *rgba)
{
    uint32_t hash = 2166136261u + (uint32_t)s_renderFeeling;
    for (int i = 0; s_renderStore && i < FFL_STORE_SIZE; i++)
    {
        hash = (hash ^ s_renderStore[i]) * 16777619u;
    }
    for (int y = 0; y < 256; y++)
    {
        for (int x = 0; x < 256; x++)
        {
            int dx = x - 128, dy = y - 128;
            if (dx * dx + dy * dy < 112 * 112)
            {
                uint8_t *p = rgba + (y * 256 + x) * 4;
                p[0] = (uint8_t)(hash >> 16);
                p[1] = (uint8_t)(hash >> 8);
                p[2] = (uint8_t)hash;
                p[3] = 255;
            }
        }
    }
    s_renderReady = 0;
    return 1;
}

/* OLVPlugin */

static Post *find_post(const char *id)
{
    for (Post *p = s_posts; p; p = p->next)
    {
        if (id && strcmp(p->id, id) == 0)
        {
            return p;
        }
    }
    return NULL;
}

static Post *downloaded(int i)
{
    return i >= 0 && i < s_downloadedCount ? s_downloaded[i] : NULL;
}

static int matches(const Post *p, const char *key)
{
    if (!key || !*key || strcmp(p->topic, key) == 0)
    {
        return 1;
    }
    for (int t = 0; t < p->ntags; t++)
    {
        if (strcmp(p->tags[t], key) == 0)
        {
            return 1;
        }
    }
    return 0;
}

int OLV_Init(uint32_t *err)
{
    *err = 0;
    return 1;
}

void OLV_Finalize(void) { }

static __thread jmp_buf s_jpegFailed;

static void jpeg_failed(j_common_ptr info)
{
    (void)info;
    longjmp(s_jpegFailed, 1);
}

/* A post's screenshot (JPEG) is kept as its body image: an 18-byte TGA header, then 320x120 pixels (BGRA, top row first) scaled from it. */
static uint8_t *body_image(const uint8_t *jpeg, int len)
{
    if (!jpeg || len <= 0)
    {
        return NULL;
    }
    struct jpeg_decompress_struct d;
    struct jpeg_error_mgr e;
    uint8_t *volatile rgb = NULL;
    d.err = jpeg_std_error(&e);
    e.error_exit = jpeg_failed;
    jpeg_create_decompress(&d);
    if (setjmp(s_jpegFailed))
    {
        /* A screenshot that is no JPEG: the post keeps no body image. */
        jpeg_destroy_decompress(&d);
        free(rgb);
        return NULL;
    }
    jpeg_mem_src(&d, jpeg, (unsigned long)len);
    jpeg_read_header(&d, TRUE);
    d.out_color_space = JCS_RGB;
    jpeg_start_decompress(&d);
    int w = (int)d.output_width, h = (int)d.output_height;
    rgb = malloc((size_t)w * h * 3);
    while (d.output_scanline < d.output_height)
    {
        JSAMPROW row = rgb + (size_t)d.output_scanline * w * 3;
        jpeg_read_scanlines(&d, &row, 1);
    }
    jpeg_finish_decompress(&d);
    jpeg_destroy_decompress(&d);

    uint8_t *tga = calloc(1, BODY_IMAGE_SIZE);
    tga[2] = 2;
    tga[12] = BODY_W & 0xFF;
    tga[13] = BODY_W >> 8;
    tga[14] = BODY_H;
    tga[16] = 32;
    tga[17] = 0x28;
    for (int y = 0; y < BODY_H; y++)
    {
        for (int x = 0; x < BODY_W; x++)
        {
            const uint8_t *s = rgb + ((size_t)(y * h / BODY_H) * w + x * w / BODY_W) * 3;
            uint8_t *t = tga + 18 + (y * BODY_W + x) * 4;
            t[0] = s[2];
            t[1] = s[1];
            t[2] = s[0];
            t[3] = 255;
        }
    }
    free(rgb);
    return tga;
}

/* The error code the composer gives at its next opening instead of posting (0: it posts); tests set it. */
void OLV_SetPostError(uint32_t code) { s_postError = code; }

int OLV_OpenPostApplication(const char *topic, const char **tags, int ntags, const char *text, const uint8_t *jpeg, int jpegLen, const uint8_t *app, int appLen, int maxBody, uint32_t *err)
{
    *err = s_postError;
    s_postError = 0;
    if (*err)
    {
        return 0;
    }
    Post *p = calloc(1, sizeof(Post));
    p->nickname = strdup(mii_name());
    p->topic = dup_or_empty(topic);
    p->text = dup_or_empty(text);
    for (int t = 0; t < ntags && t < MAX_TAGS; t++)
    {
        p->tags[p->ntags++] = dup_or_empty(tags[t]);
    }
    p->appLen = app && appLen > 0 ? (uint32_t)(appLen < APP_DATA_MAX ? appLen : APP_DATA_MAX) : 0;
    if (p->appLen)
    {
        memcpy(p->app, app, p->appLen);
    }
    p->date = (int64_t)time(NULL);
    fill_mii(p->mii, p->nickname, principal_id());
    p->image = body_image(jpeg, jpegLen);

    pthread_mutex_lock(&s_lock);
    snprintf(p->id, sizeof p->id, "POST%08d", ++s_postCount);
    p->next = s_posts;
    s_posts = p;
    s_postBytes += sizeof(Post) + strlen(p->text) + strlen(p->topic) + (p->image ? BODY_IMAGE_SIZE : 0);
    pthread_mutex_unlock(&s_lock);

    printf("post composer: posted %s \"%s\" screenshot %d bytes, app data %u bytes, stamps %d\n", p->id, p->text, jpeg ? jpegLen : 0, p->appLen, s_stamps);
    fflush(stdout);
    s_stamps = 0;
    s_postAppError = 0;
    return 1;
}

int OLV_OpenPostApplicationForComment(const char *postId, const char *text, const uint8_t *shot, int n, const uint8_t *app, int n2, int maxBody, uint32_t *err)
{
    pthread_mutex_lock(&s_lock);
    Post *p = find_post(postId);
    if (p)
    {
        p->comments++;
    }
    pthread_mutex_unlock(&s_lock);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    if (p)
    {
        printf("post composer: comment on %s \"%s\" screenshot %d bytes, app data %d bytes\n", p->id, text ? text : "", shot ? n : 0, app ? n2 : 0);
        fflush(stdout);
    }
    return p != NULL;
}

int64_t OLV_GetMemoryUse(void)
{
    pthread_mutex_lock(&s_lock);
    int64_t bytes = s_postBytes + (int64_t)s_downloadedCount * (int64_t)sizeof(Post *);
    pthread_mutex_unlock(&s_lock);
    return bytes;
}

int OLV_ReserveMemory(int megs) { return megs >= 0; }
uint32_t OLV_GetPostAppErrorCode(void) { return s_postAppError; }

void OLV_Cancel(void)
{
    if (s_downloading)
    {
        s_cancelled = 1;
    }
}

void OLV_PrintMemStats(void)
{
    printf("social service: %d posts, %lld bytes\n", s_postCount, (long long)OLV_GetMemoryUse());
    fflush(stdout);
}

int OLV_DownloadPosts(const char *key, int n, int spoilers, int *got, uint32_t *err)
{
    *err = 0;
    s_downloading = 1;
    s_cancelled = 0;
    pthread_mutex_lock(&s_lock);
    free(s_downloaded);
    s_downloaded = calloc(n > 0 ? (size_t)n : 1, sizeof(Post *));
    s_downloadedCount = 0;
    for (Post *p = s_posts; p && s_downloadedCount < n; p = p->next)
    {
        if (matches(p, key))
        {
            s_downloaded[s_downloadedCount++] = p;
        }
    }
    *got = s_cancelled ? -1 : s_downloadedCount;
    pthread_mutex_unlock(&s_lock);
    s_downloading = 0;
    return 1;
}

int OLV_GetDownloadedPostID(char *buf, int cap, int i, uint32_t *err)
{
    Post *p = downloaded(i);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    if (p && cap > 0)
    {
        snprintf(buf, (size_t)cap, "%s", p->id);
    }
    return p != NULL;
}

int OLV_GetDownloadedPostMiiNickname(uint16_t *buf, int cap, int i)
{
    Post *p = downloaded(i);
    return p && utf8_to_utf16(p->nickname, buf, cap) >= 0;
}

int OLV_GetDownloadedPostTopic(uint16_t *buf, int cap, int i)
{
    Post *p = downloaded(i);
    return p && utf8_to_utf16(p->topic, buf, cap) >= 0;
}

int OLV_GetDownloadedPostText(uint16_t *buf, int cap, int i, uint32_t *err)
{
    Post *p = downloaded(i);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    return p && utf8_to_utf16(p->text, buf, cap) >= 0;
}

uint32_t OLV_GetDownloadedPostYeahCount(int i) { Post *p = downloaded(i); return p ? p->yeahs : 0; }
uint32_t OLV_GetDownloadedPostCommentCount(int i) { Post *p = downloaded(i); return p ? p->comments : 0; }
int64_t OLV_GetDownloadedPostDate(int i) { Post *p = downloaded(i); return p ? p->date : 0; }
int OLV_GetDownloadedPostFeeling(int i) { Post *p = downloaded(i); return p ? p->feeling : 0; }
int OLV_GetDownloadedPostIsSpoiler(int i) { return 0; }
void *OLV_GetDownloadedPostPointer(int i) { return downloaded(i); }

uint32_t OLV_GetDownloadedPostAppData(int i, uint8_t *buf, uint32_t *err)
{
    Post *p = downloaded(i);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    if (!p)
    {
        return 0;
    }
    memcpy(buf, p->app, p->appLen);
    return p->appLen;
}

uint32_t OLV_GetDownloadedBodyImage(int i, uint8_t *buf, uint32_t *err)
{
    Post *p = downloaded(i);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    if (!p || !p->image)
    {
        return 0;
    }
    memcpy(buf, p->image, BODY_IMAGE_SIZE);
    return BODY_IMAGE_SIZE;
}

int OLV_AddStamp(const uint8_t *bytes, uint32_t len, uint32_t *err)
{
    int ok = bytes && (len == 40018 || len == 160018);
    *err = ok ? 0 : OLV_ERROR_BAD_STAMP;
    s_stamps += ok;
    if (ok)
    {
        printf("post composer: stamp %dx%d added, %d for the next post\n", bytes[12] | bytes[13] << 8, bytes[14] | bytes[15] << 8, s_stamps);
        fflush(stdout);
    }
    return ok;
}

int OLV_OpenMiiverseToPost(const char *id, uint32_t *err)
{
    pthread_mutex_lock(&s_lock);
    Post *p = find_post(id);
    pthread_mutex_unlock(&s_lock);
    *err = p ? 0 : OLV_ERROR_NO_SUCH_POST;
    if (p)
    {
        printf("social service: showing post %s by %s: \"%s\"\n", p->id, p->nickname, p->text);
        fflush(stdout);
    }
    return p != NULL;
}

int OLV_OpenMiiverseToTopic(const uint16_t *topic, uint32_t *err)
{
    *err = 0;
    char *name = utf16_to_utf8(topic);
    printf("social service: showing topic \"%s\"\n", name);
    fflush(stdout);
    free(name);
    return 1;
}

/* WiiU-nnPlugins */

static void succeed(nnPluginResult *r)
{
    r->netErrorCode = 0;
    r->returnCode = 0;
    r->isFail = 0;
}

void AutoConnect_Initialize(nnPluginResult *r) { succeed(r); }
void AutoConnect_Finalize(void) { s_networkConnected = 0; }
void AutoConnect_Connect(nnPluginResult *r) { succeed(r); s_networkConnected = 1; }
void AutoConnect_ConnectAsync(nnPluginResult *r) { succeed(r); s_networkConnected = 1; }
void AutoConnect_Close(nnPluginResult *r) { succeed(r); s_networkConnected = 0; }
int AutoConnect_GetConnectStatus(nnPluginResult *r) { succeed(r); return 0; }
int AutoConnect_GetCloseStatus(nnPluginResult *r) { succeed(r); return 0; }

void AutoConnect_GetConnectResult(nnPluginResult *r, nnPluginResult *connectResult)
{
    succeed(r);
    succeed(connectResult);
    connectResult->isFail = !s_networkConnected;
}

int AutoConnect_IsApplicationConnected(nnPluginResult *r)
{
    succeed(r);
    return s_networkConnected;
}

int AutoConnect_GetLastErrorCode(void) { return 0; }
