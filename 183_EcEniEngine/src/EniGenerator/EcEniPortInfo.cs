/*
 * Stores the physics of a slave's four ports: input port A, plus output ports B, C and D held in
 * an array indexed by EcEniPortIdx. Both Parse overloads overwrite all four values, one from a
 * packed byte and one from a letter string, and BuildPhysicsString writes the letter form back
 * out. The static helpers forward to the EcEniPortHelper extension methods for names, ids and
 * index conversion.
 */
using System;
using System.Text;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal class EcEniPortInfo
    {
        /// <summary>
        /// Counts output slots B, C and D; the parse buffers add one more for input port A.
        /// </summary>
        public const int NumberOfOutPorts = 3;

        public EcEniPortPhysics InPhysics
        {
            get { return _inPhysics; }
        }

        /// <summary>
        /// Returns the internal array itself, so writes through it change this object.
        /// </summary>
        public EcEniPortPhysics[] OutPhysics
        {
            get { return _outPhysics; }
        }

        public EcEniPortPhysics PortAPhysics
        {
            get { return _inPhysics; }
        }

        public EcEniPortPhysics PortBPhysics
        {
            get { return _outPhysics[(int) EcEniPortIdx.EPortBIdx]; }
        }

        public EcEniPortPhysics PortCPhysics
        {
            get { return _outPhysics[(int) EcEniPortIdx.EPortCIdx]; }
        }

        public EcEniPortPhysics PortDPhysics
        {
            get { return _outPhysics[(int) EcEniPortIdx.EPortDIdx]; }
        }

        public EcEniPortPhysics GetPhysics(EcEniPort name)
        {
            switch (name)
            {
                case EcEniPort.EPortA:
                    return PortAPhysics;
                case EcEniPort.EPortB:
                    return PortBPhysics;
                case EcEniPort.EPortC:
                    return PortCPhysics;
                case EcEniPort.EPortD:
                    return PortDPhysics;
                case EcEniPort.EPortBackplane:
                    // The backplane port has fixed physics and no stored value; unknown names
                    // throw ArgumentException.
                    return EcEniPortPhysics.EBackplane;
                default:
                    throw new ArgumentException();
            }
        }

        public static string LookupPhysicsName(EcEniPortPhysics phys)
        {
            return phys.GetName();
        }

        public static char LookupPhysicsId(EcEniPortPhysics phys)
        {
            return phys.GetId();
        }

        public string BuildPhysicsString()
        {
            var physString = new StringBuilder();
            physString.Append(LookupPhysicsId(PortAPhysics));
            physString.Append(LookupPhysicsId(PortBPhysics));
            physString.Append(LookupPhysicsId(PortCPhysics));
            physString.Append(LookupPhysicsId(PortDPhysics));
            // Example: EBus on A, Ethernet on B and nothing on C and D gives "KY", because the
            // trailing spaces are trimmed.
            return physString.ToString().TrimEnd();
        }

        public EcEniPort MatchFirstOutputPort(EcEniPortPhysics matchPhys)
        {
            // Returns the first of B, C and D that has the given physics; IndexOf gives -1 when
            // none matches, which ToOutName turns into EPortUndef.
            return ToOutName(Array.IndexOf(_outPhysics, matchPhys));
        }

        public bool MatchInputPort(EcEniPortPhysics phys)
        {
            return _inPhysics == phys;
        }

        public void Parse(byte portDesc)
        {
            var physics = new EcEniPortPhysics[EcEniPortInfo.NumberOfOutPorts + 1];
            for (var i = 0; i < EcEniPortInfo.NumberOfOutPorts + 1; i++)
            {
                // Each port takes two bits, with A in the lowest bits. Example: 0x0E gives 2 for A
                // (EBus), 3 for B (Ethernet) and 0 for C and D. Values 0 and 1 keep the array's
                // default value.
                var value = (byte) ((portDesc >> 2*i) & 0x3);
                switch (value)
                {
                    case 2:
                        physics[i] = EcEniPortPhysics.EEbus;
                        break;
                    case 3:
                        physics[i] = EcEniPortPhysics.EEthernet;
                        break;
                }
            }
            _inPhysics = physics[0];
            _outPhysics[(int) EcEniPortIdx.EPortBIdx] = physics[1];
            _outPhysics[(int) EcEniPortIdx.EPortCIdx] = physics[2];
            _outPhysics[(int) EcEniPortIdx.EPortDIdx] = physics[3];
        }

        public void Parse(string physicsString)
        {
            // Null or empty input leaves the current values untouched.
            if (string.IsNullOrEmpty(physicsString))
                return;
            var physics = new EcEniPortPhysics[EcEniPortInfo.NumberOfOutPorts + 1];
            // At most four characters are read. Unknown letters, and ports past the end of a
            // shorter string, get the default value, since all four ports are written below.
            for (var i = 0;
                 i < Math.Min(physicsString.Length, 4);
                 i++)
            {
                if (physicsString[i] == 'Y')
                {
                    physics[i] = EcEniPortPhysics.EEthernet;
                }
                else if (physicsString[i] == 'K')
                {
                    physics[i] = EcEniPortPhysics.EEbus;
                }
                else if (physicsString[i] == 'H')
                {
                    physics[i] = EcEniPortPhysics.EHotConnect;
                }
            }
            _inPhysics = physics[0];
            _outPhysics[(int) EcEniPortIdx.EPortBIdx] = physics[1];
            _outPhysics[(int) EcEniPortIdx.EPortCIdx] = physics[2];
            _outPhysics[(int) EcEniPortIdx.EPortDIdx] = physics[3];
        }

        public static int ToOutIdx(EcEniPort name)
        {
            return (int) name.ToIdx();
        }

        public static EcEniPort ToOutName(int idx)
        {
            return ((EcEniPortIdx) idx).ToName();
        }

        public static string LookupPortName(EcEniPort name)
        {
            return name.GetName();
        }

        /// <summary>
        /// readonly fixes only the array reference; Parse rewrites its elements.
        /// </summary>
        readonly EcEniPortPhysics[] _outPhysics = new EcEniPortPhysics[NumberOfOutPorts];

        EcEniPortPhysics _inPhysics;
    }
}
