using System;
using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Localization;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class InstructionWizardCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            // The key is PRG_APIEditor_Title, not a name built from the class name. Key-based
            // lookups must use that string.
            this.Key = "PRG_APIEditor_Title";
            this.IsCanChangeKeyGesture = false;
            // The icon comes from the Programming images folder through a full pack URI rather
            // than a CommonPath or SFCIconPath constant.
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Instruction_Wizard.ico"));
            this.KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new List<KeyGesture>() { new KeyGesture(System.Windows.Input.Key.I, ModifierKeys.Alt) }));
        }
    }
}
