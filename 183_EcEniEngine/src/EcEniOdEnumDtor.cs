/*
 * Copies an ESI enum description into the ENI model, creating one new name/value constant for each
 * source constant in the same order; a null description converts to null.
 */
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine
{
    public class EcEniOdEnumDtor
    {
        public List<EcEniOdEnumConstant> Constants { get; set; }

        public EcEniOdEnumDtor()
        {
            Constants = new List<EcEniOdEnumConstant>();
        }

        internal static EcEniOdEnumDtor Convert(EcEsiOdEnumDtor enumDescription)
        {
            if (enumDescription == null) return null;
            var eniEnumDresciption = new EcEniOdEnumDtor();
            foreach (var oconstant in enumDescription.Constants)
            {
                var econstant = new EcEniOdEnumConstant { Name = oconstant.Name, Value = oconstant.Value };
                eniEnumDresciption.Constants.Add(econstant);
            }
            return eniEnumDresciption;
        }
    }
}
