/*
 * One node of the flat tree shown by the settings view: its name, its parent's ID and flags
 * telling the view how to treat it. Each instance takes the next value of a counter shared by all
 * instances, so IDs are unique within the process and never reused.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.ComponentModel.DataAnnotations;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG.IndustrialInternetOfThings
{
    public sealed class UserControl_IndustrialInternetOfThings_ViewModel
    {
        /// <summary>
        /// Starts at 1 so that 0 stays free to mean "no parent".
        /// </summary>
        private static int _autoId = 1;
        public UserControl_IndustrialInternetOfThings_ViewModel(int parentId = 0)
        {
            ParentID = parentId;
            ID = _autoId++;
        }

        public int ID { get; }

        public int ParentID { get; }

        public string Name { get; set; }
        /// <summary>
        /// These members are marked so that grids that generate columns from Display metadata leave
        /// them out.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public bool IsRootNode
        {
            get => ParentID == 0;
        }
        [Display(AutoGenerateField = false)]
        public bool IsCertificateManagementNode { get; set; }

        [Display(AutoGenerateField = false)]

        public bool IsLogTableNode { get; set; }

        [Display(AutoGenerateField = false)]
        public IGroupBase Group { get; set; }

        [Display(AutoGenerateField = false)]
        public byte? LogId { get; set; }
    }
}
