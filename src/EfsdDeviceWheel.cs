/*
 * Wraps one native wheel device handle, the inherited DeviceObject, and builds two kinds of state
 * from it through the SDK adaptor. The first is a Properties record of hardware types, firmware
 * versions and capability flags. The second is a set of native interface handles, one per feature.
 * Create must fill Properties before it acquires any interface, because each acquisition is gated
 * by a capability flag read from Properties. Destroy releases the handles, and Refresh runs
 * Destroy, fetches the device again by Name, then runs Create. The bRimChangedOnly flag, passed
 * through all three, keeps the tuning-menu handle across a rim swap while every other handle is
 * released and reacquired.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace RalteDor
{
    public partial class EfsdDeviceWheel : EfsdDevice
    {
        /// <summary>
        /// Each interface field holds a native handle, and IntPtr.Zero means it is not held.
        /// PrivateInterfaceCreate fills a field only while it is zero, and PrivateInterfaceDestroy
        /// zeroes each field it releases, so repeating either call does not acquire or release the
        /// same handle twice.
        /// </summary>
        public IntPtr ForceFeedbackInterface = IntPtr.Zero;
        public IntPtr FullForceInterface = IntPtr.Zero;
        public IntPtr TransducerInterface = IntPtr.Zero;
        public IntPtr RumbleWheelInterface = IntPtr.Zero;
        /// <summary>
        /// One handle serves both pedals; it is requested when either the throttle or the brake
        /// rumble flag is set.
        /// </summary>
        public IntPtr RumblePedalViaBaseInterface = IntPtr.Zero;
        public IntPtr TuningMenuInterface = IntPtr.Zero;
        public IntPtr Led7SegmentInterface = IntPtr.Zero;
        public IntPtr LedRevsInterface = IntPtr.Zero;
        public IntPtr LedButtonInterface = IntPtr.Zero;
        /// <summary>
        /// Comes from the same SDK call as LedRevsInterface, with true as the last argument instead
        /// of false, and is released under the wheel-base LED type tag rather than the
        /// steering-wheel one.
        /// </summary>
        public IntPtr LedRevsBaseInterface = IntPtr.Zero;
        public IntPtr LedFlagInterface = IntPtr.Zero;
        public IntPtr ItmInterface = IntPtr.Zero;

        /// <summary>
        /// Requested on every create whenever it is zero, with no capability check.
        /// </summary>
        public IntPtr WheelCommandInterface = IntPtr.Zero;

        /// <summary>
        /// Filled by PrivateDeviceWheelPropertiesInitialize during Create. SteeringWheelUpdate
        /// later overwrites only the rim and module fields and the flags derived from them.
        /// </summary>
        public EfsdDeviceWheelProperties Properties = new EfsdDeviceWheelProperties();

        /// <summary>
        /// Returns false only when DeviceObject is zero, and then no interface is touched. Failures
        /// of individual SDK calls during property reading or interface acquisition do not change
        /// the result.
        /// </summary>
        public bool Create(bool bRimChangedOnly = false)
        {
            //getting the properties once, on the device creation phase:
            if (PrivateDeviceWheelPropertiesInitialize(this.DeviceObject) == false)
            {
                return false;
            }

            // Must run after the property step, because every capability test inside reads the
            // Properties values written just above.
            PrivateInterfaceCreate(this.DeviceObject, bRimChangedOnly);

            return true;
        }

        /// <summary>
        /// With bRimChangedOnly true, TuningMenuInterface survives and every other handle the
        /// destroy step covers is released.
        /// </summary>
        public void Destroy(bool bRimChangedOnly = false)
        {
            PrivateInterfaceDestroy(bRimChangedOnly);
        }

        public bool Refresh(bool bRimChangedOnly = false)
        {
            Destroy(bRimChangedOnly);
            // Replaces DeviceObject with a handle looked up by Name, so the Create call below
            // reads properties from this new handle.
            WelmeniaJalnerioSdkLibAdaptor.DeviceWheelGet(this.Name, ref this.DeviceObject);
            // Blocks the calling thread for 20 ms between fetching the device and recreating its
            // interfaces, so a Refresh call never returns instantly.
            System.Threading.Thread.Sleep(20);
            // When bRimChangedOnly is true, the tuning-menu block is skipped here too, so the
            // handle kept by Destroy stays the one in use.
            Create(bRimChangedOnly);
            return true;
        }

        /// <summary>
        /// Returns false when no device is held or when the adaptor reports that the subscription
        /// failed; otherwise returns true and hEvent is registered for settings-changed
        /// notifications on this device.
        /// </summary>
        public bool DeviceSettingsChangedEventSubscribe(IntPtr hEvent)
        {
            if (IntPtr.Zero == this.DeviceObject)
            {
                return false;
            }
            if (WelmeniaJalnerioSdkLibAdaptor.DeviceSettingsChangedSubscribe(this.DeviceObject, hEvent) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the rim type currently on the device into locals and compares it with the stored
        /// Properties.SteeringWheelType, which this method never updates. Repeated calls therefore
        /// keep returning true until SteeringWheelUpdate stores the new value. For example, with
        /// stored type 3 and a device that now reports 5, the method returns true on every call
        /// until the update runs.
        /// </summary>
        public bool IsRimChangeDetected()
        {
            if (IntPtr.Zero == this.DeviceObject) {
                return false;
            }

            bool bRimTypeChangeDetected = false;
            short savedRimType = 0;
            int savedModuleType = 0;
            // savedRimType and savedModuleType receive the values just read from the device, not
            // stored ones; savedModuleType is not used in the comparison.
            bool ret = WelmeniaJalnerioSdkLibAdaptor.DeviceWheelRimTypeGet(this.DeviceObject, ref savedRimType, ref savedModuleType);

            // These flags are recomputed from the stored WheelModuleType and SteeringWheelType,
            // not from the values read above.
            Properties.IsWheelRimButtonModuleEnduranceConnected = IsPBMEConnected(Properties.WheelModuleType);
            Properties.IsWheelRimButtonModuleRallyConnected = IsPBMRConnected(Properties.WheelModuleType);
            Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleEnduranceConnected || Properties.IsWheelRimButtonModuleRallyConnected;
            Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
            Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);

            // A change counts only when the read succeeded. A failed SDK call returns false even
            // if the rim did change.
            if (ret && (savedRimType != this.Properties.SteeringWheelType))
            {
                bRimTypeChangeDetected = true;
            }

            return bRimTypeChangeDetected;
        }

        /// <summary>
        /// Writes the device's current rim and module types straight into Properties and rederives
        /// the module and rim flags from them. The LED, rumble and display capability flags, and
        /// the interface handles, are left as they were. Recomputing those needs Create or Refresh.
        /// </summary>
        public bool SteeringWheelUpdate()
        {
            if (IntPtr.Zero == this.DeviceObject) {
                return false;
            }

            // Because this writes into Properties, a following IsRimChangeDetected compares the
            // device against these fresh values.
            bool ret = WelmeniaJalnerioSdkLibAdaptor.DeviceWheelRimTypeGet(this.DeviceObject, ref Properties.SteeringWheelType, ref Properties.WheelModuleType);

            //stuff that would go in the rim handling step (which currently taps into the steering wheel interface created step)
            Properties.IsWheelRimButtonModuleEnduranceConnected = IsPBMEConnected(Properties.WheelModuleType);
            Properties.IsWheelRimButtonModuleRallyConnected = IsPBMRConnected(Properties.WheelModuleType);
            // True when either the PBME or the PBMR module type is present.
            Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleEnduranceConnected || Properties.IsWheelRimButtonModuleRallyConnected;
            Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
            Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);

            return ret;
        }

        /// <summary>
        /// Each of these four helpers compares its argument with one adaptor constant; the two
        /// module checks take the module type and the two rim checks take the rim type.
        /// </summary>
        private bool IsBentleySteeringWheel(int SteeringWheelType)
        {
            if (SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY)
                return true;
            return false;
        }

        private bool IsGTSWX(int SteeringWheelType)
        {
            if (SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX)
                return true;
            return false;
        }

        private bool IsPBMEConnected(int WheelButtonType)
        {
            if (WheelButtonType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME)
                return true;
            return false;
        }


        private bool IsPBMRConnected(int WheelButtonType)
        {
            if (WheelButtonType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR)
                return true;
            return false;
        }


        /// <summary>
        /// Passes the current DeviceObject straight to the adaptor and returns its integer torque
        /// mode as is; the adaptor defines what the values mean.
        /// </summary>
        public int TorqueModeGet()
        {
            return WelmeniaJalnerioSdkLibAdaptor.DeviceTorqueModeGet(this.DeviceObject);
        }


        /// <summary>
        /// Reads the hardware in a fixed order: pedal and shifter, wheel and base types, the
        /// inferred base, rim and module types, the paddle flag and firmware, and then the
        /// capability flags. The order matters because the capability predicates at the end read
        /// every field set before them. The method returns false only for a zero handle.
        /// </summary>
        private bool PrivateDeviceWheelPropertiesInitialize(IntPtr pDeviceWheel) {
            if (IntPtr.Zero == pDeviceWheel) {
                return false;
            }

            //Initialize the default properties:
            if (WelmeniaJalnerioSdkLibAdaptor.DeviceWheelPedalTypeGet(pDeviceWheel, ref Properties.WheelPedalType) == false) {
                // When the pedal read fails, the pedal type falls back to UNKNOWN. When the
                // shifter read fails, it falls back to UNAVAILABLE.
                Properties.WheelPedalType = WelmeniaJalnerioSdkLibAdaptor.PEDAL_TYPE.UNKNOWN;
            }
            if (WelmeniaJalnerioSdkLibAdaptor.DeviceWheelShifterTypeGet(pDeviceWheel, ref Properties.WheelShifterType) == false) {
                Properties.WheelShifterType = WelmeniaJalnerioSdkLibAdaptor.SHIFTER_STATE.UNAVAILABLE;
            }

            // WheelType must be read before the base inference below, which keys on it. The
            // results of the wheel and base type calls are not checked.
            WelmeniaJalnerioSdkLibAdaptor.DeviceWheelTypeGet(pDeviceWheel, ref Properties.WheelType);

            WelmeniaJalnerioSdkLibAdaptor.DeviceBaseTypeGet(pDeviceWheel, ref Properties.BaseType);

            //get the correct base type early, the Base type won't be retrieved correctly on some wheels (i.e. v2) used with older bases
            if (WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.UNINITIALIZED == Properties.BaseType &&
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSLE == Properties.WheelType)
            {
                Properties.BaseType = WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLE_1_1;
            }
            else
            {
                if (WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.UNINITIALIZED == Properties.BaseType &&
                    WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSW == Properties.WheelType)
                {
                    Properties.BaseType = WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSWV1;
                }
                else
                {
                    if (WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.UNINITIALIZED == Properties.BaseType &&
                        WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSWV2 == Properties.WheelType)
                    {
                        Properties.BaseType = WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSWV2;
                    }
                }
            }

            // The flag is cleared first so a true value from an earlier Create cannot carry over.
            // It becomes true only for a CSWV25 wheel on one of the five listed bases.
            Properties.IsBaseDDCompV25Enabled = false;
            if ((WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD1 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD1_PS4 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD2 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.GTDDPRO == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLDD == Properties.BaseType)
                &&
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSWV25 == Properties.WheelType)
            {
                Properties.IsBaseDDCompV25Enabled = true;
            }

            //do not care if the call returns false, because a CSL Elite wheel was maybe connected
            bool ret = WelmeniaJalnerioSdkLibAdaptor.DeviceWheelRimTypeGet(pDeviceWheel, ref Properties.SteeringWheelType, ref Properties.WheelModuleType);
            if (!ret)
            {
                // An unreadable rim becomes UNKNOWN, which makes PrivateIsRevLedSupported and
                // PrivateIsLedDisplaySupported return false. WheelModuleType keeps whatever value
                // it had.
                Properties.SteeringWheelType = WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.UNKNOWN;
            }

            // The SDK writes the paddle state directly into the Properties field; the call's
            // return value is ignored.
            WelmeniaJalnerioSdkLibAdaptor.DeviceWheelApmGet(pDeviceWheel, ref Properties.IsWheelRimAdvancedPaddleConnected);

            // Five unmanaged buffers, each the size of FIRMWARE_VERSION, are handed to the adaptor
            // by ref to be filled. All five are freed below on every path.
            IntPtr baseFW = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)));
            IntPtr motorFW = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)));
            IntPtr WQRFW = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)));
            IntPtr steeringWheelFW = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)));
            IntPtr wheelButtonFW = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)));
            WelmeniaJalnerioSdkLibAdaptor.DeviceFirmwareVersionsGet(pDeviceWheel, ref baseFW, ref motorFW, ref WQRFW, ref steeringWheelFW, ref wheelButtonFW);
            //if success retrieving the Rim Type
            if (ret)
            {
                Properties.FWVersionBase = (WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)Marshal.PtrToStructure(baseFW, typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION));
                Properties.FWVersionMotor = (WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)Marshal.PtrToStructure(motorFW, typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION));
                Properties.FWVersionSteeringWheel = (WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)Marshal.PtrToStructure(steeringWheelFW, typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION));
                Properties.FWVersionWheelButtonModule = (WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)Marshal.PtrToStructure(wheelButtonFW, typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION));
                Properties.FWVersionWQR = (WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION)Marshal.PtrToStructure(WQRFW, typeof(WelmeniaJalnerioSdkLibAdaptor.FIRMWARE_VERSION));

                if (WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.GTDDPRO == Properties.BaseType ||
                    WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLDD == Properties.BaseType
                    )
                {
                    Properties.FWVersionBaseString = Properties.FWVersionBase.Major.ToString() + "."
                        + Properties.FWVersionBase.Minor.ToString() + "."
                        + Properties.FWVersionBase.Patch.ToString() + "."
                        + Properties.FWVersionBase.Revision.ToString();
                }
                else
                {
                    Properties.FWVersionBaseString = Properties.FWVersionBase.Major.ToString();
                }
            }
            // Freed only after PtrToStructure has copied the data out, since the managed copies
            // must not read released memory.
            Marshal.FreeHGlobal(baseFW);
            Marshal.FreeHGlobal(motorFW);
            Marshal.FreeHGlobal(WQRFW);
            Marshal.FreeHGlobal(steeringWheelFW);
            Marshal.FreeHGlobal(wheelButtonFW);

            //Get the available options
            Properties.IsTuningMenuSupported = PrivateIsTuningMenuSupported();
            Properties.IsWheelRumbleSupported = PrivateIsWheelRumbleSupported();
            Properties.IsPedalRumbleThrottleSupported = PrivateIsPedalRumbleThrottleSupported(Properties.WheelPedalType);
            Properties.IsPedalRumbleBrakeSupported = PrivateIsPedalRumbleBrakeSupported(Properties.WheelPedalType);
            Properties.IsLedFlagSupported = PrivateIsLedFlagSupported();
            Properties.IsRevLedSupported = PrivateIsRevLedSupported();
            Properties.IsRevLedBaseSupported = PrivateIsRevLedBaseSupported();
            Properties.IsRevLedRgbCapable = PrivateIsRevLedRGBCapable();
            Properties.IsLedDisplaySupported = PrivateIsLedDisplaySupported();
            Properties.IsItmDisplaySupported = PrivateIsItmDisplaySupported();
            Properties.IsLedButtonCapable = PrivateIsLedButtonCapable();
            Properties.IsBaseRGBCapable = PrivateIsBaseRGBCapable();
            // Both predicates read WheelModuleType, so they give the same answers as
            // IsPBMRConnected and IsPBMEConnected.
            Properties.IsWheelRimButtonModuleRallyConnected = PrivateIsButtonModuleRallyConnected();
            Properties.IsWheelRimButtonModuleEnduranceConnected = PrivateIsButtonModuleEnduranceConnected();
            Properties.IsWheelRimButtonModuleConnected = Properties.IsWheelRimButtonModuleRallyConnected || Properties.IsWheelRimButtonModuleEnduranceConnected;
            // Always true, so FullForceInterface is requested on every create while it is zero.
            Properties.IsFullForceSupported = PrivateIsFullForceSupported();
            Properties.IsBentleySteeringWheel = IsBentleySteeringWheel(Properties.SteeringWheelType);
            Properties.IsGTSWX = IsGTSWX(Properties.SteeringWheelType);
            Properties.ButtonLedType = PrivateButtonLedTypeGet(Properties.SteeringWheelType);

            // Reached whenever the handle was non-zero, however the individual SDK reads turned
            // out.
            return true;
        }

        /// <summary>
        /// Order sets precedence. The PSWBMW and GTSWX rims win over a rally module, and any other
        /// rim without a rally module gets UNINITIALIZED.
        /// </summary>
        private short PrivateButtonLedTypeGet(short SteeringWheelType)
        {
            if (SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PSWBMW)
                return WelmeniaJalnerioSdkLibAdaptor.BUTTONLED_TYPE.PBMW;
            if (SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX)
                return WelmeniaJalnerioSdkLibAdaptor.BUTTONLED_TYPE.GTSWX;

            // For example, a GTSWX rim with a PBMR module returns GTSWX from the check above,
            // while an UNKNOWN rim with a PBMR module returns PBMR here.
            if (Properties.IsWheelRimButtonModuleRallyConnected)
                return WelmeniaJalnerioSdkLibAdaptor.BUTTONLED_TYPE.PBMR;

            return WelmeniaJalnerioSdkLibAdaptor.BUTTONLED_TYPE.UNINITIALIZED;
        }

        /// <summary>
        /// Maps a module type to a rim type. UNINITIALIZED and MAX return false and leave
        /// SteeringWheelType unchanged. PBME and PBMR each write a fixed rim constant and return
        /// true. Any other module value returns true without changing SteeringWheelType.
        /// </summary>
        private bool DeviceWheelRimAltGet(int WheelModuleType, ref short SteeringWheelType)
        {
            if (WheelModuleType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.UNINITIALIZED ||
                WheelModuleType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.MAX)
            {
                return false; // Not Connected
            }
            else if (WheelModuleType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME)
            {
                SteeringWheelType = WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY;
                return true;
            }
            else if (WheelModuleType == WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR)
            {
                SteeringWheelType = WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWPVGT;
                return true;
            }
            return true;
        }

        /// <summary>
        /// Unlike IsPBMRConnected, this reads the module type from Properties rather than from a
        /// parameter, so it must run after WheelModuleType is set.
        /// </summary>
        private bool PrivateIsButtonModuleRallyConnected()
        {
            if (WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsButtonModuleEnduranceConnected()
        {
            if (WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each block acquires a handle only while its field is zero and, for most blocks, while
        /// the matching capability flag is set. ForceFeedback, LedButton, WheelCommand and
        /// Transducer are requested with no capability check. Each SDK result is stored in error,
        /// and a later call overwrites the previous one.
        /// </summary>
        private void PrivateInterfaceCreate(IntPtr pDeviceWheel, bool bRimChangedOnly = false)
        {
            int error = 0;

            if (IntPtr.Zero == ForceFeedbackInterface)
            {
                // new IntPtr() is IntPtr.Zero, and the adaptor writes the acquired handle back
                // through the ref argument.
                ForceFeedbackInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceForceFeedbackGet(pDeviceWheel, ref ForceFeedbackInterface);
            }

            if (IntPtr.Zero == FullForceInterface &&
                Properties.IsFullForceSupported)
            {
                FullForceInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceFullForceGet(pDeviceWheel, ref FullForceInterface);
            }

            if (IntPtr.Zero == Led7SegmentInterface &&
                Properties.IsLedDisplaySupported)
            {
                Led7SegmentInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceLed7SegmentGet(pDeviceWheel, ref Led7SegmentInterface);
            }

            // Skipped on a rim-only create, so a tuning-menu handle kept by
            // PrivateInterfaceDestroy is neither requested again nor replaced.
            if (bRimChangedOnly == false &&
                IntPtr.Zero == TuningMenuInterface &&
                Properties.IsTuningMenuSupported)
            {
                TuningMenuInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceTuningMenuGet(pDeviceWheel, ref TuningMenuInterface);
            }

            if (IntPtr.Zero == RumbleWheelInterface &&
                Properties.IsWheelRumbleSupported)
            {
                RumbleWheelInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceRumbleWheelGet(pDeviceWheel, ref RumbleWheelInterface);
            }

            if (IntPtr.Zero == RumblePedalViaBaseInterface &&
                (Properties.IsPedalRumbleThrottleSupported || Properties.IsPedalRumbleBrakeSupported))
            {
                RumblePedalViaBaseInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceRumbleWheelPedalGet(pDeviceWheel, ref RumblePedalViaBaseInterface);
            }

            if (IntPtr.Zero == LedRevsInterface &&
                Properties.IsRevLedSupported)
            {
                LedRevsInterface = new IntPtr();
                // The last argument false selects the steering-wheel rev LEDs. The base variant
                // below passes true with the same call.
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceLedRevsGet(pDeviceWheel, ref LedRevsInterface, false);
            }

            if (IntPtr.Zero == LedButtonInterface)
            {
                LedButtonInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceLedButtonsGet(pDeviceWheel, ref LedButtonInterface);
            }

            if (IntPtr.Zero == LedRevsBaseInterface &&
                Properties.IsRevLedBaseSupported)
            {
                LedRevsBaseInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceLedRevsGet(pDeviceWheel, ref LedRevsBaseInterface, true);
            }

            if (IntPtr.Zero == LedFlagInterface &&
                Properties.IsLedFlagSupported)
            {
                LedFlagInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceLedFlagGet(pDeviceWheel, ref LedFlagInterface);
            }

            if (IntPtr.Zero == ItmInterface &&
                Properties.IsItmDisplaySupported)
            {
                ItmInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceITMGet(pDeviceWheel, ref ItmInterface);
            }

            if (IntPtr.Zero == WheelCommandInterface)
            {
                WheelCommandInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceWheelCommandGet(pDeviceWheel, ref WheelCommandInterface);
            }

            if (IntPtr.Zero == TransducerInterface)
            {
                TransducerInterface = new IntPtr();
                error = WelmeniaJalnerioSdkLibAdaptor.InterfaceTransducerGet(pDeviceWheel, ref TransducerInterface);
            }

        }

        /// <summary>
        /// Releases each held handle under the INTERFACE_TYPE tag that matches the call that
        /// acquired it, then zeroes the field. A second call therefore finds nothing to release,
        /// and a later create acquires the handle again.
        /// </summary>
        private void PrivateInterfaceDestroy(bool bRimChangedOnly = false)
        {
            if (IntPtr.Zero != ForceFeedbackInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_FORCE_FEEDBACK, ForceFeedbackInterface);
                ForceFeedbackInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != FullForceInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_FULL_FORCE, FullForceInterface);
                FullForceInterface = IntPtr.Zero;
            }

            if (IntPtr.Zero != RumbleWheelInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_RUMBLE_WHEEL, RumbleWheelInterface);
                RumbleWheelInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != RumblePedalViaBaseInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_RUMBLE_PEDALS, RumblePedalViaBaseInterface);
                RumblePedalViaBaseInterface = IntPtr.Zero;
            }

            // A rim-only destroy keeps the tuning-menu handle so PrivateInterfaceCreate can keep
            // using it after the rim swap.
            if (bRimChangedOnly == false)
            {
                if (IntPtr.Zero != TuningMenuInterface)
                {
                    WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_TUNING_MENU, TuningMenuInterface);
                    TuningMenuInterface = IntPtr.Zero;
                }
            }
            if (IntPtr.Zero != Led7SegmentInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_LED_DISPLAY_SEVEN_SEGMENT, Led7SegmentInterface);
                Led7SegmentInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != LedRevsInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_LED_REVS_STEERING_WHEEL, LedRevsInterface);
                LedRevsInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != LedRevsBaseInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_LED_REVS_WHEEL_BASE, LedRevsBaseInterface);
                LedRevsBaseInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != LedFlagInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_LED_FLAG_STEERING_WHEEL, LedFlagInterface);
                LedFlagInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != LedButtonInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_LED_BUTTONS, LedButtonInterface);
                LedButtonInterface = IntPtr.Zero;
            }
            if (IntPtr.Zero != ItmInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_ITM, ItmInterface);
                ItmInterface = IntPtr.Zero;
            }

            if (IntPtr.Zero != WheelCommandInterface)
            {
                WelmeniaJalnerioSdkLibAdaptor.InterfaceDestroy(WelmeniaJalnerioSdkLibAdaptor.INTERFACE_TYPE.INTERFACETYPE_WHEEL, WheelCommandInterface);
                WheelCommandInterface = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Walks SDK device indices from 0 upward, writing each enumerated device into
        /// DeviceObject. It stops when enumeration fails or when a device name equals one of the
        /// five wheel names. It returns true only on a match, and DeviceObject then holds the
        /// matching device.
        /// </summary>
        private bool PrivateDeviceWheelObjectGet()
        {
            int deviceIndex = 0;
            bool deviceSuccess = true;
            bool ret = false;

            while (deviceSuccess)
            {
                // The post-increment passes the current index and advances it, so indices 0, 1, 2
                // and so on are tried in turn.
                deviceSuccess = WelmeniaJalnerioSdkLibAdaptor.DeviceEnumerate(deviceIndex++, ref DeviceObject);
                if (deviceSuccess)
                {
                    // A 512-character string is handed to the adaptor by ref to receive the device
                    // name, and the checks below require an exact match.
                    string typeName = new string(new char[512]);
                    WelmeniaJalnerioSdkLibAdaptor.DeviceNameGet(DeviceObject, ref typeName);
                    if (typeName == WelmeniaJalnerioSdkLibAdaptor.DEVICE_NAME.WHEEL_PORSCHE_NAME ||
                        typeName == WelmeniaJalnerioSdkLibAdaptor.DEVICE_NAME.WHEEL_CSR_NAME ||
                        typeName == WelmeniaJalnerioSdkLibAdaptor.DEVICE_NAME.WHEEL_CSW_NAME ||
                        typeName == WelmeniaJalnerioSdkLibAdaptor.DEVICE_NAME.WHEEL_CSL_NAME ||
                        typeName == WelmeniaJalnerioSdkLibAdaptor.DEVICE_NAME.WHEEL_DD_NAME)
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Keyed on WheelType, the base, not on the rim. Nine wheel types qualify.
        /// </summary>
        private bool PrivateIsTuningMenuSupported()
        {
            if (WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSWV25 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSLEPS4 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD10 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD10_PS4 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD20 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD_GT == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DDCSL == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSDD == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSDDPLUS == Properties.WheelType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// These two wheel types are a subset of those accepted by PrivateIsTuningMenuSupported.
        /// </summary>
        private bool PrivateIsDriftModeEnabled()
        {
            if (WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSWV25 == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSLEPS4 == Properties.WheelType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keyed only on the rim type. Five rim types qualify.
        /// </summary>
        private bool PrivateIsWheelRumbleSupported()
        {
            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRBMW == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORM == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRPORSCHE == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsLedFlagSupported()
        {
            // A PBME or PBMR module qualifies on its own, whatever the rim type.
            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsRevLedSupported()
        {
            // This early exit comes before the module checks below, so a PBME or PBMR module on an
            // UNKNOWN rim, for example one whose rim read failed, still yields false.
            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.UNINITIALIZED == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.UNKNOWN == Properties.SteeringWheelType)
            {
                return false;
            }

            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRPORSCHE == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRBMW == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWBMWV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORM == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWRS == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSSWF1ESV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSLRP1PS4 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSLRP1X == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSLRWRC == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.DDRGT == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType
                )
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsRevLedBaseSupported()
        {
            // Base rev LEDs depend on WheelType only, so a CSLE or CSLEPS4 wheel qualifies
            // whatever rim is fitted.
            if (WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSLE == Properties.WheelType ||
                WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.CSLEPS4 == Properties.WheelType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsRevLedRGBCapable()
        {
            // Two rim types or either module type enable RGB rev LEDs.
            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSWRFORMV2 == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType ||
                WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsLedButtonCapable()
        {
            // These three cases are the same ones PrivateButtonLedTypeGet maps to a real LED type,
            // so this flag is true exactly when ButtonLedType is not UNINITIALIZED.
            if (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PSWBMW == Properties.SteeringWheelType
                || WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType
                || WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
            {
                return true;
            }
            return false;
        }

        private bool PrivateIsBaseRGBCapable()
        {
            // Works as an exclusion list. The five listed bases are not RGB capable, and every
            // other value counts as capable, including UNINITIALIZED and any base type not named
            // here.
            if (WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLE_1_0 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLE_1_1 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSWV1 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSWV2 == Properties.BaseType ||
                WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.CSLEPS4 == Properties.BaseType)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The branches are checked in order. A PRHUB or CSUHV2 rim with a PBMR module gives true.
        /// A PRHUB rim without a PBME module gives false, and so does a rim of -1, UNINITIALIZED or
        /// UNKNOWN. Everything else gives true. For example, PRHUB with PBME falls through to true,
        /// and CSUHV2 with no module also gives true.
        /// </summary>
        private bool PrivateIsLedDisplaySupported()
        {
            if ((WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PRHUB == Properties.SteeringWheelType
                && WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType)
                ||
                (WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.CSUHV2 == Properties.SteeringWheelType
                && WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBMR == Properties.WheelModuleType))
            {
                return true;
            }
            else if ((WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.PRHUB == Properties.SteeringWheelType
                && WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME != Properties.WheelModuleType)
                ||
                (Properties.SteeringWheelType == -1
                || Properties.SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.UNINITIALIZED
                || (Properties.SteeringWheelType == WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.UNKNOWN))
                )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A constant true, so the FullForceSupported flag never gates anything off.
        /// </summary>
        private bool PrivateIsFullForceSupported()
        {
            return true;
        }

        private bool PrivateIsItmDisplaySupported()
        {
            // Mixes all four type fields: one module type, two wheel types, three base types and
            // two rim types. Any one match is enough.
            if (WelmeniaJalnerioSdkLibAdaptor.BUTTON_MODULE_TYPE.PBME == Properties.WheelModuleType
                || WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD10 == Properties.WheelType
                || WelmeniaJalnerioSdkLibAdaptor.WHEEL_TYPE.DD20 == Properties.WheelType
                || WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD1 == Properties.BaseType
                || WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD1_PS4 == Properties.BaseType
                || WelmeniaJalnerioSdkLibAdaptor.BASE_TYPE.PDD2 == Properties.BaseType
                || WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.GTSWX == Properties.SteeringWheelType
                || WelmeniaJalnerioSdkLibAdaptor.STEERINGWHEEL_TYPE.BENTLEY == Properties.SteeringWheelType)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads a value under HKEY_CURRENT_USER. It returns false when the subkey is missing, when
        /// the value is missing, because unboxing null throws and is caught, or when the value is
        /// not stored as an int. iReturnValue is changed only on success.
        /// </summary>
        private bool PrivateUtilRegistryKeyGet(string SubKey, string ValueName, ref int iReturnValue)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey);
                if (key == null)
                {
                    return false;
                }
                object value = key.GetValue(ValueName);
                key.Close();
                // The unboxing cast succeeds only for a value that comes back as a boxed int, such
                // as a DWORD. A QWORD or string value throws and leads to false.
                iReturnValue = (int)value;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private bool PrivateUtilRegistryKeySet(string SubKey, string ValueName, int value)
        {
            try
            {
                // Opens an existing subkey for writing without creating it. A missing subkey
                // leaves key null, so SetValue throws, the exception is caught, and the method
                // returns false.
                RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey, true);

                // The value is always written as a DWORD, the form that PrivateUtilRegistryKeyGet
                // can unbox back into an int.
                key.SetValue(ValueName, value, RegistryValueKind.DWord);
                key.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
