/*
 * Toggle command in group PRG_Program whose key and icon follow IsDebugMode. Initialization sets
 * the start-debug key and icon, and each write to IsDebugMode goes through SetProperty with
 * OnChange as its callback, which switches between the start and stop pairs.
 */
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;


namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class SetDebugModeCommand : CommandBases
    {
        public override string GroupKey { get { return "PRG_Program"; } }

        public bool IsDebugMode
        {
            get { return GetProperty(() => IsDebugMode); }
            set { SetProperty(() => IsDebugMode, value, OnChange); }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "PRG_DEBUG_START_DEBUG_MODE";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri(CommonPath.PRG_StartDebug));
        }
        
        /// <summary>
        /// True selects the PRG_StopDebug key and the stop icon; false restores the same start key
        /// and icon that OnInitializeCommand sets, so both paths agree.
        /// </summary>
        private void OnChange()
        {
            if (IsDebugMode)
            {
                Key = "PRG_StopDebug";
                Glyph = new BitmapImage(new Uri(CommonPath.PRG_StopDebug));
            }
            else
            {
                Key = "PRG_DEBUG_START_DEBUG_MODE";
                Glyph = new BitmapImage(new Uri(CommonPath.PRG_StartDebug));
            }
        }
    }
}
