using System;

namespace RalteDor
{
    /// <summary>
    /// A vibration control, vibrate the steering wheel or pedal.
    /// </summary>
    public class EfsdRumbleMotor
    {
        /// <summary>
        /// <para>
        /// An RIM address to a member variable.
        /// </para>
        /// </summary>
        private IntPtr m_RumbleMotorInterface;

        /// <summary>
        /// <para>
        /// Type management variable.
        /// </para>
        /// </summary>
        private bool m_IsSteeringWheel;

        /// <summary>
        /// Assign the rumble motor interface pointer to a member variable.
        /// </summary>
        /// <param name="RumbleMotorInterface">The pointer of the rumble motor interface.</param>
        /// <param name="IsSteeringWheel">True if the type is a steering wheel, false otherwise.</param>
        public void DeviceRumbleMotorSet(IntPtr RumbleMotorInterface, bool IsSteeringWheel)
        {
            this.m_RumbleMotorInterface = RumbleMotorInterface;
            this.m_IsSteeringWheel = IsSteeringWheel;

            // Both fields are stored before the library is initialized, so the later calls use the
            // same interface and device type that were used here.
            WelmeniaJalnerioSdkLibAdaptor.RumbleMotorInitialize(m_RumbleMotorInterface, m_IsSteeringWheel);
        }

        /// <summary>
        /// Send Vibration on command.
        /// </summary>
        /// <param name="Strength0">Uint16 ShortStrengthMotor0.</param>
        /// <param name="Strength1">Uint16 ShortStrengthMotor1.</param>
        /// <param name="Duration">Uint32 Duration.</param>
        public void VibrationSetOn(int Strength0, int Strength1, int Duration)
        {
            // A zero interface turns every vibration command into a silent no-op with no error
            // reported, and the same applies to the Off and Stop calls below.
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }

            // Only the device type flag is passed and not the stored interface, so the library
            // picks the motor from that flag alone.
            WelmeniaJalnerioSdkLibAdaptor.RumbleMotorSetOn(Strength0, Strength1, Duration, m_IsSteeringWheel);
        }

        /// <summary>
        /// Send Vibration off command.
        /// </summary>
        public void VibrationSetOff()
        {
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RumbleMotorSetOff(m_IsSteeringWheel);
        }

        /// <summary>
        /// Send Vibration stop command.
        /// </summary>
        public void Stop()
        {
            if (m_RumbleMotorInterface == IntPtr.Zero)
            {
                return;
            }

            WelmeniaJalnerioSdkLibAdaptor.RumbleMotorStop(m_IsSteeringWheel);
        }
    }
}
