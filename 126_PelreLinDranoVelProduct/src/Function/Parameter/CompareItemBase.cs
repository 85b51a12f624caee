/*
 * Holds one side of a parameter comparison as two strings, Device and CompareItem, both kept
 * through the base model's GetProperty/SetProperty. For an imported file, Device holds
 * COMPAREITEM_FILE and CompareItem holds the file path. Dispose and the finalizer share one
 * routine that clears both values.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq.Expressions;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    public class CompareItemBase : NotifyPropertyChangedModel, IDisposable
    {
        #region constant

        public const string COMPAREITEM_INPUTVALUE = "Input Value";

        public const String COMPAREITEM_FILE = "File";

        #endregion

        #region Property
        public String Device
        {
            get
            {
                return this.GetProperty(() => this.Device);
            }
            set
            {
                this.SetProperty(() => this.Device, value);
            }
        }

        public String CompareItem
        {
            get
            {
                return this.GetProperty(() => this.CompareItem);
            }
            set
            {
                this.SetProperty(() => this.CompareItem, value);
            }
        }
        #endregion


        #region Construct
        public CompareItemBase()
        { 
        }
        #endregion


        #region IDispose

        private bool disposedValue;

        /// <summary>
        /// The disposing flag is not consulted, so both paths clear the properties the same way.
        /// disposedValue makes every call after the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.Device = null;

                this.CompareItem = null;

                this.disposedValue = true;
            }
        }


        ~CompareItemBase()
        {
            Dispose(false);
        }


        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
