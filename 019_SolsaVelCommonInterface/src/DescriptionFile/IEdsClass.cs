/*
 * A numbered device classification entry holding a list of class strings.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsClass
    {
        int Number { get; }
        List<string> ClassN { get; }
    }
}
