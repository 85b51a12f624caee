/*
 * Defines the root node of the project tree. It shows a project icon chosen by the current skin
 * and builds a popup menu whose clicks are forwarded to listeners as RootBarButtonActionType
 * values through one callback. GetBarItemLinks rebuilds the menu on each call: the open-folder
 * entry is always added, and the remove-all entry is added only in the Online_Offline UI state for
 * projects started with OpenDDPProject.
 */
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Language;
using SolsaVel.ProjectTreeManager.Core.Properties;
using System;
using System.Drawing;

namespace SolsaVel.ProjectTreeManager
{
    #region - Enum -
    public enum RootBarButtonActionType
    {
        Remove_All_Controller,
        Open_Project_Folder
    }
    #endregion

    public class RootProjectTreeCustomNode : ProjectTreeCustomNodeBase
    {
        /// <summary>
        /// Single callback for both menu actions; when no handler is assigned, the clicks are
        /// ignored.
        /// </summary>
        public Action<RootBarButtonActionType> Notify_BarButtonClick;

        /// <summary>
        /// Calls the base constructor with Guid.Empty instead of a new id.
        /// </summary>
        public RootProjectTreeCustomNode(string text) : base(Guid.Empty, text) 
        {
        
        }

        #region - Image -
        public override Image StateImage
        {
            get
            {
                // Only the Dark skin gets the dark icon; every other skin falls back to the light
                // one.
                if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                {
                    return Resources.BOP_Project_dark_128x128;
                }
                else
                {
                    return Resources.BOP_Project_light_128x128;

                }
            }
        }
        #endregion

        #region - BarButtonItem -
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, UiState uiState)
        {
            // Clearing first keeps entries from an earlier build from piling up in the reused
            // collection.
            _barItemLinks.Clear();
            AddButtonItemToPopupMenu(UserInterface.Popup_OpenProjectDir, BarButtonItemOpenProjectFolder_ItemClick);

            // In any other UI state, the menu holds only the open-folder entry.
            if (uiState != UiState.Online_Offline)
            {
                return _barItemLinks;
            }

            // Both conditions must hold, so Online_Offline with another startup type still shows
            // only one entry.
            if (ProjectInfo.StartupType == AppStartupMethod.OpenDDPProject)
            {
                AddButtonItemToPopupMenu(UserInterface.Popup_RemoveAllDevices, BarButtonItemRemoveAllController_ItemClick);
            }

            return _barItemLinks;
        }

        #region - BarItem Action -
        private void BarButtonItemRemoveAllController_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonClick?.Invoke(RootBarButtonActionType.Remove_All_Controller);
        }

        private void BarButtonItemOpenProjectFolder_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.Notify_BarButtonClick?.Invoke(RootBarButtonActionType.Open_Project_Folder);
        }
        #endregion
        #endregion
    }
}
