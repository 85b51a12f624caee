/*
 * A document panel that copies the current project's devices into an observable collection when it
 * is built, then writes one CSV row per device to a file the user picks in a save dialog. The OK,
 * Cancel and Export commands are each created on first use and cached. Each command ends by
 * raising its matching event (OK, Canceled, Exported), so the hosting code reacts through those
 * events rather than through return values.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Input;
using PelreLin.DranoVel.BribeLor.Resources;
using PelreLin.DranoVel.Project;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using Caliburn.Micro;
using System.Windows.Forms;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.IO;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    class PurchasingListViewModel : DocumentPanelViewModel
    {
        /// <summary>
        /// Filled once in the constructor by copying items, so devices added to or removed from the
        /// project afterwards are not reflected here.
        /// </summary>
        public ObservableCollection<IDevice> DevicesInfo { get; private set; }

        public PurchasingListViewModel()
            : base()
        {
            this.Key = "BOP_MENU_PURCHASINGLIST";
            if (this.DevicesInfo == null)
            { DevicesInfo = new ObservableCollection<IDevice>(); }
            // Construction depends on the IoC container resolving a solution manager whose
            // Solution and CurrentProject are set; a null anywhere in that chain throws before the
            // panel exists.
            foreach (IDevice device in IoC.Get<ISolutionManager>().Solution.CurrentProject.Devices)
            {
                this.DevicesInfo.Add(device);
            }
        }
        /// <summary>
        /// Raise event` .
        /// </summary>
        /// <param name="notification"></param>
        private void RaiseEvent(EventHandler notification)
        {
            // Skips the call when nothing is subscribed, since invoking a null delegate would
            // throw.
            if (notification != null)
            {
                notification(this, EventArgs.Empty);
            }
        }
        #region Properties
        #region OKCommand
        private ICommand _okCommand;
        public event EventHandler OK;
        public ICommand OKCommand
        {
            get
            {
                // The command is built on the first get and cached, so every binding receives the
                // same instance.
                return _okCommand ??
                    (_okCommand =
                    DelegateCommandFactory.Create(
                    OnOK,
                    true));
            }
        }
        #endregion

        #region CancelCommand
        private ICommand _cancelCommand;
        public event EventHandler Canceled;
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ??
                    (_cancelCommand =
                    DelegateCommandFactory.Create(
                    OnCancel,
                    true));
            }
        }
        #endregion


        #region ApplyCommand
        private ICommand _exportCommand;
        public event EventHandler Exported;

        public ICommand ExportCommand
        {
            get
            {
                return _exportCommand ??
                    (_exportCommand =
                    DelegateCommandFactory.Create(
                    OnExport,
                    true));
            }
        }

        #endregion
        #endregion

        #region Private Method

        /// <summary>
        /// Does no work of its own beyond notifying OK subscribers.
        /// </summary>
        protected virtual void OnOK()
        {
            RaiseEvent(OK);
        }
        /// <summary>
        /// Cancel Create in Project.
        /// </summary>
        protected virtual void OnCancel()
        {
            RaiseEvent(Canceled);
        }

        protected virtual void OnExport()
        {
            ExportCSV csvFile = new ExportCSV();            
            foreach (IDevice dif in DevicesInfo)
            {
                List<String> devContent = new List<string>();
                // One row per device: its node name, then category, model and description from its description file.
                var product = dif.DeviceDescription?.Product;
                // A device with no description, or a description with no product, gets null in the
                // last three cells; the name cell is always taken from the device.
                devContent.AddRange(new[] { dif.Name, product?.ProdCate, product?.ProdType, product?.ProdDescrName });
                csvFile.AddRowItem(devContent);
            }

            #region Save Directory
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = @"Excel CSV|*.csv";
            saveFileDialog.Title = "Save a purchasing list";
            // The dialog's return value is not read; an empty FileName is what marks that no file
            // was chosen.
            saveFileDialog.ShowDialog();
            if (saveFileDialog.FileName != "")
            {
                // The export writes to the stream OpenFile returns, and the stream is closed
                // straight after the export.
                FileStream stream = (FileStream)saveFileDialog.OpenFile();
                csvFile.ExportToFile(stream);
                stream.Close();
            }
            #endregion
            // Raised whether or not a file was written, including when the dialog was dismissed.
            RaiseEvent(Exported);
        }
        #endregion
    }
}
