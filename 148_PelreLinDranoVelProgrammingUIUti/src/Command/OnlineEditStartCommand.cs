/*
 * Sets up a toggle command that switches between starting and stopping online editing. Its key and
 * icon follow the IsOnlineEdit property. Initialization sets the start key and icon, which match
 * the false state. Each assignment to IsOnlineEdit goes through SetProperty with OnChange, which
 * swaps in the stop or start pair.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class OnlineEditStartCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        /// <summary>
        /// Backed by GetProperty/SetProperty rather than a field. OnChange is passed to SetProperty
        /// as its callback, so Key and Glyph are refreshed from the new value.
        /// </summary>
        public bool IsOnlineEdit
        {
            get { return this.GetProperty(() => IsOnlineEdit); }
            set 
            { 
                this.SetProperty(() => IsOnlineEdit, value, this.OnChange); 
            }
        }
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            // Start key and icon are the initial pair. They are the same values OnChange assigns
            // when IsOnlineEdit is false.
            this.Key = "PRG_StartOnlineEdit";
            this.IsCanChangeKeyGesture = false;
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_StartOnlineEdit));
        }

        /// <summary>
        /// Picks the pair from the current IsOnlineEdit. For example, true gives key
        /// PRG_StopOnlineEdit with the stop icon, and false restores PRG_StartOnlineEdit with the
        /// start icon.
        /// </summary>
        private void OnChange()
        {
            if (IsOnlineEdit)
            {
                this.Key = "PRG_StopOnlineEdit";
                this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_StopOnlineEdit));
            }
            else
            {
                this.Key = "PRG_StartOnlineEdit";
                this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonPath.PRG_StartOnlineEdit));
            }
        }
    }
}
