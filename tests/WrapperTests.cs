/*
 * Xunit tests that drive each wrapper class against a DD20 wheel, a CSL wheel and a pedal, then
 * check the text of the last command recorded in Stub.LastCommand or the values read back. Most
 * tests create a wrapper, bind it to a device with its DeviceWheelSet-style setter, and only then
 * call it. Calls that should do nothing are checked by asserting that LastCommand still holds the
 * command from an earlier step. Some tests change raw device state through Stub setters before
 * reading it. The tests allocate and free their own native buffers, and they keep callback
 * delegates alive with GC.KeepAlive.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor.Tests
{
    /// <summary>
    /// One test a wrapper, each on the active wheel or pedal of the collection.
    /// </summary>
    public class WrapperTests : DeviceTestBase
    {
        [Fact]
        public void SteeringAngleIsMappedToDegrees()
        {
            // The wrapper has to be bound to the wheel before any read. Before the stub is given a
            // raw value, the reading is 0 degrees.
            EfsdInput input = new EfsdInput();
            input.DeviceWheelSet(Wheel);
            Assert.Equal(0, input.DeviceWheelRimAngleGet());
            Assert.True(Stub.StubRimAngleSet(Wheel.Name, 0));
            // Raw 0 and 65535 are the two ends, -450 and +450 degrees, so the range spans 900
            // degrees. Raw 36408 gives -450 + 36408 × 900 / 65535 ≈ 49.995, which the assert
            // expects as 50.
            Assert.Equal(-450, input.DeviceWheelRimAngleGet());
            Assert.True(Stub.StubRimAngleSet(Wheel.Name, 65535));
            Assert.Equal(450, input.DeviceWheelRimAngleGet());
            Assert.True(Stub.StubRimAngleSet(Wheel.Name, 36408));
            Assert.Equal(50, input.DeviceWheelRimAngleGet());
        }

        [Fact]
        public void ButtonModuleRefresh()
        {
            EfsdWheelCommand command = new EfsdWheelCommand();
            command.DeviceWheelSet(Wheel);
            Assert.True(command.ButtonModuleRefresh());
            // The expected string names the device and module 2, so a maintainer can see which
            // module the refresh targets.
            Assert.Equal("InterfaceWheelCommandBmeRefresh(FSDeviceWHEELDD20, module 2)", Stub.LastCommand);

            // Without a button module the refresh fails.
            Assert.True(Stub.StubDeviceConnect(Wheel.Name, DEVICE_TYPE.DEVICE_WHEEL, WHEEL_TYPE.DD20, BASE_TYPE.PDD2, STEERINGWHEEL_TYPE.CSWRFORMV2, 0, 0));
            // After the reconnect with the two trailing zeros, the same command object is reused,
            // and its refresh now reports false.
            Assert.False(command.ButtonModuleRefresh());
        }

        [Fact]
        public void RevLedsOnTheRimAndTheBase()
        {
            EfsdLedRev rim = new EfsdLedRev();
            rim.DeviceWheelSet(Wheel, true);
            // The FS_LED_COLOR values appear in the command as 0x00FF00, 0xFFFF00 and 0xFF0000.
            // The string also shows the boolean false as 0.
            rim.SetLeds(FS_LED_COLOR.GREEN, FS_LED_COLOR.GREEN, FS_LED_COLOR.GREEN, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW, FS_LED_COLOR.YELLOW,
                FS_LED_COLOR.RED, FS_LED_COLOR.RED, FS_LED_COLOR.RED, 80, 100, 50, 10, false, 0);
            Assert.Equal("RevLedSetLeds(FSDeviceWHEELDD20, rim, 0x00FF00, 0x00FF00, 0x00FF00, 0xFFFF00, 0xFFFF00, 0xFFFF00, 0xFF0000, 0xFF0000, 0xFF0000, 80, 100, 50, 10, 0, 0)", Stub.LastCommand);
            // The rim of the DD20 reports 9 rev LEDs, one for each colour given to SetLeds.
            Assert.Equal(9, rim.Count());

            // Per-LED edits reach the LEDs with the submit.
            Assert.True(rim.SetColor1(0, 0, 0, 100));
            Assert.True(rim.SetOff(8));
            Assert.True(rim.SubmitToDevice());
            // The submit sends all nine colours in order. LED 0 now shows 0x0000FF and LED 8 shows
            // 0x000000. LEDs 1 to 7 keep the colours from SetLeds, so per-LED edits start from the
            // last SetLeds state.
            Assert.Equal("RevLedSubmitToDevice(FSDeviceWHEELDD20, 0x0000FF 0x00FF00 0x00FF00 0xFFFF00 0xFFFF00 0xFFFF00 0xFF0000 0xFF0000 0x000000)", Stub.LastCommand);
            rim.BlinkStart(2, 5);
            Assert.Equal("RevLedBlinkStart(FSDeviceWHEELDD20, rim, 2, 5)", Stub.LastCommand);
            rim.MirrorEnable(true);
            // Mirroring is sent as a base command even though it is called on the rim object. true
            // is passed as 1.
            Assert.Equal("RevLedBaseMirrorEnable(FSDeviceWHEELDD20, 1)", Stub.LastCommand);
            rim.Stop();
            Assert.Equal("RevLedStop(FSDeviceWHEELDD20, rim)", Stub.LastCommand);

            // The DD20 has no base rev LEDs, so the base's calls do nothing.
            EfsdLedRev ddBase = new EfsdLedRev();
            ddBase.DeviceWheelSet(Wheel, false);
            ddBase.BlinkStop();
            // LastCommand is unchanged from the rim's Stop. This is how the test shows that the
            // base object sent nothing.
            Assert.Equal("RevLedStop(FSDeviceWHEELDD20, rim)", Stub.LastCommand);

            EfsdLedRev csleBase = new EfsdLedRev();
            // WheelConnect binds a second device, a CSL wheel with a CSLE base, which does have
            // base rev LEDs.
            csleBase.DeviceWheelSet(WheelConnect(DEVICE_NAME.WHEEL_CSL_NAME, WHEEL_TYPE.CSLE, BASE_TYPE.CSLE_1_1, STEERINGWHEEL_TYPE.CSLRP1X), false);
            // This overload takes plain integers as colours and one argument fewer. The colours
            // appear as their hex values, and the string still shows 0 for the missing trailing
            // argument.
            csleBase.SetLeds(1, 2, 3, 4, 5, 6, 7, 8, 9, 100, 0, 0, 7, false);
            Assert.Equal("RevLedSetLeds(FSDeviceWheelCSL, base, 0x000001, 0x000002, 0x000003, 0x000004, 0x000005, 0x000006, 0x000007, 0x000008, 0x000009, 100, 0, 0, 7, 0, 0)", Stub.LastCommand);
            csleBase.BlinkStop();
            // On this base, BlinkStop is sent as its own command, while the rim's Stop was sent as
            // RevLedStop.
            Assert.Equal("RevLedBlinkStop(FSDeviceWheelCSL, base)", Stub.LastCommand);
        }

        [Fact]
        public void FlagLeds()
        {
            EfsdLedFlag flags = new EfsdLedFlag();
            flags.DeviceWheelSet(Wheel);
            flags.SetLeds(FS_LED_COLOR.BLUE, 0, FS_LED_COLOR.BLUE, 0, FS_LED_COLOR.BLUE, 0, 60, 250, 250);
            // Colour 0 is passed where no colour is wanted, and it shows as 0x000000.
            Assert.Equal("LedFlagsSetLeds(FSDeviceWHEELDD20, 0x0000FF, 0x000000, 0x0000FF, 0x000000, 0x0000FF, 0x000000, 60, 250, 250)", Stub.LastCommand);
            flags.BlinkStart(3, 1);
            Assert.Equal("LedFlagsBlinkStart(FSDeviceWHEELDD20, 3, 1)", Stub.LastCommand);
            flags.BlinkStop();
            Assert.Equal("LedFlagsBlinkStop(FSDeviceWHEELDD20)", Stub.LastCommand);
            flags.Stop();
            Assert.Equal("LedFlagsStop(FSDeviceWHEELDD20)", Stub.LastCommand);

            // Without a wheel nothing reaches a device.
            flags.DeviceWheelSet(null);
            flags.BlinkStart(3, 1);
            // After unbinding with null, LastCommand still shows the previous Stop, so BlinkStart
            // sent nothing and raised no error.
            Assert.Equal("LedFlagsStop(FSDeviceWHEELDD20)", Stub.LastCommand);
        }

        [Fact]
        public void ButtonLeds()
        {
            EfsdLedButton buttons = new EfsdLedButton();
            buttons.DeviceWheelSet(Wheel);
            // The DD20 reports 12 button LEDs, so index 11 is the last valid one.
            Assert.Equal(12, buttons.Count());
            Assert.True(buttons.SetColor1(11, 100, 0, 0));
            // The three colour arguments become the packed value 0xFF0000, and the last argument,
            // 100, is passed through as given.
            Assert.Equal("LedButtonSetColor1(FSDeviceWHEELDD20, 11, on 0, 0xFF0000, 100)", Stub.LastCommand);
            Assert.True(buttons.SetColor2(0, FS_LED_COLOR.ORANGE, 40));
            // SetColor2 takes a named colour and a separate value. ORANGE is sent as 0xFF3700.
            Assert.Equal("LedButtonSetColor2(FSDeviceWHEELDD20, 0, on 0, 0xFF3700, 40)", Stub.LastCommand);
            Assert.True(buttons.SetOn(0));
            Assert.True(buttons.SetOff(0));
            Assert.True(buttons.SetBrightness(0, 70));
            Assert.True(buttons.SaveColor());
            Assert.True(buttons.SaveBrightness());
            Assert.True(buttons.SaveDefaultColor(false));

            // Rev LED mode starts disabled on a freshly bound wrapper. Enable and disable each
            // report true only when the state changes.
            Assert.False(buttons.IsRevLedModeEnabled());
            Assert.True(buttons.RevLedModeEnable(true));
            Assert.True(buttons.IsRevLedModeEnabled());
            Assert.True(buttons.RevLedModeDisable());
            Assert.False(buttons.IsRevLedModeEnabled());
            // Already off: the disable reports false.
            Assert.False(buttons.RevLedModeDisable());
        }

        [Fact]
        public void ThreeDigitDisplay()
        {
            EfsdLedThreeDigit display = new EfsdLedThreeDigit();
            display.DeviceWheelSet(Wheel);
            Assert.True(display.NumberSet(42, 500, 2));
            // The number 42 is right-aligned into three characters as " 42". The other two
            // arguments are passed through unchanged.
            Assert.Equal("Led7SegmentDisplayStart(FSDeviceWHEELDD20, \" 42\", 500, 2)", Stub.LastCommand);
            // Each character is made uppercase.
            Assert.True(display.AlphaSet('n', 'e', 'u', false, 0, 1));
            Assert.Equal("Led7SegmentDisplayStart(FSDeviceWHEELDD20, \"NEU\", 0, 1)", Stub.LastCommand);
            Assert.True(display.Clear(1));
            // Clear(1) blanks only the middle character of "NEU" and leaves the others. The
            // command sent afterwards carries 0 and 3, not the 0 and 1 given to AlphaSet.
            Assert.Equal("Led7SegmentDisplayStart(FSDeviceWHEELDD20, \"N U\", 0, 3)", Stub.LastCommand);
            Assert.True(display.Clear());
            // Clear with no argument blanks all three positions.
            Assert.Equal("Led7SegmentDisplayStart(FSDeviceWHEELDD20, \"   \", 0, 3)", Stub.LastCommand);
            display.Stop();
            Assert.Equal("Led7SegmentStop(FSDeviceWHEELDD20)", Stub.LastCommand);
        }

        [Fact]
        public void ForceFeedbackSpringPlaysAndStops()
        {
            EfsdForceFeedbackEffect effect = new EfsdForceFeedbackEffect();
            // Initialize must succeed before the create calls. Their results are native buffers,
            // and Uninitialize releases them at the end.
            Assert.True(effect.Initialize());
            IntPtr spring = effect.ConditionalCreate(0, 6000, 6000, 10000, 10000, 100);
            IntPtr envelope = effect.EnvelopeCreate(0, 0, 0, 0);
            // The spring condition is attached to the effect info together with its size, taken
            // from FFB_CONDITIONAL. The envelope is passed in as well.
            IntPtr info = effect.EffectInfoCreate(1000, 0, 8000, envelope, 1, 0, 0, spring, (uint)Marshal.SizeOf(typeof(FFB_CONDITIONAL)));

            EfsdForceFeedback ffb = new EfsdForceFeedback();
            ffb.DeviceWheelSet(Wheel);
            IntPtr handle = IntPtr.Zero;
            uint status = 0;
            // Download fills handle by reference. The flag combination shows in the command as
            // 0x100003FF, and the effect type shows as 7.
            Assert.Equal(ERROR.SUCCESS, ffb.EffectDownload(FFB_EFFECT_TYPE.SPRING, info, DL_FLAG.ALLPARAMS | DL_FLAG.START, ref handle));
            Assert.Equal("EffectForceFeedbackDownload(FSDeviceWHEELDD20, 7, duration 1000, gain 8000, flag 0x100003FF)", Stub.LastCommand);
            // The effect keeps the downloaded handle, and Uninitialize frees only its own buffers.
            effect.EffectHandle = handle;
            Assert.Equal(ERROR.SUCCESS, ffb.EffectStatus(handle, ref status));
            // Because START was part of the download flags, the effect is already playing without
            // a separate EffectStart.
            Assert.Equal(FFB_EFFECT_STATUS.PLAYING, status);
            Assert.Equal(ERROR.SUCCESS, ffb.EffectStop(handle));
            Assert.Equal(ERROR.SUCCESS, ffb.EffectStatus(handle, ref status));
            Assert.Equal(FFB_EFFECT_STATUS.STOPPED, status);
            Assert.Equal(ERROR.SUCCESS, ffb.EffectStart(handle));
            // The handle stored on the effect object is the one returned by the download, so
            // either value would address the same effect.
            Assert.Equal(ERROR.SUCCESS, ffb.EffectDestroy(effect.EffectHandle));
            effect.Uninitialize();
        }

        [Fact]
        public void TransducerPlaysItsEffect()
        {
            FFB_TD_EFFECT pulse = new FFB_TD_EFFECT();
            pulse.Amplitude = 500;
            pulse.Frequency = 40;
            pulse.Duration = 120;
            IntPtr info = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(FFB_TD_EFFECT)));
            // The structure is copied into unmanaged memory, and the download reads it from there.
            // The same buffer is rewritten later, before the second download.
            Marshal.StructureToPtr(pulse, info, false);

            EfsdForceFeedbackTransducer transducer = new EfsdForceFeedbackTransducer();
            transducer.DeviceWheelSet(Wheel);
            // Nothing to play before a download.
            Assert.NotEqual(ERROR.SUCCESS, transducer.EffectStart());
            Assert.Equal(ERROR.SUCCESS, transducer.EffectDownload(FFB_TD_EFFECT_ID.RECTANGULAR, info, 0));
            // The RECTANGULAR id shows as 1, and the amplitude, frequency and duration appear
            // exactly as written into the buffer.
            Assert.Equal("EffectForceFeedbackTransducerDownload(FSDeviceWHEELDD20, 1, amplitude 500, frequency 40, duration 120, flag 0x0)", Stub.LastCommand);
            Assert.Equal(ERROR.SUCCESS, transducer.EffectStart());
            // The transducer keeps its own current effect, so stop and destroy are called with
            // IntPtr.Zero rather than a handle.
            Assert.Equal(ERROR.SUCCESS, transducer.EffectStop(IntPtr.Zero));
            Assert.Equal(ERROR.SUCCESS, transducer.EffectDestroy(IntPtr.Zero));
            // After the destroy, start fails again, just as it did before the first download.
            Assert.NotEqual(ERROR.SUCCESS, transducer.EffectStart());

            pulse.Frequency = 10;
            Marshal.StructureToPtr(pulse, info, false);
            // The same pulse with frequency 10 is rejected with INVALID_PARAMETER, while 40 was
            // accepted.
            Assert.Equal(ERROR.INVALID_PARAMETER, transducer.EffectDownload(FFB_TD_EFFECT_ID.SINE, info, 0));
            // The buffer belongs to the test, so the test frees it after the last download that
            // uses it.
            Marshal.FreeHGlobal(info);
        }

        [Fact]
        public void RumbleOnTheWheelAndThePedal()
        {
            EfsdRumbleMotor wheelRumble = new EfsdRumbleMotor();
            // The boolean picks the label in the command: true gives "wheel" and false gives
            // "pedal". The pedal is reached through its USB rumble interface.
            wheelRumble.DeviceRumbleMotorSet(Wheel.RumbleWheelInterface, true);
            EfsdRumbleMotor pedalRumble = new EfsdRumbleMotor();
            pedalRumble.DeviceRumbleMotorSet(Pedal.RumblePedalViaUsbInterface, false);

            // The three values are passed to the device in the same order as given.
            wheelRumble.VibrationSetOn(30, 70, 400);
            Assert.Equal("RumbleMotorSetOn(FSDeviceWHEELDD20, wheel, 30, 70, 400)", Stub.LastCommand);
            pedalRumble.VibrationSetOn(90, 10, 100);
            Assert.Equal("RumbleMotorSetOn(FSDevicePedalCSP, pedal, 90, 10, 100)", Stub.LastCommand);
            wheelRumble.VibrationSetOff();
            Assert.Equal("RumbleMotorSetOff(FSDeviceWHEELDD20, wheel)", Stub.LastCommand);
            pedalRumble.Stop();
            Assert.Equal("RumbleMotorStop(FSDevicePedalCSP, pedal)", Stub.LastCommand);

            // A zero interface makes every call a no-op.
            EfsdRumbleMotor none = new EfsdRumbleMotor();
            none.DeviceRumbleMotorSet(IntPtr.Zero, true);
            none.VibrationSetOn(1, 1, 1);
            // LastCommand still shows the pedal's Stop, which proves the unbound motor sent
            // nothing.
            Assert.Equal("RumbleMotorStop(FSDevicePedalCSP, pedal)", Stub.LastCommand);
        }

        [Fact]
        public void TuningMenuSetsAndReadsTheSetup()
        {
            int changes = 0;
            // The callback only counts notifications. The total is checked after all the calls
            // that change data.
            CallbackTmDataChanged changed = () => changes++;
            EfsdTuningMenu menu = new EfsdTuningMenu();
            menu.DeviceWheelSet(Wheel);
            Assert.True(menu.DataEventSubscribe(changed));

            // DataSet takes 21 values. The leading 2 is read back later as the setup index, and
            // the trailing 35 as the clutch bite point.
            Assert.True(menu.DataSet(2, 54, 70, 0, 90, 80, 1, -7, 110, 95, 85, 40, 3, 60, 2, 77, 5, 1, 9, 4, 35));
            int sen = 0, ff = 0, sho = 0, bli = 0, lin = 0, dea = 0, dri = 0, frc = 0, spr = 0, dpr = 0, ndp = 0, nfr = 0, brf = 0, brg = 0, fei = 0, mps = 0, apm = 0, inr = 0, nin = 0;
            Assert.True(menu.DataGet(ref sen, ref ff, ref sho, ref bli, ref lin, ref dea, ref dri, ref frc, ref spr, ref dpr, ref ndp, ref nfr, ref brf, ref brg, ref fei, ref mps, ref apm, ref inr, ref nin));
            // The expected values are the set values without the leading 2 and the trailing 35.
            // The 0 sits sixth in the read order, not third as in the set order.
            Assert.Equal(new[] { 54, 70, 90, 80, 1, 0, -7, 110, 95, 85, 40, 3, 60, 2, 77, 5, 1, 9, 4 },
                new[] { sen, ff, sho, bli, lin, dea, dri, frc, spr, dpr, ndp, nfr, brf, brg, fei, mps, apm, inr, nin });
            Assert.Equal(35, menu.ClutchBitePointGet());
            int setup = 0;
            Assert.True(menu.DataGet(ref setup));
            Assert.Equal(2, setup);
            // DataGetFFS reads the same value that the long DataGet returned as lin.
            Assert.True(menu.DataGetFFS(ref lin));
            Assert.Equal(1, lin);

            Assert.True(menu.SetupIndexSet(4));
            Assert.True(menu.DataGet(ref setup));
            Assert.Equal(4, setup);
            Assert.True(menu.DataReset());
            Assert.True(menu.DataGet(ref setup));
            // DataReset returns the setup index to 0.
            Assert.Equal(0, setup);
            Assert.False(menu.TuningMenuIsSimplified());
            Assert.True(menu.TuningMenuModeToggle());
            Assert.True(menu.TuningMenuIsSimplified());
            // The count of 4 equals the number of changing calls made above: DataSet,
            // SetupIndexSet, DataReset and TuningMenuModeToggle.
            Assert.Equal(4, changes);

            Assert.True(menu.TuningMenuIsAutoSetupAvailable());
            Assert.Equal(1, menu.TorqueModeGet());
            Assert.Equal(20.0f, menu.MaxTorqueGet());
            Assert.False(menu.LedButtonsRevLedModeGet());
            // Release is called before the delegate is let go. GC.KeepAlive keeps the delegate
            // reachable until this point, so it cannot be collected while the menu may still call
            // it.
            menu.Release();
            GC.KeepAlive(changed);
        }

        [Fact]
        public void InTrackMonitorShowsParametersAndPages()
        {
            string pages = "";
            int analysisChanges = 0;
            // Each page-set callback writes a tag for its display device, so the combined string
            // records which callback fired and in what order.
            CallbackItmPageSet wbPageSet = (PageIdx, IsFavoritePage) => pages += $"base {PageIdx} {IsFavoritePage};";
            CallbackItmPageSet swPageSet = (PageIdx, IsFavoritePage) => pages += $"sw {PageIdx} {IsFavoritePage};";
            CallbackItmPageSet bmePageSet = (PageIdx, IsFavoritePage) => pages += $"bme {PageIdx} {IsFavoritePage};";
            CallbackItmPageChanged paramsChanged = DeviceId => pages += $"params {DeviceId};";
            CallbackAnalysisPageChanged analysisChanged = () => analysisChanges++;

            EfsdITM itm = new EfsdITM();
            // All callbacks are registered together with the wheel, before Enable.
            itm.DeviceWheelAndCallbacksSet(Wheel, wbPageSet, swPageSet, bmePageSet, paramsChanged, analysisChanged);
            Assert.True(itm.Enable(true));

            // DateTime.MaxValue and 0 are passed through as the remaining arguments.
            Assert.True(itm.ParameterSet((int)FS_ITM_PARAM_ID.SPEED, 187.5f, DateTime.MaxValue, 0));
            Assert.True(itm.ParameterSubmitAll());
            Assert.Equal("ItmParameterSubmitAll(FSDeviceWHEELDD20)", Stub.LastCommand);
            Assert.True(itm.UnitSet((int)FS_ITM_PARAM_ID.SPEED, (int)FS_ITM_PARAM_UNIT.SPEED_MPH));
            Assert.True(itm.UnitSubmitAll());

            ITM_SUBSCRIBED_DATA data = new ITM_SUBSCRIBED_DATA();
            // The array is sized before the call, and SubscribedParamsGet fills this array in
            // place.
            data.ParamInfo = new FS_ITM_PARAM_INFO[16];
            Assert.True(itm.SubscribedParamsGet(ref data));
            Assert.Equal(FS_ITM_PARAM_ID.SPEED, data.ParamInfo[0].IdParam);
            Assert.Equal(FS_ITM_PARAM_UNIT.SPEED_MPH, data.ParamInfo[0].Unit);
            // After UnitSet, the first entry reports 0 for IsUnitRequested, while the second entry
            // reports 1.
            Assert.Equal(0, data.ParamInfo[0].IsUnitRequested);
            Assert.Equal(1, data.ParamInfo[1].IsUnitRequested);
            Assert.Equal(2, data.ParamInfo[8].IdDisplayDevice);

            Assert.True(itm.PageSetStart(1, 2));
            itm.PageFavoriteSet(2, 3, 0);
            Assert.True(itm.PageSetStop(1));
            // Device 1 fires the "sw" callback and device 2 the "bme" callback, each followed by a
            // params notice with its device id. A favourite set reports True. PageSetStop(1)
            // reports page 0 as favourite.
            Assert.Equal("sw 2 False;params 1;bme 3 True;params 2;sw 0 True;params 1;", pages);
            Assert.True(itm.PageSetStart(0, 2));
            Assert.True(itm.SubscribedParamsGet(ref data));
            // After the base page 2 starts, the subscribed list changes: the first entry is
            // TYRE_FL_PRESSURE and entry 8 is DELTA_OWN_BEST.
            Assert.Equal(FS_ITM_PARAM_ID.TYRE_FL_PRESSURE, data.ParamInfo[0].IdParam);
            Assert.Equal(FS_ITM_PARAM_ID.DELTA_OWN_BEST, data.ParamInfo[8].IdParam);

            Assert.True(itm.PageAnalysisSet(2));
            Assert.Equal(2, itm.PageAnalysisGet());
            // Setting the analysis page fires its callback once.
            Assert.Equal(1, analysisChanges);
            Assert.True(itm.DisplayReset());
            // DisplayReset returns the analysis page to 0.
            Assert.Equal(0, itm.PageAnalysisGet());
            // Every delegate handed to the ITM is kept reachable until the end of the test.
            GC.KeepAlive(wbPageSet);
            GC.KeepAlive(swPageSet);
            GC.KeepAlive(bmePageSet);
            GC.KeepAlive(paramsChanged);
            GC.KeepAlive(analysisChanged);
        }
    }
}
