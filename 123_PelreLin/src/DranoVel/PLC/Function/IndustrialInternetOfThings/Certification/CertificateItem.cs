/*
 * Holds the descriptive text fields and a known flag for one certificate entry, and gives each
 * instance its own Guid.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification
{
    public class CertificateItem: NotifyPropertyChangedModel
    {
        public CertificateItem()
        {
            this.Id = Guid.NewGuid();
        }

        /// <summary>
        /// Copies every field except Id, which is regenerated, so a copy never shares its identity
        /// with the source item.
        /// </summary>
        public CertificateItem(CertificateItem certificateItem)
        {
            this.Id = Guid.NewGuid();
            this.CommonName = certificateItem.CommonName;
            this.Organization = certificateItem.Organization;
            this.CertificateFileName = certificateItem.CertificateFileName;
            this.ST = certificateItem.ST;
            this.L = certificateItem.L;
            this.OU = certificateItem.OU;
            this.IsKnown = certificateItem.IsKnown;
        }

        public Guid Id { get; set; }

        public string CommonName { get; set; }

        public string Organization { get; set; }

        public string CertificateFileName { get; set; }

        public string ST { get; set; }

        public string L { get; set; }

        public string OU { get; set; }

        public bool IsKnown { get; set; }
    }
}
