/*
 * Keeps one shared, lock-guarded list of devices, builds device instances from a type name or an
 * XML element, and passes their changes on to listeners. AddDevice and RemoveDevice change the
 * list under lockKey, attach or detach each device's DataChanged handler, and then raise
 * DevicesChanged outside the lock. Device_DataChanged forwards every later change from a tracked
 * device through the same event. The lookup methods read a snapshot copy from GetAllDeviceList
 * rather than the live list. CreateDevice only builds an instance, so a caller must pass it to
 * AddDevice for it to be tracked.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.Device
{
    // Device Manager
    // provide create device
    // provide remove device
    // provide set device name should not the same with other devices
    public static class DeviceManager
    {
        /// <summary>
        /// Raised with the device as sender and SourceId.Device when the list gains or loses a
        /// device, and with the device's own arguments when a tracked device raises DataChanged.
        /// </summary>
        public static event DeviceEventHandler DevicesChanged;

        private static List<IDevice> allDevice = new List<IDevice>();
        /// <summary>
        /// Guards every read and write of allDevice.
        /// </summary>
        private static object lockKey = new object();

        // add device
        public static void AddDevice(IDevice device)
        {
            List<IDevice> myAllDevice = allDevice;
            bool added = false;
            lock (lockKey)
            {
                // Null and an instance already in the list are ignored, so adding the same device
                // twice neither duplicates it nor attaches the handler twice.
                if (device != null && myAllDevice.IndexOf(device) < 0)
                {
                    // A repeated name is only logged, and the device is still added under that
                    // name. AutoModifyDeviceName can produce a free name beforehand.
                    if (IsExistDeviceName(device.Name))
                    {
                        WriteToLog(UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_DEVICE_SAMEDEVICENAME"));
                    }
                    myAllDevice.Add(device);
                    // Changes raised by the device are passed on through DevicesChanged until
                    // RemoveDevice or ClearAllDevice detaches this handler.
                    device.DataChanged += Device_DataChanged;
                    added = true;
                }
            }
            // The event is raised after the lock is released, so handlers do not run while holding
            // lockKey.
            if (added)
            {
                DevicesChanged?.Invoke(device, new DeviceEventArgs
                {
                    SourceId = SourceId.Device
                });
            }
        }

        // remove device
        public static void RemoveDevice(IDevice device)
        {
            List<IDevice> myAllDevice = allDevice;
            bool removed = false;
            lock (lockKey)
            {
                if (device != null && myAllDevice.IndexOf(device) >= 0)
                {
                    myAllDevice.Remove(device);
                    device.DataChanged -= Device_DataChanged;
                    removed = true;
                }
            }
            if (removed)
            {
                DevicesChanged?.Invoke(device, new DeviceEventArgs()
                {
                    SourceId = SourceId.Device
                });
            }
        }

        // create device
        public static IDevice CreateDevice(string typeName, string deviceName)
        {
            IDevice ret = null;
            // Type.GetType needs an assembly-qualified name for types outside the calling assembly
            // and the core library. An unknown name, or a type not implementing IDevice, gives
            // null.
            Type myType = Type.GetType(typeName);

            if (myType != null && typeof(IDevice).IsAssignableFrom(myType))
            {
                // Activator.CreateInstance needs a public parameterless constructor and throws if
                // there is none.
                ret = (IDevice)Activator.CreateInstance(myType);
                if (ret != null)
                {
                    // set device name
                    ret.Name = deviceName;
                }
            }
            return ret;
        }

        // create device from xml node
        public static IDevice CreateDevice(XElement xmlDevice)
        {
            IDevice ret = null;
            // A missing or empty Type attribute yields null, but the element itself must not be
            // null. The device reads the rest of its data from the element in LoadDeviceXml.
            string typeName = xmlDevice.Attribute("Type")?.Value;

            if (!string.IsNullOrEmpty(typeName))
            {
                Type myType = Type.GetType(typeName);

                if (myType != null && typeof(IDevice).IsAssignableFrom(myType))
                {
                    ret = (IDevice)Activator.CreateInstance(myType);
                    if (ret != null)
                    {
                        ret.LoadDeviceXml(xmlDevice);
                    }
                }
            }
            return ret;
        }

        // clear all device
        public static void ClearAllDevice()
        {
            lock (lockKey)
            {
                var devices = allDevice;
                // Unlike RemoveDevice, this does not raise DevicesChanged.
                foreach (IDevice device in devices)
                {
                    if (device != null)
                    {
                        device.DataChanged -= Device_DataChanged;
                    }
                }
                devices.Clear();
            }
        }

        private static List<IDevice> GetAllDeviceList()
        {
            // Returns a copy taken under the lock, so callers can read it while the list changes.
            lock (lockKey)
            {
                return new List<IDevice>(allDevice);
            }
        }

        public static int GetDeviceCount()
        {
            return GetAllDeviceList().Count;
        }

        // get device with specify index
        public static IDevice GetDevice(int index)
        {
            // Indexes a snapshot, so an index outside 0 to count minus one throws
            // ArgumentOutOfRangeException.
            return GetAllDeviceList()[index];
        }

        // get device with specify name
        public static IDevice GetDevice(string name)
        {
            // Returns the first match in insertion order, because AddDevice allows repeated names.
            // Returns null if nothing matches.
            foreach (IDevice device in GetAllDeviceList())
            {
                if (device.Name == name)
                {
                    return device;
                }
            }
            return null;
        }

        // check exist this device
        public static bool IsExistDevice(IDevice device)
        {
            foreach (IDevice item in GetAllDeviceList())
            {
                // Uses reference equality, so a different instance with the same name is not
                // found.
                if (item == device)
                {
                    return true;
                }
            }
            return false;
        }
        // check exist this device name
        public static bool IsExistDeviceName(string name)
        {
            foreach (IDevice item in GetAllDeviceList())
            {
                if (item != null && item.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        // check exist this device name, if exist change to other name automatic
        public static void AutoModifyDeviceName(ref string name)
        {
            if (IsExistDeviceName(name))
            {
                int i = 0;
                string newName;
                do
                {
                    // Suffixes start at [0] and count up until one is free. For example, with Pump
                    // and Pump[0] taken, Pump becomes Pump[1]. The suffix is always added to the
                    // original name, not to the last candidate.
                    newName = name + "[" + (i++) + "]";
                }
                while (IsExistDeviceName(newName));

                name = newName;
            }
        }

        /// <summary>
        /// Forwards the device's own event arguments unchanged, with the device as sender.
        /// </summary>
        private static void Device_DataChanged(IDevice device, DeviceEventArgs args)
        {
            // pass event to above visual object
            DevicesChanged?.Invoke(device, args);
        }

        public static void WriteToLog(string errorMessage, Exception ex = null)
        {
            // Every message gets the DeviceManager: prefix, and the exception, when given, is
            // logged with it.
            errorMessage = "DeviceManager:" + errorMessage;
            if (ex == null)
            {
                LogService.Error(errorMessage);
            }
            else
            {
                LogService.Error(errorMessage, ex);
            }
        }
    }
}
