/*
 * Shows the device's trace variables as Variable records and edits the configured trace variable
 * list. Read fills Variables from Device.ConfigDevice.Dependency.TraceVariables, which supplies
 * the computed bit offset. The editing methods change Device.ConfigDevice.Settings.TraceVariables
 * and then call Device.UpdateDependencies. Variables is not refreshed by these edits, so call Read
 * again afterwards. Indices passed to the editing methods address the settings list.
 */
using EcEniEngine.EniGenerator;
using DraneZa;
using System;
using System.Collections.Generic;
using System.Linq;


namespace EcEniEngine
{
    public class EcEniDeviceTraceData
    {
        //
        // public
        //
        public EcEniDevice Device
        {
            get;
            protected set;
        }

        public List<Variable> Variables
        {
            get;
            protected set;
        }

        public class Variable
        {
            public string Name { get; set; }
            public uint BitOffset { get; set; }
            public uint BitSize { get; set; }
            public string DataType { get; set; }
        }

        private EcEniDeviceTraceData(EcEniDevice device)
        {
            Device = device;
            Variables = new List<Variable>();
        }
      
        public static EcEniDeviceTraceData Create(EcEniDevice device)
        {
            // Returns null when AssertArgument flags the missing device.
            if (Logger.InternalError.AssertArgument(device!=null, "EcEniDeviceTraceData: device is null!")) return null;

            EcEniDeviceTraceData traceData = new EcEniDeviceTraceData(device);

            return traceData;
        }

        public bool Read()
        {
            Variables.Clear();

            foreach (var variable in Device.ConfigDevice.Dependency.TraceVariables)
            {
                // BitOffset is read from the dependency entry, since the settings entry holds only
                // name, size and type.
                Variables.Add(new Variable { Name = variable.Settings.Name, BitSize = variable.Settings.BitSize, DataType = variable.Settings.DataType, BitOffset = variable.BitOffset});
            }        
        
            return true;
        }

        public bool AddVariable(Variable variable)
        {
            // The new variable is appended at the end; any BitOffset on the argument is ignored,
            // because offsets come back through Read.
            Device.ConfigDevice.Settings.TraceVariables.Add(new EcConfigDeviceTraceVariable
                {
                    Name = variable.Name,
                    BitSize = variable.BitSize,
                    DataType = variable.DataType
                });

            Device.UpdateDependencies();
            return true;
        }

        public bool EditVariable(int idx, string name)
        {
            // idx must be a valid position in the settings list.
            Device.ConfigDevice.Settings.TraceVariables[idx].Name = name;

            Device.UpdateDependencies();
            return true;
        }

        public bool MoveVariable(int idx, int step, bool tryOnly = false)
        {
            // tryOnly only reports whether idx + step lands inside the list and changes nothing.
            // With 3 variables, idx 1 and step 1 give true, while idx 0 and step -1 give false.
            // The swap path below does no such check, so call with tryOnly first.
            if (tryOnly)
            {
                if ((idx + step >= 0) && ( idx + step < Device.ConfigDevice.Settings.TraceVariables.Count) )
                {
                    return true;
                }
                else
                    return false;
            }

            // Swaps the entries at idx and idx + step through a temporary.
            var copy = Device.ConfigDevice.Settings.TraceVariables[idx];

            Device.ConfigDevice.Settings.TraceVariables[idx] = Device.ConfigDevice.Settings.TraceVariables[idx + step];

            Device.ConfigDevice.Settings.TraceVariables[idx + step] = copy;

            Device.UpdateDependencies();

            return true;
        }

        public bool RemoveVariable(int idx)
        {
            Device.ConfigDevice.Settings.TraceVariables.Remove(Device.ConfigDevice.Settings.TraceVariables[idx]);

            Device.UpdateDependencies();
            return true;
        }

        public bool ClearVariables()
        {
            // UpdateDependencies runs only when there was something to clear.
            if (Device.ConfigDevice.Settings.TraceVariables.Count > 0)
            {
                Device.ConfigDevice.Settings.TraceVariables.Clear();
                Device.UpdateDependencies();
            }

            return true;
        }

    }
}
