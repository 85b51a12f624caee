/*
 * Abstract base for file operators that keep a list of chosen file paths, build install and remove
 * tree lists, and run install or uninstall. Derived classes supply browsing, drag-drop, tree
 * building and the install steps. The base formats the chosen file names for display and copies
 * each child node's visibility onto its bound record.
 */
#region Using

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Ookii.Dialogs.WinForms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

#endregion Using

namespace FileManager
{
    public abstract class FileOperatorBase
    {
        /// <summary>
        /// Getter-only, so the list instance never changes; callers edit its contents instead of
        /// replacing it.
        /// </summary>
        public List<string> FileList { get; } = new List<string>();

        protected MyRowMergeTreeList TreeList { get; set; }
        public Action<int> UpdateProgress { get; set; }
        protected List<ViewModuleBase> InstallList { get; set; }

        public abstract string BrowseFile_Click(OpenFileDialog openFileDialog);

        public abstract string BrowseFolder_Click(VistaFolderBrowserDialog folderBrowserDialog);

        public abstract void TextEdit_File_DragDrop(string[] files);

        public abstract void CreateInstallTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick);

        public abstract void GetWarningMessage(LabelControl labelControl);

        public abstract void CreateRemoveTreeList(MyRowMergeTreeList treeList, IReadOnlyList<IDevice> moduleInUsedList, out bool? isSelectAllClick);

        /// <summary>
        /// Wraps each path's file name in double quotes and joins them with single spaces, e.g.
        /// C:\a\x.bin and C:\b\y.bin give "x.bin" "y.bin"; an empty FileList gives an empty string.
        /// </summary>
        public string GetFilenameList()
        {
            List<string> filenameList = new List<string>();
            string filename = string.Empty;
            foreach (var item in FileList)
            {
                filename = "\"" + Path.GetFileName(item) + "\"";
                filenameList.Add(filename);
            }
            return string.Join(" ", filenameList);
        }

        /// <summary>
        /// Copies visibility only for the direct children of top-level nodes; the top-level nodes
        /// and deeper descendants are not synced, and records that are not ViewModuleBase are
        /// skipped. TreeList must be set before this is called.
        /// </summary>
        protected void ValidInstallList()
        {
            foreach (TreeListNode parentNode in TreeList.Nodes)
            {
                foreach (TreeListNode node in parentNode.Nodes)
                {
                    if (TreeList.GetDataRecordByNode(node) is ViewModuleBase viewModule)
                    {
                        viewModule.Visible = node.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Same two-level visibility copy as ValidInstallList, applied to the remove tree.
        /// </summary>
        protected void ValidUninstallList()
        {
            foreach (TreeListNode parentNode in TreeList.Nodes)
            {
                foreach (TreeListNode node in parentNode.Nodes)
                {
                    if (TreeList.GetDataRecordByNode(node) is ViewModuleBase viewModule)
                    {
                        viewModule.Visible = node.Visible;
                    }
                }
            }
        }

        public abstract MyResult Install(ReferenceBool isNeedToUpdateProductList, List<IDevice> reloadModuleList);

        public abstract void Uninstall(ReferenceBool isNeedToUpdateProductList);

        public abstract bool? GetAllEnableCheckState();

        public abstract void SetCanClickValueState(bool enable);
    }
}
