using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;
using static RalteDor.WelmeniaJalnerioSdkLibAdaptor;

// The stand-in's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalteDor.Tests
{
    /// <summary>
    /// The stand-in's own exports (stubs/WelmeniaJalnerioSdkLibAdaptor.c).
    /// </summary>
    internal static class Stub
    {
        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        public static extern void StubReset();

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StubDeviceConnect([MarshalAs(UnmanagedType.LPWStr)] string Name, int DeviceType, int WheelType,
                                                    int BaseType, int RimType, int ModuleType, int PedalType);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StubDeviceDisconnect([MarshalAs(UnmanagedType.LPWStr)] string Name);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool StubRimAngleSet([MarshalAs(UnmanagedType.LPWStr)] string Name, int Raw);

        [DllImport(ENDORJALNERIOLIBADAPTOR, CallingConvention = CallingConvention.Cdecl, EntryPoint = "StubLastCommand")]
        private static extern IntPtr StubLastCommandGet();

        public static string LastCommand
        {
            get { return Marshal.PtrToStringAnsi(StubLastCommandGet()); }
        }
    }

    /// <summary>
    /// Starts each test from the stand-in's default devices (the DD20 wheel and the CSP pedal),
    /// joined to a collection as a caller joins it: Initialize, then DeviceExistingDetect.
    /// </summary>
    public abstract class DeviceTestBase : IDisposable
    {
        protected EfsdDeviceCollection m_Devices = new EfsdDeviceCollection();
        protected List<string> m_Removed = new List<string>();
        protected CallbackDeviceArrived m_CbDeviceArrived;
        protected CallbackDeviceRemoved m_CbDeviceRemoved;

        protected DeviceTestBase()
        {
            Stub.StubReset();
            // DEVICE_TYPE counts from 1 (wheel), EfsdDevice.TYPE from 0.
            m_CbDeviceArrived = (Device, DeviceName, Type) => m_Devices.Add(Device, DeviceName, (EfsdDevice.TYPE)(Type - 1));
            m_CbDeviceRemoved = (DeviceName, Type) =>
            {
                m_Removed.Add(DeviceName);
                m_Devices.Remove(DeviceName);
            };
            Assert.True(m_Devices.Initialize(m_CbDeviceArrived, m_CbDeviceRemoved));
            DeviceExistingDetect();
        }

        protected EfsdDeviceWheel Wheel
        {
            get { return m_Devices.ActiveWheelGet(); }
        }

        protected EfsdDevicePedal Pedal
        {
            get { return m_Devices.ActivePedalGet(); }
        }

        /// <summary>
        /// Plugs in a wheel and returns the wrapper that the collection created for it.
        /// </summary>
        protected EfsdDeviceWheel WheelConnect(string Name, short WheelType, short BaseType, short RimType, int ModuleType = 0)
        {
            Assert.True(Stub.StubDeviceConnect(Name, DEVICE_TYPE.DEVICE_WHEEL, WheelType, BaseType, RimType, ModuleType, 0));
            return (EfsdDeviceWheel)m_Devices.DeviceGet(Name);
        }

        public void Dispose()
        {
            m_Devices.Uninitialize();
            Uninit();
        }
    }
}
