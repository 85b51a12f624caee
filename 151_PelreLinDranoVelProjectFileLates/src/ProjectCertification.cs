using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// The OPC UA certificates of an IIoT card as the project file keeps them (123's CertificationManagement):
    /// the trusted and the optional lists.
    /// </summary>
    public class Project_CertificationManagement
    {
        public List<Project_CertificateItem> TrustList { get; set; } = new List<Project_CertificateItem>();
        public List<Project_CertificateItem> OptionalList { get; set; } = new List<Project_CertificateItem>();
    }

    public class Project_CertificateItem
    {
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
