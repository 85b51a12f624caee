using System;
using System.Linq;
using System.Text;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// Port information including algorithm to check port configuration
    /// </summary>
    public class EcEsiPortInfo
    {
        /// <summary>
        /// The output array holds ports D, B and C at slots 0, 1 and 2, so slot 1 is port B and
        /// slot 0 is port D; every accessor and Parse rely on this order.
        /// </summary>
        public const int NumberOfOutPorts = 3;

        /// <summary>
        /// This is the port D, B and C port physics in this order
        /// </summary>
        readonly EcEsiPortPhysics[] _outPhysics = new EcEsiPortPhysics[NumberOfOutPorts];

        /// <summary>
        /// Physics of the input port (port A) of the device
        /// </summary>
        EcEsiPortPhysics _inPhysics;

        /// <summary>
        /// Return physics for this input port.
        /// </summary>
        public EcEsiPortPhysics InPhysics
        {
            get { return _inPhysics; }
        }

        /// <summary>
        /// Return physics for the 3 output ports.
        /// <seealso cref="PortCPhysics"/>
        /// </summary>
        public EcEsiPortPhysics[] OutPhysics
        {
            // The live array is returned, so callers that write into it change this object's port
            // physics.
            get { return _outPhysics; }
        }

        /// <summary>
        /// Return port A physics.
        /// Physics does not depend on the nesting. 
        /// It is determined by what dictates the flow of data on that port.
        /// </summary>
        public EcEsiPortPhysics PortAPhysics
        {
            get { return _inPhysics; }
        }

        /// <summary>
        /// Return port B physics.
        /// Physics does not depend on the nesting. 
        /// It is determined by what dictates the flow of data on that port.
        /// </summary>
        public EcEsiPortPhysics PortBPhysics
        {
            // Slot 1 holds port B, matching the order Parse writes.
            get { return _outPhysics[1]; }
        }

        /// <summary>
        /// Return port C physics.
        /// Physics does not depend on the nesting. 
        /// It is determined by what dictates the flow of data on that port.
        /// </summary>
        public EcEsiPortPhysics PortCPhysics
        {
            get { return _outPhysics[2]; }
        }

        /// <summary>
        /// Return port D physics.
        /// Physics does not depend on the nesting. 
        /// It is determined by what dictates the flow of data on that port.
        /// </summary>
        public EcEsiPortPhysics PortDPhysics
        {
            // Port D sits in slot 0, not slot 3, so the array order is D, B, C.
            get { return _outPhysics[0]; }
        }

        /// <summary>
        /// Get the port physics based on the port's name
        /// </summary>
        /// <param name="name">Name of the port</param>
        /// <returns>Physical layer of the named port</returns>
        public EcEsiPortPhysics GetPhysics(EcEsiPort name)
        {
            if (name == EcEsiPort.EPortA)
            { return PortAPhysics; }
            if (name == EcEsiPort.EPortB)
            { return PortBPhysics; }
            if (name == EcEsiPort.EPortC)
            { return PortCPhysics; }
            if (name == EcEsiPort.EPortD)
            { return PortDPhysics; }
            // The backplane port has no stored slot and always reports backplane physics, whatever
            // was parsed.
            if (name == EcEsiPort.EPortBackplane)
            { return EcEsiPortPhysics.EBackplane; }

            // Undefined or unknown port values end here rather than returning a default physics.
            throw new ArgumentException();
        }

        /// <summary>
        /// Lookup for the port physics display name.
        /// Value is not specific to the device.
        /// </summary>
        /// <param name="phys">Physics to return the name</param>
        /// <returns>Selected physics name as a string value</returns>
        public static string LookupPhysicsName(EcEsiPortPhysics phys)
        {
            return phys.GetName();
        }

        /// <summary>
        /// Lookup for the port physics short name.
        /// Value is not specific to the device.
        /// </summary>
        /// <param name="phys">Physics to return the name</param>
        /// <returns>Selected physics name as a string value</returns>
        public static char LookupPhysicsId(EcEsiPortPhysics phys)
        {
            return phys.GetId();
        }

        /// <summary>
        /// Build a string that represents the port physics arrangement (topology).
        /// Order of the ports is A,B,C,D
        /// </summary>
        /// <returns>Physics ids of the ports with trailing blanks removed</returns>
        public string BuildPhysicsString()
        {
            StringBuilder physStr = new StringBuilder();
            physStr.Append(LookupPhysicsId(PortAPhysics));
            physStr.Append(LookupPhysicsId(PortBPhysics));
            physStr.Append(LookupPhysicsId(PortCPhysics));
            physStr.Append(LookupPhysicsId(PortDPhysics));
            // A null trim set strips trailing whitespace, so unused ports at the end drop out:
            // Ethernet, EBus, unused, unused gives "YK" rather than "YK  ". Inner blanks stay, so
            // "Y K" keeps its space.
            return physStr.ToString().TrimEnd(null);
        }

        /// <summary>
        /// Locate first output port with a matching type of port physics.
        /// </summary>
        /// <param name="matchPhys">Port physics to match</param>
        /// <returns>Name of the first port that matches. EcEsiPort.EPortUndef if none match</returns>
        public EcEsiPort MatchFirstOutputPort(EcEsiPortPhysics matchPhys)
        {
            // IndexOf gives slot order D, B, C and returns -1 on no match, which ToOutName turns
            // into EPortUndef. So a match on both D and B reports D.
            return ToOutName(Array.IndexOf(_outPhysics, matchPhys));
        }

        /// <summary>
        /// Checks if the input port is a match
        /// </summary>
        /// <param name="phys">Physics to match</param>
        /// <returns>True if we find a match</returns>
        public bool MatchInputPort(EcEsiPortPhysics phys)
        {
            return _inPhysics == phys;
        }

        /// <summary>
        /// Parse a physic string of 4 characters
        /// YKYY as an example
        /// </summary>
        /// <param name="physicsString">The physic string</param>
        public void Parse(string physicsString)
        {
            // Null or empty input leaves the previous physics untouched instead of clearing it.
            if (string.IsNullOrEmpty(physicsString))
                return;

            // Entries left unset keep the enum default, so letters other than Y, K and H and any
            // missing trailing positions all become that default value.
            var phys = new EcEsiPortPhysics[4];

            // Only the first four characters count; any extra ones are ignored.
            for (int i = 0; i < Math.Min(physicsString.Length, 4); ++i)
            {
                if (physicsString[i] == 'Y')
                {
                    phys[i] = EcEsiPortPhysics.EEthernet;
                }
                else if (physicsString[i] == 'K')
                {
                    phys[i] = EcEsiPortPhysics.EEbus;
                }
                else if (physicsString[i] == 'H')
                {
                    phys[i] = EcEsiPortPhysics.EHotConnect;
                }
            }

            // The string order is A, B, C, D, so the fourth character goes to slot 0 (port D) in
            // the output array.
            _inPhysics = phys[0];

            _outPhysics[1] = phys[1];
            _outPhysics[2] = phys[2];
            _outPhysics[0] = phys[3];
        }

        /// <summary>
        /// Quick lookup table that converts port name to its index in the _outPhysics table
        /// </summary>
        /// <param name="name">Port name as enumerated</param>
        /// <returns>Port index as enumerated</returns>
        public static int ToOutIdx(EcEsiPort name)
        {
            // Only ports B, C and D have a slot; other ports fail the assertion in ToIdx.
            return (int)EcEsiPortHelper.ToIdx(name);
        }

        /// <summary>
        /// Quick lookup table that converts port index to its name.
        /// </summary>
        /// <param name="idx">Port index as enumerated</param>
        /// <returns>Port name as enumerated</returns>
        public static EcEsiPort ToOutName(int idx)
        {
            // Any index outside the three slots, including -1 from a failed search, maps to
            // EPortUndef.
            return EcEsiPortHelper.ToName((EcEsiPortIdx)idx);
        }

        /// <summary>
        /// Port name string with the 'PORT' prefix
        /// (SiX console shows as PORT A in display)
        /// Value is not specific to the device.
        /// </summary>
        /// <param name="name">Port name to return as string name</param>
        /// <returns>Selected port name as string value</returns>
        public static string LookupPortName(EcEsiPort name)
        {
            return name.GetName();
        }
    }
}
