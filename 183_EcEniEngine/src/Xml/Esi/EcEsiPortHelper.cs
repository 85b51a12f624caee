using System.Linq;
using DraneZa.Logger;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// Static class includes extension methods
	/// for <see cref="EcEsiPort"/> &amp;
	/// <see cref="EcEsiPortPhysics"/>
	/// </summary>
	internal static class EcEsiPortHelper
	{
		/// <summary>
		/// Port name string without the 'PORT' prefix
		/// (SiX console shows as PORT A in display)
		/// Value is not specific to the device.
		/// </summary>
		/// <param name="input">Port name to return as string name</param>
		/// <returns>Selected port name as string value</returns>
		public static string GetShortName(this EcEsiPort input)
		{
            // Error Handling
            InternalError.AssertArgument(input >= EcEsiPort.EPortA && input <= EcEsiPort.EPortBackplane,
                        "GetShortName: Unknown port name!");

            // Function Body
			switch (input)
			{
				// Port A has no case and falls through to the final return along with any value
				// that passes the assertion.
				case EcEsiPort.EPortB:
					return "B";
				case EcEsiPort.EPortC:
					return "C";
				case EcEsiPort.EPortD:
					return "D";
				case EcEsiPort.EPortBackplane:
					// The backplane short name is "MDP", so its full name is "PORT MDP".
					return "MDP";
			}
			// Reached for port A and for any other value that got past the assertion.
			return "A";
		}

        /// <summary>
        /// The name of the port, i.e. PORT A
        /// </summary>
        /// <param name="input">Port name to return as string name</param>
        /// <returns>Port name with the 'PORT' prefix</returns>
        public static string GetName(this EcEsiPort input)
        {
            // Builds the display form, for example port C gives "PORT C".
            return "PORT " + input.GetShortName();
        }

        /// <summary>
        /// Lookup for the port physics display name.
        /// Value is not specific to the device.
        /// </summary>
        /// <param name="input">Physics to return the name</param>
        /// <returns>Selected physics name as a string value</returns>
        public static string GetName(this EcEsiPortPhysics input)
        {
            // Error Handling
            InternalError.AssertArgument(input >= EcEsiPortPhysics.EUnused && input <= EcEsiPortPhysics.EHotConnect,
                        "GetName: Unknown port physics!");

            // Function Body
			switch (input)
			{
				// The display name is "EBus" while its single-letter id is 'K'.
				case EcEsiPortPhysics.EEbus:
					return "EBus";
				case EcEsiPortPhysics.EEthernet:
					return "Ethernet";
				case EcEsiPortPhysics.EBackplane:
					return "Backplane";
                case EcEsiPortPhysics.EHotConnect:
                    return "Fast Hot Connect";
			}
			// Unused and any value without its own case, backplane included only if listed above,
			// fall back here.
			return "Unused";
		}

        /// <summary>
        /// Get the Id for a specific port physics
        /// </summary>
        /// <param name="input">The port physics</param>
        /// <returns>Port physic ID as character</returns>
        public static char GetId(this EcEsiPortPhysics input)
        {
            // Error Handling
            InternalError.AssertArgument(input >= EcEsiPortPhysics.EUnused && input <= EcEsiPortPhysics.EHotConnect,
                        "GetId: Unknown port physics!");

            // Function Body
			switch (input)
			{
				// These letters must stay in step with the ones Parse in EcEsiPortInfo reads, or a
				// built string will not parse back to the same ports.
				case EcEsiPortPhysics.EEbus:
					return 'K';
				case EcEsiPortPhysics.EEthernet:
					return 'Y';
                case EcEsiPortPhysics.EHotConnect:
                    return 'H';
				default:
					// Unused and backplane both give a blank, which BuildPhysicsString trims when
					// it comes last.
					return ' ';
			}
		}

        /// <summary>
        /// Quick lookup table that converts port name to its index in the _outPhysics table
        /// </summary>
        /// <param name="name">Port name as enumerated</param>
        /// <returns>Port index in the table <see cref="EcEsiPort"/></returns>
        public static EcEsiPortIdx ToIdx(this EcEsiPort name)
        {
            // Error Handling
            InternalError.AssertArgument(name >= EcEsiPort.EPortB && name <= EcEsiPort.EPortD,
                        "ToIdx: Unknown port index!");

            // Function Body
            switch (name)
            {
                // Only B, C and D pass the range check; anything not B or C that reaches the
                // switch is treated as D.
                case EcEsiPort.EPortB:
                    return EcEsiPortIdx.EPortBIdx;
                case EcEsiPort.EPortC:
                    return EcEsiPortIdx.EPortCIdx;
            }
            return EcEsiPortIdx.EPortDIdx;
        }

        /// <summary>
        /// Quick lookup table that converts port index to its name.
        /// </summary>
        /// <param name="idx">Port index in the table <see cref="EcEsiPort"/></param>
        /// <returns>Port name as enumerated</returns>
        public static EcEsiPort ToName(this EcEsiPortIdx idx)
        {
            // This is the inverse of ToIdx for the three slots and never asserts, so bad indices
            // give EPortUndef instead of an error.
            switch (idx)
            {
                case EcEsiPortIdx.EPortBIdx:
                    return EcEsiPort.EPortB;
                case EcEsiPortIdx.EPortCIdx:
                    return EcEsiPort.EPortC;
                case EcEsiPortIdx.EPortDIdx:
                    return EcEsiPort.EPortD;
            }
            return EcEsiPort.EPortUndef;
        }
    }
}
