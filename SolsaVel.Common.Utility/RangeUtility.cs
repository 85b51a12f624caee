using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Number ranges: a Section is StartValue and Length, a RangeSection is StartValue and EndValue (both
    /// included).
    /// </summary>
    public static class RangeUtility
    {
        public class Section
        {
            public Section(uint startValue, uint length)
            {
                StartValue = startValue;
                Length = length;
            }

            public uint StartValue { get; }

            public uint Length { get; }
        }

        public class RangeSection
        {
            public RangeSection(uint startValue, uint endValue)
            {
                StartValue = startValue;
                EndValue = endValue;
            }

            public uint StartValue { get; }

            public uint EndValue { get; }
        }

        /// <summary>
        /// A section is legal when it overlaps none of the sections given.
        /// </summary>
        public static bool IsLegalSection(IEnumerable<Section> sections, Section section)
        {
            return sections.All(x => (ulong)section.StartValue + section.Length <= x.StartValue
                                     || (ulong)x.StartValue + x.Length <= section.StartValue);
        }

        public static bool IsIntersectWith(Section a, Section b)
        {
            return a.Length != 0 && b.Length != 0
                && a.StartValue < (ulong)b.StartValue + b.Length
                && b.StartValue < (ulong)a.StartValue + a.Length;
        }

        /// <summary>
        /// A section is legal when it lies inside the range and overlaps none of the sections given.
        /// </summary>
        public static bool IsLegalSection(Section range, IEnumerable<Section> sections, Section section)
        {
            return section.StartValue >= range.StartValue
                && (ulong)section.StartValue + section.Length <= (ulong)range.StartValue + range.Length
                && IsLegalSection(sections, section);
        }
    }
}
