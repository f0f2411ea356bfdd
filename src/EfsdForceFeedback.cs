/*
 * Forwards force-feedback effect commands for one wheel to WelmeniaJalnerioSdkLibAdaptor, using
 * the ForceFeedbackInterface handle of the EfsdDeviceWheel given to DeviceWheelSet. Every public
 * method returns an int code from WelmeniaJalnerioSdkLibAdaptor.ERROR. The code is NOT_INITIALIZED
 * while no wheel is bound or its handle is IntPtr.Zero, the adaptor's own code when a call fails,
 * and SUCCESS otherwise. EffectDownload writes an effect handle back through its ref argument, and
 * that handle is what EffectStart, EffectStop, EffectStatus and EffectDestroy take.
 */
using System;

namespace RalteDor
{
    public class EfsdForceFeedback
    {
        /// <summary>
        /// Bound wheel. It is null until DeviceWheelSet runs, and setting it back to null makes
        /// every effect method return NOT_INITIALIZED.
        /// </summary>
        private EfsdDeviceWheel m_DeviceWheel;

        public EfsdForceFeedback()
        {
        }

        /// <summary>
        /// Only stores the reference. The force-feedback handle is read from the wheel again on
        /// each call rather than cached here.
        /// </summary>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }

        /// <summary>
        /// Queries the state of an effect handle. The adaptor writes the state into EffectStatus,
        /// so callers should read it only when SUCCESS comes back.
        /// </summary>
        public int EffectStatus(IntPtr IntPtrEffectHandle, ref uint EffectStatus)
        {
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            int res = FfbInterfaceCheck();

            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            // A non-success code from the adaptor is returned unchanged, so callers see the SDK's
            // own error rather than a generic one.
            res = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackStatus(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle, ref EffectStatus);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        public int EffectStart(IntPtr IntPtrEffectHandle)
        {
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            int res = FfbInterfaceCheck();

            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            res = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackStart(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        public int EffectStop(IntPtr IntPtrEffectHandle)
        {
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            int res = FfbInterfaceCheck();

            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            res = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackStop(m_DeviceWheel.ForceFeedbackInterface, IntPtrEffectHandle);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Sends an effect with the given EffectId, EffectInfo pointer and Flag to the device. The
        /// handle it produces arrives in EffectHandle, which callers should read only after
        /// SUCCESS.
        /// </summary>
        public int EffectDownload(uint EffectId, IntPtr EffectInfo, uint Flag, ref IntPtr EffectHandle)
        {

            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            int res = FfbInterfaceCheck();

            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            res = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackDownload(m_DeviceWheel.ForceFeedbackInterface, EffectId, EffectInfo, Flag, ref EffectHandle);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Forwards the release of an effect handle with the same guards and error passing as the
        /// other effect methods.
        /// </summary>
        public int EffectDestroy(IntPtr EffectHandle)
        {
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            int res = FfbInterfaceCheck();

            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            res = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackDestroy(m_DeviceWheel.ForceFeedbackInterface, EffectHandle);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != res)
            {
                return res;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Shared guard for the effect methods: it returns NOT_INITIALIZED when no wheel is bound
        /// or the wheel's ForceFeedbackInterface is IntPtr.Zero, and SUCCESS otherwise. Each
        /// caller's own null check returns before reaching here, so in practice only the handle
        /// test decides.
        /// </summary>
        private int FfbInterfaceCheck()
        {
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            if (IntPtr.Zero == m_DeviceWheel.ForceFeedbackInterface)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }
    }
}
