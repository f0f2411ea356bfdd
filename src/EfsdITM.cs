/*
 * Wraps the ITM functions of WelmeniaJalnerioSdkLibAdaptor for one bound wheel.
 * DeviceWheelAndCallbacksSet hands the wheel's ItmInterface and the caller's callbacks to the
 * adaptor, and every later method first checks that a wheel with a non-zero ItmInterface is bound.
 * Parameter and unit writes carry a bSubmitImmediately flag, and ParameterSubmitAll and
 * UnitSubmitAll exist as separate calls. ParameterSet also throttles repeated writes per parameter
 * id, using a dictionary seeded by the constructor that holds the time of the last accepted write.
 * When no usable wheel is bound, methods return false, or -1 in the case of PageAnalysisGet.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RalteDor
{
    public class EfsdITM
    {
        /// <summary>
        /// Bound wheel whose ItmInterface every method reads. It stays null until
        /// DeviceWheelAndCallbacksSet receives a wheel.
        /// </summary>
        private EfsdDeviceWheel m_DeviceWheel;
        /// <summary>
        /// Time of the last accepted ParameterSet for each parameter id. DateTime.MinValue means no
        /// write has been recorded yet, which ParameterSet treats as never throttled.
        /// </summary>
        private Dictionary<int, DateTime> m_TimeTable = new Dictionary<int, DateTime>();

        /// <summary>
        /// Seeds ids 0 to 84, 501 to 536, 1001 to 1008 and 65535 with DateTime.MinValue, so
        /// ParameterSet can read them with the dictionary indexer. An id outside these ranges
        /// throws KeyNotFoundException at ParameterSet's throttle check. That lasts until a write
        /// with ElapsedTimeAllowed 0 and a real time stamp has added the id.
        /// </summary>
        public EfsdITM()
        {
            m_TimeTable[0] = DateTime.MinValue;
            m_TimeTable[1] = DateTime.MinValue;
            m_TimeTable[2] = DateTime.MinValue;
            m_TimeTable[3] = DateTime.MinValue;
            m_TimeTable[4] = DateTime.MinValue;
            m_TimeTable[5] = DateTime.MinValue;
            m_TimeTable[6] = DateTime.MinValue;
            m_TimeTable[7] = DateTime.MinValue;
            m_TimeTable[8] = DateTime.MinValue;
            m_TimeTable[9] = DateTime.MinValue;
            m_TimeTable[10] = DateTime.MinValue;
            m_TimeTable[11] = DateTime.MinValue;
            m_TimeTable[12] = DateTime.MinValue;
            m_TimeTable[13] = DateTime.MinValue;
            m_TimeTable[14] = DateTime.MinValue;
            m_TimeTable[15] = DateTime.MinValue;
            m_TimeTable[16] = DateTime.MinValue;
            m_TimeTable[17] = DateTime.MinValue;
            m_TimeTable[18] = DateTime.MinValue;
            m_TimeTable[19] = DateTime.MinValue;
            m_TimeTable[20] = DateTime.MinValue;
            m_TimeTable[21] = DateTime.MinValue;
            m_TimeTable[22] = DateTime.MinValue;
            m_TimeTable[23] = DateTime.MinValue;
            m_TimeTable[24] = DateTime.MinValue;
            m_TimeTable[25] = DateTime.MinValue;
            m_TimeTable[26] = DateTime.MinValue;
            m_TimeTable[27] = DateTime.MinValue;
            m_TimeTable[28] = DateTime.MinValue;
            m_TimeTable[29] = DateTime.MinValue;
            m_TimeTable[30] = DateTime.MinValue;
            m_TimeTable[31] = DateTime.MinValue;
            m_TimeTable[32] = DateTime.MinValue;
            m_TimeTable[33] = DateTime.MinValue;
            m_TimeTable[34] = DateTime.MinValue;
            m_TimeTable[35] = DateTime.MinValue;
            m_TimeTable[36] = DateTime.MinValue;
            m_TimeTable[37] = DateTime.MinValue;
            m_TimeTable[38] = DateTime.MinValue;
            m_TimeTable[39] = DateTime.MinValue;
            m_TimeTable[40] = DateTime.MinValue;
            m_TimeTable[41] = DateTime.MinValue;
            m_TimeTable[42] = DateTime.MinValue;
            m_TimeTable[43] = DateTime.MinValue;
            m_TimeTable[44] = DateTime.MinValue;
            m_TimeTable[45] = DateTime.MinValue;
            m_TimeTable[46] = DateTime.MinValue;
            m_TimeTable[47] = DateTime.MinValue;
            m_TimeTable[48] = DateTime.MinValue;
            m_TimeTable[49] = DateTime.MinValue;
            m_TimeTable[50] = DateTime.MinValue;
            m_TimeTable[51] = DateTime.MinValue;
            m_TimeTable[52] = DateTime.MinValue;
            m_TimeTable[53] = DateTime.MinValue;
            m_TimeTable[54] = DateTime.MinValue;
            m_TimeTable[55] = DateTime.MinValue;
            m_TimeTable[56] = DateTime.MinValue;
            m_TimeTable[57] = DateTime.MinValue;
            m_TimeTable[58] = DateTime.MinValue;
            m_TimeTable[59] = DateTime.MinValue;
            m_TimeTable[60] = DateTime.MinValue;
            m_TimeTable[61] = DateTime.MinValue;
            m_TimeTable[62] = DateTime.MinValue;
            m_TimeTable[63] = DateTime.MinValue;
            m_TimeTable[64] = DateTime.MinValue;
            m_TimeTable[65] = DateTime.MinValue;
            m_TimeTable[66] = DateTime.MinValue;
            m_TimeTable[67] = DateTime.MinValue;
            m_TimeTable[68] = DateTime.MinValue;
            m_TimeTable[69] = DateTime.MinValue;
            m_TimeTable[70] = DateTime.MinValue;
            m_TimeTable[71] = DateTime.MinValue;
            m_TimeTable[72] = DateTime.MinValue;
            m_TimeTable[73] = DateTime.MinValue;
            m_TimeTable[74] = DateTime.MinValue;
            m_TimeTable[75] = DateTime.MinValue;
            m_TimeTable[76] = DateTime.MinValue;
            m_TimeTable[77] = DateTime.MinValue;
            m_TimeTable[78] = DateTime.MinValue;
            m_TimeTable[79] = DateTime.MinValue;
            m_TimeTable[80] = DateTime.MinValue;
            m_TimeTable[81] = DateTime.MinValue;
            m_TimeTable[82] = DateTime.MinValue;
            m_TimeTable[83] = DateTime.MinValue;
            m_TimeTable[84] = DateTime.MinValue;
            m_TimeTable[501] = DateTime.MinValue;
            m_TimeTable[502] = DateTime.MinValue;
            m_TimeTable[503] = DateTime.MinValue;
            m_TimeTable[504] = DateTime.MinValue;
            m_TimeTable[505] = DateTime.MinValue;
            m_TimeTable[506] = DateTime.MinValue;
            m_TimeTable[507] = DateTime.MinValue;
            m_TimeTable[508] = DateTime.MinValue;
            m_TimeTable[509] = DateTime.MinValue;
            m_TimeTable[510] = DateTime.MinValue;
            m_TimeTable[511] = DateTime.MinValue;
            m_TimeTable[512] = DateTime.MinValue;
            m_TimeTable[513] = DateTime.MinValue;
            m_TimeTable[514] = DateTime.MinValue;
            m_TimeTable[515] = DateTime.MinValue;
            m_TimeTable[516] = DateTime.MinValue;
            m_TimeTable[517] = DateTime.MinValue;
            m_TimeTable[518] = DateTime.MinValue;
            m_TimeTable[519] = DateTime.MinValue;
            m_TimeTable[520] = DateTime.MinValue;
            m_TimeTable[521] = DateTime.MinValue;
            m_TimeTable[522] = DateTime.MinValue;
            m_TimeTable[523] = DateTime.MinValue;
            m_TimeTable[524] = DateTime.MinValue;
            m_TimeTable[525] = DateTime.MinValue;
            m_TimeTable[526] = DateTime.MinValue;
            m_TimeTable[527] = DateTime.MinValue;
            m_TimeTable[528] = DateTime.MinValue;
            m_TimeTable[529] = DateTime.MinValue;
            m_TimeTable[530] = DateTime.MinValue;
            m_TimeTable[531] = DateTime.MinValue;
            m_TimeTable[532] = DateTime.MinValue;
            m_TimeTable[533] = DateTime.MinValue;
            m_TimeTable[534] = DateTime.MinValue;
            m_TimeTable[535] = DateTime.MinValue;
            m_TimeTable[536] = DateTime.MinValue;
            m_TimeTable[1001] = DateTime.MinValue;
            m_TimeTable[1002] = DateTime.MinValue;
            m_TimeTable[1003] = DateTime.MinValue;
            m_TimeTable[1004] = DateTime.MinValue;
            m_TimeTable[1005] = DateTime.MinValue;
            m_TimeTable[1006] = DateTime.MinValue;
            m_TimeTable[1007] = DateTime.MinValue;
            m_TimeTable[1008] = DateTime.MinValue;
            m_TimeTable[65535] = DateTime.MinValue;
        }

        /// <summary>
        /// Binds the wheel and registers callbacks in one step. The three page-set callbacks go to
        /// ItmInitialize, then the ITM-page and analysis-page change callbacks are subscribed. The
        /// results of these adaptor calls are not checked, so no failure reaches the caller from
        /// here.
        /// </summary>
        public void DeviceWheelAndCallbacksSet(EfsdDeviceWheel DeviceWheel,
                                                WelmeniaJalnerioSdkLibAdaptor.CallbackItmPageSet CbWbPageSet,
                                                WelmeniaJalnerioSdkLibAdaptor.CallbackItmPageSet CbSwPageSet,
                                                WelmeniaJalnerioSdkLibAdaptor.CallbackItmPageSet CbBMEPageSet,
                                                WelmeniaJalnerioSdkLibAdaptor.CallbackItmPageChanged cfnItmPageChanged,
                                                WelmeniaJalnerioSdkLibAdaptor.CallbackAnalysisPageChanged cfnAnalysisPageChanged)
        {
            m_DeviceWheel = DeviceWheel;
            // With no wheel, ItmInitialize still runs with IntPtr.Zero and null callbacks, and the
            // two subscriptions are skipped.
            if (null == DeviceWheel)
            {
                WelmeniaJalnerioSdkLibAdaptor.ItmInitialize(IntPtr.Zero, null, null, null);
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.ItmInitialize(m_DeviceWheel.ItmInterface, CbWbPageSet, CbSwPageSet, CbBMEPageSet);
            WelmeniaJalnerioSdkLibAdaptor.ItmParamsChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnItmPageChanged);
            WelmeniaJalnerioSdkLibAdaptor.ItmAnalysisPageChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnAnalysisPageChanged);
        }

        /// <summary>
        /// Turns ITM on or off through the adaptor. A false result means either there is no usable
        /// wheel or the adaptor reported failure.
        /// </summary>
        public bool Enable(bool bEnable)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmEnable(m_DeviceWheel.ItmInterface, bEnable))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Subscribes a page-changed callback outside DeviceWheelAndCallbacksSet, with the same
        /// guard and the adaptor's result passed on.
        /// </summary>
        public bool ItmPageChangeEventSubscribe(WelmeniaJalnerioSdkLibAdaptor.CallbackItmPageChanged cfnItmPageChanged)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmParamsChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnItmPageChanged))
            {
                return false;
            }

            return true;
        }

        public bool AnalysisPageChangeEventSubscribe(WelmeniaJalnerioSdkLibAdaptor.CallbackAnalysisPageChanged cfnAnalysisPageChanged)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmAnalysisPageChangedEventSubscribe(m_DeviceWheel.ItmInterface, cfnAnalysisPageChanged))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes SubscribeData to the adaptor through a temporary unmanaged block sized to
        /// ITM_SUBSCRIBED_DATA. The struct is copied into the block, ItmSubscribedParamsGet is
        /// called on the block pointer, and the block is read back with Marshal.PtrToStructure. The
        /// block is freed on both the failure and the success path.
        /// </summary>
        public bool SubscribedParamsGet(ref WelmeniaJalnerioSdkLibAdaptor.ITM_SUBSCRIBED_DATA SubscribeData)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            IntPtr SubscribeDataPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WelmeniaJalnerioSdkLibAdaptor.ITM_SUBSCRIBED_DATA)));
            Marshal.StructureToPtr(SubscribeData, SubscribeDataPtr, true);

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmSubscribedParamsGet(m_DeviceWheel.ItmInterface, SubscribeDataPtr, 16))
            {
                // Freed before returning false, so the failure path does not keep the allocation.
                Marshal.FreeHGlobal(SubscribeDataPtr);
                return false;
            }

            Marshal.PtrToStructure(SubscribeDataPtr, SubscribeData);
            Marshal.FreeHGlobal(SubscribeDataPtr);
            SubscribeDataPtr = IntPtr.Zero;

            return true;
        }

        /// <summary>
        /// Writes one ITM parameter unless a write to the same id was accepted too recently, with
        /// ElapsedTimeAllowed compared in milliseconds. A TimeStamp of DateTime.MaxValue turns off
        /// both throttling and time recording for this call. An ElapsedTimeAllowed of 0 turns off
        /// only the throttle and still records the time.
        /// </summary>
        public bool ParameterSet(
            int paramId,
            float value,
            DateTime TimeStamp,
            double ElapsedTimeAllowed,
            bool bSubmitImmediately = false)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (DateTime.MaxValue != TimeStamp && 0 != ElapsedTimeAllowed)
            {
                // Rejects the write when a write was recorded and the gap since it is at most
                // ElapsedTimeAllowed. Example: last write at 10:00:00.000, new one at
                // 10:00:00.040, allowed 50 gives 40 <= 50, so false is returned and nothing is
                // sent. At 10:00:00.060 the gap is 60 > 50 and the write proceeds. A TimeStamp
                // earlier than the recorded one gives a negative gap and is also rejected.
                if (TimeStamp.Subtract(m_TimeTable[paramId]).TotalMilliseconds <= ElapsedTimeAllowed &&
                    DateTime.MinValue != m_TimeTable[paramId])
                {
                    return false;
                }
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmParameterSet(m_DeviceWheel.ItmInterface, paramId, value, bSubmitImmediately))
            {
                return false;
            }

            // Recording happens only after the adaptor accepted the value, so a failed write does
            // not start a new throttle window for that id.
            if (DateTime.MaxValue != TimeStamp)
            {
                m_TimeTable[paramId] = TimeStamp;
            }

            return true;
        }

        /// <summary>
        /// Calls ItmParameterSubmitAll on the bound interface. It returns false when unbound or
        /// when the adaptor reports failure.
        /// </summary>
        public bool ParameterSubmitAll()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmParameterSubmitAll(m_DeviceWheel.ItmInterface))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the unit for a parameter id, with an optional int value defaulting to 0 and the
        /// same bSubmitImmediately flag as ParameterSet, but without any throttling.
        /// </summary>
        public bool UnitSet(int paramId,
                            int unit,
                            int value = 0,
                            bool bSubmitImmediately = false)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmUnitSet(m_DeviceWheel.ItmInterface,
                                                        paramId,
                                                        unit,
                                                        value,
                                                        bSubmitImmediately))
            {
                return false;
            }

            return true;
        }

        public bool UnitSubmitAll()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmUnitSubmitAll(m_DeviceWheel.ItmInterface))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The guard requires a bound ItmInterface, although the adaptor call receives only the
        /// display device id, the page index and Duration (0 by default), not the interface handle.
        /// </summary>
        public bool PageSetStart(int IdDisplayDevice, int Index, int Duration = 0)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmPageSetStart(
                IdDisplayDevice,
                Index,
                Duration))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as PageSetStart: the handle is checked, but only IdDisplayDevice is passed
        /// on.
        /// </summary>
        public bool PageSetStop(int IdDisplayDevice)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmPageSetStop(IdDisplayDevice))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The adaptor's result is not checked, so true only means a usable wheel was bound when
        /// the call was made.
        /// </summary>
        public bool PageFavoriteSet(
            int IdDisplayDevice,
            int DefaultPage,
            int Duration)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            WelmeniaJalnerioSdkLibAdaptor.ItmPageFavoriteSet(IdDisplayDevice, DefaultPage, Duration);

            return true;
        }

        public bool PageAnalysisSet(int page)
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            if (!WelmeniaJalnerioSdkLibAdaptor.ItmPageAnalysisSet(
                m_DeviceWheel.ItmInterface,
                page))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns -1 when unbound, otherwise whatever page value the adaptor returns, passed
        /// through unchanged.
        /// </summary>
        public int PageAnalysisGet()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return -1;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ItmPageAnalysisGet(m_DeviceWheel.ItmInterface);
        }

        /// <summary>
        /// Like PageFavoriteSet, returns true whenever a usable wheel is bound, whatever
        /// ItmDisplayReset does.
        /// </summary>
        public bool DisplayReset()
        {
            if (null == m_DeviceWheel || IntPtr.Zero == m_DeviceWheel.ItmInterface)
            {
                return false;
            }

            WelmeniaJalnerioSdkLibAdaptor.ItmDisplayReset(m_DeviceWheel.ItmInterface);

            return true;
        }
    }
}
