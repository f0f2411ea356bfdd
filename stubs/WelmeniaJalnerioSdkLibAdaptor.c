/*
 * Stand-in for the native adaptor library (dll\WelmeniaJalnerioSdkLibAdaptor.dll) and the wheel
 * hardware behind it. It is not the real library: it keeps one plain state per connected device
 * (types, firmware, LEDs, display, effects, rumble, tuning menu, ITM) and does to that state what
 * the imports in src/WelmeniaJalnerioSdkLibAdaptor.cs ask of it. No threads, timers or files.
 *
 * Marshalling, as the imports declare it: a bool return marked I1 is one byte (BOOL1); any other
 * bool, parameter or return, is four bytes (BOOL4); LPWStr strings are UTF-16 (WCHAR16).
 *
 * ITM display ids: 0 base, 1 steering wheel, 2 button module.
 *
 * Exports of its own, for tests and tries: StubReset, StubDeviceConnect, StubDeviceDisconnect,
 * StubRimAngleSet and StubLastCommand. With JALNERIO_STUB_TRACE set, every line that
 * StubLastCommand would report is also printed to stderr.
 */
#include <stdarg.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint8_t BOOL1;
typedef int32_t BOOL4;
typedef uint16_t WCHAR16;

/* ERROR */
#define ERR_SUCCESS 0
#define ERR_INVALID_PARAMETER (-1)
#define ERR_NOT_INITIALIZED (-2)
#define ERR_NO_MEMORY (-5)
#define ERR_FFB_INVALID_HANDLE (-7)
#define ERR_FFB_INVALID_COMMAND (-8)

/* DEVICE_TYPE */
#define DEVICE_WHEEL 1
#define DEVICE_PEDAL 2

/* INTERFACE_TYPE, plus two kinds of handle that InterfaceDestroy never takes */
#define IF_FORCE_FEEDBACK 1
#define IF_FULL_FORCE 2
#define IF_RUMBLE_WHEEL 3
#define IF_RUMBLE_PEDALS 4
#define IF_LED_DISPLAY_SEVEN_SEGMENT 5
#define IF_LED_REVS_STEERING_WHEEL 6
#define IF_LED_FLAG_STEERING_WHEEL 7
#define IF_LED_REVS_WHEEL_BASE 8
#define IF_LED_BUTTONS 9
#define IF_TUNING_MENU 11
#define IF_ITM 12
#define IF_WHEEL 13
#define KIND_TRANSDUCER 100
#define KIND_EFFECT 101

/* FFB_EFFECT_TYPE, DL_FLAG, FFB_EFFECT_STATUS, FFB_TD_EFFECT_ID */
#define FFB_CONSTANT 0
#define FFB_RAMP 1
#define FFB_SAWTOOTH_DOWN 6
#define FFB_FRICTION 10
#define DL_FLAG_START 0x10000000u
#define FFB_STATUS_PLAYING 2
#define FFB_STATUS_STOPPED 3
#define TD_RECTANGULAR 1
#define TD_SAWTOOTH 3

/* BASE_TYPE, STEERINGWHEEL_TYPE and BUTTON_MODULE_TYPE values that the rules below use */
#define BASE_PDD1 6
#define BASE_CSDDPLUS 12
#define RIM_PSWBMW 20
#define RIM_GTSWX 22
#define MODULE_PBME 1
#define MODULE_PBMR 2

#define MAX_DEVICES 32
#define MAX_HANDLES 512
#define NAME_LEN 64
#define REV_LEDS 9
#define FLAG_LEDS 6
#define BUTTON_LEDS 12
#define DIGITS 3
#define SETUPS 5
#define ITM_DISPLAYS 3
#define ITM_PAGES 4
#define ITM_PAGE_PARAMS 4
#define ITM_PARAMS 127
#define ITM_UNIT_MAX 24
#define COLOR_WHITE 0xFFFFFF

typedef struct
{
    uint16_t Major;
    uint16_t Minor;
    uint16_t Patch;
    uint16_t Revision;
    int32_t Status;
} FIRMWARE_VERSION;

typedef struct
{
    uint32_t dwDuration;
    uint32_t dwStartDelay;
    uint32_t dwGain;
    void *pEnvelope;
    uint32_t dwDirType;
    int32_t lDirection0;
    int32_t lDirection1;
    uint32_t TypeSpecificParamsSize;
    void *pTypeSpecificParams;
} FFB_EFFECT;

typedef struct
{
    uint32_t dwAttackLevel;
    uint32_t dwAttackTime;
    uint32_t dwFadeLevel;
    uint32_t dwFadeTime;
} FFB_ENVELOPE;

typedef struct { uint32_t dwMagnitude; int32_t lOffset; uint32_t dwPhase; uint32_t dwPeriod; } FFB_PERIODIC;
typedef struct
{
    int32_t lOffset;
    int32_t lPositiveCoefficient;
    int32_t lNegativeCoefficient;
    uint32_t dwPositiveSaturation;
    uint32_t dwNegativeSaturation;
    int32_t lDeadBand;
} FFB_CONDITIONAL;
typedef struct { int32_t lStart; int32_t lEnd; } FFB_RAMPFORCE;
typedef struct { int32_t lMagnitude; } FFB_CONSTANTFORCE;

typedef struct
{
    uint16_t Amplitude;
    uint16_t Frequency;
    uint32_t Duration;
} FFB_TD_EFFECT;

typedef struct
{
    uint8_t UserSetupIndex, SEN, FF, SHO, BLI, LIN, DEA;
    int8_t DRI;
    uint8_t FOR, SPR, DPR, NDP, NFR, BRF, BRG, FEI, MPS, APM, INT, NIN, FUL, BIL, ROT;
    uint8_t RES[41];
} WHEEL_TUNING_MENU_DATA;

#pragma pack(push, 1)
typedef struct
{
    int32_t IdParam;
    int32_t Unit;
    int16_t UnitValue;
    uint8_t IsUnitRequested;
    uint8_t IdDisplayDevice;
} FS_ITM_PARAM_INFO;
#pragma pack(pop)

typedef void (*CallbackDeviceArrived)(void *device, const WCHAR16 *name, int32_t type);
typedef void (*CallbackDeviceRemoved)(const WCHAR16 *name, int32_t type);
typedef void (*CallbackTmDataChanged)(void);
typedef void (*CallbackItmPageSet)(int32_t pageIdx, BOOL4 isFavoritePage);
typedef void (*CallbackItmPageChanged)(uint16_t deviceId);
typedef void (*CallbackAnalysisPageChanged)(void);

typedef struct
{
    int32_t color;
    int32_t brightness;
    int32_t on;
} LED;

typedef struct
{
    LED led[REV_LEDS];
    LED pending[REV_LEDS];
    int32_t brightness;
    uint32_t onDuration, offDuration;
    int32_t blinking, blinkLevel, blinkCommand;
} REV_SET;

typedef struct
{
    int32_t strength0, strength1, duration, on;
} RUMBLE;

typedef struct
{
    float value, pendingValue;
    int32_t unit, pendingUnit, total, pendingTotal;
    int32_t valuePending, unitPending, unitSet;
} ITM_PARAM;

typedef struct
{
    int32_t used;
    WCHAR16 name[NAME_LEN];
    int16_t deviceType, wheelType, baseType, rimType, pedalType, shifterState;
    int32_t moduleType, apm, rimAngle, torqueMode, clutchBitePoint;
    float maxTorque;
    FIRMWARE_VERSION firmware[5];
    void *settingsEvent;

    REV_SET revRim, revBase;
    int32_t revMirror;
    int32_t flagColor[FLAG_LEDS], flagBrightness, flagBlinking, flagBlinkLevel, flagBlinkCommand;
    uint32_t flagOnDuration, flagOffDuration;
    LED button[BUTTON_LEDS], buttonSaved[BUTTON_LEDS];
    int32_t buttonRevLedMode;
    char digits[DIGITS];
    int32_t displayShown, displayLevel;
    uint32_t displayDuration;
    RUMBLE wheelRumble, pedalRumble;

    WHEEL_TUNING_MENU_DATA tuning;
    int32_t tuningSimplified;
    CallbackTmDataChanged tuningChanged;

    int32_t tdLoaded, tdPlaying;
    uint32_t tdEffectId, tdFlag;
    FFB_TD_EFFECT tdEffect;

    int32_t itmEnabled, itmPage[ITM_DISPLAYS], itmFavorite[ITM_DISPLAYS], itmAnalysisPage;
    ITM_PARAM itmParam[ITM_PARAMS];
    CallbackItmPageChanged itmParamsChanged;
    CallbackAnalysisPageChanged itmAnalysisChanged;
} DEVICE;

typedef struct
{
    uintptr_t id;
    uint32_t kind;
    DEVICE *dev;
    uint32_t effectId, status, flag;
    FFB_EFFECT info;
    FFB_ENVELOPE envelope;
    uint8_t params[sizeof(FFB_CONDITIONAL)];
} HANDLE;

static DEVICE g_devices[MAX_DEVICES];
static HANDLE g_handles[MAX_HANDLES];
static uintptr_t g_nextHandle;
static CallbackDeviceArrived g_arrived;
static CallbackDeviceRemoved g_removed;
static void *g_revTarget[2];
static void *g_flagTarget;
static void *g_digitTarget;
static void *g_rumbleTarget[2];
static void *g_itmTarget;
static CallbackItmPageSet g_itmPageSet[ITM_DISPLAYS];
static char g_last[1024];

/* What each ITM page shows, the same on every display. */
static const int32_t k_itmPages[ITM_PAGES][ITM_PAGE_PARAMS] =
{
    { 1, 2, 4, 509 },       /* SPEED, RPM, GEAR, LAP_TIME */
    { 5, 7, 505, 501 },     /* FUEL, FUEL_PER_LAP, LAP, POSITION */
    { 38, 39, 40, 41 },     /* TYRE_FL/FR/RL/RR_PRESSURE */
    { 516, 510, 511, 535 }, /* DELTA_OWN_BEST, LAST_LAP_TIME, BEST_LAP_TIME, AIR_TEMP */
};

static const WHEEL_TUNING_MENU_DATA k_tuningDefaults =
{
    .UserSetupIndex = 0, .SEN = 90, .FF = 100, .SHO = 100, .BLI = 101, .LIN = 0, .DEA = 0,
    .DRI = -5, .FOR = 100, .SPR = 100, .DPR = 100, .NDP = 50, .NFR = 0, .BRF = 50, .BRG = 0,
    .FEI = 100, .MPS = 0, .APM = 0, .INT = 1, .NIN = 0, .FUL = 0, .BIL = 0, .ROT = 0,
};

static const FIRMWARE_VERSION k_firmware[5] =
{
    { 1, 2, 3, 4, 0 }, /* base */
    { 2, 1, 0, 0, 0 }, /* motor */
    { 1, 0, 5, 0, 0 }, /* WQR */
    { 3, 4, 0, 0, 0 }, /* steering wheel */
    { 1, 6, 2, 0, 0 }, /* button module */
};

/* ---- helpers ---- */

static size_t wlen(const WCHAR16 *s)
{
    size_t n = 0;
    while (s[n] != 0)
    {
        n++;
    }
    return n;
}

static int wequal(const WCHAR16 *a, const WCHAR16 *b)
{
    size_t i = 0;
    for (; a[i] != 0 && a[i] == b[i]; i++)
    {
    }
    return a[i] == b[i];
}

static void wcopy(WCHAR16 *dst, const WCHAR16 *src, size_t max)
{
    size_t i = 0;
    for (; i + 1 < max && src[i] != 0; i++)
    {
        dst[i] = src[i];
    }
    dst[i] = 0;
}

static void wfromascii(WCHAR16 *dst, const char *src)
{
    size_t i = 0;
    for (; src[i] != 0 && i + 1 < NAME_LEN; i++)
    {
        dst[i] = (WCHAR16)src[i];
    }
    dst[i] = 0;
}

static const char *ascii(const WCHAR16 *s)
{
    static char buffer[NAME_LEN];
    size_t i = 0;
    for (; s[i] != 0 && i + 1 < sizeof(buffer); i++)
    {
        buffer[i] = s[i] < 128 ? (char)s[i] : '?';
    }
    buffer[i] = 0;
    return buffer;
}

/* Records the last call that reached a device: "Call(device, arguments)". */
static void record(const DEVICE *dev, const char *call, const char *fmt, ...)
{
    int n = snprintf(g_last, sizeof(g_last), "%s(%s", call, ascii(dev->name));
    if (fmt != NULL && n > 0 && (size_t)n < sizeof(g_last))
    {
        va_list args;
        va_start(args, fmt);
        n += snprintf(g_last + n, sizeof(g_last) - n, ", ");
        vsnprintf(g_last + n, sizeof(g_last) - n, fmt, args);
        va_end(args);
    }
    strncat(g_last, ")", sizeof(g_last) - strlen(g_last) - 1);
    if (getenv("JALNERIO_STUB_TRACE") != NULL)
    {
        fprintf(stderr, "%s\n", g_last);
    }
}

static DEVICE *deviceByName(const WCHAR16 *name)
{
    if (name == NULL)
    {
        return NULL;
    }
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        if (g_devices[i].used && wequal(g_devices[i].name, name))
        {
            return &g_devices[i];
        }
    }
    return NULL;
}

static HANDLE *handleFind(const void *id)
{
    if (id == NULL)
    {
        return NULL;
    }
    for (int i = 0; i < MAX_HANDLES; i++)
    {
        if (g_handles[i].dev != NULL && g_handles[i].id == (uintptr_t)id)
        {
            return &g_handles[i];
        }
    }
    return NULL;
}

static HANDLE *handleNew(DEVICE *dev, uint32_t kind)
{
    for (int i = 0; i < MAX_HANDLES; i++)
    {
        if (g_handles[i].dev == NULL)
        {
            memset(&g_handles[i], 0, sizeof(HANDLE));
            g_handles[i].id = ++g_nextHandle;
            g_handles[i].kind = kind;
            g_handles[i].dev = dev;
            return &g_handles[i];
        }
    }
    return NULL;
}

/* Any device object or interface handle that was given out resolves to its device. */
static DEVICE *resolve(const void *p)
{
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        if (p == &g_devices[i])
        {
            return g_devices[i].used ? &g_devices[i] : NULL;
        }
    }
    HANDLE *h = handleFind(p);
    return (h != NULL && h->kind != KIND_EFFECT) ? h->dev : NULL;
}

static HANDLE *effectFind(const DEVICE *dev, const void *id)
{
    HANDLE *h = handleFind(id);
    return (h != NULL && h->kind == KIND_EFFECT && h->dev == dev) ? h : NULL;
}

static void deviceTypesSet(DEVICE *d, int32_t deviceType, int32_t wheelType, int32_t baseType,
                           int32_t rimType, int32_t moduleType, int32_t pedalType)
{
    d->deviceType = (int16_t)deviceType;
    d->wheelType = (int16_t)wheelType;
    d->baseType = (int16_t)baseType;
    d->rimType = (int16_t)rimType;
    d->moduleType = moduleType;
    d->pedalType = (int16_t)pedalType;
}

static DEVICE *deviceAdd(const WCHAR16 *name)
{
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        DEVICE *d = &g_devices[i];
        if (!d->used)
        {
            memset(d, 0, sizeof(DEVICE));
            d->used = 1;
            wcopy(d->name, name, NAME_LEN);
            memcpy(d->firmware, k_firmware, sizeof(k_firmware));
            d->apm = 1;
            d->rimAngle = 32768;
            d->torqueMode = 1;
            d->maxTorque = 20.0f;
            d->clutchBitePoint = 50;
            d->tuning = k_tuningDefaults;
            memset(d->digits, ' ', DIGITS);
            for (int j = 0; j < BUTTON_LEDS; j++)
            {
                d->button[j].color = d->buttonSaved[j].color = COLOR_WHITE;
                d->button[j].brightness = d->buttonSaved[j].brightness = 100;
            }
            return d;
        }
    }
    return NULL;
}

static void deviceForget(DEVICE *d)
{
    for (int i = 0; i < MAX_HANDLES; i++)
    {
        if (g_handles[i].dev == d)
        {
            g_handles[i].dev = NULL;
        }
    }
    d->used = 0;
}

static void defaultsSet(void)
{
    WCHAR16 name[NAME_LEN];
    memset(g_devices, 0, sizeof(g_devices));
    memset(g_handles, 0, sizeof(g_handles));
    g_nextHandle = 0x1000;
    g_arrived = NULL;
    g_removed = NULL;
    memset(g_revTarget, 0, sizeof(g_revTarget));
    memset(g_rumbleTarget, 0, sizeof(g_rumbleTarget));
    g_flagTarget = g_digitTarget = g_itmTarget = NULL;
    memset(g_itmPageSet, 0, sizeof(g_itmPageSet));
    g_last[0] = 0;

    /* DEVICE_NAME.WHEEL_DD_NAME: DD20 on a PDD2 base, CSWRFORMV2 rim with PBMR, CSPV3 pedals */
    wfromascii(name, "FSDeviceWHEELDD20");
    deviceTypesSet(deviceAdd(name), DEVICE_WHEEL, 15, 8, 10, MODULE_PBMR, 3);
    /* DEVICE_NAME.PEDAL_CSP_NAME: CSPV3 */
    wfromascii(name, "FSDevicePedalCSP");
    deviceTypesSet(deviceAdd(name), DEVICE_PEDAL, 0, 0, 0, 0, 3);
}

__attribute__((constructor)) static void stubLoad(void)
{
    defaultsSet();
}

/* ---- the stand-in's own exports ---- */

EXPORT void StubReset(void)
{
    defaultsSet();
}

EXPORT BOOL1 StubDeviceConnect(const WCHAR16 *name, int32_t deviceType, int32_t wheelType, int32_t baseType,
                               int32_t rimType, int32_t moduleType, int32_t pedalType)
{
    if (name == NULL || name[0] == 0)
    {
        return 0;
    }
    DEVICE *d = deviceByName(name);
    int arrived = (d == NULL);
    if (arrived && (d = deviceAdd(name)) == NULL)
    {
        return 0;
    }
    deviceTypesSet(d, deviceType, wheelType, baseType, rimType, moduleType, pedalType);
    if (arrived && g_arrived != NULL)
    {
        g_arrived(d, d->name, d->deviceType);
    }
    return 1;
}

EXPORT BOOL1 StubDeviceDisconnect(const WCHAR16 *name)
{
    DEVICE *d = deviceByName(name);
    if (d == NULL)
    {
        return 0;
    }
    WCHAR16 removedName[NAME_LEN];
    int32_t type = d->deviceType;
    wcopy(removedName, d->name, NAME_LEN);
    deviceForget(d);
    if (g_removed != NULL)
    {
        g_removed(removedName, type);
    }
    return 1;
}

EXPORT BOOL1 StubRimAngleSet(const WCHAR16 *name, int32_t raw)
{
    DEVICE *d = deviceByName(name);
    if (d == NULL || raw < 0 || raw > 65535)
    {
        return 0;
    }
    d->rimAngle = raw;
    return 1;
}

EXPORT const char *StubLastCommand(void)
{
    return g_last;
}

/* ---- initialization ---- */

EXPORT BOOL1 Init(CallbackDeviceArrived arrived, CallbackDeviceRemoved removed)
{
    g_arrived = arrived;
    g_removed = removed;
    return 1;
}

EXPORT void UninitDeviceNotification(void)
{
    g_arrived = NULL;
    g_removed = NULL;
}

EXPORT void UninitRevController(void)
{
    g_revTarget[0] = g_revTarget[1] = NULL;
}

EXPORT void UninitFlagController(void)
{
    g_flagTarget = NULL;
}

EXPORT void UninitThreeDigitController(void)
{
    g_digitTarget = NULL;
}

EXPORT void UninitVibrationController(void)
{
    g_rumbleTarget[0] = g_rumbleTarget[1] = NULL;
}

EXPORT void UninitITMController(void)
{
    g_itmTarget = NULL;
    memset(g_itmPageSet, 0, sizeof(g_itmPageSet));
}

EXPORT void Uninit(void)
{
    UninitDeviceNotification();
    UninitRevController();
    UninitFlagController();
    UninitThreeDigitController();
    UninitVibrationController();
    UninitITMController();
}

/* ---- device management ---- */

EXPORT void DeviceExistingDetect(void)
{
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        if (g_devices[i].used && g_arrived != NULL)
        {
            g_arrived(&g_devices[i], g_devices[i].name, g_devices[i].deviceType);
        }
    }
}

EXPORT BOOL1 DeviceEnumerate(int32_t index, void **deviceObject)
{
    for (int i = 0; i < MAX_DEVICES && deviceObject != NULL; i++)
    {
        if (g_devices[i].used && index-- == 0)
        {
            *deviceObject = &g_devices[i];
            return 1;
        }
    }
    return 0;
}

EXPORT int32_t DeviceWheelCount(void)
{
    int32_t count = 0;
    for (int i = 0; i < MAX_DEVICES; i++)
    {
        count += g_devices[i].used && g_devices[i].deviceType == DEVICE_WHEEL;
    }
    return count;
}

EXPORT BOOL1 DeviceWheelGet(const WCHAR16 *name, void **deviceObject)
{
    DEVICE *d = deviceByName(name);
    if (d == NULL || d->deviceType != DEVICE_WHEEL || deviceObject == NULL)
    {
        return 0;
    }
    *deviceObject = d;
    return 1;
}

EXPORT BOOL1 DeviceRelease(void *deviceObject)
{
    return resolve(deviceObject) != NULL;
}

EXPORT BOOL1 DeviceNameGet(void *deviceObject, WCHAR16 **name)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL || name == NULL || *name == NULL)
    {
        return 0;
    }
    /* the callers hand in a buffer of 512 characters */
    wcopy(*name, d->name, 512);
    return 1;
}

/* Reports one stored 16-bit value of a known device. */
static BOOL1 shortGet(void *deviceObject, int16_t *value, size_t offset)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL || value == NULL)
    {
        return 0;
    }
    *value = *(const int16_t *)((const char *)d + offset);
    return 1;
}

EXPORT BOOL1 DeviceBaseTypeGet(void *deviceObject, int16_t *value)
{
    return shortGet(deviceObject, value, offsetof(DEVICE, baseType));
}

EXPORT BOOL1 DeviceWheelTypeGet(void *deviceObject, int16_t *value)
{
    return shortGet(deviceObject, value, offsetof(DEVICE, wheelType));
}

EXPORT BOOL1 DeviceWheelRimTypeGet(void *deviceObject, int16_t *rimType, int32_t *moduleType)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL || rimType == NULL || moduleType == NULL)
    {
        return 0;
    }
    *rimType = d->rimType;
    *moduleType = d->moduleType;
    return d->rimType != 0;
}

EXPORT void DeviceWheelRimAngleGet(const WCHAR16 *name, int32_t *angle)
{
    DEVICE *d = deviceByName(name);
    if (d != NULL && angle != NULL)
    {
        *angle = d->rimAngle;
    }
}

EXPORT BOOL1 DeviceWheelPedalTypeGet(void *deviceObject, int16_t *value)
{
    return shortGet(deviceObject, value, offsetof(DEVICE, pedalType));
}

EXPORT BOOL1 DevicePedalTypeGet(void *deviceObject, int16_t *value)
{
    return DeviceWheelPedalTypeGet(deviceObject, value);
}

EXPORT BOOL1 DeviceWheelShifterTypeGet(void *deviceObject, int16_t *value)
{
    return shortGet(deviceObject, value, offsetof(DEVICE, shifterState));
}

EXPORT BOOL1 DeviceWheelApmGet(void *deviceObject, BOOL4 *connected)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL || connected == NULL)
    {
        return 0;
    }
    *connected = d->apm;
    return 1;
}

EXPORT int32_t DeviceTorqueModeGet(void *deviceObject)
{
    DEVICE *d = resolve(deviceObject);
    return d == NULL ? -1 : d->torqueMode;
}

EXPORT BOOL1 DeviceFirmwareVersionsGet(void *deviceObject, FIRMWARE_VERSION **base, FIRMWARE_VERSION **motor,
                                       FIRMWARE_VERSION **wqr, FIRMWARE_VERSION **steeringWheel,
                                       FIRMWARE_VERSION **buttonModule)
{
    DEVICE *d = resolve(deviceObject);
    FIRMWARE_VERSION **out[5] = { base, motor, wqr, steeringWheel, buttonModule };
    if (d == NULL)
    {
        return 0;
    }
    for (int i = 0; i < 5; i++)
    {
        if (out[i] == NULL || *out[i] == NULL)
        {
            return 0;
        }
        **out[i] = d->firmware[i];
    }
    return 1;
}

EXPORT float DeviceWheelMaxTorqueGet(void *deviceObject)
{
    DEVICE *d = resolve(deviceObject);
    return d == NULL ? -1.0f : d->maxTorque;
}

EXPORT BOOL1 DeviceSettingsChangedSubscribe(void *deviceObject, void *hEvent)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL)
    {
        return 0;
    }
    d->settingsEvent = hEvent;
    record(d, "DeviceSettingsChangedSubscribe", "%p", hEvent);
    return 1;
}

/* ---- interfaces ---- */

static int32_t interfaceGet(void *deviceObject, void **out, uint32_t kind)
{
    DEVICE *d = resolve(deviceObject);
    if (d == NULL || out == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    HANDLE *h = handleNew(d, kind);
    if (h == NULL)
    {
        return ERR_NO_MEMORY;
    }
    *out = (void *)h->id;
    return ERR_SUCCESS;
}

EXPORT int32_t InterfaceForceFeedbackGet(void *d, void **out) { return interfaceGet(d, out, IF_FORCE_FEEDBACK); }
EXPORT int32_t InterfaceFullForceGet(void *d, void **out) { return interfaceGet(d, out, IF_FULL_FORCE); }
EXPORT int32_t InterfaceTransducerGet(void *d, void **out) { return interfaceGet(d, out, KIND_TRANSDUCER); }
EXPORT int32_t InterfaceRumbleWheelGet(void *d, void **out) { return interfaceGet(d, out, IF_RUMBLE_WHEEL); }
EXPORT int32_t InterfaceRumbleWheelPedalGet(void *d, void **out) { return interfaceGet(d, out, IF_RUMBLE_PEDALS); }
EXPORT int32_t InterfaceRumblePedalGet(void *d, void **out) { return interfaceGet(d, out, IF_RUMBLE_PEDALS); }
EXPORT int32_t InterfaceLed7SegmentGet(void *d, void **out) { return interfaceGet(d, out, IF_LED_DISPLAY_SEVEN_SEGMENT); }
EXPORT int32_t InterfaceLedFlagGet(void *d, void **out) { return interfaceGet(d, out, IF_LED_FLAG_STEERING_WHEEL); }
EXPORT int32_t InterfaceITMGet(void *d, void **out) { return interfaceGet(d, out, IF_ITM); }
EXPORT int32_t InterfaceLedButtonsGet(void *d, void **out) { return interfaceGet(d, out, IF_LED_BUTTONS); }
EXPORT int32_t InterfaceTuningMenuGet(void *d, void **out) { return interfaceGet(d, out, IF_TUNING_MENU); }
EXPORT int32_t InterfaceWheelCommandGet(void *d, void **out) { return interfaceGet(d, out, IF_WHEEL); }

EXPORT int32_t InterfaceLedRevsGet(void *d, void **out, BOOL4 isWheelBase)
{
    return interfaceGet(d, out, isWheelBase ? IF_LED_REVS_WHEEL_BASE : IF_LED_REVS_STEERING_WHEEL);
}

EXPORT void InterfaceDestroy(uint32_t interfaceType, void *deviceInterface)
{
    HANDLE *h = handleFind(deviceInterface);
    if (h != NULL && h->kind == interfaceType)
    {
        h->dev = NULL;
    }
}

/* ---- force feedback ---- */

static uint32_t ffbParamsSize(uint32_t effectId)
{
    if (effectId == FFB_CONSTANT)
    {
        return sizeof(FFB_CONSTANTFORCE);
    }
    if (effectId == FFB_RAMP)
    {
        return sizeof(FFB_RAMPFORCE);
    }
    return effectId <= FFB_SAWTOOTH_DOWN ? sizeof(FFB_PERIODIC) : sizeof(FFB_CONDITIONAL);
}

EXPORT int32_t EffectForceFeedbackDownload(void *ffbInterface, uint32_t effectId, const FFB_EFFECT *effectInfo,
                                           uint32_t flag, void **effectHandle)
{
    DEVICE *d = resolve(ffbInterface);
    if (d == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    if (effectId > FFB_FRICTION)
    {
        return ERR_FFB_INVALID_COMMAND;
    }
    if (effectInfo == NULL || effectHandle == NULL || effectInfo->TypeSpecificParamsSize != ffbParamsSize(effectId))
    {
        return ERR_INVALID_PARAMETER;
    }
    HANDLE *h = handleNew(d, KIND_EFFECT);
    if (h == NULL)
    {
        return ERR_NO_MEMORY;
    }
    h->effectId = effectId;
    h->flag = flag;
    h->info = *effectInfo;
    if (effectInfo->pEnvelope != NULL)
    {
        h->envelope = *(const FFB_ENVELOPE *)effectInfo->pEnvelope;
    }
    if (effectInfo->pTypeSpecificParams != NULL)
    {
        memcpy(h->params, effectInfo->pTypeSpecificParams, effectInfo->TypeSpecificParamsSize);
    }
    /* the caller's buffers are not kept */
    h->info.pEnvelope = NULL;
    h->info.pTypeSpecificParams = NULL;
    h->status = (flag & DL_FLAG_START) ? FFB_STATUS_PLAYING : FFB_STATUS_STOPPED;
    *effectHandle = (void *)h->id;
    record(d, "EffectForceFeedbackDownload", "%u, duration %u, gain %u, flag 0x%X",
           effectId, effectInfo->dwDuration, effectInfo->dwGain, flag);
    return ERR_SUCCESS;
}

static int32_t effectStatusSet(void *ffbInterface, void *effectHandle, uint32_t status, const char *call)
{
    DEVICE *d = resolve(ffbInterface);
    if (d == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    HANDLE *h = effectFind(d, effectHandle);
    if (h == NULL)
    {
        return ERR_FFB_INVALID_HANDLE;
    }
    h->status = status;
    record(d, call, "%u", h->effectId);
    return ERR_SUCCESS;
}

EXPORT int32_t EffectForceFeedbackStart(void *ffbInterface, void *effectHandle)
{
    return effectStatusSet(ffbInterface, effectHandle, FFB_STATUS_PLAYING, "EffectForceFeedbackStart");
}

EXPORT int32_t EffectForceFeedbackStop(void *ffbInterface, void *effectHandle)
{
    return effectStatusSet(ffbInterface, effectHandle, FFB_STATUS_STOPPED, "EffectForceFeedbackStop");
}

EXPORT int32_t EffectForceFeedbackStatus(void *ffbInterface, void *effectHandle, uint32_t *status)
{
    DEVICE *d = resolve(ffbInterface);
    if (d == NULL || status == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    HANDLE *h = effectFind(d, effectHandle);
    if (h == NULL)
    {
        return ERR_FFB_INVALID_HANDLE;
    }
    *status = h->status;
    return ERR_SUCCESS;
}

EXPORT int32_t EffectForceFeedbackDestroy(void *ffbInterface, void *effectHandle)
{
    DEVICE *d = resolve(ffbInterface);
    if (d == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    HANDLE *iface = handleFind(ffbInterface);
    if (iface != NULL && iface->kind == KIND_TRANSDUCER)
    {
        d->tdLoaded = d->tdPlaying = 0;
        record(d, "EffectForceFeedbackDestroy", "transducer");
        return ERR_SUCCESS;
    }
    HANDLE *h = effectFind(d, effectHandle);
    if (h == NULL)
    {
        return ERR_FFB_INVALID_HANDLE;
    }
    h->dev = NULL;
    record(d, "EffectForceFeedbackDestroy", "%u", h->effectId);
    return ERR_SUCCESS;
}

/* ---- transducer ---- */

EXPORT int32_t EffectForceFeedbackTransducerDownload(void *tdInterface, uint32_t effectId,
                                                     const FFB_TD_EFFECT *effectInfo, uint32_t flag)
{
    DEVICE *d = resolve(tdInterface);
    if (d == NULL || effectId < TD_RECTANGULAR || effectId > TD_SAWTOOTH || effectInfo == NULL ||
        effectInfo->Amplitude > 1000 || effectInfo->Frequency < 20 || effectInfo->Frequency > 1000)
    {
        return ERR_INVALID_PARAMETER;
    }
    d->tdLoaded = 1;
    d->tdEffectId = effectId;
    d->tdEffect = *effectInfo;
    d->tdFlag = flag;
    d->tdPlaying = (flag & DL_FLAG_START) != 0;
    record(d, "EffectForceFeedbackTransducerDownload", "%u, amplitude %u, frequency %u, duration %u, flag 0x%X",
           effectId, effectInfo->Amplitude, effectInfo->Frequency, effectInfo->Duration, flag);
    return ERR_SUCCESS;
}

EXPORT int32_t EffectForceFeedbackTransducerStart(void *tdInterface)
{
    DEVICE *d = resolve(tdInterface);
    if (d == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    if (!d->tdLoaded)
    {
        return ERR_NOT_INITIALIZED;
    }
    d->tdPlaying = 1;
    record(d, "EffectForceFeedbackTransducerStart", "%u", d->tdEffectId);
    return ERR_SUCCESS;
}

EXPORT int32_t EffectForceFeedbackTransducerStop(void *tdInterface)
{
    DEVICE *d = resolve(tdInterface);
    if (d == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    d->tdPlaying = 0;
    record(d, "EffectForceFeedbackTransducerStop", NULL);
    return ERR_SUCCESS;
}

/* ---- rumble ---- */

EXPORT void RumbleMotorInitialize(void *rumbleInterface, BOOL4 isSteeringWheel)
{
    g_rumbleTarget[isSteeringWheel != 0] = rumbleInterface;
}

static RUMBLE *rumbleTarget(BOOL4 isSteeringWheel, DEVICE **dev)
{
    *dev = resolve(g_rumbleTarget[isSteeringWheel != 0]);
    if (*dev == NULL)
    {
        return NULL;
    }
    return isSteeringWheel ? &(*dev)->wheelRumble : &(*dev)->pedalRumble;
}

EXPORT void RumbleMotorSetOn(int32_t strength0, int32_t strength1, int32_t duration, BOOL4 isSteeringWheel)
{
    DEVICE *d;
    RUMBLE *r = rumbleTarget(isSteeringWheel, &d);
    if (r != NULL)
    {
        r->strength0 = strength0;
        r->strength1 = strength1;
        r->duration = duration;
        r->on = 1;
        record(d, "RumbleMotorSetOn", "%s, %d, %d, %d", isSteeringWheel ? "wheel" : "pedal",
               strength0, strength1, duration);
    }
}

EXPORT void RumbleMotorSetOff(BOOL4 isSteeringWheel)
{
    DEVICE *d;
    RUMBLE *r = rumbleTarget(isSteeringWheel, &d);
    if (r != NULL)
    {
        r->on = 0;
        record(d, "RumbleMotorSetOff", "%s", isSteeringWheel ? "wheel" : "pedal");
    }
}

EXPORT void RumbleMotorStop(BOOL4 isSteeringWheel)
{
    DEVICE *d;
    RUMBLE *r = rumbleTarget(isSteeringWheel, &d);
    if (r != NULL)
    {
        memset(r, 0, sizeof(RUMBLE));
        record(d, "RumbleMotorStop", "%s", isSteeringWheel ? "wheel" : "pedal");
    }
}

/* ---- tuning menu and wheel command ---- */

static void tuningChanged(DEVICE *d)
{
    if (d->tuningChanged != NULL)
    {
        d->tuningChanged();
    }
}

EXPORT int32_t TuningMenuDataSet(void *tmInterface, const WHEEL_TUNING_MENU_DATA *data)
{
    DEVICE *d = resolve(tmInterface);
    if (d == NULL || data == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    d->tuning = *data;
    record(d, "TuningMenuDataSet", "setup %u, SEN %u, FF %u, DRI %d", data->UserSetupIndex, data->SEN, data->FF,
           data->DRI);
    tuningChanged(d);
    return ERR_SUCCESS;
}

EXPORT int32_t TuningMenuDataGet(void *tmInterface, WHEEL_TUNING_MENU_DATA *data, BOOL4 getRotaryApmValue)
{
    DEVICE *d = resolve(tmInterface);
    (void)getRotaryApmValue;
    if (d == NULL || data == NULL)
    {
        return ERR_INVALID_PARAMETER;
    }
    *data = d->tuning;
    return ERR_SUCCESS;
}

EXPORT BOOL1 TuningMenuDataReset(void *tmInterface)
{
    DEVICE *d = resolve(tmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->tuning = k_tuningDefaults;
    record(d, "TuningMenuDataReset", NULL);
    tuningChanged(d);
    return 1;
}

EXPORT BOOL1 TuningMenuUserSetupSet(void *tmInterface, int32_t index)
{
    DEVICE *d = resolve(tmInterface);
    if (d == NULL || index < 0 || index >= SETUPS)
    {
        return 0;
    }
    d->tuning.UserSetupIndex = (uint8_t)index;
    record(d, "TuningMenuUserSetupSet", "%d", index);
    tuningChanged(d);
    return 1;
}

EXPORT BOOL1 TuningMenuIsSimplified(void *tmInterface)
{
    DEVICE *d = resolve(tmInterface);
    return d != NULL && d->tuningSimplified;
}

EXPORT BOOL1 TuningMenuModeToggle(void *tmInterface)
{
    DEVICE *d = resolve(tmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->tuningSimplified = !d->tuningSimplified;
    record(d, "TuningMenuModeToggle", "%s", d->tuningSimplified ? "simplified" : "full");
    tuningChanged(d);
    return 1;
}

EXPORT BOOL1 TuningMenuIsAutoSetupAvailable(void *tmInterface)
{
    DEVICE *d = resolve(tmInterface);
    /* the direct-drive bases: PDD1 up to CSDDPlus */
    return d != NULL && d->baseType >= BASE_PDD1 && d->baseType <= BASE_CSDDPLUS;
}

EXPORT BOOL1 TuningMenuDataEventSubscribe(void *tmInterface, CallbackTmDataChanged callback)
{
    DEVICE *d = resolve(tmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->tuningChanged = callback;
    return 1;
}

EXPORT int32_t ClutchBitePointGet(void *wheelCommandInterface)
{
    DEVICE *d = resolve(wheelCommandInterface);
    return d == NULL ? -1 : d->clutchBitePoint;
}

EXPORT int32_t ClutchBitePointSet(void *wheelCommandInterface, int32_t value)
{
    DEVICE *d = resolve(wheelCommandInterface);
    if (d == NULL || value < 0 || value > 100)
    {
        return ERR_INVALID_PARAMETER;
    }
    d->clutchBitePoint = value;
    record(d, "ClutchBitePointSet", "%d", value);
    return ERR_SUCCESS;
}

EXPORT BOOL4 InterfaceWheelCommandBmeRefresh(void *wheelCommandInterface)
{
    DEVICE *d = resolve(wheelCommandInterface);
    if (d == NULL || (d->moduleType != MODULE_PBME && d->moduleType != MODULE_PBMR))
    {
        return 0;
    }
    record(d, "InterfaceWheelCommandBmeRefresh", "module %d", d->moduleType);
    return 1;
}

/* ---- three-digit display ---- */

EXPORT void Led7SegmentInitialize(void *displayInterface)
{
    g_digitTarget = displayInterface;
}

static void digitsRecord(DEVICE *d, const char *call)
{
    record(d, call, "\"%.3s\"", d->digits);
}

EXPORT BOOL1 Led7SegmentNumberSet(int32_t number)
{
    DEVICE *d = resolve(g_digitTarget);
    char text[8];
    if (d == NULL || number < -99 || number > 999)
    {
        return 0;
    }
    snprintf(text, sizeof(text), "%3d", number);
    memcpy(d->digits, text, DIGITS);
    digitsRecord(d, "Led7SegmentNumberSet");
    return 1;
}

EXPORT BOOL1 Led7SegmentStringSet(const WCHAR16 *text)
{
    DEVICE *d = resolve(g_digitTarget);
    if (d == NULL || text == NULL || wlen(text) > DIGITS)
    {
        return 0;
    }
    memset(d->digits, ' ', DIGITS);
    memcpy(d->digits, ascii(text), wlen(text));
    digitsRecord(d, "Led7SegmentStringSet");
    return 1;
}

EXPORT BOOL1 Led7SegmentSetOffAt(int32_t index)
{
    DEVICE *d = resolve(g_digitTarget);
    if (d == NULL || index < 0 || index >= DIGITS)
    {
        return 0;
    }
    d->digits[index] = ' ';
    digitsRecord(d, "Led7SegmentSetOffAt");
    return 1;
}

EXPORT void Led7SegmentDisplayStart(uint32_t duration, int32_t level)
{
    DEVICE *d = resolve(g_digitTarget);
    if (d != NULL)
    {
        d->displayShown = 1;
        d->displayDuration = duration;
        d->displayLevel = level;
        record(d, "Led7SegmentDisplayStart", "\"%.3s\", %u, %d", d->digits, duration, level);
    }
}

EXPORT void Led7SegmentStop(void)
{
    DEVICE *d = resolve(g_digitTarget);
    if (d != NULL)
    {
        d->displayShown = 0;
        record(d, "Led7SegmentStop", NULL);
    }
}

/* ---- rev LEDs ---- */

EXPORT void RevLedInitialize(void *revInterface, BOOL4 isSteeringWheel)
{
    g_revTarget[isSteeringWheel != 0] = revInterface;
}

static REV_SET *revTarget(BOOL4 isSteeringWheel, DEVICE **dev)
{
    *dev = resolve(g_revTarget[isSteeringWheel != 0]);
    if (*dev == NULL)
    {
        return NULL;
    }
    return isSteeringWheel ? &(*dev)->revRim : &(*dev)->revBase;
}

EXPORT void RevLedSetLeds(int32_t c0, int32_t c1, int32_t c2, int32_t c3, int32_t c4, int32_t c5, int32_t c6,
                          int32_t c7, int32_t c8, int32_t brightness, uint32_t onDuration, uint32_t offDuration,
                          int32_t rimType, BOOL4 pbmeConnected, int32_t singleLedIndex, BOOL4 isSteeringWheel)
{
    DEVICE *d;
    REV_SET *s = revTarget(isSteeringWheel, &d);
    const int32_t colors[REV_LEDS] = { c0, c1, c2, c3, c4, c5, c6, c7, c8 };
    if (s == NULL)
    {
        return;
    }
    for (int i = 0; i < REV_LEDS; i++)
    {
        s->led[i].color = colors[i];
        s->led[i].brightness = brightness;
        s->led[i].on = colors[i] != 0;
        s->pending[i] = s->led[i];
    }
    s->brightness = brightness;
    s->onDuration = onDuration;
    s->offDuration = offDuration;
    record(d, "RevLedSetLeds", "%s, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, "
           "%d, %u, %u, %d, %d, %d", isSteeringWheel ? "rim" : "base", c0, c1, c2, c3, c4, c5, c6, c7, c8,
           brightness, onDuration, offDuration, rimType, pbmeConnected, singleLedIndex);
}

EXPORT void RevLedBlinkStart(int32_t level, int32_t commandId, BOOL4 isSteeringWheel)
{
    DEVICE *d;
    REV_SET *s = revTarget(isSteeringWheel, &d);
    if (s != NULL)
    {
        s->blinking = 1;
        s->blinkLevel = level;
        s->blinkCommand = commandId;
        record(d, "RevLedBlinkStart", "%s, %d, %d", isSteeringWheel ? "rim" : "base", level, commandId);
    }
}

EXPORT void RevLedBlinkStop(BOOL4 isSteeringWheel)
{
    DEVICE *d;
    REV_SET *s = revTarget(isSteeringWheel, &d);
    if (s != NULL)
    {
        s->blinking = 0;
        record(d, "RevLedBlinkStop", "%s", isSteeringWheel ? "rim" : "base");
    }
}

EXPORT void RevLedStop(BOOL4 isSteeringWheel)
{
    DEVICE *d;
    REV_SET *s = revTarget(isSteeringWheel, &d);
    if (s != NULL)
    {
        s->blinking = 0;
        for (int i = 0; i < REV_LEDS; i++)
        {
            s->led[i].on = s->pending[i].on = 0;
        }
        record(d, "RevLedStop", "%s", isSteeringWheel ? "rim" : "base");
    }
}

EXPORT BOOL1 RevLedBaseMirrorEnable(void *revInterface, BOOL4 enable)
{
    DEVICE *d = resolve(revInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->revMirror = enable != 0;
    record(d, "RevLedBaseMirrorEnable", "%d", d->revMirror);
    return 1;
}

EXPORT int32_t RevLedCount(void *revInterface)
{
    return resolve(revInterface) == NULL ? -1 : REV_LEDS;
}

/* A per-LED edit waits in the pending set until RevLedSubmitToDevice. */
static LED *revPending(void *revInterface, int32_t index, DEVICE **dev)
{
    *dev = resolve(revInterface);
    if (*dev == NULL || index < 0 || index >= REV_LEDS)
    {
        return NULL;
    }
    HANDLE *h = handleFind(revInterface);
    REV_SET *s = (h != NULL && h->kind == IF_LED_REVS_WHEEL_BASE) ? &(*dev)->revBase : &(*dev)->revRim;
    return &s->pending[index];
}

static int32_t percentColor(int32_t red, int32_t green, int32_t blue)
{
    return ((red * 255 / 100) << 16) | ((green * 255 / 100) << 8) | (blue * 255 / 100);
}

/* Applies one per-LED edit (KEEP leaves a field as it is) and records the LED as it then is; a
   NULL led, an LED that does not exist, is refused. */
#define KEEP (-1)
static BOOL1 ledEdit(DEVICE *d, LED *led, const char *call, int32_t index, int32_t on, int32_t color,
                     int32_t brightness)
{
    if (led == NULL)
    {
        return 0;
    }
    led->on = (on == KEEP) ? led->on : on;
    led->color = (color == KEEP) ? led->color : color;
    led->brightness = (brightness == KEEP) ? led->brightness : brightness;
    record(d, call, "%d, on %d, 0x%06X, %d", index, led->on, led->color, led->brightness);
    return 1;
}

EXPORT BOOL1 RevLedSetColor1(void *revInterface, int32_t index, int32_t red, int32_t green, int32_t blue)
{
    DEVICE *d;
    LED *led = revPending(revInterface, index, &d);
    return ledEdit(d, led, "RevLedSetColor1", index, KEEP, percentColor(red, green, blue), KEEP);
}

EXPORT BOOL1 RevLedSetColor2(void *revInterface, int32_t index, int32_t color, int32_t brightness)
{
    DEVICE *d;
    LED *led = revPending(revInterface, index, &d);
    return ledEdit(d, led, "RevLedSetColor2", index, KEEP, color, brightness);
}

EXPORT BOOL1 RevLedSetOn(void *revInterface, int32_t index)
{
    DEVICE *d;
    LED *led = revPending(revInterface, index, &d);
    return ledEdit(d, led, "RevLedSetOn", index, 1, KEEP, KEEP);
}

EXPORT BOOL1 RevLedSetOff(void *revInterface, int32_t index)
{
    DEVICE *d;
    LED *led = revPending(revInterface, index, &d);
    return ledEdit(d, led, "RevLedSetOff", index, 0, KEEP, KEEP);
}

EXPORT BOOL4 RevLedSubmitToDevice(void *revInterface)
{
    DEVICE *d;
    LED *first = revPending(revInterface, 0, &d);
    if (first == NULL)
    {
        return 0;
    }
    REV_SET *s = (first == d->revBase.pending) ? &d->revBase : &d->revRim;
    char text[REV_LEDS * 10 + 1] = "";
    for (int i = 0; i < REV_LEDS; i++)
    {
        s->led[i] = s->pending[i];
        snprintf(text + strlen(text), sizeof(text) - strlen(text), "%s0x%06X", i ? " " : "",
                 s->led[i].on ? s->led[i].color : 0);
    }
    record(d, "RevLedSubmitToDevice", "%s", text);
    return 1;
}

/* ---- flag LEDs ---- */

EXPORT void LedFlagsInitialize(void *flagInterface)
{
    g_flagTarget = flagInterface;
}

EXPORT void LedFlagsSetLeds(int32_t c0, int32_t c1, int32_t c2, int32_t c3, int32_t c4, int32_t c5,
                            int32_t brightness, uint32_t onDuration, uint32_t offDuration)
{
    DEVICE *d = resolve(g_flagTarget);
    const int32_t colors[FLAG_LEDS] = { c0, c1, c2, c3, c4, c5 };
    if (d == NULL)
    {
        return;
    }
    memcpy(d->flagColor, colors, sizeof(colors));
    d->flagBrightness = brightness;
    d->flagOnDuration = onDuration;
    d->flagOffDuration = offDuration;
    record(d, "LedFlagsSetLeds", "0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, 0x%06X, %d, %u, %u",
           c0, c1, c2, c3, c4, c5, brightness, onDuration, offDuration);
}

EXPORT void LedFlagsBlinkStart(int32_t level, int32_t commandId)
{
    DEVICE *d = resolve(g_flagTarget);
    if (d != NULL)
    {
        d->flagBlinking = 1;
        d->flagBlinkLevel = level;
        d->flagBlinkCommand = commandId;
        record(d, "LedFlagsBlinkStart", "%d, %d", level, commandId);
    }
}

EXPORT void LedFlagsBlinkStop(void)
{
    DEVICE *d = resolve(g_flagTarget);
    if (d != NULL)
    {
        d->flagBlinking = 0;
        record(d, "LedFlagsBlinkStop", NULL);
    }
}

EXPORT void LedFlagsStop(void)
{
    DEVICE *d = resolve(g_flagTarget);
    if (d != NULL)
    {
        d->flagBlinking = 0;
        memset(d->flagColor, 0, sizeof(d->flagColor));
        record(d, "LedFlagsStop", NULL);
    }
}

/* ---- button LEDs ---- */

static int32_t buttonCount(const DEVICE *d)
{
    /* as EfsdDeviceWheel.PrivateIsLedButtonCapable: PSWBMW or GTSWX rims, or the PBMR module */
    return (d->rimType == RIM_PSWBMW || d->rimType == RIM_GTSWX || d->moduleType == MODULE_PBMR) ? BUTTON_LEDS : 0;
}

static LED *buttonLed(void *buttonInterface, int32_t index, DEVICE **dev)
{
    *dev = resolve(buttonInterface);
    if (*dev == NULL || index < 0 || index >= buttonCount(*dev))
    {
        return NULL;
    }
    return &(*dev)->button[index];
}

EXPORT int32_t LedButtonGetCount(void *buttonInterface)
{
    DEVICE *d = resolve(buttonInterface);
    return d == NULL ? -1 : buttonCount(d);
}

EXPORT BOOL1 LedButtonSetOn(void *buttonInterface, int32_t index)
{
    DEVICE *d;
    LED *led = buttonLed(buttonInterface, index, &d);
    return ledEdit(d, led, "LedButtonSetOn", index, 1, KEEP, KEEP);
}

EXPORT BOOL1 LedButtonSetOff(void *buttonInterface, int32_t index)
{
    DEVICE *d;
    LED *led = buttonLed(buttonInterface, index, &d);
    return ledEdit(d, led, "LedButtonSetOff", index, 0, KEEP, KEEP);
}

EXPORT BOOL1 LedButtonSetColor1(void *buttonInterface, int32_t index, int32_t red, int32_t green, int32_t blue)
{
    DEVICE *d;
    LED *led = buttonLed(buttonInterface, index, &d);
    return ledEdit(d, led, "LedButtonSetColor1", index, KEEP, percentColor(red, green, blue), KEEP);
}

EXPORT BOOL1 LedButtonSetColor2(void *buttonInterface, int32_t index, int32_t color, int32_t brightness)
{
    DEVICE *d;
    LED *led = buttonLed(buttonInterface, index, &d);
    return ledEdit(d, led, "LedButtonSetColor2", index, KEEP, color, brightness);
}

EXPORT BOOL1 LedButtonSetBrightness(void *buttonInterface, int32_t index, int32_t brightness)
{
    DEVICE *d;
    LED *led = buttonLed(buttonInterface, index, &d);
    return ledEdit(d, led, "LedButtonSetBrightness", index, KEEP, KEEP, brightness);
}

/* Saves the live colours (colours set), the live brightness (brightness set) or, with neither,
   restores the default colours. */
static BOOL1 buttonSave(void *buttonInterface, int colors, int brightness, const char *call)
{
    DEVICE *d = resolve(buttonInterface);
    if (d == NULL || buttonCount(d) == 0)
    {
        return 0;
    }
    for (int i = 0; i < BUTTON_LEDS; i++)
    {
        if (!colors && !brightness)
        {
            d->button[i].color = COLOR_WHITE;
        }
        if (colors)
        {
            d->buttonSaved[i].color = d->button[i].color;
        }
        if (brightness)
        {
            d->buttonSaved[i].brightness = d->button[i].brightness;
        }
    }
    record(d, call, NULL);
    return 1;
}

EXPORT BOOL1 LedButtonColorSave(void *buttonInterface)
{
    return buttonSave(buttonInterface, 1, 0, "LedButtonColorSave");
}

EXPORT BOOL1 LedButtonBrightnessSave(void *buttonInterface)
{
    return buttonSave(buttonInterface, 0, 1, "LedButtonBrightnessSave");
}

/* Restores the default colours; Save decides whether they are saved as well. */
EXPORT BOOL1 LedButtonColorDefaultSave(void *buttonInterface, BOOL4 save)
{
    if (!buttonSave(buttonInterface, 0, 0, "LedButtonColorDefaultSave"))
    {
        return 0;
    }
    return save ? buttonSave(buttonInterface, 1, 0, "LedButtonColorDefaultSave") : 1;
}

EXPORT BOOL1 LedButtonRevLedModeEnable(void *buttonInterface, BOOL4 enabled)
{
    DEVICE *d = resolve(buttonInterface);
    if (d == NULL || buttonCount(d) == 0)
    {
        return 0;
    }
    d->buttonRevLedMode = enabled != 0;
    record(d, "LedButtonRevLedModeEnable", "%d", d->buttonRevLedMode);
    return 1;
}

EXPORT BOOL1 LedButtonIsRevLedModeEnabled(void *buttonInterface)
{
    DEVICE *d = resolve(buttonInterface);
    return d != NULL && d->buttonRevLedMode;
}

/* ---- in-track monitor ---- */

static int itmParamIndex(int32_t id)
{
    if (id >= 1 && id <= 84)
    {
        return id - 1;
    }
    if (id >= 501 && id <= 536)
    {
        return 84 + id - 501;
    }
    if (id >= 1001 && id <= 1007)
    {
        return 120 + id - 1001;
    }
    return -1;
}

static void itmSubmit(ITM_PARAM *p)
{
    if (p->valuePending)
    {
        p->value = p->pendingValue;
        p->valuePending = 0;
    }
    if (p->unitPending)
    {
        p->unit = p->pendingUnit;
        p->total = p->pendingTotal;
        p->unitSet = 1;
        p->unitPending = 0;
    }
}

/* Shows a page on a display and tells the caller, as the device does. */
static void itmPageShow(DEVICE *d, int32_t display, int32_t page, int favorite)
{
    d->itmPage[display] = page;
    if (g_itmPageSet[display] != NULL)
    {
        g_itmPageSet[display](page, favorite);
    }
    if (d->itmParamsChanged != NULL)
    {
        d->itmParamsChanged((uint16_t)display);
    }
}

static DEVICE *itmDisplayTarget(int32_t display)
{
    return (display < 0 || display >= ITM_DISPLAYS) ? NULL : resolve(g_itmTarget);
}

EXPORT BOOL1 ItmInitialize(void *itmInterface, CallbackItmPageSet base, CallbackItmPageSet steeringWheel,
                           CallbackItmPageSet buttonModule)
{
    g_itmTarget = itmInterface;
    g_itmPageSet[0] = base;
    g_itmPageSet[1] = steeringWheel;
    g_itmPageSet[2] = buttonModule;
    return resolve(itmInterface) != NULL;
}

EXPORT BOOL1 ItmEnable(void *itmInterface, BOOL4 enable)
{
    DEVICE *d = resolve(itmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->itmEnabled = enable != 0;
    record(d, "ItmEnable", "%d", d->itmEnabled);
    return 1;
}

EXPORT BOOL1 ItmParamsChangedEventSubscribe(void *itmInterface, CallbackItmPageChanged callback)
{
    DEVICE *d = resolve(itmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->itmParamsChanged = callback;
    return 1;
}

EXPORT BOOL1 ItmAnalysisPageChangedEventSubscribe(void *itmInterface, CallbackAnalysisPageChanged callback)
{
    DEVICE *d = resolve(itmInterface);
    if (d == NULL)
    {
        return 0;
    }
    d->itmAnalysisChanged = callback;
    return 1;
}

EXPORT BOOL1 ItmSubscribedParamsGet(void *itmInterface, FS_ITM_PARAM_INFO *data, uint16_t count)
{
    DEVICE *d = resolve(itmInterface);
    int n = 0;
    if (d == NULL || data == NULL)
    {
        return 0;
    }
    memset(data, 0, sizeof(FS_ITM_PARAM_INFO) * count);
    for (int display = 0; display < ITM_DISPLAYS; display++)
    {
        for (int k = 0; k < ITM_PAGE_PARAMS && n < count; k++, n++)
        {
            int32_t id = k_itmPages[d->itmPage[display]][k];
            const ITM_PARAM *p = &d->itmParam[itmParamIndex(id)];
            data[n].IdParam = id;
            data[n].Unit = p->unit;
            data[n].UnitValue = (int16_t)p->total;
            data[n].IsUnitRequested = !p->unitSet;
            data[n].IdDisplayDevice = (uint8_t)display;
        }
    }
    return 1;
}

EXPORT BOOL1 ItmParameterSet(void *itmInterface, int32_t paramId, float value, BOOL4 submitImmediately)
{
    DEVICE *d = resolve(itmInterface);
    int index = itmParamIndex(paramId);
    if (d == NULL || index < 0)
    {
        return 0;
    }
    d->itmParam[index].pendingValue = value;
    d->itmParam[index].valuePending = 1;
    if (submitImmediately)
    {
        itmSubmit(&d->itmParam[index]);
    }
    record(d, "ItmParameterSet", "%d, %g, %d", paramId, value, submitImmediately != 0);
    return 1;
}

EXPORT BOOL1 ItmUnitSet(void *itmInterface, int32_t paramId, int32_t unit, int32_t totalValue, BOOL4 submitImmediately)
{
    DEVICE *d = resolve(itmInterface);
    int index = itmParamIndex(paramId);
    if (d == NULL || index < 0 || unit < 0 || unit >= ITM_UNIT_MAX)
    {
        return 0;
    }
    d->itmParam[index].pendingUnit = unit;
    d->itmParam[index].pendingTotal = totalValue;
    d->itmParam[index].unitPending = 1;
    if (submitImmediately)
    {
        itmSubmit(&d->itmParam[index]);
    }
    record(d, "ItmUnitSet", "%d, %d, %d, %d", paramId, unit, totalValue, submitImmediately != 0);
    return 1;
}

static BOOL1 itmSubmitAll(void *itmInterface, const char *call)
{
    DEVICE *d = resolve(itmInterface);
    if (d == NULL)
    {
        return 0;
    }
    for (int i = 0; i < ITM_PARAMS; i++)
    {
        itmSubmit(&d->itmParam[i]);
    }
    record(d, call, NULL);
    return 1;
}

EXPORT BOOL1 ItmParameterSubmitAll(void *itmInterface)
{
    return itmSubmitAll(itmInterface, "ItmParameterSubmitAll");
}

EXPORT BOOL1 ItmUnitSubmitAll(void *itmInterface)
{
    return itmSubmitAll(itmInterface, "ItmUnitSubmitAll");
}

EXPORT BOOL1 ItmPageSetStart(int32_t display, int32_t index, int32_t delay)
{
    DEVICE *d = itmDisplayTarget(display);
    if (d == NULL || index < 0 || index >= ITM_PAGES)
    {
        return 0;
    }
    record(d, "ItmPageSetStart", "%d, %d, %d", display, index, delay);
    itmPageShow(d, display, index, 0);
    return 1;
}

/* Ends a page set: the display goes back to its favourite page. */
EXPORT BOOL1 ItmPageSetStop(int32_t display)
{
    DEVICE *d = itmDisplayTarget(display);
    if (d == NULL)
    {
        return 0;
    }
    record(d, "ItmPageSetStop", "%d", display);
    itmPageShow(d, display, d->itmFavorite[display], 1);
    return 1;
}

EXPORT void ItmPageFavoriteSet(int32_t display, int32_t page, int32_t duration)
{
    DEVICE *d = itmDisplayTarget(display);
    if (d == NULL || page < 0 || page >= ITM_PAGES)
    {
        return;
    }
    d->itmFavorite[display] = page;
    record(d, "ItmPageFavoriteSet", "%d, %d, %d", display, page, duration);
    itmPageShow(d, display, page, 1);
}

EXPORT BOOL1 ItmPageAnalysisSet(void *itmInterface, int32_t page)
{
    DEVICE *d = resolve(itmInterface);
    if (d == NULL || page < 0)
    {
        return 0;
    }
    d->itmAnalysisPage = page;
    record(d, "ItmPageAnalysisSet", "%d", page);
    if (d->itmAnalysisChanged != NULL)
    {
        d->itmAnalysisChanged();
    }
    return 1;
}

EXPORT int32_t ItmPageAnalysisGet(void *itmInterface)
{
    DEVICE *d = resolve(itmInterface);
    return d == NULL ? -1 : d->itmAnalysisPage;
}

EXPORT void ItmDisplayReset(void *itmInterface)
{
    DEVICE *d = resolve(itmInterface);
    if (d != NULL)
    {
        memset(d->itmPage, 0, sizeof(d->itmPage));
        memset(d->itmFavorite, 0, sizeof(d->itmFavorite));
        memset(d->itmParam, 0, sizeof(d->itmParam));
        d->itmAnalysisPage = 0;
        record(d, "ItmDisplayReset", NULL);
    }
}
