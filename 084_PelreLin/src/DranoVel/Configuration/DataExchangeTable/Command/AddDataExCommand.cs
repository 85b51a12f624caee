/*
 * Sets up the "Add" data exchange command in the PRG_Program group with the BOP_ADD key, an
 * add-variable icon and the Insert key as its shortcut; IsCanChangeKeyGesture is set to false.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Command
{
    public class AddDataExCommand : CommandBases
    {
        public override string GroupKey
        {
            get { return "PRG_Program"; }
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_ADD";
            IsCanChangeKeyGesture = false;
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico"));

            // The Insert gesture is wrapped in a MultiHotKey and passed through KeyGestureHelper,
            // which produces the gesture the command uses.
            KeyGesture = KeyGestureHelper.GetKeyGesure(this, new MultiHotKey(new[] { new KeyGesture(System.Windows.Input.Key.Insert) }));
        }
    }
}
