/*
 * Sets up the falling-trigger-register command in the PRG_Program group. It is configured in its
 * constructor rather than by overriding OnInitializeCommand.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class FallingTriggerRegisterCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        public FallingTriggerRegisterCommand()
            : base()
        {
            this.IsCanChangeKeyGesture = false;
            // This class does not override OnInitializeCommand, so this call runs the base
            // version. Key and Glyph are assigned after it, which replaces any values the call
            // gives them.
            this.OnInitializeCommand();
            this.Key = "PRG_FallingTriggerRegister";
            this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FallingTriggerRegister.ico"));
        }
    }
}
