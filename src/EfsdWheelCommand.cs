namespace RalteDor
{
    /// <summary>
    /// Request a button module refresh.
    /// </summary>
    public class EfsdWheelCommand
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
        /// Send a button module refresh request.
        /// </summary>
        /// <returns>True if successful or while in the process of a requirement refresh, false if the refresh failed or communication with the steering wheel is not possible.</returns>
        public bool ButtonModuleRefresh()
        {
            // When the wheel is not set or has no command interface, the method returns false, the
            // same result as a failed refresh, so callers cannot tell the two cases apart.
            if (null == m_DeviceWheel || System.IntPtr.Zero == m_DeviceWheel.WheelCommandInterface)
            {
                return false;
            }

            // A true result from the library also covers a refresh that is still in progress, so
            // true does not mean the refresh has finished.
            if (false == WelmeniaJalnerioSdkLibAdaptor.InterfaceWheelCommandBmeRefresh(m_DeviceWheel.WheelCommandInterface))
            {
                return false;
            }

            return true;
        }
    }
}
