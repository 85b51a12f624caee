/*
 * Vendor row with an integer ID and two text columns, set by its only constructor. Building an
 * instance therefore needs all three values.
 */
namespace SolsaVel.DescriptionFile.Repository.TableReadonly.IODD
{
    public sealed class Vendor
    {
        public long VendorID { get; set; } // VendorID (type: integer)
        public string CompanyName { get; set; } // CompanyName (type: text)
        public string WebAddress { get; set; } // WebAddress (type: text)
        
        
        public Vendor(long vendorId, string companyName, string webAddress)
        {
            VendorID = vendorId;
            CompanyName = companyName;
            WebAddress = webAddress;
        }
    }
}
