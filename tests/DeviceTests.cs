using System;
using Xunit;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor.Tests
{
    public class DeviceTests : DeviceTestBase
    {
        [Fact]
        public void CollectionFollowsDevicesArrivingAndLeaving()
        {
            Assert.Equal(2, m_Devices.Count);
            Assert.Equal(DEVICE_NAME.WHEEL_DD_NAME, Wheel.Name);
            Assert.Equal(DEVICE_NAME.PEDAL_CSP_NAME, Pedal.Name);
            Assert.Same(Wheel, m_Devices.ActiveBaseGet());

            Assert.True(Stub.StubDeviceConnect(DEVICE_NAME.SHIFTER_NAME, DEVICE_TYPE.DEVICE_SHIFTER, 0, 0, 0, 0, 0));
            Assert.True(Stub.StubDeviceConnect(DEVICE_NAME.HANDBRAKE_NAME, DEVICE_TYPE.DEVICE_HANDBRAKE, 0, 0, 0, 0, 0));
            EfsdDeviceWheel second = WheelConnect(DEVICE_NAME.WHEEL_CSL_NAME, WHEEL_TYPE.CSLE, BASE_TYPE.CSLE_1_1, STEERINGWHEEL_TYPE.CSLRP1X);
            Assert.Equal(5, m_Devices.Count);
            Assert.Equal(2, m_Devices.CountWheel());
            Assert.Equal(2, DeviceWheelCount());
            Assert.Equal(DEVICE_NAME.SHIFTER_NAME, m_Devices.ActiveShifterGet().Name);
            Assert.Equal(DEVICE_NAME.HANDBRAKE_NAME, m_Devices.ActiveHandbrakeGet().Name);
            Assert.Equal(DEVICE_NAME.WHEEL_DD_NAME, Wheel.Name);

            // The active wheel leaves: the next wheel takes its role.
            Assert.True(Stub.StubDeviceDisconnect(DEVICE_NAME.WHEEL_DD_NAME));
            Assert.Equal(new[] { DEVICE_NAME.WHEEL_DD_NAME }, m_Removed);
            Assert.Same(second, Wheel);
            Assert.Equal(1, m_Devices.CountWheel());

            Assert.True(m_Devices.ActiveWheelSet(DEVICE_NAME.WHEEL_CSL_NAME));
            m_Devices.Release(second);
            Assert.Equal(IntPtr.Zero, second.DeviceObject);

            EfsdDevicePedal pedal = Pedal;
            m_Devices.Uninitialize();
            Assert.Equal(0, m_Devices.Count);
            Assert.Equal(IntPtr.Zero, pedal.DeviceObject);
            Assert.Equal(IntPtr.Zero, pedal.RumblePedalViaUsbInterface);

            // A restart hands out the freshly arrived devices, not the released ones.
            Assert.True(m_Devices.Initialize(m_CbDeviceArrived, m_CbDeviceRemoved));
            DeviceExistingDetect();
            Assert.NotSame(second, Wheel);
            Assert.NotEqual(IntPtr.Zero, Wheel.DeviceObject);
            Assert.NotSame(pedal, Pedal);
            Assert.Equal(1, m_Devices.CountWheel());
        }

        [Fact]
        public void CollectionRulesForAddAndRemove()
        {
            // Shifters and handbrakes are listed, and Add reports true for them.
            Assert.True(m_Devices.Add(new IntPtr(1), "Shifter", EfsdDevice.TYPE.SHIFTER));
            Assert.NotNull(m_Devices.DeviceGet("Shifter"));
            // A wheel whose Create fails is not listed.
            Assert.False(m_Devices.Add(IntPtr.Zero, "Ghost", EfsdDevice.TYPE.WHEEL));
            Assert.Null(m_Devices.DeviceGet("Ghost"));
            Assert.False(m_Devices.Remove("Ghost"));
            // The last pedal leaves: no pedal is active.
            Assert.True(m_Devices.Remove(DEVICE_NAME.PEDAL_CSP_NAME));
            Assert.Null(Pedal);
            Assert.Equal(0, m_Devices.CountPedal());
        }

        [Fact]
        public void WheelCreateReadsTypesFirmwareAndInterfaces()
        {
            EfsdDeviceWheelProperties p = Wheel.Properties;
            Assert.Equal(WHEEL_TYPE.DD20, p.WheelType);
            Assert.Equal(BASE_TYPE.PDD2, p.BaseType);
            Assert.Equal(STEERINGWHEEL_TYPE.CSWRFORMV2, p.SteeringWheelType);
            Assert.Equal(BUTTON_MODULE_TYPE.PBMR, p.WheelModuleType);
            Assert.Equal(PEDAL_TYPE.CSPV3, p.WheelPedalType);
            Assert.True(p.IsWheelRimAdvancedPaddleConnected);
            Assert.Equal(3, p.FWVersionSteeringWheel.Major);
            Assert.True(p.IsTuningMenuSupported && p.IsWheelRumbleSupported && p.IsLedFlagSupported && p.IsRevLedSupported
                && p.IsRevLedRgbCapable && p.IsLedDisplaySupported && p.IsItmDisplaySupported && p.IsLedButtonCapable
                && p.IsWheelRimButtonModuleRallyConnected && p.IsWheelRimButtonModuleConnected);
            Assert.False(p.IsRevLedBaseSupported);

            EfsdDeviceWheel w = Wheel;
            IntPtr[] held = { w.ForceFeedbackInterface, w.FullForceInterface, w.TransducerInterface, w.RumbleWheelInterface,
                w.RumblePedalViaBaseInterface, w.TuningMenuInterface, w.Led7SegmentInterface, w.LedRevsInterface,
                w.LedButtonInterface, w.LedFlagInterface, w.ItmInterface, w.WheelCommandInterface };
            Assert.DoesNotContain(IntPtr.Zero, held);
            Assert.Equal(IntPtr.Zero, w.LedRevsBaseInterface);

            w.Destroy();
            Assert.Equal(IntPtr.Zero, w.ForceFeedbackInterface);
            Assert.Equal(IntPtr.Zero, w.FullForceInterface);
            Assert.Equal(IntPtr.Zero, w.TuningMenuInterface);
            Assert.Equal(IntPtr.Zero, w.WheelCommandInterface);

            Assert.True(w.Refresh());
            Assert.NotEqual(IntPtr.Zero, w.ForceFeedbackInterface);
            Assert.NotEqual(IntPtr.Zero, w.TuningMenuInterface);
            Assert.Equal(1, w.TorqueModeGet());
        }

        [Fact]
        public void RimSwapIsDetectedAndTakenOver()
        {
            EfsdDeviceWheel w = Wheel;
            Assert.False(w.IsRimChangeDetected());
            IntPtr tuningMenu = w.TuningMenuInterface;

            Assert.True(Stub.StubDeviceConnect(w.Name, DEVICE_TYPE.DEVICE_WHEEL, WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.PSWBMW, 0, PEDAL_TYPE.CSPV3));
            Assert.True(w.IsRimChangeDetected());
            Assert.Equal(STEERINGWHEEL_TYPE.CSWRFORMV2, w.Properties.SteeringWheelType);

            Assert.True(w.SteeringWheelUpdate());
            Assert.Equal(STEERINGWHEEL_TYPE.PSWBMW, w.Properties.SteeringWheelType);
            Assert.False(w.Properties.IsWheelRimButtonModuleConnected);
            Assert.False(w.IsRimChangeDetected());

            // A rim-only refresh keeps the base's tuning menu open.
            w.Refresh(true);
            Assert.Equal(tuningMenu, w.TuningMenuInterface);
            Assert.Equal(BUTTONLED_TYPE.PBMW, w.Properties.ButtonLedType);
        }

        [Fact]
        public void SettingsChangedSubscription()
        {
            EfsdDeviceWheel w = Wheel;
            Assert.True(w.DeviceSettingsChangedEventSubscribe(new IntPtr(0x5A)));
            Assert.Equal("DeviceSettingsChangedSubscribe(FSDeviceWHEELDD20, 0x5a)", Stub.LastCommand);

            Assert.True(Stub.StubDeviceDisconnect(w.Name));
            Assert.False(w.DeviceSettingsChangedEventSubscribe(new IntPtr(0x5A)));
            w.DeviceObject = IntPtr.Zero;
            Assert.False(w.DeviceSettingsChangedEventSubscribe(new IntPtr(0x5A)));
        }

        [Fact]
        public void PedalCreateFindsThePedalByName()
        {
            EfsdDevicePedal pedal = Pedal;
            Assert.Equal(PEDAL_TYPE.CSPV3, pedal.Properties.PedalType);
            Assert.True(pedal.Properties.IsPedalRumbleThrottleSupported);
            Assert.True(pedal.Properties.IsPedalRumbleBrakeSupported);
            Assert.NotEqual(IntPtr.Zero, pedal.RumblePedalViaUsbInterface);
        }

        [Fact]
        public void PedalRulesForNameAndType()
        {
            // With no pedal of a known name connected, a pedal under another name is not listed.
            Assert.True(Stub.StubDeviceDisconnect(DEVICE_NAME.PEDAL_CSP_NAME));
            Assert.True(Stub.StubDeviceConnect(DEVICE_NAME.UNKNOWN_NAME, DEVICE_TYPE.DEVICE_PEDAL, 0, 0, 0, 0, PEDAL_TYPE.CSPV3));
            Assert.Null(m_Devices.DeviceGet(DEVICE_NAME.UNKNOWN_NAME));

            // A CSL pedal of a type without rumble gets no rumble interface.
            Assert.True(Stub.StubDeviceConnect(DEVICE_NAME.PEDAL_CSL_NAME, DEVICE_TYPE.DEVICE_PEDAL, 0, 0, 0, 0, PEDAL_TYPE.CSLEP));
            EfsdDevicePedal pedal = Pedal;
            Assert.Equal(DEVICE_NAME.PEDAL_CSL_NAME, pedal.Name);
            Assert.Equal(PEDAL_TYPE.CSLEP, pedal.Properties.PedalType);
            Assert.False(pedal.Properties.IsPedalRumbleThrottleSupported);
            Assert.Equal(IntPtr.Zero, pedal.RumblePedalViaUsbInterface);

            // A load-cell CSL pedal gets the interface, though not the rumble flags.
            Assert.True(Stub.StubDeviceConnect(DEVICE_NAME.PEDAL_CSL_NAME, DEVICE_TYPE.DEVICE_PEDAL, 0, 0, 0, 0, PEDAL_TYPE.CSLPLCK));
            Assert.True(pedal.Create());
            Assert.False(pedal.Properties.IsPedalRumbleBrakeSupported);
            Assert.NotEqual(IntPtr.Zero, pedal.RumblePedalViaUsbInterface);
        }

        [Fact]
        public void WheelCapabilityRules()
        {
            // Base types that some wheels cannot report are taken from the wheel type.
            Assert.Equal(BASE_TYPE.CSLE_1_1, WheelConnect("W1", WHEEL_TYPE.CSLE, BASE_TYPE.UNINITIALIZED, STEERINGWHEEL_TYPE.CSLRP1X).Properties.BaseType);
            Assert.Equal(BASE_TYPE.CSWV1, WheelConnect("W2", WHEEL_TYPE.CSW, BASE_TYPE.UNINITIALIZED, STEERINGWHEEL_TYPE.CSWRBMW).Properties.BaseType);
            Assert.Equal(BASE_TYPE.CSWV2, WheelConnect("W3", WHEEL_TYPE.CSWV2, BASE_TYPE.UNINITIALIZED, STEERINGWHEEL_TYPE.CSWRBMW).Properties.BaseType);
            Assert.Equal(BASE_TYPE.UNINITIALIZED, WheelConnect("W4", WHEEL_TYPE.DD10, BASE_TYPE.UNINITIALIZED, STEERINGWHEEL_TYPE.CSWRBMW).Properties.BaseType);

            // Base rev LEDs only on the CSLE wheels; only then is their interface obtained.
            EfsdDeviceWheel csle = (EfsdDeviceWheel)m_Devices.DeviceGet("W1");
            Assert.True(csle.Properties.IsRevLedBaseSupported);
            Assert.NotEqual(IntPtr.Zero, csle.LedRevsBaseInterface);
            csle.Destroy();
            Assert.Equal(IntPtr.Zero, csle.LedRevsBaseInterface);
            Assert.True(WheelConnect("W5", WHEEL_TYPE.CSLEPS4, BASE_TYPE.CSLEPS4, STEERINGWHEEL_TYPE.CSLRP1PS4).Properties.IsRevLedBaseSupported);
            Assert.False(Wheel.Properties.IsRevLedBaseSupported);

            // The LED display.
            Assert.True(WheelConnect("D1", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.PRHUB, BUTTON_MODULE_TYPE.PBMR).Properties.IsLedDisplaySupported);
            Assert.True(WheelConnect("D2", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.CSUHV2, BUTTON_MODULE_TYPE.PBMR).Properties.IsLedDisplaySupported);
            Assert.False(WheelConnect("D3", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.PRHUB).Properties.IsLedDisplaySupported);
            Assert.True(WheelConnect("D4", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.PRHUB, BUTTON_MODULE_TYPE.PBME).Properties.IsLedDisplaySupported);
            EfsdDeviceWheel noRim = WheelConnect("D5", WHEEL_TYPE.DD20, BASE_TYPE.GTDDPRO, STEERINGWHEEL_TYPE.UNINITIALIZED);
            Assert.False(noRim.Properties.IsLedDisplaySupported);
            Assert.Equal(IntPtr.Zero, noRim.Led7SegmentInterface);
            Assert.Equal(STEERINGWHEEL_TYPE.UNKNOWN, noRim.Properties.SteeringWheelType);

            // The V2.5 wheel on a direct-drive base.
            Assert.True(WheelConnect("V1", WHEEL_TYPE.CSWV25, BASE_TYPE.PDD1, STEERINGWHEEL_TYPE.CSWRBMW).Properties.IsBaseDDCompV25Enabled);
            Assert.True(WheelConnect("V2", WHEEL_TYPE.CSWV25, BASE_TYPE.CSLDD, STEERINGWHEEL_TYPE.CSWRBMW).Properties.IsBaseDDCompV25Enabled);
            Assert.False(WheelConnect("V3", WHEEL_TYPE.CSWV25, BASE_TYPE.CSWV25, STEERINGWHEEL_TYPE.CSWRBMW).Properties.IsBaseDDCompV25Enabled);
            Assert.False(WheelConnect("V4", WHEEL_TYPE.DD20, BASE_TYPE.PDD1, STEERINGWHEEL_TYPE.CSWRBMW).Properties.IsBaseDDCompV25Enabled);

            // Button LED types: the rim types come before the rally module.
            Assert.Equal(BUTTONLED_TYPE.PBMW, WheelConnect("B1", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.PSWBMW, BUTTON_MODULE_TYPE.PBMR).Properties.ButtonLedType);
            Assert.Equal(BUTTONLED_TYPE.GTSWX, WheelConnect("B2", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.GTSWX, BUTTON_MODULE_TYPE.PBMR).Properties.ButtonLedType);
            Assert.Equal(BUTTONLED_TYPE.PBMR, Wheel.Properties.ButtonLedType);
            Assert.Equal(BUTTONLED_TYPE.UNINITIALIZED, WheelConnect("B3", WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.CSWRFORMV2, BUTTON_MODULE_TYPE.PBME).Properties.ButtonLedType);

            // The firmware string: the full version on GTDDPRO and CSLDD bases, the major number
            // elsewhere, and nothing when the rim type could not be read.
            Assert.Equal("1.2.3.4", WheelConnect("F1", WHEEL_TYPE.DD_GT, BASE_TYPE.GTDDPRO, STEERINGWHEEL_TYPE.CSWRBMW).Properties.FWVersionBaseString);
            Assert.Equal("1", Wheel.Properties.FWVersionBaseString);
            Assert.Equal("", noRim.Properties.FWVersionBaseString);
        }
    }
}
