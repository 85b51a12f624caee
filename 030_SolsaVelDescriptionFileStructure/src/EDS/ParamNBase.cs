/*
 * Abstract base for numbered parameters: link path, descriptor, data type and size, names, units,
 * help text, limits and default, scaling and link values, precision, international strings, and
 * optional enum and fixed-bit sets. The protected constructor rejects zero, and all other values
 * keep their defaults until set.
 */
using System;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public abstract class ParamNBase : IParamNBase
    {
        protected ParamNBase(uint number)
        {
            if (number == 0)
            {
                throw new ArgumentException("Except that 0 is not allowed.");
            }

            this.Number = number;
        }

        public uint Number
        {
            get;
        }

        public byte Reserved { get; set; }
        public byte? LinkPathSize { get; set; }
        public string LinkPath { get; set; }

        public ushort Descriptor
        {
            get;set;
        }
        public DataType DataType { get; set; }
        public byte DataSize { get; set; }
        public string ParameterName { get; set; }
        public string UnitsString { get; set; }
        public string HelpString { get; set; }
        /// <summary>
        /// Minimum, maximum and default are untyped, and nothing here checks them against DataType,
        /// DataSize or each other.
        /// </summary>
        public object MinimumValue { get; set; }
        public object MaximumValue { get; set; }
        public object DefaultValue { get; set; }
        /// <summary>
        /// These are nullable, so an absent scaling value stays distinct from 0; ScalingOffset is
        /// signed, unlike the others.
        /// </summary>
        public ushort? ScalingMultiplier { get; set; }
        public ushort? ScalingDivider { get; set; }
        public ushort? ScalingBase { get; set; }
        public int? ScalingOffset { get; set; }
        public ushort? MultiplierLink { get; set; }
        public ushort? DivisorLink { get; set; }
        public ushort? BaseLink { get; set; }
        public ushort? OffsetLink { get; set; }
        public byte? DecimalPrecision { get; set; }
        public string InternationalParameterName { get; set; }
        public string InternationalEngineeringUnits { get; set; }
        public string InternationalHelpString { get; set; }
        /// <summary>
        /// Both are null until assigned.
        /// </summary>
        public IEnumN EnumN { get; set; }
        public IFixedN FixedN { get; set; }
    }
}
