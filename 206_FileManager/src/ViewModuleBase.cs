/*
 * Holds one row of the file tree list. Each instance gets a unique ID from a static counter when
 * it is built, plus an optional parent ID. It carries the file's identity, status, check state and
 * related descriptor objects. Display attributes decide which properties appear as localized
 * columns, and the states in WelcomeState.cs read IsChecked back from the tree nodes to decide
 * whether anything was selected.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Drawing;

namespace FileManager
{
    public class ViewModuleBase
    {
        /// <summary>
        /// Shared by all instances and never reset, so IDs keep rising across every list built in
        /// the process: after three constructions the next ID is 4.
        /// </summary>
        static int _autoId = 1;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="viewModuleType"></param>
        /// <param name="parentId"></param>
        public ViewModuleBase(ViewModuleType viewModuleType, int parentId = 0)
        {
            this.ParentID = parentId;
            // Post-increment: the current counter value becomes this ID, then the counter moves on
            // by one.
            this.ID = _autoId++;
            this.ViewModuleType = viewModuleType;
        }

        public int ID { get; set; }

        public int ParentID { get; set; }

        [Display(AutoGenerateField = false)]
        public ViewModuleType ViewModuleType { get; }

        public bool IsChecked { get; set; }

        [Display(AutoGenerateField = false)]
        public Bitmap Image { get; set; }

        public string Name { get; set; }

        [Display(ResourceType = typeof(Properties.Resources), Name = "Version")]
        public string Revision { get; set; }

        [Display(ResourceType = typeof(Properties.Resources), Name = "ProductCode")]
        public string ProdCode { get; set; }

        [Display(ResourceType = typeof(Properties.Resources), Name = "ProductSeries")]
        public string ProdSeries { get; set; }

        [Display(AutoGenerateField = false)]
        public FileManagerEnum.FileStatus FileStatus { get; set; }

        [Display(ResourceType = typeof(Properties.Resources), Name = "Message")]
        public string Message { get; set; }

        [Display(AutoGenerateField = false)]
        public uint VendorID { get; set; }

        [Display(AutoGenerateField = false)]
        public SolsaVel.Common.Interface.DescriptionFile.IFile FileInfo { get; set; }

        [Display(AutoGenerateField = false)]
        public IReadOnlyList<SolsaVel.Common.Interface.DescriptionFile.IFile> FileInfoList { get; set; }

        /// <summary>
        /// 設備Id
        /// <remarks>for DIA device</remarks>
        /// </summary>
        [Display(AutoGenerateField = false)]
        public int DiaDeviceId { get; set; }
        [Display(AutoGenerateField = false)]
        public bool Visible { get; set; }
        [Display(AutoGenerateField = false)]
        public bool IsModuleInUsed { get; set; }
        [Display(AutoGenerateField = false)]
        public bool IsReadOnly { get; set; }
    }
}
