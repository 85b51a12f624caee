/*
 * Holds two ordered lists of certificate entries, a trust list and an optional list, and converts
 * them to and from the Project_CertificationManagement shape used by the project file. The copy
 * constructor duplicates both lists item by item. GetLatestProjectStructure writes the eight
 * shared fields of each entry into new project items, and LoadProjectStructure reverses that
 * mapping into fresh collections. The lists are public ObservableCollection instances, so other
 * code can subscribe to their change events and can change them directly as well as through the
 * two Add methods.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification
{
    public class CertificationManagement
    {
        public CertificationManagement()
        {
            TrustList = new ObservableCollection<CertificateItem>();
            OptionalList = new ObservableCollection<CertificateItem>();
        }

        /// <summary>
        /// Builds new collections and fills them, in source order, with new CertificateItem objects
        /// made from the source's items, so adding or removing entries here leaves the source's
        /// lists unchanged.
        /// </summary>
        public CertificationManagement(CertificationManagement certificationManager)
        {
            TrustList = new ObservableCollection<CertificateItem>();
            OptionalList = new ObservableCollection<CertificateItem>();

            foreach (CertificateItem item in certificationManager.TrustList)
            {
                CertificateItem certificationItem = new CertificateItem(item);
                TrustList.Add(certificationItem);
            }

            foreach (CertificateItem item in certificationManager.OptionalList)
            {
                CertificateItem certificationItem = new CertificateItem(item);
                OptionalList.Add(certificationItem);
            }
        }

        public ObservableCollection<CertificateItem> TrustList { get; set; }
        public ObservableCollection<CertificateItem> OptionalList { get; set; }

        /// <summary>
        /// Appends without looking for an existing entry with the same Id, so a duplicate is kept;
        /// subscribers to TrustList's CollectionChanged event see an Add.
        /// </summary>
        public void AddCertificateItemToTrustList(CertificateItem certificateItem)
        {
            TrustList.Add(certificateItem);
        }

        public void AddCertificateItemToOptionalList(CertificateItem certificateItem)
        {
            OptionalList.Add(certificateItem);
        }

        /// <summary>
        /// Maps each entry field by field (Id, CommonName, Organization, CertificateFileName, ST,
        /// L, OU, IsKnown) into a new Project_CertificateItem, keeping each entry in the same list
        /// and in the same order.
        /// </summary>
        public Project_CertificationManagement GetLatestProjectStructure()
        {
            Project_CertificationManagement certificationManagement = new Project_CertificationManagement();
            
            foreach(CertificateItem certificateItem in TrustList)
            {
                Project_CertificateItem project_CertificateItem = new Project_CertificateItem();
                project_CertificateItem.Id = certificateItem.Id;
                project_CertificateItem.CommonName = certificateItem.CommonName;
                project_CertificateItem.Organization = certificateItem.Organization;
                project_CertificateItem.CertificateFileName = certificateItem.CertificateFileName;
                project_CertificateItem.ST = certificateItem.ST;
                project_CertificateItem.L = certificateItem.L;
                project_CertificateItem.OU = certificateItem.OU;
                project_CertificateItem.IsKnown = certificateItem.IsKnown;

                certificationManagement.TrustList.Add(project_CertificateItem);
            }

            // Same mapping as the trust loop; an entry is written only to the list it currently
            // sits in.
            foreach (CertificateItem certificateItem in OptionalList)
            {
                Project_CertificateItem project_CertificateItem = new Project_CertificateItem();
                project_CertificateItem.Id = certificateItem.Id;
                project_CertificateItem.CommonName = certificateItem.CommonName;
                project_CertificateItem.Organization = certificateItem.Organization;
                project_CertificateItem.CertificateFileName = certificateItem.CertificateFileName;
                project_CertificateItem.ST = certificateItem.ST;
                project_CertificateItem.L = certificateItem.L;
                project_CertificateItem.OU = certificateItem.OU;
                project_CertificateItem.IsKnown = certificateItem.IsKnown;

                certificationManagement.OptionalList.Add(project_CertificateItem);
            }

            return certificationManagement;
        }

        public void LoadProjectStructure(Project_CertificationManagement projectCertificationManagement)
        {
            // A null argument leaves the current lists untouched.
            if (projectCertificationManagement == null)
                return;

            // New collection objects replace the old ones instead of clearing them, so handlers
            // attached to the previous TrustList or OptionalList instances stay on the old objects
            // and get no events for the loaded entries.
            TrustList = new ObservableCollection<CertificateItem>();
            OptionalList = new ObservableCollection<CertificateItem>();

            // Rebuilds each entry from the eight project fields; a project with two trusted items
            // and one optional item yields a TrustList of count 2 and an OptionalList of count 1,
            // in file order.
            foreach (Project_CertificateItem item in projectCertificationManagement.TrustList)
            {
                CertificateItem certificateItem = new CertificateItem();
                certificateItem.Id = item.Id;
                certificateItem.CommonName = item.CommonName;
                certificateItem.Organization = item.Organization;
                certificateItem.CertificateFileName = item.CertificateFileName;
                certificateItem.ST = item.ST;
                certificateItem.L = item.L;
                certificateItem.OU = item.OU;
                certificateItem.IsKnown = item.IsKnown;

                TrustList.Add(certificateItem);
            }

            foreach (Project_CertificateItem item in projectCertificationManagement.OptionalList)
            {
                CertificateItem certificateItem = new CertificateItem();
                certificateItem.Id = item.Id;
                certificateItem.CommonName = item.CommonName;
                certificateItem.Organization = item.Organization;
                certificateItem.CertificateFileName = item.CertificateFileName;
                certificateItem.ST = item.ST;
                certificateItem.L = item.L;
                certificateItem.OU = item.OU;
                certificateItem.IsKnown = item.IsKnown;

                OptionalList.Add(certificateItem);
            }
        }
    }
}
