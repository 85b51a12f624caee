/*
 * Wraps an axis package and its setting data as a WinForms view for the designer. The constructor
 * either keeps a supplied control or has the package build one from the setting data, and Dispose
 * later disposes whichever control is held. A language change sets the default thread culture and
 * re-localizes that view while keeping its size.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.DranoVel.AxisComponentAdapter;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.Designer.Application.Package.Axis;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisItemAdapter : IAxisAdapter, IWinformAdapter, IDisposable
    {
        public Control View { get; private set; }
        public IEdit Editor { get; private set; }
        public IAxisCommunication Communication { get; private set; }
        public IContextMenu ContextMenu { get; private set; }

        public DevicePackageAxis AxisPackage { get; private set; }
        public IAxisSetting AxisItemData { get; private set; }

        /// <summary>
        /// When view is null, GetCtrolView runs only after AxisPackage and AxisItemData are set,
        /// because it reads both to build the control.
        /// </summary>
        public QuamevikAxisItemAdapter(DevicePackageAxis axisPackage, IAxisSetting axisItemData, Control view = null)
        {
            AxisPackage = axisPackage;
            AxisItemData = axisItemData;
            if (view != null)
            {
                View = view;
            }
            else
            {
                View = GetCtrolView();
            }
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// disposedValue makes a second call do nothing, so the view is disposed at most once and
        /// its reference is then cleared.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                AxisPackage = null;
                AxisItemData = null;
                if (View != null)
                {
                    View.Dispose();
                    View = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// 取得 QuamevikAxis UserControl View
        /// </summary>
        /// <returns>
        /// User Control.
        /// </returns>
        private Control GetCtrolView()
        {
            return AxisPackage.CreateUserControl(AxisItemData);
        }

        /// <summary>
        /// Save and both Load overloads return false without using the path.
        /// </summary>
        public bool Save(string fullPath)
        {
            return false;
        }

        public bool Load(string fullPath)
        {
            return false;
        }

        public bool Load(string fullPath, bool isUpload, bool useAlternativeLzma)
        {
            return false;
        }
        /// <summary>
        /// 轉換語言
        /// </summary>
        /// <param name="LCID">語系</param>
        public void ChangeLanguage(int LCID)
        {
            // The LCID is cast to uint and mapped by MultiLanguage.GetLanguageStr to a culture
            // name, and DefaultThreadCurrentCulture then applies that culture to threads that have
            // not set their own.
            CultureInfo cultureinfo = new CultureInfo(MultiLanguage.GetLanguageStr((uint)LCID));
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = cultureinfo;
            // 更換語言是尺寸出現問題
            if (View != null)
            {
                // The size is read before MultiLanguage.Change and written back after it, so
                // re-localizing leaves the view's dimensions unchanged.
                int height = View.Height;
                int width = View.Width;
                MultiLanguage.Change(View, cultureinfo);
                View.Height = height;
                View.Width = width;
            }
        }

        /// <summary>
        /// The status argument is not used, so calling this changes nothing.
        /// </summary>
        public void OnlineChange(bool status)
        {

        }

    }
}
