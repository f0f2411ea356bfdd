namespace RalteDor
{
    /// <summary>
    /// Acquire input values of the steering wheel.
    /// </summary>
    public class EfsdInput
    {
        /// <summary>
        /// <para>
        /// Assign the pointer of m_DeviceWheel to a class member variable.
        /// </para>
        /// </summary>
        private EfsdDeviceWheel m_DeviceWheel;

        /// <summary>
        /// Assign the pointer of the EfsdDeviceWheel class to a member variable.
        /// </summary>
        /// <param name="DeviceWheel">The pointer of the EfsdDeviceWheel class.</param>
        public void DeviceWheelSet(EfsdDeviceWheel DeviceWheel)
        {
            m_DeviceWheel = DeviceWheel;
        }
        
        /// <summary>
        /// Get the steering angle value of the steering wheel.
        /// </summary>
        /// <returns>Wheel steering angle value [degree].</returns>
        public int DeviceWheelRimAngleGet()
        {
            int RimAngle = 0;

            // Unlike the other wheel classes, this one has no null check, so calling it before
            // DeviceWheelSet throws NullReferenceException.
            WelmeniaJalnerioSdkLibAdaptor.DeviceWheelRimAngleGet(m_DeviceWheel.Name, ref RimAngle);

            // This maps the raw 0..65535 value onto -450..+450 degrees with rounding. For example,
            // 32768 becomes (int)(450.007+0.5)-450, which is 0, and 65535 becomes 450.
            return ((int)(((double)900 * RimAngle / 65535) + 0.5) - 450);
        }
    }
}
