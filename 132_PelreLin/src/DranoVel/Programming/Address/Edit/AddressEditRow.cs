/*
 * Groups up to ten AddressEdit objects under a row name for one line of the edit grid and passes
 * display-mode and reset requests on to them. Rows are filled by AddressEditCollection, which owns
 * the real edits; Dispose here only empties the list and drops the AddressInfo, leaving the edits
 * to be disposed by the collection.
 */
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    public class AddressEditRow : ViewModelBase, IDisposable
    {
        private ObservableCollection<AddressEdit> addressEditList = new ObservableCollection<AddressEdit>();
        private string rowName;
        private bool disposed;
        public ObservableCollection<AddressEdit> AddressEditList { get { return addressEditList; } }
        public AddressInfo AddressInfo { get; private set; } //Constructor Parameter
        public string RowName
        {
            get { return rowName; }
            set { rowName = value; }
        }

        public AddressEditRow(AddressInfo addressInfo)
        {
            this.AddressInfo = addressInfo;
        }
        public void SwitchEditBit(EditDisplayBit bitSize)
        {
            foreach (AddressEdit edit in this.addressEditList)
            {
                edit.SwitchEditBit(bitSize);
            }
        }
        /// <summary>
        /// Entries whose value is "Unused" are placeholders and are skipped, so a reset never turns
        /// them into "0" or records undo for them.
        /// </summary>
        public void ResetValue()
        {
            foreach (AddressEdit edit in this.addressEditList)
            {
                if (!edit.ActualValue.Equals("Unused"))
                {
                    edit.ResetValue();
                }
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing; the finalizer path only marks the row disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                //Clear notify object list
                this.addressEditList.Clear();
                this.addressEditList = null;
                this.AddressInfo = null;
            }
            disposed = true;
        }
        ~AddressEditRow()
        {
            this.Dispose(false);
        }

        #endregion
    }
}
