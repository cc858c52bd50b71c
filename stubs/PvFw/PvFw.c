/*
 * Stand-in for the palm-vein sensor's native library PvFw.dll (BioAPI + PvAPI entry points),
 * written from the calls 011_PvsApiIfCtrl makes. There is no sensor: the palm it "sees" is the
 * file named by the environment variable PVFW_PALM, read at each capture. A template is 256 bytes
 * sampled at even steps through that file; matching sums the byte differences of two templates
 * (0 for the same palm) and accepts below a threshold set by the matching level.
 * PvAPI_ApAuthenticate is the licence check: this stand-in refuses every key.
 *
 * Structures follow the layouts 011 declares (FieldOffset, x86): fields are read and written at
 * those offsets, with pointers of the running process's width. On a 64-bit process a pointer at
 * offset 4 or 16 therefore covers the next 4-byte field, exactly as the managed declarations do.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <pthread.h>

typedef uint32_t (*state_cb)(void *ctx, uint32_t state, uint8_t response, uint32_t message,
                             uint8_t progress, void *sample);
typedef uint32_t (*streaming_cb)(void *ctx, void *sample);

/* error levels, codes and details as 011 reads them (PvsApiIfTypes) */
#define LEVEL_CANCEL 1
#define LEVEL_ERROR 2
#define CODE_USER 3
#define CODE_OTHER 4
#define DETAIL_PARAMETER 0x02030001
#define DETAIL_SEQUENCE 0x02030002
#define DETAIL_AUTHENTICATE 0x02030003
#define DETAIL_UUID 0x02030004
#define DETAIL_HANDLE 0x02030005
#define DETAIL_BIR 0x02030009
#define DETAIL_TIMEOUT 0x02040001
#define DETAIL_NOT_CANCELED 0x02040002

/* guidance messages passed to the GUI state callback */
#define GUI_MESSAGE_PROVIDED 0x00000002
#define MSG_NO_HANDS 0x02030201
#define MSG_CAPTURING 0x0203020B
#define MSG_PHASE_END 0x02030300

#define TEMPLATE_SIZE 256
#define HEADER_SIZE 16          /* BioAPI_BIR_HEADER */
#define BIR_DATA_OFFSET 16      /* BioAPI_BIR.BiometricData */
#define BIR_SIGNATURE_OFFSET 20 /* BioAPI_BIR.Signature */
#define MAX_BIR_HANDLES 64
#define DEFAULT_TIMEOUT_MS 30000
#define POLL_MS 100

/* PVAPI_ERRORINFO: 16 uint32 (0x40 bytes) */
typedef struct {
    uint32_t ErrorLevel, ErrorCode, ErrorDetail, ErrorModule, ErrorOptional1, ErrorOptional2;
    uint32_t APIInfo[4];
    uint32_t ErrorInfo1, ErrorInfo2;
    uint32_t ErrorInfo3[4];
} PVAPI_ERRORINFO;

static __thread PVAPI_ERRORINFO last_error;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static uint8_t loaded_guid[16];
static int loaded;
static uint32_t attached_handle, next_handle = 1;
static state_cb gui_state;
static void *gui_state_ctx;
static volatile int capturing, cancel_requested;
static void *preset_array; /* BioAPI_BIR_ARRAY_POPULATION* of the preset population */
static uint32_t guide_mode = 1; /* profile 0x11: 0 no guidance, 1 guidance */
static uint8_t *bir_handles[MAX_BIR_HANDLES]; /* header + template, by BIR handle - 1 */

static uint32_t fail(uint32_t level, uint32_t code, uint32_t detail)
{
    memset(&last_error, 0, sizeof last_error);
    last_error.ErrorLevel = level;
    last_error.ErrorCode = code;
    last_error.ErrorDetail = detail;
    last_error.ErrorModule = 2; /* library */
    return detail ? detail : level; /* non-zero: the call failed */
}

static void *get_ptr(const void *base, size_t off) { void *p; memcpy(&p, (const uint8_t *)base + off, sizeof p); return p; }
static void put_ptr(void *base, size_t off, void *p) { memcpy((uint8_t *)base + off, &p, sizeof p); }
static uint32_t get_u32(const void *base, size_t off) { uint32_t v; memcpy(&v, (const uint8_t *)base + off, 4); return v; }
static void put_u32(void *base, size_t off, uint32_t v) { memcpy((uint8_t *)base + off, &v, 4); }

static int check_handle(uint32_t handle)
{
    if (handle != 0 && handle == attached_handle) return 1;
    fail(LEVEL_ERROR, CODE_USER, DETAIL_HANDLE);
    return 0;
}

static void guide(uint32_t message)
{
    if (gui_state && guide_mode) gui_state(gui_state_ctx, GUI_MESSAGE_PROVIDED, 0, message, 0, NULL);
}

/* Reads the palm in front of the sensor into a template; 0 when no palm is there. */
static int read_palm(uint8_t *tpl)
{
    const char *name = getenv("PVFW_PALM");
    FILE *f = name && *name ? fopen(name, "rb") : NULL;
    if (!f) return 0;
    fseek(f, 0, SEEK_END);
    long len = ftell(f);
    int ok = len > 0;
    for (int i = 0; ok && i < TEMPLATE_SIZE; i++) {
        fseek(f, (long)((double)len * i / TEMPLATE_SIZE), SEEK_SET);
        int c = fgetc(f);
        ok = c != EOF;
        tpl[i] = (uint8_t)c;
    }
    fclose(f);
    return ok;
}

/* Waits for a palm (guiding "no hands" meanwhile) until it is seen, cancelled or timed out. */
static uint32_t capture(uint8_t *tpl, int32_t timeout)
{
    int waited = 0, limit = timeout > 0 ? timeout : DEFAULT_TIMEOUT_MS;
    uint32_t ret = 0;
    cancel_requested = 0;
    capturing = 1;
    while (!read_palm(tpl)) {
        if (cancel_requested) { ret = fail(LEVEL_CANCEL, CODE_USER, 0); break; }
        if (waited >= limit) { ret = fail(LEVEL_ERROR, CODE_OTHER, DETAIL_TIMEOUT); break; }
        if (waited % 1000 == 0) guide(MSG_NO_HANDS);
        usleep(POLL_MS * 1000);
        waited += POLL_MS;
    }
    capturing = 0;
    if (ret == 0) { guide(MSG_CAPTURING); guide(MSG_PHASE_END); }
    return ret;
}

static uint32_t distance(const uint8_t *a, const uint8_t *b)
{
    uint32_t d = 0;
    for (int i = 0; i < TEMPLATE_SIZE; i++) d += (uint32_t)abs((int)a[i] - (int)b[i]);
    return d;
}

/* Largest accepted distance per matching level (normal, highest, high, low, lowest). */
static uint32_t threshold(const int32_t *level)
{
    static const uint32_t per_byte[] = { 8, 2, 4, 16, 32 };
    int l = level && *level >= 0 && *level <= 4 ? *level : 0;
    return per_byte[l] * TEMPLATE_SIZE;
}

/* The template of a BioAPI_BIR, or NULL when it does not hold one. */
static const uint8_t *bir_template(const void *bir)
{
    if (!bir || get_u32(bir, 0) != HEADER_SIZE + TEMPLATE_SIZE) return NULL;
    return get_ptr(bir, BIR_DATA_OFFSET);
}

/* BioAPI_INPUT_BIR: Form (byte) at 0, the BIR pointer at 4; form 3 is a full BIR. */
static const uint8_t *input_template(const void *input)
{
    if (!input || *(const uint8_t *)input != 3) return NULL;
    return bir_template(get_ptr(input, 4));
}

static int32_t new_bir_handle(const uint8_t *tpl, uint8_t purpose)
{
    for (int i = 0; i < MAX_BIR_HANDLES; i++) {
        if (bir_handles[i]) continue;
        uint8_t *b = calloc(1, HEADER_SIZE + TEMPLATE_SIZE);
        put_u32(b, 0, HEADER_SIZE + TEMPLATE_SIZE); /* Length */
        b[4] = 1;                                   /* HeaderVersion */
        b[5] = 4;                                   /* Type: processed */
        b[10] = 100;                                /* Quality */
        b[11] = purpose;                            /* PurposeMask */
        memcpy(b + HEADER_SIZE, tpl, TEMPLATE_SIZE);
        bir_handles[i] = b;
        return i + 1;
    }
    return 0;
}

uint32_t PvAPI_ApAuthenticate(const char *key)
{
    (void)key;
    return fail(LEVEL_ERROR, CODE_USER, DETAIL_AUTHENTICATE);
}

void PvAPI_GetErrorInfo(PVAPI_ERRORINFO *info)
{
    if (info) *info = last_error;
}

uint32_t BioAPI_ModuleLoad(const uint8_t *guid, uint32_t reserved, void *cb, void *cbex)
{
    (void)reserved; (void)cb; (void)cbex;
    if (!guid) return fail(LEVEL_ERROR, CODE_USER, DETAIL_UUID);
    pthread_mutex_lock(&lock);
    memcpy(loaded_guid, guid, 16);
    loaded = 1;
    pthread_mutex_unlock(&lock);
    return 0;
}

uint32_t BioAPI_ModuleUnload(const uint8_t *guid, void *cb, void *ctx)
{
    (void)cb; (void)ctx;
    if (!loaded || !guid || memcmp(guid, loaded_guid, 16)) return fail(LEVEL_ERROR, CODE_USER, DETAIL_UUID);
    loaded = 0;
    return 0;
}

uint32_t BioAPI_ModuleAttach(const uint8_t *guid, void *version, void *memfuncs, uint32_t device,
                             uint32_t r1, uint32_t r2, uint32_t r3, void *table, uint32_t ntable,
                             void *r4, uint32_t *handle)
{
    (void)version; (void)memfuncs; (void)device; (void)r1; (void)r2; (void)r3; (void)table; (void)ntable; (void)r4;
    if (!loaded || !guid || memcmp(guid, loaded_guid, 16)) return fail(LEVEL_ERROR, CODE_USER, DETAIL_SEQUENCE);
    if (!handle) return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    pthread_mutex_lock(&lock);
    attached_handle = next_handle++;
    *handle = attached_handle;
    pthread_mutex_unlock(&lock);
    return 0;
}

uint32_t BioAPI_ModuleDetach(uint32_t handle)
{
    if (!check_handle(handle)) return last_error.ErrorDetail;
    attached_handle = 0;
    gui_state = NULL;
    preset_array = NULL;
    return 0;
}

uint32_t BioAPI_SetGUICallbacks(uint32_t handle, streaming_cb streaming, void *streaming_ctx,
                                state_cb state, void *state_ctx)
{
    (void)streaming; (void)streaming_ctx; /* no silhouette images without a camera */
    if (!check_handle(handle)) return last_error.ErrorDetail;
    gui_state = state;
    gui_state_ctx = state_ctx;
    return 0;
}

/* PVAPI_SENSOR_INFO: SerialNo at 0, UnitNo[128] at 4. Only one (file) sensor is present. */
uint32_t PvAPI_PreSetProfile(uint32_t flag, const void *data, uint32_t size, void *reserve)
{
    (void)flag; (void)reserve;
    if (!loaded) return fail(LEVEL_ERROR, CODE_USER, DETAIL_SEQUENCE);
    if (!data || size < 0x84 || !((const uint8_t *)data)[4]) return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    return 0;
}

/* Of the profile items only the guidance mode (0x11) changes what a file sensor does. */
uint32_t PvAPI_SetProfile(uint32_t handle, uint32_t flag, uint32_t param1, uint32_t param2, uint32_t reserve)
{
    (void)param2; (void)reserve;
    if (!check_handle(handle)) return last_error.ErrorDetail;
    if (flag == 0x11) guide_mode = param1;
    return 0;
}

uint32_t PvAPI_Cancel(uint32_t handle, PVAPI_ERRORINFO *info)
{
    uint32_t ret = 0;
    if (!check_handle(handle)) ret = last_error.ErrorDetail;
    else if (!capturing) ret = fail(LEVEL_ERROR, CODE_OTHER, DETAIL_NOT_CANCELED);
    else cancel_requested = 1;
    if (info) *info = last_error;
    return ret;
}

uint32_t PvAPI_Sense(uint32_t handle, uint32_t timeout, uint32_t interval, uint32_t retry_interval, uint32_t retry_count)
{
    (void)retry_interval; (void)retry_count;
    uint8_t tpl[TEMPLATE_SIZE];
    uint32_t step = interval ? interval : 250;
    if (!check_handle(handle)) return last_error.ErrorDetail;
    for (uint32_t waited = 0; !read_palm(tpl); waited += step) {
        if (waited >= timeout) return fail(LEVEL_ERROR, CODE_OTHER, DETAIL_TIMEOUT);
        usleep(step * 1000);
    }
    return 0;
}

uint32_t BioAPI_Capture(uint32_t handle, uint8_t purpose, int32_t *bir_handle, int32_t timeout, void *audit)
{
    (void)audit;
    uint8_t tpl[TEMPLATE_SIZE];
    if (!check_handle(handle)) return last_error.ErrorDetail;
    if (!bir_handle) return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    uint32_t ret = capture(tpl, timeout);
    if (ret) return ret;
    if (!(*bir_handle = new_bir_handle(tpl, purpose))) return fail(LEVEL_ERROR, CODE_OTHER, DETAIL_BIR);
    return 0;
}

uint32_t BioAPI_Enroll(uint32_t handle, uint8_t purpose, void *stored, int32_t *bir_handle,
                       void *payload, int32_t timeout, void *audit)
{
    (void)stored; (void)payload;
    return BioAPI_Capture(handle, purpose, bir_handle, timeout, audit);
}

/* Hands out a BioAPI_BIR (allocated here, as the caller's marshaller expects) over the handle's data. */
uint32_t BioAPI_GetBIRFromHandle(uint32_t handle, int32_t bir_handle, void **bir)
{
    if (!check_handle(handle)) return last_error.ErrorDetail;
    if (bir_handle < 1 || bir_handle > MAX_BIR_HANDLES || !bir_handles[bir_handle - 1] || !bir)
        return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR);
    uint8_t *data = bir_handles[bir_handle - 1];
    uint8_t *b = calloc(1, BIR_DATA_OFFSET + 2 * sizeof(void *));
    memcpy(b, data, HEADER_SIZE);
    put_u32(b, BIR_SIGNATURE_OFFSET, 0);
    put_ptr(b, BIR_DATA_OFFSET, data + HEADER_SIZE); /* last: on 64-bit it covers the signature */
    *bir = b;
    return 0;
}

uint32_t BioAPI_FreeBIRHandle(uint32_t handle, int32_t bir_handle)
{
    if (!check_handle(handle)) return last_error.ErrorDetail;
    if (bir_handle < 1 || bir_handle > MAX_BIR_HANDLES || !bir_handles[bir_handle - 1])
        return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR);
    free(bir_handles[bir_handle - 1]);
    bir_handles[bir_handle - 1] = NULL;
    return 0;
}

static uint32_t match(const int32_t *level, const uint8_t *a, const uint8_t *b, uint32_t *result, int32_t *far)
{
    uint32_t d = distance(a, b);
    *result = d <= threshold(level);
    if (far) *far = (int32_t)d;
    return 0;
}

uint32_t BioAPI_VerifyMatch(uint32_t handle, void *max_far, int32_t *max_frr, uint32_t *precedence,
                            const void *processed, const void *stored, void *adapted, uint32_t *result,
                            int32_t *far, void *frr, void *payload)
{
    (void)max_far; (void)precedence; (void)adapted; (void)frr; (void)payload;
    if (!check_handle(handle)) return last_error.ErrorDetail;
    const uint8_t *a = input_template(processed), *b = input_template(stored);
    if (!a || !b || !result) return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR);
    return match(max_frr, a, b, result, far);
}

uint32_t BioAPI_Verify(uint32_t handle, void *max_far, int32_t *max_frr, uint32_t *precedence,
                       const void *stored, void *adapted, uint32_t *result, int32_t *far, void *frr,
                       void *payload, int32_t timeout, void *audit)
{
    (void)max_far; (void)precedence; (void)adapted; (void)frr; (void)payload; (void)audit;
    uint8_t tpl[TEMPLATE_SIZE];
    if (!check_handle(handle)) return last_error.ErrorDetail;
    const uint8_t *b = input_template(stored);
    if (!b || !result) return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR);
    uint32_t ret = capture(tpl, timeout);
    return ret ? ret : match(max_frr, tpl, b, result, far);
}

/*
 * BioAPI_IDENTIFY_POPULATION: Type (byte) at 0, pointer at 4. Type 2: it points to a
 * BioAPI_BIR_ARRAY_POPULATION (NumberOfMembers at 0, Members at 4, an array of BIR pointers);
 * type 3: the preset population. Candidates (BioAPI_CANDIDATE, 16 bytes: Type at 0, BIR pointer
 * at 4, FARAchieved at 8, FRRAchieved at 12) go into the caller's array, reached through the
 * pointer that *candidates points to.
 */
static uint32_t identify(const uint8_t *tpl, const int32_t *level, const void *population, uint32_t max,
                         uint32_t *count, void **candidates)
{
    if (!population || !count || !candidates || !*candidates || max == 0) return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    uint8_t type = *(const uint8_t *)population;
    void *array = type == 3 ? preset_array : type == 2 ? get_ptr(population, 4) : NULL;
    if (!array) return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    uint32_t n = get_u32(array, 0);
    uint8_t *members = get_ptr(array, 4);
    uint8_t *out = *(uint8_t **)*candidates;
    uint32_t limit = threshold(level), found = 0, *d = malloc(sizeof(uint32_t) * (n ? n : 1));
    int32_t *order = malloc(sizeof(int32_t) * (n ? n : 1));
    for (uint32_t i = 0; i < n; i++) {
        const uint8_t *t = bir_template(get_ptr(members, i * sizeof(void *)));
        if (!t) { free(d); free(order); return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR); }
        d[i] = distance(tpl, t);
        if (d[i] > limit) continue;
        uint32_t j = found++; /* insertion by distance, closest first */
        for (; j > 0 && d[order[j - 1]] > d[i]; j--) order[j] = order[j - 1];
        order[j] = (int32_t)i;
    }
    if (found > max) found = max;
    for (uint32_t k = 0; k < found; k++) {
        uint8_t *c = out + 16 * k;
        memset(c, 0, 16);
        c[0] = 2; /* in array */
        put_u32(c, 8, d[order[k]]);
        put_u32(c, 12, 0);
        put_ptr(c, 4, get_ptr(members, (uint32_t)order[k] * sizeof(void *))); /* last: on 64-bit it covers FARAchieved */
    }
    free(d);
    free(order);
    *count = found;
    return 0;
}

uint32_t BioAPI_Identify(uint32_t handle, void *max_far, int32_t *max_frr, uint32_t *precedence,
                         const void *population, uint32_t binning, uint32_t max, uint32_t *count,
                         void **candidates, int32_t timeout, void *audit)
{
    (void)max_far; (void)precedence; (void)binning; (void)audit;
    uint8_t tpl[TEMPLATE_SIZE];
    if (!check_handle(handle)) return last_error.ErrorDetail;
    uint32_t ret = capture(tpl, timeout);
    return ret ? ret : identify(tpl, max_frr, population, max, count, candidates);
}

uint32_t BioAPI_IdentifyMatch(uint32_t handle, void *max_far, int32_t *max_frr, uint32_t *precedence,
                              const void *processed, const void *population, uint32_t binning, uint32_t max,
                              uint32_t *count, void **candidates, int32_t timeout)
{
    (void)max_far; (void)precedence; (void)binning; (void)timeout;
    if (!check_handle(handle)) return last_error.ErrorDetail;
    const uint8_t *tpl = input_template(processed);
    if (!tpl) return fail(LEVEL_ERROR, CODE_USER, DETAIL_BIR);
    return identify(tpl, max_frr, population, max, count, candidates);
}

uint32_t PvAPI_PresetIdentifyPopulation(uint32_t handle, const void *population)
{
    if (!check_handle(handle)) return last_error.ErrorDetail;
    if (!population || *(const uint8_t *)population != 2 || !get_ptr(population, 4))
        return fail(LEVEL_ERROR, CODE_USER, DETAIL_PARAMETER);
    preset_array = get_ptr(population, 4);
    return 0;
}
