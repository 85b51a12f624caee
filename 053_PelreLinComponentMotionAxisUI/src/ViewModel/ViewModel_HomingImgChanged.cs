/*
 * Tracks a homing-mode parameter value and asks the view to show the picture for the current mode.
 * Each change of the value, and each language refresh, reads the value again and converts it with
 * ConvertHexStringToInt32. The resulting number is passed to UpdateImageByModeID, which the view
 * must set first. Disposing detaches the handler from the value.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;
using System;
using System.ComponentModel;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.DeviceBase;
using Extension = SolsaVel.Common.Utility.Extension;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_HomingImgChanged : ViewModelBase
    {
        /// <summary>
        /// The watched value; it stays null when the constructor receives null.
        /// </summary>
        private IDdfParameterValue para_Homing;		
        public ViewModel_HomingImgChanged(IDdfParameterValue paraHomingItem, string devhomingDocPath)
        {
            // With a null item nothing is subscribed and DeviceHomingPath stays null; DisposeEvent
            // checks for this case.
            if (paraHomingItem == null)
                return;
            this.para_Homing = paraHomingItem;
            // Any PropertyChanged on the value leads to UpdateImage, whatever the property name.
            this.para_Homing.PropertyChanged += HomingMode_Changed;
            DeviceHomingPath = devhomingDocPath;
        }
		
		/// <summary>
		/// Computed on every read, so it reflects the value as it is at that moment.
		/// </summary>
		public int HomingModeID => Extension.ConvertExtension.ConvertHexStringToInt32(para_Homing.Value);
        public string DeviceHomingPath { get; private set; }

        #region Properties(For GUI)

        #endregion
        #region Properties(For ViewSkin)
        internal Action<int> UpdateImageByModeID { get; set; }       
        #endregion
        protected override void MultiLanguageImplement()
        {
            UpdateImage();
        }

        protected override void DisposeEvent()
        {
            if (para_Homing == null)
                return;
            para_Homing.PropertyChanged -= HomingMode_Changed;
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }

        #region PropertyChanged
        private void HomingMode_Changed(object sender, PropertyChangedEventArgs e)
        {
            UpdateImage();
        }
        #endregion

        private void UpdateImage()
        {
            int modeId = Extension.ConvertExtension.ConvertHexStringToInt32(para_Homing.Value);
            // Invoke runs with no null check, so the delegate must be assigned before any value or
            // language change arrives.
            UpdateImageByModeID.Invoke(modeId);
        }
    }
}
