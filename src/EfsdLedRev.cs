/*
 * Drives rev LEDs on either the steering wheel or the base, as chosen by the flag given to
 * DeviceWheelSet. That method picks LedRevsInterface or LedRevsBaseInterface and passes it to
 * RevLedInitialize. SetLeds, BlinkStart, BlinkStop and Stop send no handle, only the flag, and
 * they check whichever of the two handles the flag selects. The remaining methods always use the
 * wheel's LedRevsInterface regardless of the flag and return the adaptor's result. When unbound,
 * Count gives -1.
 */
using System;

namespace RalteDor
{
    public class EfsdLedRev
    {
        private EfsdDeviceWheel m_DeviceWheel;
        /// <summary>
        /// Handle chosen in DeviceWheelSet and passed to RevLedInitialize. The guards below read
        /// the wheel's handles directly instead of this copy.
        /// </summary>
        private IntPtr m_RevLedInterface;
        /// <summary>
        /// True targets the wheel's LedRevsInterface and false targets LedRevsBaseInterface. The
        /// flag is used both in the guards and as the last argument of the flag-based adaptor
        /// calls.
        /// </summary>
        private bool m_IsRevLedSteeringWheel;

        public EfsdLedRev()
        {
        }

        /// <summary>
        /// Initialization also runs when DeviceWheel is null, passing IntPtr.Zero and the flag.
        /// </summary>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel, bool IsRevLedSteeringWheel)
        {
            m_DeviceWheel = DeviceWheel;
            m_IsRevLedSteeringWheel = IsRevLedSteeringWheel;
            if (null == DeviceWheel)
            {
                m_RevLedInterface = IntPtr.Zero;
            }
            else
            {
                m_RevLedInterface = IsRevLedSteeringWheel ? DeviceWheel.LedRevsInterface : DeviceWheel.LedRevsBaseInterface;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedInitialize(m_RevLedInterface, IsRevLedSteeringWheel);
        }

        /// <summary>
        /// Nine colors, brightness, on/off durations, RimType, bPBMEConnected and SingleLedIndex (0
        /// by default) are forwarded as given, together with the flag.
        /// </summary>
        public void SetLeds(
            int LedColor0,
            int LedColor1,
            int LedColor2,
            int LedColor3,
            int LedColor4,
            int LedColor5,
            int LedColor6,
            int LedColor7,
            int LedColor8,
            int Brightness,
            uint OnDuration,
            uint OffDuration,
            int RimType,
            bool bPBMEConnected,
            int SingleLedIndex = 0)
        {
            // With the flag true only LedRevsInterface must be non-zero, and with it false only
            // LedRevsBaseInterface. Example: with the flag false and a zero base handle, the
            // method returns without sending even if LedRevsInterface is set.
            if (null == m_DeviceWheel || (IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel) || (IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedSetLeds(
                LedColor0,
                LedColor1,
                LedColor2,
                LedColor3,
                LedColor4,
                LedColor5,
                LedColor6,
                LedColor7,
                LedColor8,
                Brightness,
                OnDuration,
                OffDuration,
                RimType,
                bPBMEConnected,
                SingleLedIndex,
                m_IsRevLedSteeringWheel);
        }

        public void BlinkStart(
            int Level,
            int CommandId)
        {

            if (null == m_DeviceWheel || (IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel) || (IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedBlinkStart(
                Level,
                CommandId,
                m_IsRevLedSteeringWheel);
        }

        public void BlinkStop()
        {
            if (null == m_DeviceWheel || (IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel) || (IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedBlinkStop(m_IsRevLedSteeringWheel);
        }

        public void Stop()
        {
            if (null == m_DeviceWheel || (IntPtr.Zero == m_DeviceWheel.LedRevsInterface && m_IsRevLedSteeringWheel) || (IntPtr.Zero == m_DeviceWheel.LedRevsBaseInterface && !m_IsRevLedSteeringWheel))
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedStop(m_IsRevLedSteeringWheel);
        }

        /// <summary>
        /// Checks and uses LedRevsInterface whatever the flag, so it needs the wheel's rev
        /// interface even when the base was selected.
        /// </summary>
        public void MirrorEnable(bool Enable)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RevLedBaseMirrorEnable(m_DeviceWheel.LedRevsInterface, Enable);
        }

        /// <summary>
        /// Returns -1 when unbound, otherwise the adaptor's count unchanged.
        /// </summary>
        public int Count()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return -1;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedCount(m_DeviceWheel.LedRevsInterface);
        }

        /// <summary>
        /// Index-based methods use LedRevsInterface directly and return the adaptor's bool.
        /// SubmitToDevice is a separate call.
        /// </summary>
        public bool SetColor1(
            int Index,
            int RedPercentage,
            int GreenPercentage,
            int BluePercentage)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedSetColor1(
                m_DeviceWheel.LedRevsInterface,
                Index,
                RedPercentage,
                GreenPercentage,
                BluePercentage);
        }

        public bool SetColor2(
            int Index,
            int Color,
            int Brightness)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedSetColor2(
                m_DeviceWheel.LedRevsInterface,
                Index,
                Color,
                Brightness);
        }

        public bool SetOn(int Index)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedSetOn(m_DeviceWheel.LedRevsInterface, Index);
        }

        public bool SetOff(int Index)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedSetOff(m_DeviceWheel.LedRevsInterface, Index);
        }

        /// <summary>
        /// Forwards a submit on LedRevsInterface. It returns false when unbound or when the adaptor
        /// reports failure.
        /// </summary>
        public bool SubmitToDevice()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.LedRevsInterface)
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.RevLedSubmitToDevice(m_DeviceWheel.LedRevsInterface);
        }
    }
}
