/*
 * Wraps a pedal device. Create enumerates devices until one has a pedal name and adopts its
 * handle. It then reads the pedal type, derives the rumble-support flags from it, and opens a USB
 * rumble interface for three specific pedal types. Destroy closes that interface only if it was
 * opened.
 */
using System;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    /// <summary>
    /// Class to control the pedal device
    /// </summary>
    public class EfsdDevicePedal : EfsdDevice
    {
        /// <summary>
        /// Stays IntPtr.Zero unless PrivateInterfaceCreate succeeded. PrivateInterfaceDestroy
        /// checks this to decide whether there is anything to close.
        /// </summary>
        public IntPtr RumblePedalViaUsbInterface = IntPtr.Zero; // handle for pedal rumble

        public bool Create()
        {
            // Replaces any DeviceObject set by the caller with the handle found by enumeration.
            // Returns false when no enumerated device has a pedal name.
            if (PrivateDevicePedalObjectGet() == false)
            {
                return false;
            }

            if (DevicePedalTypeGet(DeviceObject, ref Properties.PedalType) == false)
            {
                return false;
            }

            // Both flags depend on the PedalType read just above, so they must come after
            // DevicePedalTypeGet succeeds.
            Properties.IsPedalRumbleBrakeSupported = PrivateIsPedalRumbleBrakeSupported(Properties.PedalType);
            Properties.IsPedalRumbleThrottleSupported = PrivateIsPedalRumbleThrottleSupported(Properties.PedalType);

            if (PEDAL_TYPE.CSPV3 == Properties.PedalType ||
                PEDAL_TYPE.CSLEPLCK == Properties.PedalType ||
                PEDAL_TYPE.CSLPLCK == Properties.PedalType)
            {
                if (PrivateInterfaceCreate() == false)
                {
                    // failure to create pedal rumble interface is ok
                }
            }

            return true;
        }

        public void Destroy()
        {
            PrivateInterfaceDestroy();
        }

        private bool PrivateInterfaceCreate()
        {
            int ReturnValue = InterfaceRumblePedalGet(DeviceObject, ref RumblePedalViaUsbInterface);
            if (ERROR.SUCCESS != ReturnValue)
            {
                return false;
            }

            return true;
        }

        private void PrivateInterfaceDestroy()
        {
            if (IntPtr.Zero != RumblePedalViaUsbInterface)
            {
                InterfaceDestroy(INTERFACE_TYPE.INTERFACETYPE_RUMBLE_PEDALS, RumblePedalViaUsbInterface);
                RumblePedalViaUsbInterface = IntPtr.Zero;
            }
        }

        private bool PrivateDevicePedalObjectGet()
        {
            bool foundDevice = false;
            int deviceIndex = 0;
            bool hasMoreDevices = true;
            while (hasMoreDevices)
            {
                // The index advances on every pass. The loop ends when enumeration reports no more
                // devices or when a name matches, and DeviceObject then holds the handle of the
                // device last enumerated.
                hasMoreDevices = DeviceEnumerate(deviceIndex++, ref DeviceObject);
                if (hasMoreDevices)
                {
                    // A 512-character buffer, passed by ref for DeviceNameGet to fill before it is
                    // compared with the two pedal names.
                    string name = new string('\0', 512);
                    DeviceNameGet(DeviceObject, ref name);

                    // check the device name for matching the pedal
                    if ((name == DEVICE_NAME.PEDAL_CSL_NAME) || (name == DEVICE_NAME.PEDAL_CSP_NAME))
                    {
                        foundDevice = true;
                        break;
                    }
                }
            }
            return foundDevice;
        }

        /// <summary>
        /// Holds the pedal type and the rumble flags that Create fills in.
        /// </summary>
        public EfsdDevicePedalProperties Properties = new EfsdDevicePedalProperties();
    }
}
