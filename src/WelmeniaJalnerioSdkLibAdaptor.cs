/*
 * Maps a native device library into C#: result and device-code tables as static fields, marshaled
 * data layouts, Cdecl callback signatures and extern entry points, every one bound to the DLL
 * named by ENDORJALNERIOLIBADAPTOR. Init hands native code the device-arrived and device-removed
 * callbacks, and device handles then come from the first callback or from DeviceEnumerate and
 * DeviceWheelGet. Each Interface...Get call turns a device handle into an interface pointer for
 * the feature group of the same name (force feedback, full force samples, transducer, rumble,
 * LEDs, tuning menu, ITM, wheel command), and InterfaceDestroy takes that pointer back with an
 * INTERFACE_TYPE code. In the rumble, seven-segment, rev-LED, flag-LED and ITM page groups some
 * calls take no pointer at all, so they act on state the native side keeps between calls. The
 * class holds no managed state besides its static lookup fields.
 */
using System;
using System.Runtime.InteropServices;

namespace RalteDor
{
    /// <summary>
    /// Nothing here is instantiated; all members are static fields, nested types or externs. The
    /// runtime binds an extern on its first call, so a missing DLL surfaces as DllNotFoundException
    /// and a missing export as EntryPointNotFoundException at that call, not at startup.
    /// </summary>
    public static class WelmeniaJalnerioSdkLibAdaptor
    {
        #region Struct

        /// <summary>
        /// Result codes as static int fields: zero for success and -1 through -8 for failures, so a
        /// plain less-than-zero test separates the two. TuningMenuDataSet's summary says it returns
        /// one of these. Because they are static fields and not const, they cannot appear as switch
        /// case labels; compare with == instead.
        /// </summary>
        public struct ERROR
        {
            public static int SUCCESS                     = 0;
            public static int INVALID_PARAMETER           = -1;
            public static int NOT_INITIALIZED             = -2;
            public static int INTERFACE_NOT_SUPPORTED     = -3;
            public static int DEVICE_NOT_CONNECTED        = -4;
            public static int NO_MEMORY                   = -5;
            public static int UNKNOWN                     = -6;
            public static int FFB_INVALID_HANDLE          = -7;
            public static int FFB_INVALID_COMMAND         = -8;
        };

        /// <summary>
        /// Name strings of the same kind as the DeviceName values passed to the arrival and removal
        /// callbacks, written by DeviceNameGet and taken by DeviceWheelGet. C# string == compares
        /// ordinally and case-sensitively, so any difference in case or spacing fails to match.
        /// </summary>
        public struct DEVICE_NAME
        {
            public static string WHEEL_PORSCHE_NAME     = "FSDeviceWheelPorsche";
            public static string WHEEL_CSR_NAME         = "FSDeviceWheelCSR";
            public static string WHEEL_CSW_NAME         = "FSDeviceWheelCSW";
            public static string WHEEL_CSL_NAME         = "FSDeviceWheelCSL";
            public static string WHEEL_DD_NAME          = "FSDeviceWHEELDD20";
            public static string PEDAL_CSP_NAME         = "FSDevicePedalCSP";
            public static string PEDAL_CSL_NAME         = "FSDevicePedalCSL";
            public static string HANDBRAKE_NAME         = "FSDeviceHandbrake";
            public static string SHIFTER_NAME           = "FSDeviceShifter";
            public static string UNKNOWN_NAME           = "FSDeviceUnknown";
        }

        /// <summary>
        /// Category codes as short, the same width as the Int16 that DeviceTypeGet writes. The
        /// arrival and removal callbacks deliver Type as int, so a comparison such as Type ==
        /// DEVICE_TYPE.DEVICE_WHEEL promotes the short 1 to int 1 before comparing.
        /// </summary>
        public struct DEVICE_TYPE
        {
            public static short DEVICE_UNKNOWN = 0;
            public static short DEVICE_WHEEL = 1;
            public static short DEVICE_PEDAL = 2;
            public static short DEVICE_SHIFTER = 3;
            public static short DEVICE_HANDBRAKE = 4;
        };

        /// <summary>
        /// Codes for the Int16 written by DevicePedalTypeGet and DeviceWheelPedalTypeGet. Values 0
        /// through 7 are contiguous and MAX = 8 counts them.
        /// </summary>
        public struct PEDAL_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short UNKNOWN = 1;
            public static short ANALOG = 2;
            public static short CSPV3 = 3;
            /// <summary>
            /// CSPV3I is 32, above MAX, so a value &lt; MAX range check rejects it, and indexing an
            /// array of MAX entries with it throws IndexOutOfRangeException.
            /// </summary>
            public static short CSPV3I = 32;
            public static short CSLEPLCK = 4;
            public static short CSLPLCK = 5;
            public static short CSLEP = 6;
            public static short CSLEPV2= 7;
            public static short MAX = 8;
        };

        /// <summary>
        /// Codes for DeviceWheelShifterTypeGet's Int16. Here MAX equals the number of real entries,
        /// as it does in HANDBRAKE_TYPE and SHIFTER_STATE.
        /// </summary>
        public struct SHIFTER_TYPE
        {
            public static short CSSHIFTER = 0;
            public static short CSSHIFTERSQ = 1;
            public static short MAX = 2;
        };

        public struct HANDBRAKE_TYPE
        {
            public static short CSHANDBRAKE = 0;
            public static short MAX         = 1;
        };

        /// <summary>
        /// UNAVAILABLE is 0, so a short left at its default reads as UNAVAILABLE until a real value
        /// is written.
        /// </summary>
        public struct SHIFTER_STATE
        {
            public static short UNAVAILABLE = 0;
            public static short MODE_HPATTERN = 1;
            public static short MODE_SEQUENTIAL = 2;
            public static short MAX = 3;
        };

        /// <summary>
        /// Codes for the Int16 from DeviceBaseTypeGet and the short taken by
        /// DeviceWheelBaseProductNameGet. Values 0 through 12 are contiguous with MAX = 13, but
        /// CSWV1 is 99 and falls outside any 0..MAX check, while CSWV2 is 1.
        /// </summary>
        public struct BASE_TYPE
        {
            public static short UNINITIALIZED    = 0;
            public static short CSWV1            = 99;
            public static short CSWV2            = 1;
            public static short CSWV25           = 2;
            public static short CSLE_1_0         = 3;
            public static short CSLE_1_1         = 4;
            public static short CSLEPS4          = 5;
            public static short PDD1             = 6;
            public static short PDD1_PS4         = 7;
            public static short PDD2             = 8;
            public static short GTDDPRO          = 9;
            public static short CSLDD            = 10;
            public static short CSDD             = 11;
            public static short CSDDPlus         = 12;
            public static short MAX              = 13;
        };

        /// <summary>
        /// Codes 0 through 20 with MAX = 21 as the count, for DeviceWheelTypeGet's Int16.
        /// UNINITIALIZED (0) and UNKNOWN (1) are separate codes, so a test for one does not catch
        /// the other.
        /// </summary>
        public struct WHEEL_TYPE
        {
            public static short UNINITIALIZED   = 0;
            public static short UNKNOWN         = 1;
            public static short PWC             = 2;
            public static short PWGT3RS         = 3;
            public static short PWTS            = 4;
            public static short PWGT2           = 5;
            public static short PWGT3RSV2       = 6;
            public static short CSRE            = 7;
            public static short CSR             = 8;
            public static short CSW             = 9;
            public static short CSWV2           = 10;
            public static short CSLE            = 11;
            public static short CSLEPS4         = 12;
            public static short CSWV25          = 13;
            public static short DD10            = 14;
            public static short DD20            = 15;
            public static short DD10_PS4        = 16;
            public static short DDCSL           = 17;
            public static short DD_GT           = 18;
            public static short CSDD            = 19;
            public static short CSDDPLUS        = 20;
            public static short MAX             = 21;
        };

        /// <summary>
        /// Rim codes 0 through 26 with MAX = 27 as the count; PBME, PBMR and CSLUHUBV2 sit past MAX
        /// at 901 to 903, so a 0..MAX range check excludes them. The RIM_..._TYPE tables reuse
        /// several of these values as their ORIGINAL entry.
        /// </summary>
        public struct STEERINGWHEEL_TYPE
        {
            public static short UNINITIALIZED       = 0;
            public static short UNKNOWN             = 1;
            public static short CSWRBMW             = 2;
            public static short CSWRFORM            = 3;
            public static short CSWRPORSCHE         = 4;
            public static short CSWRUH              = 5;
            public static short CSWRUHX             = 6;
            public static short CSLRP1X             = 7;
            public static short CSLRP1PS4           = 8;
            public static short CSLRMCL             = 9;
            public static short CSWRFORMV2          = 10;
            public static short CSLRMCLV1_1         = 11;
            public static short PRHUB               = 12;
            public static short DDRGT               = 13;
            public static short CSLUHUB             = 14;
            public static short CSLRWRC             = 15;
            public static short CSSWBMWV2           = 16;
            public static short CSSWRS              = 17;
            public static short CSUHV2              = 18;
            public static short CSSWF1ESV2          = 19;
            public static short PSWBMW              = 20;
            public static short BENTLEY             = 21;
            public static short GTSWX               = 22;
            public static short CSSWPVGT            = 23;
            public static short CSSWFORMV3          = 24;
            public static short CSLSWGT3            = 25;
            public static short WHEELHUB            = 26;
            public static short MAX                 = 27;
            public static short PBME                = 901;
            public static short PBMR                = 902;
            public static short CSLUHUBV2           = 903;
        };

        /// <summary>
        /// Separate numbering from STEERINGWHEEL_TYPE: PBME and PBMR are 1 and 2 here but 901 and
        /// 902 there, so a value must be compared against the table it was read for.
        /// </summary>
        public struct BUTTON_MODULE_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short PBME          = 1;
            public static short PBMR          = 2;
            public static short MAX           = 3;
        };

        /// <summary>
        /// Another independent numbering: PBMR is 2 here, and GTSWX is 3 here but 22 in
        /// STEERINGWHEEL_TYPE.
        /// </summary>
        public struct BUTTONLED_TYPE
        {
            public static short UNINITIALIZED = 0;
            public static short PBMW = 1;
            public static short PBMR = 2;
            public static short GTSWX = 3;
            public static short MAX = 4;
        };

        /// <summary>
        /// Variant table for one rim family. The base entry copies STEERINGWHEEL_TYPE.CSWRFORM (3)
        /// and variants take their own block from 101, so both 3 and 101 belong to this family. C#
        /// runs STEERINGWHEEL_TYPE's static initializer before this read, so CARBON is 3, not 0.
        /// </summary>
        public struct RIM_FORMV1_TYPE
        {
            public static short CARBON           = STEERINGWHEEL_TYPE.CSWRFORM;
            public static short BLACK            = 101;
            public static short ESPORTS          = 102;
            public static short MAX              = 103;
        };

        /// <summary>
        /// Same scheme: ORIGINAL copies CSWRFORMV2 (10), variants run 201 through 210, and MAX =
        /// 211 is one past the last variant.
        /// </summary>
        public struct RIM_FORMV2_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSWRFORMV2;
            public static short PS4                 = 201;
            public static short F12018              = 202;
            public static short F12019              = 203;
            public static short LE2020              = 204;
            public static short LE2021              = 205;
            public static short LE2023              = 206;
            public static short V25                 = 207;
            public static short V25X                = 208;
            public static short V25PS5              = 209;
            public static short LE2024              = 210;
            public static short MAX                 = 211;
        };

        /// <summary>
        /// ORIGINAL copies CSLRP1X (7); the single variant starts a block at 301.
        /// </summary>
        public struct RIM_CSLP1X_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSLRP1X;
            public static short ALCANTARA           = 301;
            public static short MAX                 = 302;
        };

        /// <summary>
        /// ORIGINAL copies CSLRP1PS4 (8); variants use the 801 through 803 block.
        /// </summary>
        public struct RIM_CSLP1PS4_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSLRP1PS4;
            public static short V2                  = 801;
            public static short BMW                 = 802;
            public static short BLACKFFRIDAY        = 803;
        };

        /// <summary>
        /// ORIGINAL copies CSUHV2 (18); one variant at 401, MAX = 402.
        /// </summary>
        public struct RIM_CSUHV2_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSUHV2;
            public static short XBOX                = 401;
            public static short MAX                 = 402;
        };

        /// <summary>
        /// Holds only the alias CSLUHUB (14); RIM_CSLUHUBV2_TYPE likewise holds only CSLUHUBV2
        /// (903), so neither family has variant codes in these tables.
        /// </summary>
        public struct RIM_CSLUHUB_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSLUHUB;
        };

        public struct RIM_CSLUHUBV2_TYPE
        {
            public static short ORIGINAL            = STEERINGWHEEL_TYPE.CSLUHUBV2;
        };

        /// <summary>
        /// Buffer layout for TuningMenuDataSet and TuningMenuDataGet: 64 one-byte fields in
        /// declaration order, so Marshal.SizeOf gives 64 and each field's offset is its position,
        /// UserSetupIndex at 0 and SEN at 1. Being a class, it crosses through unmanaged memory:
        /// AllocHGlobal of that size, StructureToPtr before Set, PtrToStructure after Get, then
        /// FreeHGlobal. Adding, removing or reordering a field shifts every later offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class WHEEL_TUNING_MENU_DATA
        {
            public byte UserSetupIndex;
            public byte SEN;
            public byte FF;
            public byte SHO;
            public byte BLI;
            public byte LIN;
            public byte DEA;
            /// <summary>
            /// The only signed field, so its byte reads as -128 to 127 rather than 0 to 255; a raw
            /// 0xFF comes back as -1.
            /// </summary>
            public sbyte DRI;
            public byte FOR;
            public byte SPR;
            public byte DPR;
            public byte NDP;
            public byte NFR;
            public byte BRF;
            public byte BRG;
            public byte FEI;
            public byte MPS;
            public byte APM;
            public byte INT;
            public byte NIN;
            public byte FUL;
            public byte BIL;
            public byte ROT;
            /// <summary>
            /// The RES_ fields carry no named setting but still occupy bytes; together with the
            /// named fields they keep the buffer at 64 bytes.
            /// </summary>
            public byte RES_24;
            public byte RES_25;
            public byte RES_26;
            public byte RES_27;
            public byte RES_28;
            public byte RES_29;
            public byte RES_30;
            public byte RES_31;
            public byte RES_32;
            public byte RES_33;
            public byte RES_34;
            public byte RES_35;
            public byte RES_36;
            public byte RES_37;
            public byte RES_38;
            public byte RES_39;
            public byte RES_40;
            public byte RES_41;
            public byte RES_42;
            public byte RES_43;
            public byte RES_44;
            public byte RES_45;
            public byte RES_46;
            public byte RES_47;
            public byte RES_48;
            public byte RES_49;
            public byte RES_50;
            public byte RES_51;
            public byte RES_52;
            public byte RES_53;
            public byte RES_54;
            public byte RES_55;
            public byte RES_56;
            public byte RES_57;
            public byte RES_58;
            public byte RES_59;
            public byte RES_60;
            public byte RES_61;
            public byte RES_62;
            public byte RES_63;
            public byte RES_64;
        };

        /// <summary>
        /// Parameter ids in blocks: car data from 1, race, timing, flag and track data from 501, PC
        /// data from 1001. The gaps mean the enum is not a dense range and cannot size an array.
        /// ItmParameterSet and ItmUnitSet take the id as int, so callers cast, for example
        /// (int)FS_ITM_PARAM_ID.RPM is 2.
        /// </summary>
        public enum FS_ITM_PARAM_ID
        {
            /// <summary>
            /// Zero, so a default FS_ITM_PARAM_INFO or a zero-filled subscription buffer reads as
            /// EMPTY in every slot.
            /// </summary>
            EMPTY = 0,

            // Car
            SPEED = 1,
            RPM = 2,
            RPM_MAX = 3,
            GEAR = 4,
            FUEL = 5,
            FUEL_MAX = 6,
            FUEL_PER_LAP = 7,
            FUEL_WARNING = 8,
            ERS_LEVEL = 9,
            ERS_CHARGING = 10,
            ERS_DISCHARGING = 11,
            ERS_REMAINING_L = 12,
            ERS_REMAINING_R = 13,
            DRS_ZONE = 14,
            DRS_ACTIVE = 15,
            DRS_REMAINING = 16,
            PTP_REMAINING = 17,
            ABS_SETTING = 18,
            ABS_IN_ACTION = 19,
            TC_SETTING = 20,
            TC_IN_ACTION = 21,
            TC2_SETTING = 22,
            TC2_IN_ACTION = 23,
            PIT_LIMITER_ACTIVE = 24,
            BRAKE_BIAS = 25,
            ENGINE_MAPPING = 26,
            ENGINE_BRAKE = 27,
            TURBO_BOOST = 28,
            DIFF_ENTRY = 29,
            DIFF_EXIT = 30,
            DIFF_MIDDLE = 31,
            THROTTLE_SHAPE = 32,
            OIL_TEMP = 33,
            OIL_PRESSURE = 34,
            WATER_TEMP = 35,
            WATER_PRESSURE = 36,
            FUEL_PRESSURE = 37,
            TYRE_FL_PRESSURE = 38,
            TYRE_FR_PRESSURE = 39,
            TYRE_RL_PRESSURE = 40,
            TYRE_RR_PRESSURE = 41,
            TYRE_FL_C_TEMP = 42,
            TYRE_FL_I_TEMP = 43,
            TYRE_FL_O_TEMP = 44,
            TYRE_FR_C_TEMP = 45,
            TYRE_FR_I_TEMP = 46,
            TYRE_FR_O_TEMP = 47,
            TYRE_RL_C_TEMP = 48,
            TYRE_RL_I_TEMP = 49,
            TYRE_RL_O_TEMP = 50,
            TYRE_RR_C_TEMP = 51,
            TYRE_RR_I_TEMP = 52,
            TYRE_RR_O_TEMP = 53,
            TYRE_FL_C_WEAR = 54,
            TYRE_FL_I_WEAR = 55,
            TYRE_FL_O_WEAR = 56,
            TYRE_FR_C_WEAR = 57,
            TYRE_FR_I_WEAR = 58,
            TYRE_FR_O_WEAR = 59,
            TYRE_RL_C_WEAR = 60,
            TYRE_RL_I_WEAR = 61,
            TYRE_RL_O_WEAR = 62,
            TYRE_RR_C_WEAR = 63,
            TYRE_RR_I_WEAR = 64,
            TYRE_RR_O_WEAR = 65,
            BRAKE_FL_TEMP = 66,
            BRAKE_FR_TEMP = 67,
            BRAKE_RL_TEMP = 68,
            BRAKE_RR_TEMP = 69,
            G_LONG = 70,
            G_LAT = 71,
            G_VERT = 72,
            PEDAL_THROTTLE = 73,
            PEDAL_BRAKE = 74,
            PEDAL_CLUTCH = 75,
            STEERING_ANGLE = 76,
            SIGNAL_FFB = 77,
            DISTANCE_TRAVELED = 78,
            LIGHTS_ON = 79,
            HIGH_BEAM_ON = 80,
            RAIN_LIGHTS_ON = 81,
            INDICATOR_LEFT = 82,
            INDICATOR_RIGHT = 83,
            ENGINE_WARNING = 84,

            // Race
            POSITION = 501,
            POSITION_TOTAL = 502,
            POSITION_CLASS = 503,
            POSITION_CLASS_TOTAL = 504,
            LAP = 505,
            LAP_TOTAL = 506,
            CURRENT_SECTOR = 507,
            TIME_LEFT = 508,

            // Timings
            LAP_TIME = 509,
            LAST_LAP_TIME = 510,
            BEST_LAP_TIME = 511,
            BEST_TIME_CLASS = 512,
            BEST_TIME_FIELD = 513,
            LAST_SPLIT_TIME = 514,
            EST_LAP_TIME = 515,
            DELTA_OWN_BEST = 516,
            DELTA_CLASS_BEST = 517,
            DELTA_FIELD_BEST = 518,
            CAR_AHEAD = 519,
            CAR_BEHIND = 520,
            CAR_LAP_POSITION = 521,
            LAP_VALIDITY = 522,

            // Flags
            GREEN_FLAG = 523,
            YELLOW_FLAG = 524,
            FCY = 525,
            SAFETY_CAR = 526,
            BLUE_FLAG = 527,
            RED_FLAG = 528,
            BLACK_FLAG = 529,
            WHITE_FLAG = 530,
            CHECKERED_FLAG = 531,
            YELLOW_RED_FLAG = 532,
            GO_TO_PIT_FLAG = 533,
            CODE_60_FLAG = 534,

            // Track
            AIR_TEMP = 535,
            TRACK_TEMP = 536,

            // PC
            CPU_LOAD_TOTAL = 1001,
            CPU_LOAD_THREAD = 1002,
            CPU_TEMP = 1003,
            GPU_LOAD = 1004,
            GPU_TEMP = 1005,
            RAM_LOAD = 1006,
            FPS = 1007,

            /// <summary>
            /// One past FPS, the last PC id.
            /// </summary>
            NOT_VALID = 1008,
            /// <summary>
            /// 65535, the largest value a 16-bit unsigned field holds, well apart from every data
            /// block.
            /// </summary>
            UNSUBSCRIBE = 0xFFFF
        };

        /// <summary>
        /// Declared with an Int32 base so it fills the 4-byte Unit slot of FS_ITM_PARAM_INFO. MAX
        /// gets 24 implicitly, one after OTHERS_FPS = 23. ItmUnitSet takes the unit as int, so
        /// (int)FS_ITM_PARAM_UNIT.TEMP_F passes 9.
        /// </summary>
        public enum FS_ITM_PARAM_UNIT : Int32
        {
            DEFAULT = 0,

            // SPEED
            SPEED_KPH = 1,
            SPEED_MPH = 2,
            SPEED_MPS = 3,

            // VOLUME
            VOLUME_LITER = 4,
            VOLUME_GALLON = 5,

            // MASS
            MASS_KG = 6,

            // TIME
            TIME_SEC = 7,

            // TEMPERATURE
            TEMP_C = 8,
            TEMP_F = 9,

            // PRESSURE
            PRESSURE_BAR = 10,
            PRESSURE_KPA = 11,
            PRESSURE_PSI = 12,

            // LENGTH
            LENGTH_MM = 13,
            LENGTH_KM = 14,
            LENGTH_MILE = 15,

            // G
            FORCE_G = 16,

            // TOTAL
            TOTAL_POSITION = 17,
            TOTAL_LAP = 18,
            TOTAL_CLASS = 19,

            // OTHERS
            OTHERS_RPM = 20,
            OTHERS_RPS = 21,
            OTHERS_PERCENT = 22,
            OTHERS_FPS = 23,

            MAX
        };

        #endregion

        #region Callback

        /// <summary>
        /// Every callback here is Cdecl to match the native function-pointer convention. A delegate
        /// instance handed to native code must stay referenced from managed code, for example in a
        /// static field, for as long as native code may call it; otherwise the garbage collector
        /// can reclaim it and the next callback jumps into freed memory. DeviceName arrives as a
        /// UTF-16 pointer copied into a new managed string on each call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDeviceArrived(IntPtr Device, [MarshalAs(UnmanagedType.LPWStr)] string DeviceName, int Type);

        /// <summary>
        /// Removal passes only the name and type, not the handle from arrival, so code pairing
        /// removals with arrivals has to key on DeviceName and Type.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackDeviceRemoved([MarshalAs(UnmanagedType.LPWStr)] string DeviceName, int Type);

        /// <summary>
        /// Carries no arguments; registered through TuningMenuDataEventSubscribe, so a handler
        /// wanting the new values has to fetch them, for example with TuningMenuDataGet.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackTmDataChanged();

        /// <summary>
        /// Shared signature for the three page callbacks given to ItmInitialize.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackItmPageSet(int PageIdx, bool IsFavoritePage);

        /// <summary>
        /// Registered through ItmParamsChangedEventSubscribe. DeviceId is an unsigned 16-bit value
        /// while ItmPageSet takes DeviceId as int, so forwarding it widens without loss.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackItmPageChanged(UInt16 DeviceId);

        /// <summary>
        /// Registered through ItmAnalysisPageChangedEventSubscribe and carries no data; the handler
        /// can read the current page with ItmPageAnalysisGet.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void CallbackAnalysisPageChanged();
        #endregion

        #region Initialization

        /// <summary>
        /// A relative path with a subfolder, shared by every DllImport in the class; if the DLL is
        /// not found there at run time, each extern throws DllNotFoundException on its first call.
        /// </summary>
        public const string ENDORJALNERIOLIBADAPTOR = "dll\\WelmeniaJalnerioSdkLibAdaptor.dll";
        /// <summary>
        /// Registers the arrival and removal callbacks. The I1 return attribute reads a one-byte
        /// native bool; without it the marshaler would read a four-byte Win32 BOOL. Both delegate
        /// instances have to stay alive for the whole registration.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool Init(CallbackDeviceArrived CbDeviceArrived, CallbackDeviceRemoved CbDeviceRemoved);

        /// <summary>
        /// Uninit and UninitLogger take no arguments and return nothing, so managed code gets no
        /// report of whether teardown succeeded.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Uninit();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitLogger();
	
        #endregion
        #region Subsystem

        /// <summary>
        /// Per-subsystem teardown calls: void and argument-free, so none of them reports failure or
        /// names the device it acts on.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitDeviceNotification();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitRevController();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitFlagController();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitThreeDigitController();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitVibrationController();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UninitITMController();

        #endregion

        #region DeviceManagement

        /// <summary>
        /// Looks a device up by name and writes its handle into DeviceObject. Since ref passes the
        /// current value in, setting it to IntPtr.Zero first means a call that writes nothing
        /// leaves a recognizable Zero.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelGet([MarshalAs(UnmanagedType.LPWStr)] string DeviceName, ref IntPtr DeviceObject);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceExistingDetect();

        /// <summary>
        /// Writes one handle per index. DeviceRelease is this class's counterpart for handles
        /// obtained here and from DeviceWheelGet.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceEnumerate(int Index, ref IntPtr DeviceObject);

        /// <summary>
        /// The handle goes by value, so the caller's own copy still holds the same number after
        /// release.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceRelease(IntPtr DeviceWheel);

        /// <summary>
        /// The Int16 written here compares with DEVICE_TYPE, values 0 through 4.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceTypeGet(IntPtr DeviceWheel, ref Int16 DeviceType);

        /// <summary>
        /// With ref string and LPWStr the marshaler passes the string's address in, converts the
        /// returned UTF-16 pointer into a new managed string, and frees that native memory with
        /// CoTaskMemFree, so the native side's allocation has to be compatible with that.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceNameGet(IntPtr DeviceObject, [MarshalAs(UnmanagedType.LPWStr)] ref string DeviceName);

        /// <summary>
        /// A plain int count with no separate failure flag.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceWheelCount();

        /// <summary>
        /// The Int16 output compares with BASE_TYPE; note CSWV1 is 99.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceBaseTypeGet(IntPtr DeviceWheel, ref Int16 DeviceBaseType);

        /// <summary>
        /// The Int16 output compares with WHEEL_TYPE.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelTypeGet(IntPtr DeviceWheel, ref Int16 DeviceWheelType);

        /// <summary>
        /// Two outputs: the short rim code, compared with STEERINGWHEEL_TYPE or a RIM_..._TYPE
        /// variant block, and RimButtonModule as int. BUTTON_MODULE_TYPE fields are short, so
        /// comparing with them widens the short.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelRimTypeGet(IntPtr DeviceWheel, ref Int16 DeviceWheelRimType, ref int RimButtonModule);

        /// <summary>
        /// Void, so a value left in Angle from before the call cannot be told apart from a fresh
        /// one; presetting Angle gives a known fallback.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeviceWheelRimAngleGet([MarshalAs(UnmanagedType.LPWStr)] string DeviceName, ref int Angle);


        /// <summary>
        /// Takes a wheel handle and writes a PEDAL_TYPE code; DevicePedalTypeGet does the same from
        /// a pedal handle.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelPedalTypeGet(IntPtr DeviceWheel, ref Int16 DeviceWheelPedalType);

        /// <summary>
        /// The Int16 output compares with SHIFTER_TYPE.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelShifterTypeGet(IntPtr DeviceWheel, ref Int16 DeviceWheelShifterType);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelApmGet(IntPtr DeviceWheel, ref bool IsRimAdvancedPaddleConnected);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DeviceWheelBmeGet(IntPtr DeviceWheel, ref bool IsRimButtonModuleEnduranceConnected);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeviceTorqueModeGet(IntPtr DeviceWheel);

        /// <summary>
        /// Five ref IntPtr outputs, for base, motor, WQR, steering wheel and wheel button module.
        /// They come back as raw addresses that this class does not dereference; reading them needs
        /// Marshal.PtrToStructure or similar.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceFirmwareVersionsGet(IntPtr DeviceWheel,
                                                                                 ref IntPtr FWVersionBase,
                                                                                 ref IntPtr FWVersionMotor,
                                                                                 ref IntPtr FWVersionWQR,
                                                                                 ref IntPtr FWVersionSteeringWheel,
                                                                                 ref IntPtr FWVersionWheelButtonModule);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        public static extern bool DevicePedalTypeGet(IntPtr DevicePedal, ref Int16 DevicePedalType);

        /// <summary>
        /// Each Interface...Get call returns int and writes the interface pointer through ref; that
        /// pointer feeds the group of the same name, and InterfaceDestroy takes it back with the
        /// matching INTERFACE_TYPE code.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceForceFeedbackGet(IntPtr DeviceWheel, ref IntPtr FfbInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceFullForceGet(IntPtr DeviceWheel, ref IntPtr FullForceInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceTransducerGet(IntPtr DeviceWheel, ref IntPtr TransducerInterface);

        /// <summary>
        /// The three rumble getters differ in their source: RumbleWheel and RumbleWheelPedal take a
        /// wheel handle, RumblePedal takes a pedal handle.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumbleWheelGet(IntPtr DeviceWheel, ref IntPtr RumbleWheelInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumbleWheelPedalGet(IntPtr DeviceWheel, ref IntPtr RumbleWheelPedalInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceRumblePedalGet(IntPtr DevicePedal, ref IntPtr RumblePedalInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLed7SegmentGet(IntPtr DeviceWheel, ref IntPtr Led7SegmentInterface);

        /// <summary>
        /// IsWheelBase defaults to false. C# compiles optional defaults into each call site, so
        /// changing the default affects callers only when they are rebuilt.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedRevsGet(IntPtr DeviceWheel, ref IntPtr LedRevsInterface, bool IsWheelBase = false);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedFlagGet(IntPtr DeviceWheel, ref IntPtr LedFlagInterface);

        /// <summary>
        /// Its pointer is what ItmInitialize, ItmEnable and the other ITMInterface calls take.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceITMGet(IntPtr DeviceWheel, ref IntPtr ItmInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceLedButtonsGet(IntPtr DeviceWheel, ref IntPtr LedButtonInterface);

        /// <summary>
        /// Its pointer is what the TuningMenu... calls take.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int InterfaceTuningMenuGet(IntPtr DeviceWheel, ref IntPtr TuningMenuInterface);

        /// <summary>
        /// Takes the type code as UInt32 from INTERFACE_TYPE along with the pointer; void, so the
        /// caller gets no status back.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void InterfaceDestroy(UInt32 InterfaceType, IntPtr DeviceInterface);

        #endregion

        #region Force Feedback

        /// <summary>
        /// Effect kinds as UInt32 for EffectForceFeedbackDownload's EffectId. CONSTANT takes 0, so
        /// the unset marker is UInt32.MaxValue, 0xFFFFFFFF.
        /// </summary>
        public struct FFB_EFFECT_TYPE
        {
            public static UInt32 UNINITIALIZED  = 0xFFFFFFFF;
            public static UInt32 CONSTANT       = 0;
            public static UInt32 RAMP           = 1;
            public static UInt32 SQUARE         = 2;
            public static UInt32 SINE           = 3;
            public static UInt32 TRIANGLE       = 4;
            public static UInt32 SAWTOOTH_UP    = 5;
            public static UInt32 SAWTOOTH_DOWN  = 6;
            public static UInt32 SPRING         = 7;
            public static UInt32 DAMPER         = 8;
            public static UInt32 INERTIA        = 9;
            public static UInt32 FRICTION       = 10;
        };

        /// <summary>
        /// Bit flags for the Flag argument of EffectForceFeedbackDownload. The five named low bits
        /// fill 0x1F, and ALLPARAMS = 0x3FF sets the low ten bits, including them; START,
        /// UPDATE_ONLY and VALIDATE are single high bits that do not overlap. Example: ALLPARAMS |
        /// START is 0x100003FF.
        /// </summary>
        public struct DL_FLAG
        {
            public static UInt32 EFFECT_DURATION      = 0x00000001;    // Duration change flag
            public static UInt32 EFFECT_GAIN          = 0x00000002;    // Gain change flag
            public static UInt32 DIRECTION            = 0x00000004;    // Direction change flag
            public static UInt32 ENVELOPE             = 0x00000008;    // Envelope change flag
            public static UInt32 TYPESPECIFICPARAMS   = 0x00000010;
            public static UInt32 ALLPARAMS            = 0x000003FF;
            public static UInt32 START                = 0x10000000;
            public static UInt32 UPDATE_ONLY          = 0x20000000;
            public static UInt32 VALIDATE             = 0x40000000;
        }
        /// <summary>
        /// Two IntPtr fields make its size depend on the process: 36 bytes in 32-bit, 48 in 64-bit,
        /// where padding puts pEnvelope at offset 16 and pTypeSpecificParams at 40. Use
        /// Marshal.SizeOf rather than a fixed count. The blocks the two pointers address must live
        /// in unmanaged memory and stay valid while the download call reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FFB_EFFECT
        {
            public UInt32   dwDuration;
            public UInt32   dwStartDelay;
            public UInt32   dwGain;
            public IntPtr   pEnvelope;
            public UInt32   dwDirType;
            public Int32    lDirection0;
            public Int32    lDirection1;
            /// <summary>
            /// Byte size of the block at pTypeSpecificParams; Marshal.SizeOf gives 16 for
            /// FFB_PERIODIC, 24 for FFB_CONDITIONAL, 8 for FFB_RAMPFORCE and 4 for
            /// FFB_CONSTANTFORCE.
            /// </summary>
            public UInt32   TypeSpecificParamsSize;
            public IntPtr   pTypeSpecificParams;
        };

        /// <summary>
        /// Four UInt32 fields, 16 bytes. C# structs default to sequential layout, so field order
        /// here is the order native code sees.
        /// </summary>
        public struct FFB_ENVELOPE
        {
            public UInt32 dwAttackLevel;
            public UInt32 dwAttackTime;
            public UInt32 dwFadeLevel;
            public UInt32 dwFadeTime;
        };
        public struct FFB_PERIODIC
        {
            public UInt32   dwMagnitude;       // Magnitude of the effect, in the range from 0 through 10,000
            public Int32    lOffset;           // Offset of the effect, in the range from -10,000 through 10,000
            public UInt32   dwPhase;           // Position in the cycle of the effect at which playback begins, from 0 through 35,999
            public UInt32   dwPeriod;          // Period of the effect, in microseconds
        };
        public struct FFB_CONDITIONAL
        {
            public Int32    lOffset;                  // Offset of the effect, in the range from -10,000 through 10,000
            public Int32    lPositiveCoefficient;     // Positive coefficient of the effect, in the range from -10,000 through 10,000
            public Int32    lNegativeCoefficient;     // Negative coefficient of the effect, in the range from -10,000 through 10,000
            public UInt32   dwPositiveSaturation;     // Maximum positive magnitude that the effect can attain, in the range from 0 through 10,000
            public UInt32   dwNegativeSaturation;     // Maximum negative magnitude that the effect can attain, in the range from 0 through 10,000
            public Int32    lDeadBand;                // Region around the center in which the condition is not active relative, in the range from 0 through 10,000
        };
        /// <summary>
        /// Both ends are signed, so a ramp can cross zero, for example lStart -10,000 to lEnd
        /// 10,000 sweeps the full range.
        /// </summary>
        public struct FFB_RAMPFORCE
        {
            public Int32    lStart;        // Magnitude at the start of the effect, in the range from -10,000 through 10,000
            public Int32    lEnd;          // Magnitude at the end of the effect, in the range from -10,000 through 10,000
        };
        public struct FFB_CONSTANTFORCE
        {
            public Int32    lMagnitude;    // Magnitude of the effect, in the range from -10,000 through 10,000
        };

        #endregion

        #region Full Force

        /// <summary>
        /// Takes the force-feedback interface pointer, an FFB_EFFECT_TYPE value, the address of a
        /// marshaled FFB_EFFECT and DL_FLAG bits, and writes an effect handle through ref; that
        /// handle is what Start, Stop, Status and Destroy take.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackDownload(IntPtr          FfbInterface,
                                                                             uint            EffectId,
                                                                             IntPtr          EffectInfo,
                                                                             uint            Flag,
                                                                             ref IntPtr EffectHandle);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackDestroy(IntPtr FfbInterface, IntPtr EffectHandle);

        /// <summary>
        /// Start and Stop, like Destroy and Status, need both the interface pointer and the handle
        /// written by the download call.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStart(IntPtr FfbInterface, IntPtr EffectHandle);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStop(IntPtr FfbInterface, IntPtr EffectHandle);

        /// <summary>
        /// UInt32 states for EffectForceFeedbackStatus's output. UNINITIALIZED is 0 here, unlike
        /// FFB_EFFECT_TYPE where it is 0xFFFFFFFF.
        /// </summary>
        public struct FFB_EFFECT_STATUS
        {
            public static UInt32 UNINITIALIZED = 0;
            public static UInt32 STARTED = 1;
            public static UInt32 PLAYING = 2;
            public static UInt32 STOPPED = 3;
            public static UInt32 DESTROYED = 4;
        };

        /// <summary>
        /// Presetting Status to 0, UNINITIALIZED, means an output that is never written reads as
        /// that state.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackStatus(IntPtr FfbInterface, IntPtr EffectHandle, ref UInt32 Status);

        #endregion

        #region Full Force Direct Output

        /// <summary>
        /// The direct-output calls take the pointer from InterfaceFullForceGet; FullForceDestroy is
        /// a separate release entry for this group, apart from InterfaceDestroy.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSetSampleRate(IntPtr FullForceInterface, Int32 SampleRateHz);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceGetSampleRate(IntPtr FullForceInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSetSampleVolume(IntPtr FullForceInterface, Int32 SampleVolume);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceGetSampleVolume(IntPtr FullForceInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceGetBufferedSampleCount(IntPtr FullForceInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSetSampleBufferSize(IntPtr FullForceInterface, Int32 SampleBufferSize);

        /// <summary>
        /// One float per call, so feeding N samples costs N native transitions;
        /// FullForceSamplePlayStart2 hands over a whole array in one call.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceAppendSamples(IntPtr FullForceInterface, float Sample);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSamplePlayStart(IntPtr FullForceInterface);

        /// <summary>
        /// The float array is pinned only for the length of the call, and the marshaler passes just
        /// its address, so the count native code uses comes from SampleCount; a value larger than
        /// the array length would read past its end.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSamplePlayStart2(IntPtr FullForceInterface, float[] SampleBuffer, Int32 SampleCount, Int32 SampleRateHz);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceSamplePlayStop(IntPtr FullForceInterface, bool bUninitResampler);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FullForceDestroy(IntPtr FullForceInterface);

        #endregion

        #region New Force Feedback

        /// <summary>
        /// UInt32 ids for EffectForceFeedbackTransducerDownload's EffectId, with 0 kept for
        /// UNINITIALIZED.
        /// </summary>
        public struct FFB_TD_EFFECT_ID
        {
            public static UInt32 UNINITIALIZED  = 0;
            public static UInt32 RECTANGULAR    = 1;
            public static UInt32 SINE           = 2;
            public static UInt32 SAWTOOTH       = 3;
        };
        /// <summary>
        /// Eight bytes: two UInt16 fields, then a UInt32 that falls on a 4-byte boundary with no
        /// padding. Example: half strength at 100 Hz for half a second is Amplitude 500, Frequency
        /// 100, Duration 500.
        /// </summary>
        public struct FFB_TD_EFFECT
        {
            public UInt16 Amplitude; // Range: 0 (0%) to 1000 (100%)
            public UInt16 Frequency; // Range: 20(20Hz) to 1000(1000Hz)
            public UInt32 Duration;  // millisec
        };

        /// <summary>
        /// Unlike EffectForceFeedbackDownload, no handle comes back, and Start and Stop take only
        /// the transducer interface pointer.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerDownload(IntPtr    FfbTransducerInterface,
                                                                                        uint    EffectId,
                                                                                        IntPtr    EffectInfo,
                                                                                        uint    Flag);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerStart(IntPtr FfbTransducerInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EffectForceFeedbackTransducerStop(IntPtr FfbTransducerInterface);

        /// <summary>
        /// Codes 0 through 19 with MAX = 20 as the count, passed as InterfaceDestroy's first
        /// argument together with the pointer to release.
        /// </summary>
        public struct INTERFACE_TYPE
        {
            public static UInt32 INTERFACETYPE_UNINITIALIZED               = 0;
            public static UInt32 INTERFACETYPE_FORCE_FEEDBACK              = 1;
            public static UInt32 INTERFACETYPE_FULL_FORCE                  = 2;
            public static UInt32 INTERFACETYPE_RUMBLE_WHEEL                = 3;
            public static UInt32 INTERFACETYPE_RUMBLE_PEDALS               = 4;
            public static UInt32 INTERFACETYPE_LED_DISPLAY_SEVEN_SEGMENT   = 5;
            public static UInt32 INTERFACETYPE_LED_REVS_STEERING_WHEEL     = 6;
            public static UInt32 INTERFACETYPE_LED_FLAG_STEERING_WHEEL     = 7;
            public static UInt32 INTERFACETYPE_LED_REVS_WHEEL_BASE         = 8;
            public static UInt32 INTERFACETYPE_LED_BUTTONS                 = 9;
            public static UInt32 INTERFACETYPE_LED_RING_OF_LIGHT           = 10;
            public static UInt32 INTERFACETYPE_TUNING_MENU                 = 11;
            public static UInt32 INTERFACETYPE_ITM                         = 12;
            public static UInt32 INTERFACETYPE_WHEEL                       = 13;
            public static UInt32 INTERFACETYPE_PEDALS                      = 14;
            public static UInt32 INTERFACETYPE_PLAYSTATION_CONTROLLER      = 15;
            public static UInt32 INTERFACETYPE_XBOX_CONTROLLER             = 16;
            public static UInt32 INTERFACETYPE_RESERVED_01                 = 17;
            public static UInt32 INTERFACETYPE_RESERVED_02                 = 18;
            public static UInt32 INTERFACETYPE_RESERVED_03                 = 19;
            public static UInt32 INTERFACETYPE_MAX                         = 20;
        };

        #endregion

        #region Rumble

        /// <summary>
        /// The only rumble call that receives an interface pointer; SetOn, SetOff and Stop carry
        /// just the IsSteeringWheel flag, so the target they reach is the one the native side tied
        /// to that flag.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorInitialize(IntPtr RumbleWheelInterface, bool IsSteeringWheel);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorSetOn(Int32 Strength0, Int32 Strength1, Int32 Duration, bool IsSteeringWheel);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorSetOff(bool IsSteeringWheel);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RumbleMotorStop(bool IsSteeringWheel);

        #endregion

        #region TuningMenu

        /// <summary>
        /// Sequential layout of 12 bytes: Major, Minor, Patch and Revision at offsets 0, 2, 4 and
        /// 6, then Status at 8.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FIRMWARE_VERSION
        {
            public UInt16 Major;
            public UInt16 Minor;
            public UInt16 Patch;
            public UInt16 Revision;
            public Int32 Status;
        };

        /// <summary>
        /// TuningMenuData is a WHEEL_TUNING_MENU_DATA buffer. Returns an ERROR code.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TuningMenuDataSet(IntPtr TuningMenuInterface, IntPtr TuningMenuData);

        /// <summary>
        /// Fills a caller-allocated unmanaged buffer of Marshal.SizeOf(WHEEL_TUNING_MENU_DATA)
        /// bytes, 64; read it back with Marshal.PtrToStructure. GetRotaryAPMValue defaults to false
        /// at the call site.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int TuningMenuDataGet(IntPtr TuningMenuInterface, IntPtr TuningMenuData, bool GetRotaryAPMValue = false);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuDataReset(IntPtr TuningMenuInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuDataSave(IntPtr TuningMenuInterface);

        /// <summary>
        /// Idx is Int32 while WHEEL_TUNING_MENU_DATA.UserSetupIndex is a byte, so only values 0
        /// through 255 fit the data buffer as well.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuUserSetupSet(IntPtr TuningMenuInterface, Int32 Idx);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuIsSimplified(IntPtr TuningMenuInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuModeToggle(IntPtr TuningMenuInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuIsAutoSetupAvailable(IntPtr TuningMenuInterface);

        /// <summary>
        /// The delegate passed here has to stay referenced for as long as the subscription can
        /// fire.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool TuningMenuDataEventSubscribe(IntPtr TuningMenuInterface, CallbackTmDataChanged cfnTmDataChanged);

        #endregion

        #region Led 7 Segment

        /// <summary>
        /// Only Initialize, SetChar1, DigitSetOff and GetDigitCount take the seven-segment
        /// interface pointer; NumberSet, StringSet, DigitSetAt, CharSetAt, SetOffAt and the Display
        /// and Stop calls do not.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentInitialize(IntPtr Led7SegmentInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentNumberSet(Int32 Number);

        /// <summary>
        /// Text is copied into a null-terminated UTF-16 buffer that exists only for the call.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentStringSet([MarshalAs(UnmanagedType.LPWStr)] string Text);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Led7SegmentSetChar1(IntPtr Led7SegmentInterface, [MarshalAs(UnmanagedType.LPWStr)] string Data);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Led7SegmentDigitSetOff(IntPtr Led7SegmentInterface, Int32 Index);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Led7SegmentGetDigitCount(IntPtr pDisplayInterface);

#pragma warning disable CS1591
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentDigitSetAt(Int32 Index, Int32 Number, bool showDot);

        /// <summary>
        /// This DllImport sets no CharSet, so the default Ansi applies and the char goes as a
        /// single ANSI byte, unlike the LPWStr string calls.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentCharSetAt(Int32 Index, char Number);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool Led7SegmentSetOffAt(Int32 Index);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentDisplayStart(UInt32 Duration, Int32 Level);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentDisplayStop();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Led7SegmentStop();
#pragma warning restore CS1591
        #endregion

        #region Led Rev Lights

        /// <summary>
        /// Colors packed as 0xRRGGBB in an int. ORANGE 0xFF3700 unpacks to red 255, green 55, blue
        /// 0, the same as FS_LED_COLOR_RGB.ORANGE.
        /// </summary>
        public struct FS_LED_COLOR
        {
            #region Basic colors
            public static int OFF    = 0x000000;
            public static int RED    = 0xFF0000;
            public static int GREEN  = 0x00FF00;
            public static int BLUE   = 0x0000FF;
            public static int YELLOW = 0xFFFF00;
            public static int CYAN   = 0x00FFFF;
            public static int MAGENTA= 0xFF00FF;
            public static int WHITE  = 0xFFFFFF;
            #endregion

            #region Additional colors
            public static int BLUEVIOLET  = 0x320FFF;
            public static int VIOLET      = 0x7F00FF;
            public static int AZURE       = 0x007FFF;
            public static int CHARTEUSE   = 0x7FFF00;
            public static int YELLOWORANGE= 0xFF6400;
            public static int ORANGE      = 0xFF3700;
            #endregion
            #region Bentley colors
            /// <summary>
            /// These two exist only in this packed table, with no array in FS_LED_COLOR_RGB.
            /// </summary>
            public static int BENTLEYWHITE = 0xFFFF87;
            public static int BENTLEYYELLOW = 0xFFDC00;
            #endregion
        }

        /// <summary>
        /// The same colors as three-element red, green, blue arrays; BLUEVIOLET {50, 15, 255}
        /// equals 0x320FFF. Each field is one shared array, so writing an element changes that
        /// color for every reader.
        /// </summary>
        public struct FS_LED_COLOR_RGB
        {
            #region Basic colors
            public static int[] OFF     = new int[3] { 0, 0, 0 };
            public static int[] RED     = new int[3] { 255, 0, 0 };
            public static int[] GREEN   = new int[3] { 0, 255, 0 };
            public static int[] BLUE    = new int[3] { 0, 0, 255 };
            public static int[] YELLOW  = new int[3] { 255, 255, 0 };
            public static int[] CYAN    = new int[3] { 0, 255, 255 };
            public static int[] MAGENTA = new int[3] { 255, 0, 255 };
            public static int[] WHITE   = new int[3] { 255, 255, 255 };
            #endregion

            #region Additional colors
            public static int[] BLUEVIOLET   = new int[3] { 50, 15, 255 };
            public static int[] VIOLET       = new int[3] { 127, 0, 255 };
            public static int[] AZURE        = new int[3] { 0, 127, 255 };
            public static int[] CHARTEUSE    = new int[3] { 127, 255, 0 };
            public static int[] YELLOWORANGE = new int[3] { 255, 100, 0 };
            public static int[] ORANGE       = new int[3] { 255, 55,  0 };
            #endregion
        }

        // red, green, blue, cyan, yellow, magenta, white, blue-violet, violet, azure and chartreuse, yellow-orange and orange
        public struct FS_LED_COLOR_UI
        {
            #region Basic colors
            public static int OFF    = 0x000000;
            public static int RED    = 0xFF0000;
            public static int GREEN  = 0x00FF00;
            public static int BLUE   = 0x0000FF;
            public static int YELLOW = 0xFFFF00;
            public static int CYAN   = 0x00FFFF;
            public static int MAGENTA= 0xFF00FF;
            public static int WHITE  = 0xFFFFFF;
            #endregion

            #region Additional colors
            /// <summary>
            /// Of these additional colors, only BLUEVIOLET, YELLOWORANGE and ORANGE differ from
            /// FS_LED_COLOR (0x580FFC vs 0x320FFF, 0xFF7F02 vs 0xFF6400, 0xD24802 vs 0xFF3700);
            /// using the wrong table changes just those three.
            /// </summary>
            public static int BLUEVIOLET  = 0x580FFC;
            public static int VIOLET      = 0x7F00FF;
            public static int AZURE       = 0x007FFF;
            public static int CHARTEUSE   = 0x7FFF00;
            public static int YELLOWORANGE= 0xFF7F02;
            public static int ORANGE      = 0xD24802;
            #endregion
        }

        /// <summary>
        /// The rev-LED call pairing the interface pointer with the IsSteeringWheel flag;
        /// RevLedSetLeds and the blink calls take only a flag.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedInitialize(IntPtr LedRevsInterface, bool IsSteeringWheel);

        /// <summary>
        /// Nine packed 0xRRGGBB slots, LedColor0 through LedColor8, for example FS_LED_COLOR.RED,
        /// plus brightness, on and off durations and rim details; no interface pointer is passed,
        /// so the target comes from IsSteeringWheel.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedSetLeds(Int32 LedColor0,
                                                Int32 LedColor1,
                                                Int32 LedColor2,
                                                Int32 LedColor3,
                                                Int32 LedColor4,
                                                Int32 LedColor5,
                                                Int32 LedColor6,
                                                Int32 LedColor7,
                                                Int32 LedColor8,
                                                Int32 Brightness,
                                                UInt32 DurationOn,
                                                UInt32 DurationOff,
                                                Int32 RimType,
                                                bool bPBMEConnected,
                                                Int32 SingleLedIndex,
                                                bool IsSteeringWheel);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedBlinkStart(Int32 Level, Int32 CommandId, bool IsSteeringWheel);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedBlinkStop(bool IsRim);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RevLedStop(bool IsRim);

        /// <summary>
        /// Takes the rev-LED interface pointer and a bool switch; I1 reads the one-byte result.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedBaseMirrorEnable(IntPtr LedRevsInterface, bool Enable);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RevLedCount(IntPtr LedRevsInterface);

        /// <summary>
        /// Two ways to color one LED: SetColor1 takes red, green and blue percentages, SetColor2 a
        /// packed int such as FS_LED_COLOR.ORANGE with Brightness defaulting to 100 at the call
        /// site.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetColor1(IntPtr LedRevsInterface, Int32 Index, Int32 RedPercentage, Int32 GreenPercentage, Int32 BluePercentage);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetColor2(IntPtr LedRevsInterface, Int32 Index, Int32 Color, Int32 Brightness = 100);

        /// <summary>
        /// These two returns carry no MarshalAs, so the marshaler reads them as four-byte Win32
        /// BOOL values, unlike the I1 returns of the RevLed calls.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlagLedSetColor1(IntPtr LedRevsInterface, Int32 Index, Int32 RedPercentage, Int32 GreenPercentage, Int32 BluePercentage);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FlagLedSetColor2(IntPtr LedRevsInterface, Int32 Index, Int32 Color, Int32 Brightness = 100);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetOn(IntPtr LedRevsInterface, Int32 Index);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool RevLedSetOff(IntPtr LedRevsInterface, Int32 Index);

        /// <summary>
        /// Takes only the interface pointer, while SetColor1, SetColor2, SetOn and SetOff each name
        /// one LED by Index.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool RevLedSubmitToDevice(IntPtr LedRevsInterface);
        #endregion

        #region Led Flags

        /// <summary>
        /// Same pattern as the rev LEDs: the pointer goes in here, and SetLeds, BlinkStart,
        /// BlinkStop and Stop take none.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsInitialize(IntPtr LedFlagsInterface);

        /// <summary>
        /// Six packed color slots, not nine as in RevLedSetLeds, and no steering-wheel flag.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsSetLeds(Int32 LedColor0,
                                                                    Int32 LedColor1,
                                                                    Int32 LedColor2,
                                                                    Int32 LedColor3,
                                                                    Int32 LedColor4,
                                                                    Int32 LedColor5,
                                                                    Int32 Brightness,
                                                                    UInt32 DurationOn,
                                                                    UInt32 DurationOff);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsBlinkStart(Int32 Level, Int32 CommandId);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsBlinkStop();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LedFlagsStop();

        #endregion

        #region Led Buttons

        /// <summary>
        /// Returns the count as Int32; the LedIndex arguments below are Int32 too.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 LedButtonGetCount(IntPtr LedButtonInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetOn(IntPtr LedButtonInterface, Int32 LedIndex);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetOff(IntPtr LedButtonInterface, Int32 LedIndex);

        
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetColor1(IntPtr LedButtonInterface, Int32 LedIndex, Int32 RedPercentage, Int32 GreenPercentage, Int32 BluePercentage);

        /// <summary>
        /// Packed 0xRRGGBB color with BrightnessPercentage defaulting to 100, the same form as
        /// RevLedSetColor2.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetColor2(IntPtr LedButtonInterface, Int32 LedIndex, Int32 LedColor, Int32 BrightnessPercentage = 100);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonColorSave(IntPtr LedButtonInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonColorDefaultSave(IntPtr LedButtonInterface, bool Save);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonRevLedModeEnable(IntPtr LedButtonInterface, bool Enabled);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonIsRevLedModeEnabled(IntPtr LedButtonInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonSetBrightness(IntPtr LedButtonInterface, Int32 LedIndex, Int32 BrightnessPercentage = 100);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool LedButtonBrightnessSave(IntPtr LedButtonInterface);

        #endregion

        #region Settings

        /// <summary>
        /// Takes a device handle, not an interface pointer, plus a raw handle value passed through
        /// as IntPtr.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool DeviceSettingsChangedSubscribe(IntPtr DeviceObject, IntPtr hEvent);
        #endregion
        #region In Track Monitor

        /// <summary>
        /// Takes three delegates of the same CallbackItmPageSet type for Wb, Sw and BME; all three
        /// must stay referenced as long as native code can call them.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmInitialize(IntPtr ITMInterface, CallbackItmPageSet CbWbPageSet, CallbackItmPageSet CbSwPageSet, CallbackItmPageSet CbBMEPageSet);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmEnable(IntPtr ITMInterface, bool bEnable);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParamsChangedEventSubscribe(IntPtr ITMInterface, CallbackItmPageChanged cfnItmPageChanged);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool ItmPageSet(IntPtr ITMInterface, int DeviceId, int page);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmAnalysisPageChangedEventSubscribe(IntPtr ITMInterface, CallbackAnalysisPageChanged cfnAnalysisPageChanged);

        /// <summary>
        /// Pack = 1 removes padding, giving 12 bytes: IdParam at 0, Unit at 4, UnitValue at 8,
        /// IsUnitRequested at 10, IdDisplayDevice at 11. Changing Pack or field order shifts these
        /// offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FS_ITM_PARAM_INFO
        {
            public FS_ITM_PARAM_ID   IdParam;
            public FS_ITM_PARAM_UNIT Unit;
            public Int16             UnitValue;
            public Byte              IsUnitRequested;
            public Byte              IdDisplayDevice;
        }
        /// <summary>
        /// Sixteen inline FS_ITM_PARAM_INFO slots, 16 × 12 = 192 bytes. PtrToStructure fills a
        /// fresh 16-element array; StructureToPtr needs an array of exactly 16 elements, or the
        /// marshaler throws.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class ITM_SUBSCRIBED_DATA
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public FS_ITM_PARAM_INFO[] ParamInfo;
        }

        /// <summary>
        /// count defaults to 16, matching ITM_SUBSCRIBED_DATA's SizeConst, so a 192-byte buffer
        /// fits the default.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmSubscribedParamsGet(IntPtr ITMInterface, IntPtr pSubscribeData, UInt16 count = 16);

        /// <summary>
        /// paramId is int, so callers cast FS_ITM_PARAM_ID values, e.g. (int)FS_ITM_PARAM_ID.SPEED
        /// is 1; bSubmitImmediately defaults to false at the call site.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParameterSet(IntPtr ITMInterface, int paramId, float value, bool bSubmitImmediately = false);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmParameterSubmitAll(IntPtr ITMInterface);

        /// <summary>
        /// paramId and unit are ints cast from FS_ITM_PARAM_ID and FS_ITM_PARAM_UNIT; TotalValue
        /// defaults to 0 and bSubmitImmediately to false.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmUnitSet(IntPtr ITMInterface, int paramId, int unit, int TotalValue = 0, bool bSubmitImmediately = false);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmUnitSubmitAll(IntPtr ITMInterface);

        /// <summary>
        /// No interface pointer; the display id is Int32, and FS_ITM_PARAM_INFO's byte
        /// IdDisplayDevice widens to it without loss. Delay defaults to 0.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageSetStart(Int32 IdDisplayDevice, Int32 index, Int32 Delay = 0);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageSetStop(Int32 IdDisplayDevice);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern void ItmPageFavoriteSet(Int32 IdDisplayDevice, Int32 DefaultPage, Int32 Duration);

        /// <summary>
        /// Pairs with ItmPageAnalysisGet, which returns the page as a plain int.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool ItmPageAnalysisSet(IntPtr ITMInterface, int page);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ItmPageAnalysisGet(IntPtr ITMInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ItmDisplayReset(IntPtr ITMInterface);

        #endregion

        #region Wheel Command Interface

        /// <summary>
        /// Same shape as the other Interface...Get calls; its pointer feeds
        /// InterfaceWheelCommandBmeRefresh and the clutch bite point calls.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 InterfaceWheelCommandGet(IntPtr DeviceWheel, ref IntPtr WheelCmdInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InterfaceWheelCommandBmeRefresh(IntPtr WheelCmdInterface);

        /// <summary>
        /// Get returns the value directly as int, so no separate success flag comes with it.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ClutchBitePointGet(IntPtr WheelCmdInterface);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ClutchBitePointSet(IntPtr WheelCmdInterface, int  Value);

        #endregion

        #region Device Name
        /// <summary>
        /// BaseType takes a BASE_TYPE short; the name comes back through the same ref string LPWStr
        /// marshaling as DeviceNameGet.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool DeviceWheelBaseProductNameGet(short BaseType, [MarshalAs(UnmanagedType.LPWStr)] ref string DeviceName);
        #endregion

        #region Vibration
        /// <summary>
        /// Takes its target as VibrationPtr together with an Int32 index and percentage.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern bool VibrationSetOn(IntPtr VibrationPtr, Int32 Index, Int32 percentage);
        #endregion

        #region NewAPIs
        /// <summary>
        /// Returns the value directly as float, with no separate success flag.
        /// </summary>
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern float DeviceWheelMaxTorqueGet(IntPtr DeviceWheel);
        #endregion
    };
};
