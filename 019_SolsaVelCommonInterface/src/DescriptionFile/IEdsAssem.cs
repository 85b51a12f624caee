/*
 * One assembly from an EDS file: key, number, name, path, size, descriptor and two reserved
 * strings. AssemN is a mutable list of its member items.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsAssem
    {
        string Key { get; }
        int Number { get; }
        string Name { get; }
        string Path { get; }
        uint Size { get; }
        ushort Descriptor { get; }

        string Reserved1 { get; }
        string Reserved2 { get; }
        List<IEdsAssemItem> AssemN { get; }
    }
}
