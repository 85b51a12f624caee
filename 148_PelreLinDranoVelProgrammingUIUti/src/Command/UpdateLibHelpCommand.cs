/*
 * Command in group PRG_Program with key LIB_Property_UpdateLibHelp, an icon loaded by pack URI
 * from the PI assembly, and a gesture that users cannot change.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public class UpdateLibHelpCommand : CommandBases
    {
        public override string GroupKey { get { return "PRG_Program"; } }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();
            Key = "LIB_Property_UpdateLibHelp";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Manual.ico"));

        }
    }
}
