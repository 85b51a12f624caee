/*
 * Gives one indexed parameter a display description of the form "AC" plus the index in hex, then
 * the parameter's buffer text and its Id in parentheses. For example, index 10 with buffer text 5
 * and Id P1-10 gives "AC0A: 5 (P1-10)". The description is rebuilt when the parameter reports a
 * BufferValueText change, and SetProperty raises this object's own notification.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Configuration
{
    public class DecelerationTimeItem : NotifyPropertyChangedModel
    {
        private int index;
        private DranoVel.Product.Function.Parameter.IParameterItem parm;
        private string description;
        public string Description
        {
            get { return description; }
            set { base.SetProperty(ref description, value, () => Description); }
        }

        public int Index
        {
            get { return index; }
        }

        public DecelerationTimeItem(int index,DranoVel.Product.Function.Parameter.IParameterItem parm)
        {
            this.index = index;
            this.parm = parm;
            // The description is built before subscribing, so it is filled in as soon as the
            // object is constructed.
            this.ResetDescription();
            // MakeWeak receives a callback that removes this handler from parm.PropertyChanged.
            parm.PropertyChanged += new System.EventHandler<System.ComponentModel.PropertyChangedEventArgs>(this.Parm_PropertyChanged).MakeWeak(h => parm.PropertyChanged -= h);
        }

        private void ResetDescription()
        {
            // X2 sets a minimum of two uppercase hex digits. For example, 255 gives "FF", but 256
            // gives "100".
            string indexString = "AC" + index.ToString("X2") + ": ";
            this.Description = indexString + parm.BufferValueText+ " (" + this.parm.Id + ")";
        }

        private void Parm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to any other property, including Id, leave the description as it was.
            if (e.PropertyName == "BufferValueText")
            {
                this.ResetDescription();
            }
        }
    }
}
