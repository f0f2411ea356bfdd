/*
 * Describes a device and what it supports. EfsdDevice pairs a display name and a TYPE value with a
 * native device pointer, and identifies a device by that pointer alone. Its two protected helpers
 * judge pedal rumble support by comparing a pedal type code with PEDAL_TYPE.CSPV3. The two
 * property classes only hold fields and contain no logic.
 */
using System;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    public class EfsdDevice
    {
        /// <summary>
        /// The explicit values 0 to 3 keep each kind's integer value fixed, so casts between TYPE
        /// and an integer do not depend on member order.
        /// </summary>
        public enum TYPE
        {
            WHEEL = 0,
            PEDAL = 1,
            SHIFTER = 2,
            HANDBRAKE = 3
        }

        public string Name;
        public TYPE Type;
        public IntPtr DeviceObject;
        /// <summary>
        /// This overloads Equals for a raw pointer and does not override object.Equals. Only
        /// DeviceObject is compared, so two instances with different Name or Type still match when
        /// they share a pointer.
        /// </summary>
        public bool Equals(System.IntPtr CompareDeviceObject)
        {
            if (DeviceObject == CompareDeviceObject)
                return true;
            return false;
        }

        /// <summary>
        /// Both helpers apply the same test, so throttle and brake rumble are always reported
        /// together. Each returns true only when the code equals PEDAL_TYPE.CSPV3 and false for
        /// every other value.
        /// </summary>
        protected bool PrivateIsPedalRumbleThrottleSupported(short WheelPedalType)
        {
            return PEDAL_TYPE.CSPV3 == WheelPedalType;
        }

        protected bool PrivateIsPedalRumbleBrakeSupported(short WheelPedalType)
        {
            return PEDAL_TYPE.CSPV3 == WheelPedalType;
        }
    };

    public class EfsdDeviceWheelProperties
    {
        /// <summary>
        /// Each version object is created when the instance is built, so its fields can be read
        /// before anything fills them.
        /// </summary>
        public FIRMWARE_VERSION FWVersionBase = new FIRMWARE_VERSION();
        public FIRMWARE_VERSION FWVersionMotor = new FIRMWARE_VERSION();
        public FIRMWARE_VERSION FWVersionWQR = new FIRMWARE_VERSION();
        public FIRMWARE_VERSION FWVersionSteeringWheel = new FIRMWARE_VERSION();
        public FIRMWARE_VERSION FWVersionWheelButtonModule = new FIRMWARE_VERSION();
        public string FWVersionBaseString="";
	
        public Int16 BaseType;
        public Int16 WheelType;
        public Int16 WheelPedalType;
        public Int16 WheelShifterType;
        public Int16 SteeringWheelType;
        public Int16 ButtonLedType;
        public int WheelModuleType;
        public Int16 WheelRimFirmwareVersion;
        public Int16 WheelRimModuleFirmwareVersion;

        public bool IsWheelRimAdvancedPaddleConnected;
        public bool IsWheelRimButtonModuleEnduranceConnected;
        public bool IsWheelRimButtonModuleRallyConnected;
        public bool IsWheelRimButtonModuleConnected;
        public bool IsTuningMenuSupported;
        public bool IsWheelRumbleSupported;
        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;
        public bool IsLedFlagSupported;
        public bool IsRevLedSupported;
        public bool IsRevLedBaseSupported;
        public bool IsRevLedRgbCapable;
        public bool IsLedButtonCapable;
        public bool IsBaseRGBCapable;
        public bool IsLedDisplaySupported;
        public bool IsItmDisplaySupported;
        public bool IsBaseDDCompV25Enabled;
        public bool IsFullForceSupported;
        public bool IsBentleySteeringWheel;
        public bool IsGTSWX;
    }

    public class EfsdDevicePedalProperties
    {
        public Int16 PedalType;
        public bool IsPedalRumbleThrottleSupported;
        public bool IsPedalRumbleBrakeSupported;        
    }
}
