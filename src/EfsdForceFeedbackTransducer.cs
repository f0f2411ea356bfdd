using System;

namespace RalteDor
{
    /// <summary>
    /// Enable/Disable steering wheel's linked FFB effects.
    /// </summary>
    public class EfsdForceFeedbackTransducer
    {
        /// <summary>
        /// <para>
        /// Assign the pointer of m_DeviceWheel to a class member variable.
        /// </para>
        /// </summary>
        private EfsdDeviceWheel m_DeviceWheel;

        /// <summary>
        /// Constructor of the EfsdForceFeedbackTransducer class.
        /// </summary>
        public EfsdForceFeedbackTransducer()
        {
        }

        /// <summary>
        /// <para>
        /// Assign the pointer of the EfsdDeviceWheel class to a member variable.
        /// </para>
        /// </summary>
        /// <param name="DeviceWheel">The pointer of the EfsdDeviceWheel class.</param>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }

        /// <summary>
        /// Send an "Activate" command to the steering wheel.
        /// </summary>
        /// <returns>ERROR.SUCCESS(0) if successful, otherwise the ERROR code from FfbInterfaceCheck or the library.</returns>
        public int EffectStart()
        {
            // Every public effect call runs this check first, so a missing wheel or an unset
            // transducer interface returns an error code before any call reaches the library.
            int ReturnValue = FfbInterfaceCheck();
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            // A nonzero library result is passed back unchanged, so callers can see more codes
            // than the ones listed above.
            ReturnValue = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackTransducerStart(m_DeviceWheel.TransducerInterface);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Send a "Deactivate" command to the steering wheel.
        /// </summary>
        /// <param name="IntPtrEffectHandle">The pointer of the data structure for the effect handle.</param>
        /// <returns>ERROR.SUCCESS(0) if successful, otherwise the ERROR code from FfbInterfaceCheck or the library.</returns>
        public int EffectStop(IntPtr IntPtrEffectHandle)
        {
            int ReturnValue = FfbInterfaceCheck();
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            // The effect handle argument is never used; the stop command goes to the whole
            // transducer interface and not to one effect.
            ReturnValue = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackTransducerStop(m_DeviceWheel.TransducerInterface);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Send an effect to the steering wheel.
        /// </summary>
        /// <param name="EffectId">Effect ID.</param>
        /// <param name="EffectInfo">Pointer to the FFB_TD_EFFECT to send.</param>
        /// <param name="Flag">ForceFeedbackFlag.</param>
        /// <returns>ERROR.SUCCESS(0) if successful, otherwise the ERROR code from FfbInterfaceCheck or the library.</returns>
        public int EffectDownload(uint EffectId, IntPtr EffectInfo, uint Flag)
        {
            int ReturnValue = FfbInterfaceCheck();
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            // EffectInfo and Flag go to the library as they are, with no check on size or value
            // here.
            ReturnValue = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackTransducerDownload(m_DeviceWheel.TransducerInterface, EffectId, EffectInfo, Flag);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Send an effect clear command to the steering wheel.
        /// </summary>
        /// <param name="EffectHandle">Effect Handle to clear.</param>
        /// <returns>ERROR.SUCCESS(0) if successful, otherwise the ERROR code from FfbInterfaceCheck or the library.</returns>
        public int EffectDestroy(IntPtr EffectHandle)
        {
            int ReturnValue = FfbInterfaceCheck();
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            // The handle is passed through as it is; a zero handle is not rejected here.
            ReturnValue = WelmeniaJalnerioSdkLibAdaptor.EffectForceFeedbackDestroy(m_DeviceWheel.TransducerInterface, EffectHandle);
            if (WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS != ReturnValue)
            {
                return ReturnValue;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }

        /// <summary>
        /// Check the initialization of the FFB Transducer interface.
        /// </summary>
        /// <returns>ERROR.SUCCESS(0) if successful, otherwise ERROR.DEVICE_NOT_CONNECTED(-4), ERROR.NOT_INITIALIZED(-2) if not successful.</returns>
        private int FfbInterfaceCheck()
        {
            // The wheel reference stays null until DeviceWheelSet runs, so calling an effect
            // method before that gives DEVICE_NOT_CONNECTED and not an exception.
            if (null == m_DeviceWheel)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.DEVICE_NOT_CONNECTED;
            }

            // The wheel can be set while its transducer interface is still zero; this case gives a
            // separate NOT_INITIALIZED code so the two states can be told apart.
            if (IntPtr.Zero == m_DeviceWheel.TransducerInterface)
            {
                return WelmeniaJalnerioSdkLibAdaptor.ERROR.NOT_INITIALIZED;
            }

            return WelmeniaJalnerioSdkLibAdaptor.ERROR.SUCCESS;
        }
    }
}
