/*
 * Drives the flag LEDs through WelmeniaJalnerioSdkLibAdaptor. DeviceWheelSet hands the wheel's
 * LedFlagInterface, or IntPtr.Zero, to LedFlagsInitialize. The other methods return silently while
 * that handle is zero. None of the later adaptor calls carries the handle, so within this class it
 * reaches the adaptor only through LedFlagsInitialize, and DeviceWheelSet must run first.
 */
using System;

namespace RalteDor
{
    public class EfsdLedFlag
    {
        private IntPtr m_LedFlagsInterface;

        public EfsdLedFlag()
        {
        }

        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            if (null == DeviceWheel)
            {
                m_LedFlagsInterface = IntPtr.Zero;
            }
            else
            {
                m_LedFlagsInterface = DeviceWheel.LedFlagInterface;
            }

            // Runs even for a null wheel, so the adaptor is given IntPtr.Zero when unbinding.
            WelmeniaJalnerioSdkLibAdaptor.LedFlagsInitialize(m_LedFlagsInterface);
        }

        /// <summary>
        /// Forwards six colors, one brightness and on/off durations. Nothing is returned, so a
        /// failure is not visible to the caller.
        /// </summary>
        public void SetLeds(
            int LedColor0,
            int LedColor1,
            int LedColor2,
            int LedColor3,
            int LedColor4,
            int LedColor5,
            int Brightness,
            uint OnDuration,
            uint OffDuration)
        {
            if (IntPtr.Zero == m_LedFlagsInterface)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.LedFlagsSetLeds(
                LedColor0,
                LedColor1,
                LedColor2,
                LedColor3,
                LedColor4,
                LedColor5,
                Brightness,
                OnDuration,
                OffDuration);
        }

        public void BlinkStart(
            int Level,
            int CommandId)
        {

            if (IntPtr.Zero == m_LedFlagsInterface)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.LedFlagsBlinkStart(
                Level,
                CommandId);
        }

        public void BlinkStop()
        {
            if (IntPtr.Zero == m_LedFlagsInterface)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.LedFlagsBlinkStop();
        }

        public void Stop()
        {
            if (IntPtr.Zero == m_LedFlagsInterface)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.LedFlagsStop();
        }
    }
}
