/*
 * Reads and writes a wheel's tuning-menu settings through the adaptor, along with a few related
 * wheel values such as clutch bite point, torque mode and maximum torque. DeviceWheelSet must
 * supply a wheel first. Every method checks for that wheel and for the specific interface handle
 * it uses, and returns false, -1 or 0 when either is missing. The constructor allocates one
 * unmanaged buffer that the DataGet methods reuse for reads, and Release frees it. DataSet writes
 * through a temporary buffer of its own.
 */
using System;
using System.Runtime.InteropServices;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    /// <summary>
    /// Class to control the tuning menu
    /// </summary>
    public class EfsdTuningMenu
    {
        private EfsdDeviceWheel m_DeviceWheel;
        /// <summary>
        /// An unmanaged buffer sized for WHEEL_TUNING_MENU_DATA. The native read calls fill it, and
        /// the DataGet methods copy it back into a managed object.
        /// </summary>
        private IntPtr m_pTuningMenuData = IntPtr.Zero;
        /// <summary>
        /// Copied from the wheel in DeviceWheelSet, and reset to UNKNOWN on Release or when the
        /// wheel is null. DataGet uses it to choose the read mode.
        /// </summary>
        private short m_SteeringWheelType;

        public EfsdTuningMenu()
        {
            // A default WHEEL_TUNING_MENU_DATA is copied in, so the buffer holds defined contents
            // before the first native read.
            m_pTuningMenuData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WHEEL_TUNING_MENU_DATA)));
            WHEEL_TUNING_MENU_DATA tuningMenuData = new WHEEL_TUNING_MENU_DATA();
            Marshal.StructureToPtr(tuningMenuData, m_pTuningMenuData, true);
            m_SteeringWheelType = STEERINGWHEEL_TYPE.UNKNOWN;
        }

        public void Release()
        {
            // Zeroing the pointer after freeing makes a second Release skip the free.
            if (IntPtr.Zero != m_pTuningMenuData)
            {
                Marshal.FreeHGlobal(m_pTuningMenuData);
                m_pTuningMenuData = IntPtr.Zero;
            }
            m_SteeringWheelType = STEERINGWHEEL_TYPE.UNKNOWN;
        }

        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
            // The steering-wheel type is captured only here. A later change to the wheel's
            // Properties is not seen until this method is called again.
            m_SteeringWheelType = (null == m_DeviceWheel) ? STEERINGWHEEL_TYPE.UNKNOWN : m_DeviceWheel.Properties.SteeringWheelType;
        }

        public bool DataSet(int SetupIndex, int SEN, int FF, int FUL, int SHO,
            int BLI, int LIN, int DRI, int FOR, int SPR, int DPR, int NDP,
            int NFR, int BRF, int BRG, int FEI, int MPS, int APM, int INT, int NIN, int CBP)
        {
            // The guard shared by all the tuning-menu methods: both a wheel and a non-zero
            // TuningMenuInterface are required.
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            bool retValue = true;

            WHEEL_TUNING_MENU_DATA tuningMenuData = new WHEEL_TUNING_MENU_DATA();
            // Convert.ToByte throws OverflowException for values outside 0..255, so an argument
            // such as SEN = 300 throws before any native call.
            tuningMenuData.UserSetupIndex = Convert.ToByte(SetupIndex);
            tuningMenuData.SEN = Convert.ToByte(SEN);
            tuningMenuData.FF = Convert.ToByte(FF);
            tuningMenuData.FUL = Convert.ToByte(FUL);
            tuningMenuData.SHO = Convert.ToByte(SHO);
            tuningMenuData.BLI = Convert.ToByte(BLI);
            tuningMenuData.LIN = Convert.ToByte(LIN);
            // DEA has no parameter and is always written as 0.
            tuningMenuData.DEA = 0;
            // DRI is signed. Convert.ToSByte accepts only -128..127.
            tuningMenuData.DRI = Convert.ToSByte(DRI);
            tuningMenuData.FOR = Convert.ToByte(FOR);
            tuningMenuData.SPR = Convert.ToByte(SPR);
            tuningMenuData.DPR = Convert.ToByte(DPR);
            tuningMenuData.NDP = Convert.ToByte(NDP);
            tuningMenuData.NFR = Convert.ToByte(NFR);
            tuningMenuData.BRF = Convert.ToByte(BRF);
            tuningMenuData.BRG = Convert.ToByte(BRG);
            tuningMenuData.FEI = Convert.ToByte(FEI);
            tuningMenuData.MPS = Convert.ToByte(MPS);
            tuningMenuData.APM = Convert.ToByte(APM);
            tuningMenuData.INT = Convert.ToByte(INT);
            tuningMenuData.NIN = Convert.ToByte(NIN);

            // A separate temporary buffer, not m_pTuningMenuData. The check below frees it whether
            // or not the native call succeeded.
            IntPtr pTuningMenuData = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WHEEL_TUNING_MENU_DATA)));
            Marshal.StructureToPtr(tuningMenuData, pTuningMenuData, true);

            int ReturnValue = TuningMenuDataSet(m_DeviceWheel.TuningMenuInterface, pTuningMenuData);
            if (ERROR.SUCCESS != ReturnValue)
            {
                retValue = false;
            }

            if (pTuningMenuData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pTuningMenuData);
                pTuningMenuData = IntPtr.Zero;
            }

            // clutch bite point is set separately
            ClutchBitePointSet(CBP);

            // The result reflects only TuningMenuDataSet. The clutch bite point is sent even when
            // that call failed, and its outcome is not reported.
            return retValue;
        }

        public bool DataGet(ref int SEN, ref int FF, ref int SHO, ref int BLI, ref int LIN, ref int DEA,
            ref int DRI, ref int FOR, ref int SPR, ref int DPR, ref int NDP,
            ref int NFR, ref int BRF, ref int BRG, ref int FEI, ref int MPS, ref int APM, ref int INT, ref int NIN)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            // The read mode is true only for four steering-wheel types. For every other type,
            // including UNKNOWN, it is false.
            bool isAfter1_1 = false;
            if ((STEERINGWHEEL_TYPE.CSLRMCL == m_SteeringWheelType) ||
                (STEERINGWHEEL_TYPE.CSLRMCLV1_1 == m_SteeringWheelType) ||
                (STEERINGWHEEL_TYPE.CSWRFORMV2 == m_SteeringWheelType) ||
                (STEERINGWHEEL_TYPE.CSLSWGT3 == m_SteeringWheelType))
            {
                isAfter1_1 = true;
            }

            int ReturnValue = TuningMenuDataGet(m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, isAfter1_1);
            if (ERROR.SUCCESS != ReturnValue)
            {
                return false;
            }

            WHEEL_TUNING_MENU_DATA tuningMenuData = new WHEEL_TUNING_MENU_DATA();
            // The Marshal.PtrToStructure overload that takes an object fills that existing object
            // in place. This overload requires WHEEL_TUNING_MENU_DATA to be a class with a defined
            // layout.
            Marshal.PtrToStructure(m_pTuningMenuData, tuningMenuData);

            // Unlike DataSet, this returns DEA but not FUL.
            SEN = tuningMenuData.SEN;
            FF = tuningMenuData.FF;
            SHO = tuningMenuData.SHO;
            BLI = tuningMenuData.BLI;
            LIN = tuningMenuData.LIN;
            DEA = tuningMenuData.DEA;
            DRI = tuningMenuData.DRI;
            FOR = tuningMenuData.FOR;
            SPR = tuningMenuData.SPR;
            DPR = tuningMenuData.DPR;
            NDP = tuningMenuData.NDP;
            NFR = tuningMenuData.NFR;
            BRF = tuningMenuData.BRF;
            BRG = tuningMenuData.BRG;
            FEI = tuningMenuData.FEI;
            MPS = tuningMenuData.MPS;
            APM = tuningMenuData.APM;
            INT = tuningMenuData.INT;
            NIN = tuningMenuData.NIN;

            return true;
        }

        public bool DataGetFFS(ref int FFS)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            // The read mode is always false here, whatever the steering-wheel type.
            int ReturnValue = TuningMenuDataGet(m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, false);
            if (ERROR.SUCCESS != ReturnValue)
            {
                return false;
            }

            WHEEL_TUNING_MENU_DATA tuningMenuData = new WHEEL_TUNING_MENU_DATA();
            Marshal.PtrToStructure(m_pTuningMenuData, tuningMenuData);

            // FFS is taken from the LIN field of the tuning data.
            FFS = tuningMenuData.LIN;

            return true;
        }

        public bool DataGet(ref int SetupIndex)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            int ReturnValue = TuningMenuDataGet(m_DeviceWheel.TuningMenuInterface, m_pTuningMenuData, false);
            if (ERROR.SUCCESS != ReturnValue)
            {
                return false;
            }

            WHEEL_TUNING_MENU_DATA tuningMenuData = new WHEEL_TUNING_MENU_DATA();
            Marshal.PtrToStructure(m_pTuningMenuData, tuningMenuData);

            // Only UserSetupIndex is returned. The other fields read into the buffer are ignored.
            SetupIndex = tuningMenuData.UserSetupIndex;

            return true;
        }

        public bool DataReset()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            // The adaptor reports success as a bool here, not as an ERROR code.
            bool ReturnValue = TuningMenuDataReset(m_DeviceWheel.TuningMenuInterface);
            if (ReturnValue == false)
            {
                return false;
            }
            return true;
        }

        public bool SetupIndexSet(int Index)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            bool ReturnValue = TuningMenuUserSetupSet(m_DeviceWheel.TuningMenuInterface, Index);
            if (ReturnValue == false)
            {
                return false;
            }
            return true;
        }

        public bool TuningMenuIsSimplified()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            // The adaptor name must be written out. An unqualified call would resolve to this
            // instance method itself and recurse, and the same applies to the two methods below.
            return WelmeniaJalnerioSdkLibAdaptor.TuningMenuIsSimplified(m_DeviceWheel.TuningMenuInterface);
        }

        public bool TuningMenuModeToggle()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.TuningMenuModeToggle(m_DeviceWheel.TuningMenuInterface);
        }

        public bool TuningMenuIsAutoSetupAvailable()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }

            return WelmeniaJalnerioSdkLibAdaptor.TuningMenuIsAutoSetupAvailable(m_DeviceWheel.TuningMenuInterface);
        }

        public bool DataEventSubscribe(CallbackTmDataChanged cfnTmDataChanged)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.TuningMenuInterface))
            {
                return false;
            }
            if (false == TuningMenuDataEventSubscribe(m_DeviceWheel.TuningMenuInterface, cfnTmDataChanged))
            {
                return false;
            }
            return true;
        }

        public int ClutchBitePointGet()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.WheelCommandInterface))
            {
                // Returns -1 when there is no wheel or no WheelCommandInterface. The check uses
                // the command interface, not the tuning-menu interface.
                return -1;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ClutchBitePointGet(m_DeviceWheel.WheelCommandInterface);
        }

        public void ClutchBitePointSet(int Value)
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.WheelCommandInterface))
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.ClutchBitePointSet(m_DeviceWheel.WheelCommandInterface, Value);
        }

        public int TorqueModeGet()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.WheelCommandInterface))
            {
                return -1;
            }

            // Delegates to the wheel after the same WheelCommandInterface check, with -1 as the
            // value when the check fails.
            return m_DeviceWheel.TorqueModeGet();
        }

        public bool LedButtonsRevLedModeGet()
        {
            // This method depends on LedButtonInterface and returns false when it is missing.
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.LedButtonInterface))
            {
                return false;
            }

            return LedButtonIsRevLedModeEnabled(m_DeviceWheel.LedButtonInterface);
        }

        public float MaxTorqueGet()
        {
            if ((null == m_DeviceWheel) ||
                (IntPtr.Zero == m_DeviceWheel.WheelCommandInterface))
            {
                // Returns 0 when no wheel or no WheelCommandInterface is set.
                return 0;
            }

            return DeviceWheelMaxTorqueGet(m_DeviceWheel.WheelCommandInterface);
        }
    }
}
