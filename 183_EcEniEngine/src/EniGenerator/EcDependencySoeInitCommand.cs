/*
 * Wraps an SoE init command's information with editable timeout, op code, elements, attribute, and
 * fixed and disabled flags. Only the information reference is set at construction; the rest keep
 * their default values.
 */
using System;

namespace EcEniEngine.EniGenerator
{
    class EcDependencySoeInitCommand
    {
        public EcInfoSoeInitCommand Information { get; set; }
        public bool Fixed { get; set; }
        public uint Timeout { get; set; }
        public EcSoeOpCode OpCode { get; set; }
        public EcSoeElementFlags Elements { get; set; }
        public uint Attribute { get; set; }

        #region Dirty flags

        public bool Disabled { get; set; }

        #endregion //Dirty flags

        #region Constructors

        public EcDependencySoeInitCommand(EcInfoSoeInitCommand info)
        {
            Information = info;
        }

        #endregion //Constructors


    }
}
