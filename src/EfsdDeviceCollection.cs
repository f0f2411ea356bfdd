/*
 * Keeps a thread-guarded registry of connected devices, with a count and one active device for
 * each of four types: wheel, pedal, shifter and handbrake. Add wraps a native device handle in an
 * object of its type; wheels and pedals must first pass their own Create. The first device of each
 * type becomes active. Remove drops a device by name and, if it was the active one, promotes the
 * first remaining device of that type in list order. Initialize passes the arrival and removal
 * callbacks to the adaptor. Uninitialize shuts the adaptor controllers down, then destroys and
 * releases every device and clears all state.
 */
using System;
using System.Collections.ObjectModel;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

namespace RalteDor
{
    /// <summary>
    /// Class to control the device collection
    /// </summary>
    public class EfsdDeviceCollection
    {
        /// <summary>
        /// Per-type counts that Add increments, Remove decrements and Uninitialize zeroes. After
        /// adding two wheels and one pedal, m_CountWheel is 2, m_CountPedal is 1 and Count is 3.
        /// </summary>
        private int m_CountWheel;
        private int m_CountPedal;
        private int m_CountShifter;
        private int m_CountHandbrake;

        /// <summary>
        /// One active device per type. It is the first device of that type added, unless an
        /// Active...Set call replaces it or Remove promotes another. It is null while no device of
        /// that type has been added.
        /// </summary>
        private EfsdDeviceWheel m_ActiveDeviceWheel;
        private EfsdDevicePedal m_ActiveDevicePedal;
        private EfsdDevice m_ActiveDeviceShifter;
        private EfsdDevice m_ActiveDeviceHandbrake;
        /// <summary>
        /// Devices are kept in insertion order. That order decides which device Remove promotes,
        /// and which entry a lookup by a duplicated name finds first.
        /// </summary>
        private ObservableCollection<EfsdDevice> m_DeviceControlList = new ObservableCollection<EfsdDevice>();
        /// <summary>
        /// Guards the list and the active-device fields in Add, Remove, the Active...Set and
        /// Active...Get methods, DeviceGet, Destroy and Count.
        /// </summary>
        private Object m_Lock = new Object();

        public EfsdDeviceCollection()
        {
        }

        /// <summary>
        /// Passes both callbacks to the adaptor's Init and returns its result unchanged.
        /// </summary>
        public bool Initialize(CallbackDeviceArrived CbDeviceArrived, CallbackDeviceRemoved CbDeviceRemoved)
        {
            if (Init(CbDeviceArrived, CbDeviceRemoved) is false)
            {
                return false;
            }
            return true;
        }

        public void Uninitialize()
        {
            // If any of these shutdown calls throws, the calls after it are skipped. The exception
            // is swallowed, so the device loop below still runs.
            try
            {
                UninitDeviceNotification();
                UninitRevController();
                UninitFlagController();
                UninitThreeDigitController();
                UninitVibrationController();
                UninitITMController();
            }
            catch (Exception)
            {
            }

            // Wheels get Destroy(false) and pedals get Destroy before their handle is released.
            // Shifters and handbrakes have no per-type teardown and are only released.
            foreach (EfsdDevice device in m_DeviceControlList)
            {
                if (EfsdDevice.TYPE.WHEEL == device.Type)
                {
                    ((EfsdDeviceWheel)device).Destroy(false);
                }
                else if (EfsdDevice.TYPE.PEDAL == device.Type)
                {
                    ((EfsdDevicePedal)device).Destroy();
                }
                DeviceRelease(device.DeviceObject);
                // A zero handle marks the device as released, the same state that Release leaves
                // behind.
                device.DeviceObject = IntPtr.Zero;
            }

            // The per-type counts and active devices are cleared with the list.
            m_CountWheel = 0;
            m_CountPedal = 0;
            m_CountShifter = 0;
            m_CountHandbrake = 0;
            m_ActiveDeviceWheel = null;
            m_ActiveDevicePedal = null;
            m_ActiveDeviceShifter = null;
            m_ActiveDeviceHandbrake = null;
            m_DeviceControlList.Clear();
        }

        /// <summary>
        /// Wheels and pedals are added only if Create succeeds. Shifters and handbrakes are always
        /// added, and the method returns true for them.
        /// </summary>
        public bool Add(IntPtr DeviceObject, string Name, EfsdDevice.TYPE Type)
        {
            // For a type other than the four handled below, retValue stays false and nothing is
            // added.
            bool retValue = false;

            if (EfsdDevice.TYPE.WHEEL == Type)
            {
                EfsdDeviceWheel device = new EfsdDeviceWheel();
                device.DeviceObject = DeviceObject;
                device.Name = Name;
                device.Type = Type;
                // The result of Create(false) decides both the return value and whether the wheel
                // is registered at all. A failed wheel leaves no trace in the counts or the list.
                retValue = device.Create(false);
                if (true == retValue)
                {
                    // The count, the list and the active device are updated inside the lock.
                    lock (m_Lock)
                    {
                        // The count, the list entry and the possible active assignment change
                        // together under one lock, so readers never see the count and the list out
                        // of step.
                        m_CountWheel++;
                        m_DeviceControlList.Add(device);

                        // Only the first wheel becomes active. For example, if wheels A and then B
                        // are added, A stays active until it is removed or replaced.
                        if (m_ActiveDeviceWheel == null)
                        {
                            m_ActiveDeviceWheel = device;
                        }
                    }
                }
            }
            else if (EfsdDevice.TYPE.PEDAL == Type)
            {
                EfsdDevicePedal device = new EfsdDevicePedal();
                device.DeviceObject = DeviceObject;
                device.Name = Name;
                device.Type = Type;
                retValue = device.Create();
                if (true == retValue)
                {
                    lock (m_Lock)
                    {
                        m_CountPedal++;
                        m_DeviceControlList.Add(device);

                        if (m_ActiveDevicePedal == null)
                        {
                            m_ActiveDevicePedal = device;
                        }
                    }
                }
            }
            else if (EfsdDevice.TYPE.SHIFTER == Type)
            {
                EfsdDevice device = new EfsdDevice();
                device.DeviceObject = DeviceObject;
                device.Name = Name;
                device.Type = Type;
                // Shifters and handbrakes have no Create step, so adding one of them always
                // succeeds.
                retValue = true;
                lock (m_Lock)
                {
                    m_CountShifter++;
                    m_DeviceControlList.Add(device);

                    if (m_ActiveDeviceShifter == null)
                    {
                        m_ActiveDeviceShifter = device;
                    }
                }
            }
            else if (EfsdDevice.TYPE.HANDBRAKE == Type)
            {
                EfsdDevice device = new EfsdDevice();
                device.DeviceObject = DeviceObject;
                device.Name = Name;
                device.Type = Type;
                retValue = true;
                lock (m_Lock)
                {
                    m_CountHandbrake++;
                    m_DeviceControlList.Add(device);

                    if (m_ActiveDeviceHandbrake == null)
                    {
                        m_ActiveDeviceHandbrake = device;
                    }
                }
            }
            return retValue;
        }

        public bool Remove(string Name)
        {
            bool retValue = false;
            // This default is only a placeholder. It is overwritten before use whenever a device
            // matches.
            EfsdDevice.TYPE removeType = EfsdDevice.TYPE.WHEEL;
            lock (m_Lock)
            {
                // Matching uses ordinal string equality, and only the first device with that Name
                // is removed.
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        retValue = true;
                        removeType = device.Type;
                        m_DeviceControlList.Remove(device);

                        if (EfsdDevice.TYPE.WHEEL == removeType)
                        {
                            m_CountWheel--;
                            // If the removed wheel was active, the list is scanned for the first
                            // remaining wheel. For example, with the list [W1, P1, W2] and W1
                            // active, removing W1 leaves [P1, W2] and makes W2 active. If no wheel
                            // remains, the active wheel becomes null.
                            if (Name == m_ActiveDeviceWheel.Name)
                            {
                                m_ActiveDeviceWheel = null;
                                for (int i = 0; i < m_DeviceControlList.Count; i++)
                                {
                                    if (EfsdDevice.TYPE.WHEEL == m_DeviceControlList[i].Type)
                                    {
                                        m_ActiveDeviceWheel = (EfsdDeviceWheel)m_DeviceControlList[i];
                                        break;
                                    }
                                }
                            }
                        }
                        // This block applies the same promotion rule to pedals, and the two blocks
                        // below apply it to shifters and handbrakes.
                        if (EfsdDevice.TYPE.PEDAL == removeType)
                        {
                            m_CountPedal--;
                            if (Name == m_ActiveDevicePedal.Name)
                            {
                                m_ActiveDevicePedal = null;
                                for (int i = 0; i < m_DeviceControlList.Count; i++)
                                {
                                    if (EfsdDevice.TYPE.PEDAL == m_DeviceControlList[i].Type)
                                    {
                                        m_ActiveDevicePedal = (EfsdDevicePedal)m_DeviceControlList[i];
                                        break;
                                    }
                                }
                            }
                        }
                        if (EfsdDevice.TYPE.SHIFTER == removeType)
                        {
                            m_CountShifter--;
                            if (Name == m_ActiveDeviceShifter.Name)
                            {
                                m_ActiveDeviceShifter = null;
                                for (int i = 0; i < m_DeviceControlList.Count; i++)
                                {
                                    if (EfsdDevice.TYPE.SHIFTER == m_DeviceControlList[i].Type)
                                    {
                                        m_ActiveDeviceShifter = m_DeviceControlList[i];
                                        break;
                                    }
                                }
                            }
                        }
                        if (EfsdDevice.TYPE.HANDBRAKE == removeType)
                        {
                            m_CountHandbrake--;
                            if (Name == m_ActiveDeviceHandbrake.Name)
                            {
                                m_ActiveDeviceHandbrake = null;
                                for (int i = 0; i < m_DeviceControlList.Count; i++)
                                {
                                    if (EfsdDevice.TYPE.HANDBRAKE == m_DeviceControlList[i].Type)
                                    {
                                        m_ActiveDeviceHandbrake = m_DeviceControlList[i];
                                        break;
                                    }
                                }
                            }
                        }

                        // Leaving the foreach right after m_DeviceControlList.Remove matters.
                        // Continuing to enumerate a collection that was just modified would throw.
                        break;
                    }
                }
            }
            // Returns false when no device has that Name. In that case the counts and active
            // devices are left unchanged.
            return retValue;
        }

        /// <summary>
        /// Releases the native handle and zeroes it. The device stays in the list, and the counts
        /// and active devices are not touched.
        /// </summary>
        public void Release(EfsdDevice Device)
        {
            DeviceRelease(Device.DeviceObject);
            Device.DeviceObject = IntPtr.Zero;
        }

        /// <summary>
        /// The match is by name alone, and the result is cast to EfsdDeviceWheel, so Name is
        /// expected to name a wheel. Returns false and keeps the current active wheel when no name
        /// matches.
        /// </summary>
        public bool ActiveWheelSet(string Name)
        {
            bool retValue = false;
            lock (m_Lock)
            {
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        retValue = true;
                        m_ActiveDeviceWheel = (EfsdDeviceWheel)device;
                        break;
                    }
                }
            }
            return retValue;
        }

        public bool ActivePedalSet(string Name)
        {
            bool retValue = false;
            lock (m_Lock)
            {
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        retValue = true;
                        m_ActiveDevicePedal = (EfsdDevicePedal)device;
                        break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// No cast happens here: whatever device has that name becomes the active shifter. The same
        /// holds for ActiveHandbrakeSet.
        /// </summary>
        public bool ActiveShifterSet(string Name)
        {
            bool retValue = false;
            lock (m_Lock)
            {
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        retValue = true;
                        m_ActiveDeviceShifter = device;
                        break;
                    }
                }
            }
            return retValue;
        }

        public bool ActiveHandbrakeSet(string Name)
        {
            bool retValue = false;
            lock (m_Lock)
            {
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        retValue = true;
                        m_ActiveDeviceHandbrake = device;
                        break;
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns the same field as ActiveWheelGet.
        /// </summary>
        public EfsdDeviceWheel ActiveBaseGet()
        {
            lock (m_Lock)
            {
                // The lock makes the read wait for any Add or Remove that is in the middle of
                // updating the active fields.
                return m_ActiveDeviceWheel;
            }
        }

        public EfsdDeviceWheel ActiveWheelGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDeviceWheel;
            }
        }

        public EfsdDevicePedal ActivePedalGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDevicePedal;
            }
        }

        public EfsdDevice ActiveShifterGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDeviceShifter;
            }
        }

        public EfsdDevice ActiveHandbrakeGet()
        {
            lock (m_Lock)
            {
                return m_ActiveDeviceHandbrake;
            }
        }

        /// <summary>
        /// Returns the first device with a matching Name, or null when there is none. Returning
        /// from inside the lock still releases it.
        /// </summary>
        public EfsdDevice DeviceGet(string Name)
        {
            lock (m_Lock)
            {
                foreach (EfsdDevice device in m_DeviceControlList)
                {
                    if (Name == device.Name)
                    {
                        return device;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the list entry at Idx. The counts, the active devices and the native handle
        /// are left as they were. ObservableCollection.RemoveAt throws ArgumentOutOfRangeException
        /// when Idx is outside 0..Count-1.
        /// </summary>
        public void Destroy(int Idx)
        {
            lock (m_Lock)
            {
                m_DeviceControlList.RemoveAt(Idx);
            }
        }

        /// <summary>
        /// The total number of listed devices across all types. CountWheel and the other per-type
        /// getters below read their fields without taking m_Lock.
        /// </summary>
        public int Count
        {
            get { lock (m_Lock) { return m_DeviceControlList.Count; } }
        }
        public int CountWheel()
        {
            return m_CountWheel;
        }

        public int CountPedal()
        {
            return m_CountPedal;
        }

        public int CountShifter()
        {
            return m_CountShifter;
        }

        public int CountHandbrake()
        {
            return m_CountHandbrake;
        }
    }
}
