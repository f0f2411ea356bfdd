/*
 * Controls the LED buttons of a bound wheel through WelmeniaJalnerioSdkLibAdaptor, using the
 * LedButtonInterface handle that DeviceWheelSet copies from the wheel. Each method first checks
 * that a wheel is bound and the copied handle is non-zero. It then forwards LED index, color,
 * brightness or save requests and passes on the adaptor's success flag. When unbound, Count
 * returns -1 where the other methods return false.
 */
using System;

namespace RalteDor
{
    public class EfsdLedButton
    {
        private EfsdDeviceWheel m_DeviceWheel;
        /// <summary>
        /// Copy of the wheel's LedButtonInterface taken in DeviceWheelSet. A later change to the
        /// wheel's handle is not seen until DeviceWheelSet runs again.
        /// </summary>
        private IntPtr m_LedButtonInterface;

        public EfsdLedButton()
        {
        }

        /// <summary>
        /// Binding null clears both the wheel and the cached handle, which makes every other method
        /// return false or -1.
        /// </summary>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;

            if (null == DeviceWheel)
            {
                m_LedButtonInterface = IntPtr.Zero;
                return;
            }

            m_LedButtonInterface = DeviceWheel.LedButtonInterface;
        }

        /// <summary>
        /// Returns -1 when unbound, otherwise the adaptor's count unchanged.
        /// </summary>
        public int Count()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return -1;
            }

            return WelmeniaJalnerioSdkLibAdaptor.LedButtonGetCount(m_LedButtonInterface);
        }

        public bool SetOn(int LedIndex)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonSetOn(m_LedButtonInterface, LedIndex))
            {
                return false;
            }

            return true;
        }

        public bool SetOff(int LedIndex)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonSetOff(m_LedButtonInterface, LedIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets one LED from separate red, green and blue percentages, while SetColor2 takes a
        /// single LedColor value plus a brightness percentage defaulting to 100. No range check is
        /// made here, so values reach the adaptor as given.
        /// </summary>
        public bool SetColor1(
            int LedIndex,
            int RedPercentage,
            int GreenPercentage,
            int BluePercentage)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonSetColor1(
                    m_LedButtonInterface,
                    LedIndex,
                    RedPercentage,
                    GreenPercentage,
                    BluePercentage))
            {
                return false;
            }

            return true;
        }

        public bool SetColor2(
            int LedIndex,
            int LedColor,
            int BrightnessPercentage = 100)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonSetColor2(
                    m_LedButtonInterface,
                    LedIndex,
                    LedColor,
                    BrightnessPercentage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forwards a color save. SaveDefaultColor below forwards a default-color save together
        /// with the ShouldSave flag.
        /// </summary>
        public bool SaveColor()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonColorSave(m_LedButtonInterface))
            {
                return false;
            }

            return true;
        }

        public bool SaveDefaultColor(bool ShouldSave)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonColorDefaultSave(
                m_LedButtonInterface,
                ShouldSave))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes Enabled straight through, so this call can also switch the mode off.
        /// </summary>
        public bool RevLedModeEnable(bool Enabled)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonRevLedModeEnable(m_LedButtonInterface, Enabled))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disables rev-LED mode only when it is currently reported as on. Because &amp;&amp;
        /// short-circuits, no disable call is made when the mode is already off, and false is
        /// returned. True therefore means the mode was on and the disable call succeeded.
        /// </summary>
        public bool RevLedModeDisable()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            return (WelmeniaJalnerioSdkLibAdaptor.LedButtonIsRevLedModeEnabled(m_LedButtonInterface)
                && WelmeniaJalnerioSdkLibAdaptor.LedButtonRevLedModeEnable(m_LedButtonInterface, false));
        }

        public bool IsRevLedModeEnabled()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.LedButtonIsRevLedModeEnabled(m_LedButtonInterface);
        }

        /// <summary>
        /// Sets one LED's brightness, defaulting to 100 percent. SaveBrightness forwards the save
        /// as a separate call.
        /// </summary>
        public bool SetBrightness(int LedIndex, int BrightnessPercentage = 100)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonSetBrightness(m_LedButtonInterface, LedIndex, BrightnessPercentage))
            {
                return false;
            }

            return true;
        }

        public bool SaveBrightness()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_LedButtonInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.LedButtonBrightnessSave(m_LedButtonInterface))
            {
                return false;
            }

            return true;
        }
    }
}
