using System;
using System.Runtime.InteropServices;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor.Example
{
    /// <summary>
    /// Does a caller's part: fills the device collection from the library's notifications, drives
    /// each wrapper once on the active wheel and pedal, and shuts the library down.
    /// </summary>
    internal static class Program
    {
        private static EfsdDeviceCollection m_Devices = new EfsdDeviceCollection();

        // The library keeps these delegates, so they stay referenced here until Uninit.
        private static CallbackDeviceArrived m_CbDeviceArrived = DeviceArrived;
        private static CallbackDeviceRemoved m_CbDeviceRemoved = DeviceRemoved;
        private static CallbackItmPageSet m_CbPageSet = (PageIdx, IsFavoritePage) => Console.WriteLine($"  ITM page set: {PageIdx} (favourite {IsFavoritePage})");
        private static CallbackItmPageChanged m_CbItmChanged = DeviceId => Console.WriteLine($"  ITM parameters changed on display {DeviceId}");
        private static CallbackAnalysisPageChanged m_CbAnalysisChanged = () => Console.WriteLine("  ITM analysis page changed");

        private static void DeviceArrived(IntPtr Device, string DeviceName, int Type)
        {
            EfsdDevice.TYPE type;
            if (DEVICE_TYPE.DEVICE_WHEEL == Type)
            {
                type = EfsdDevice.TYPE.WHEEL;
            }
            else if (DEVICE_TYPE.DEVICE_PEDAL == Type)
            {
                type = EfsdDevice.TYPE.PEDAL;
            }
            else if (DEVICE_TYPE.DEVICE_SHIFTER == Type)
            {
                type = EfsdDevice.TYPE.SHIFTER;
            }
            else if (DEVICE_TYPE.DEVICE_HANDBRAKE == Type)
            {
                type = EfsdDevice.TYPE.HANDBRAKE;
            }
            else
            {
                return;
            }
            Console.WriteLine($"Arrived: {DeviceName}, added {m_Devices.Add(Device, DeviceName, type)}");
        }

        private static void DeviceRemoved(string DeviceName, int Type)
        {
            Console.WriteLine($"Removed: {DeviceName}, {m_Devices.Remove(DeviceName)}");
        }

        private static int Main()
        {
            if (false == m_Devices.Initialize(m_CbDeviceArrived, m_CbDeviceRemoved))
            {
                Console.WriteLine("The library did not initialize.");
                return 1;
            }
            DeviceExistingDetect();

            EfsdDeviceWheel wheel = m_Devices.ActiveWheelGet();
            EfsdDevicePedal pedal = m_Devices.ActivePedalGet();
            if (null == wheel || null == pedal)
            {
                Console.WriteLine("A wheel and a pedal are needed.");
                m_Devices.Uninitialize();
                Uninit();
                return 1;
            }

            EfsdDeviceWheelProperties p = wheel.Properties;
            Console.WriteLine($"Wheel {wheel.Name}: wheel type {p.WheelType}, base type {p.BaseType}, rim {p.SteeringWheelType}, module {p.WheelModuleType}, base firmware {p.FWVersionBaseString}");
            Console.WriteLine($"  rev LEDs {p.IsRevLedSupported}, flags {p.IsLedFlagSupported}, button LEDs {p.IsLedButtonCapable}, display {p.IsLedDisplaySupported}, ITM {p.IsItmDisplaySupported}, tuning menu {p.IsTuningMenuSupported}, rumble {p.IsWheelRumbleSupported}");
            Console.WriteLine($"Pedal {pedal.Name}: type {pedal.Properties.PedalType}, throttle rumble {pedal.Properties.IsPedalRumbleThrottleSupported}");

            EfsdInput input = new EfsdInput();
            input.DeviceWheelSet(wheel);
            Console.WriteLine($"Steering angle: {input.DeviceWheelRimAngleGet()} degrees");

            EfsdLedRev revLeds = new EfsdLedRev();
            revLeds.DeviceWheelSet(wheel, true);
            revLeds.SetLeds(FS_LED_COLOR.GREEN, FS_LED_COLOR.GREEN, FS_LED_COLOR.GREEN, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW,
                FS_LED_COLOR.YELLOW, FS_LED_COLOR.RED, FS_LED_COLOR.RED, FS_LED_COLOR.OFF, 100, 0, 0,
                p.SteeringWheelType, p.IsWheelRimButtonModuleEnduranceConnected);
            Console.WriteLine($"Rev LEDs: {revLeds.Count()}, LED 8 blue {revLeds.SetColor2(8, FS_LED_COLOR.BLUE, 100) && revLeds.SetOn(8) && revLeds.SubmitToDevice()}");

            EfsdLedFlag flagLeds = new EfsdLedFlag();
            flagLeds.DeviceWheelSet(wheel);
            flagLeds.SetLeds(FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, 100, 500, 500);
            Console.WriteLine("Flag LEDs: yellow, blinking every 500 ms");

            EfsdLedButton buttonLeds = new EfsdLedButton();
            buttonLeds.DeviceWheelSet(wheel);
            Console.WriteLine($"Button LEDs: {buttonLeds.Count()}, LED 0 cyan {buttonLeds.SetColor2(0, FS_LED_COLOR.CYAN) && buttonLeds.SetOn(0)}");

            EfsdLedThreeDigit display = new EfsdLedThreeDigit();
            display.DeviceWheelSet(wheel);
            Console.WriteLine($"Display: gear 3 {display.NumberSet(3, 1000, 3)}");

            EfsdForceFeedbackEffect effect = new EfsdForceFeedbackEffect();
            effect.Initialize();
            IntPtr spring = effect.ConditionalCreate(0, 5000, 5000, 10000, 10000, 0);
            effect.EffectInfoCreate(uint.MaxValue, 0, 10000, IntPtr.Zero, 1, 0, 0, spring, (uint)Marshal.SizeOf(typeof(FFB_CONDITIONAL)));
            EfsdForceFeedback forceFeedback = new EfsdForceFeedback();
            forceFeedback.DeviceWheelSet(wheel);
            IntPtr effectHandle = IntPtr.Zero;
            uint status = 0;
            Console.WriteLine($"Spring: download {forceFeedback.EffectDownload(FFB_EFFECT_TYPE.SPRING, effect.EffectInfo, DL_FLAG.ALLPARAMS, ref effectHandle)}, start {forceFeedback.EffectStart(effectHandle)}, "
                + $"status {forceFeedback.EffectStatus(effectHandle, ref status)} ({status}), stop {forceFeedback.EffectStop(effectHandle)}, destroy {forceFeedback.EffectDestroy(effectHandle)}");
            effect.Uninitialize();

            FFB_TD_EFFECT pulse = new FFB_TD_EFFECT();
            pulse.Amplitude = 500;
            pulse.Frequency = 50;
            pulse.Duration = 200;
            IntPtr pulseInfo = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FFB_TD_EFFECT)));
            Marshal.StructureToPtr(pulse, pulseInfo, false);
            EfsdForceFeedbackTransducer transducer = new EfsdForceFeedbackTransducer();
            transducer.DeviceWheelSet(wheel);
            Console.WriteLine($"Transducer: download {transducer.EffectDownload(FFB_TD_EFFECT_ID.SINE, pulseInfo, 0)}, start {transducer.EffectStart()}, stop {transducer.EffectStop(IntPtr.Zero)}");
            Marshal.FreeHGlobal(pulseInfo);

            EfsdRumbleMotor wheelRumble = new EfsdRumbleMotor();
            wheelRumble.DeviceRumbleMotorSet(wheel.RumbleWheelInterface, true);
            wheelRumble.VibrationSetOn(60, 40, 300);
            EfsdRumbleMotor pedalRumble = new EfsdRumbleMotor();
            pedalRumble.DeviceRumbleMotorSet(pedal.RumblePedalViaUsbInterface, false);
            pedalRumble.VibrationSetOn(80, 0, 150);
            Console.WriteLine("Rumble: wheel 60/40 for 300 ms, pedal 80/0 for 150 ms");

            EfsdTuningMenu tuningMenu = new EfsdTuningMenu();
            tuningMenu.DeviceWheelSet(wheel);
            bool tuningSet = tuningMenu.DataSet(1, 90, 80, 0, 100, 101, 0, -3, 100, 100, 100, 50, 0, 50, 0, 100, 0, 0, 1, 0, 40);
            int sen = 0, ff = 0, sho = 0, bli = 0, lin = 0, dea = 0, dri = 0, frc = 0, spr = 0, dpr = 0, ndp = 0, nfr = 0, brf = 0, brg = 0, fei = 0, mps = 0, apm = 0, inr = 0, nin = 0;
            bool tuningGot = tuningMenu.DataGet(ref sen, ref ff, ref sho, ref bli, ref lin, ref dea, ref dri, ref frc, ref spr, ref dpr, ref ndp, ref nfr, ref brf, ref brg, ref fei, ref mps, ref apm, ref inr, ref nin);
            Console.WriteLine($"Tuning menu: set {tuningSet}, get {tuningGot}: SEN {sen}, FF {ff}, DRI {dri}, clutch bite point {tuningMenu.ClutchBitePointGet()}");
            tuningMenu.Release();

            EfsdWheelCommand wheelCommand = new EfsdWheelCommand();
            wheelCommand.DeviceWheelSet(wheel);
            Console.WriteLine($"Button module refresh: {wheelCommand.ButtonModuleRefresh()}");

            EfsdITM itm = new EfsdITM();
            itm.DeviceWheelAndCallbacksSet(wheel, m_CbPageSet, m_CbPageSet, m_CbPageSet, m_CbItmChanged, m_CbAnalysisChanged);
            Console.WriteLine($"ITM: speed {itm.ParameterSet((int)FS_ITM_PARAM_ID.SPEED, 212.5f, DateTime.Now, 50, true)}");
            Console.WriteLine($"ITM: page 1 on the steering wheel {itm.PageSetStart(1, 1)}");

            m_Devices.Uninitialize();
            Uninit();
            return 0;
        }
    }
}
