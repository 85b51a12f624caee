/*
 * Holds one common object class entry of an EDS description: revision, instance counts, an
 * optional class code and name, and four id lists for class and instance attributes and services.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    public class CommonObjectClassEntry: ICommonObjectClassEntry
    {
        #region Public Constructors
        /// <summary>
        /// Each list starts empty, so it can be enumerated without a null check until a setter
        /// assigns something else. The properties are typed IReadOnlyList but hold
        /// List&lt;ushort&gt; instances.
        /// </summary>
        public CommonObjectClassEntry()
        {
            ClassAttributes = new List<ushort>();
            InstanceAttributes = new List<ushort>();
            ClassServices = new List<ushort>();
            InstanceServices = new List<ushort>();
        }

        #endregion Public Constructors

        #region Public Properties

        public ushort Revision { get; set; }

        public ushort MaxInst { get; set; }

        public ushort NumberOfStaticInstances { get; set; }

        public ushort MaxNumberOfDynamicInstances { get; set; }

        public IReadOnlyList<ushort> ClassAttributes { get; set; }

        public IReadOnlyList<ushort> InstanceAttributes { get; set; }

        public IReadOnlyList<ushort> ClassServices { get; set; }

        public IReadOnlyList<ushort> InstanceServices { get; set; }

        public string ObjectName { get; set; }

        public uint? ObjectClassCode { get; set; }

        #endregion Public Properties
    }
}
