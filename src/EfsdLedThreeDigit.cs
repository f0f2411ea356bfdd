/*
 * Drives the three-position seven-segment display on a wheel. DeviceWheelSet stores the wheel and
 * initializes the display with the wheel's Led7SegmentInterface. Every other method returns early
 * when no wheel is set or that interface is zero. NumberSet, AlphaSet and Clear each write their
 * content first, then start the display, and return false without starting it if the write fails.
 */
using System;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    /// <summary>
    /// Class to control the wheel LED 7 segment
    /// </summary>
    public class EfsdLedThreeDigit
    {
        private EfsdDeviceWheel m_DeviceWheel;

        public EfsdLedThreeDigit()
        {
        }

        /// <summary>
        /// Passing null detaches the wheel and skips initialization. Every later call then returns
        /// false or does nothing.
        /// </summary>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
            
            if (null != DeviceWheel)
            {
                Led7SegmentInitialize(DeviceWheel.Led7SegmentInterface);
            }
        }

        public bool NumberSet(int Number, uint Duration, int Level)
        {
            if (m_DeviceWheel == null)
            {
                return false;
            }

            if (m_DeviceWheel.Led7SegmentInterface == IntPtr.Zero)
            {
                return false;
            }

            // The display is started only after the number has been accepted.
            if (Led7SegmentNumberSet(Number) == false)
            {
                return false;
            }

            Led7SegmentDisplayStart(Duration, Level);

            return true;
        }

        public bool AlphaSet(char Value0, char Value1, char Value2, bool showDot, uint Duration, int Level)
        {
            if (m_DeviceWheel == null)
            {
                return false;
            }

            if (m_DeviceWheel.Led7SegmentInterface == IntPtr.Zero)
            {
                return false;
            }

            // All three characters are made uppercase; showDot is not used.
            string tmpString = Value0.ToString().ToUpper() + Value1.ToString().ToUpper() + Value2.ToString().ToUpper();
            // For example, the characters 'a', 'b' and '1' become the string "AB1".
            if (Led7SegmentStringSet(tmpString) == false)
            {
                return false;
            }

            Led7SegmentDisplayStart(Duration, Level);

            return true;
        }

        public bool Clear(int Index = -1)
        {
            if (m_DeviceWheel == null)
            {
                return false;
            }

            if (m_DeviceWheel.Led7SegmentInterface == IntPtr.Zero)
            {
                return false;
            }

            // A negative Index, including the default of -1, turns off positions 0, 1 and 2 in
            // that order. The first failure returns false before the display is started. A
            // non-negative Index turns off just that one position.
            if (Index < 0)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (Led7SegmentSetOffAt(i) == false)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (Led7SegmentSetOffAt(Index) == false)
                {
                    return false;
                }
            }

            Led7SegmentDisplayStart(0, 3);

            return true;
        }

        public void Stop()
        {
            if (m_DeviceWheel == null)
            {
                return;
            }

            if (m_DeviceWheel.Led7SegmentInterface == IntPtr.Zero)
            {
                return;
            }

            // Stops the display only when a wheel with a non-zero seven-segment interface is set.
            Led7SegmentStop();
        }
    }
}
