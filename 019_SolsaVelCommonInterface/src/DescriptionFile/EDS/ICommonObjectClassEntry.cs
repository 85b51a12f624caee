using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Fields shared by every object class section.
    /// </summary>
    public interface ICommonObjectClassEntry
    {
        /// <summary>
        /// {FF-NULL, Infinity, USINT-First USINT-Most-Recent-Revision
        /// </summary>
        ushort Revision { get; }

        /// <summary>
        /// {FF-NULL-0, Infinity, USINT
        /// </summary>
        ushort MaxInst { get; }

        /// <summary>
        /// {FF-NULL-0, Infinity, USINT
        /// </summary>
        ushort NumberOfStaticInstances { get; }

        /// <summary>
        /// {FF-NULL-0, Infinity, USINT}
        /// </summary>
        ushort MaxNumberOfDynamicInstances { get; }

        /// <summary>
        /// ODVA屬性(16進制格式)
        /// </summary>
        IReadOnlyList<ushort> ClassAttributes { get; }

        /// <summary>
        /// ODVA屬性(16進制格式)
        /// </summary>
        IReadOnlyList<ushort> InstanceAttributes { get; }

        /// <summary>
        /// ODVA服務(16進制格式)
        /// </summary>
        IReadOnlyList<ushort> ClassServices { get; }

        /// <summary>
        /// ODVA服務(16進制格式)
        /// </summary>
        IReadOnlyList<ushort> InstanceServices { get; }


        /// <summary>
        /// 此類別名稱，此格式在 v3.14.90後支援2021-10-29
        /// </summary>
        string ObjectName { get; }

        /// <summary>
        /// 此類別代號，此格式在 v3.14.90後支援2021-10-29
        /// </summary>
        uint? ObjectClassCode { get; }
    }
}
