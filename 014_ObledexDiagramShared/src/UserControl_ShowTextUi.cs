/*
 * Shows a single large, centered message with an icon that marks its severity. Each update call
 * replaces both the text and the icon. The module-state overload builds the text from the
 * online-mode label and the state's display name, and picks an icon from the state.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.Diagram.Shared
{
    public partial class UserControl_ShowTextUi : UserControl
    {
        public UserControl_ShowTextUi()
        {
            InitializeComponent();
            // The icon sits left of the text, and the label grows only in height so long messages
            // wrap inside the fixed-width middle column.
            labelControlShowText.ImageAlignToText = ImageAlignToText.LeftCenter;
            labelControlShowText.AutoSizeMode = LabelAutoSizeMode.Vertical;
        }
        #region function

        public void Update(string showText)
        {
            labelControlShowText.Text = showText;
            labelControlShowText.Appearance.Image = Properties.Resources.info_32x32;
        }
        public void UpdateErrorMessage(string showText)
        {
            labelControlShowText.Text = showText;
            labelControlShowText.Appearance.Image = Properties.Resources.error_32x32;
        }
        public void UpdateWarningMessage(string showText)
        {
            labelControlShowText.Text = showText;
            labelControlShowText.Appearance.Image = Properties.Resources.warning_32x32;
        }


        public void Update(SolsaVel.Define.Enum.ModuleState moduleState)
        {
            // Stop and Paused map to the warning icon, and Error and Malfunction map to the error
            // icon. Any other state returns null, so the label shows no icon.
            Image GetImageFromModuleState()
            {
                Image image = null;
                switch (moduleState)
                {
                    case SolsaVel.Define.Enum.ModuleState.Stop:
                    case SolsaVel.Define.Enum.ModuleState.Paused:
                        image = Properties.Resources.warning_32x32;
                        break;
                    case SolsaVel.Define.Enum.ModuleState.Error:
                    case SolsaVel.Define.Enum.ModuleState.Malfunction:
                        image = Properties.Resources.error_32x32;
                        break;
                }
                return image;
            }

            // The text is a leading space, then the online-mode label, then the state's display
            // name, with no separator between the last two.
            labelControlShowText.Text = " " + Language.OnlineMode + moduleState.GetDisplayName();
            labelControlShowText.Appearance.Image = GetImageFromModuleState();
        }


        #endregion
    }
}
