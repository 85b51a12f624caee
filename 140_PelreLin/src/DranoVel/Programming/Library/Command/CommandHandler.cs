/*
 * Command handlers for the library. ExportCommandHandler flattens every node of a library tree
 * into a list and passes it to DeviceLibraryUtility for export. ImportCommandHandler asks the user
 * for a .export file and passes its path to the same utility. CutCommandHandler keeps the object
 * it was constructed with.
 */
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Microsoft.Win32;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Library.Command
{
    /// <summary>
    /// CommandHandler
    /// 
    /// </summary>
    public class CommandHandler
    {
    }


    public class CutCommandHandler : ICommandHandler
    {
        /// <summary>
        /// 當前點擊的VM
        /// </summary>
        private object vm;

        /// <summary>
        /// Constructor
        /// 建立使用者複製、剪下命令抓取點擊到的編輯器
        /// </summary>
        /// <param name="vm"></param>
        public CutCommandHandler(object vm)
        {
            this.vm = vm;
        }


        public void Run(CommandViewModel command)
        {

        }

        public void Update(CommandViewModel command)
        {

        }
    }

    public class ExportCommandHandler : ICommandHandler
    {

        private ILibraryNodeItem library;

        private List<PLCLibraryItem> exportList = new List<PLCLibraryItem>();

        private DeviceLibraryUtility deviceLibraryUtility;

        public ExportCommandHandler(ILibraryNodeItem library, DeviceLibraryUtility deviceLibraryUtility)
        {
            exportList.Clear();
            this.library = library;
            this.deviceLibraryUtility = deviceLibraryUtility;

        }
        public void Run(CommandViewModel command)
        {
            exportList.Clear();
            // Walks depth-first with each parent before its children: roots A (with children B and
            // C) and D give A, B, C, D. Each node must be a PLCLibraryItem for the foreach
            // conversion.
            foreach (PLCLibraryItem node in library.Nodes)
            {
                exportList.Add(node);
                SearchChildNode(node);
            }

            // exportList is cleared at the start of each run, so every node is exported once.
            deviceLibraryUtility.EmportOperation(exportList);
        }

        public void Update(CommandViewModel command)
        {

        }
        /// <summary>
        /// Adds each child before that child's own children, recursing to any depth.
        /// </summary>
        void SearchChildNode(PLCLibraryItem parentNode)
        {
            foreach (PLCLibraryItem node in parentNode.Nodes)
            {
                exportList.Add(node);
                SearchChildNode(node);
            }
        }

    }

    public class ImportCommandHandler : ICommandHandler
    {
        private DeviceLibraryUtility deviceLibraryUtility;

        public ImportCommandHandler(DeviceLibraryUtility deviceLibraryUtility)
        {
            this.deviceLibraryUtility = deviceLibraryUtility;
        }

        public void Run(CommandViewModel command)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // Only files with the .export extension are shown; the text after the bar is the
            // pattern.
            fileDialog.Filter = "Import files (*.export)|*.EXPORT";
            // ShowDialog returns a nullable bool, so comparing with true treats both cancel
            // (false) and null as no selection.
            if (fileDialog.ShowDialog() == true)
            {
                string fileName = fileDialog.FileName;
                deviceLibraryUtility.ImportOperation(fileName);
            }
        }

        public void Update(CommandViewModel command)
        {

        }
    }
}
