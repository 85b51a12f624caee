/*
 * Pairs a classification field value with a separate string property, and nothing here checks
 * either one.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Classification : IClassification
    {
        public ClassificationField ClassificationField { get; set; }
        public string VendorID_VendorSpecificField { get; set; }
    }
}
