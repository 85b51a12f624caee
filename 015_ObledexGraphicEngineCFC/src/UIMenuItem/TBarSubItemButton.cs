using System.ComponentModel;
using System.Drawing;

namespace Obledex.GraphicEngine.CFC.UIMenuItem
{
    /// <summary>
    /// A menu or toolbar command the editor offers: caption, image and state are read from the
    /// derived item; the bar item bound to it follows the change notices.
    /// </summary>
    public class TBarSubItemButton : IMenuItem, INotifyPropertyChanged
    {
        /// <summary>Extra hide flag that items with SetVisible combine with their own rule.</summary>
        protected bool mVisible = true;

        private Image _image;

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual string Caption => string.Empty;

        public virtual bool Enabled => true;

        public virtual bool Visible => true;

        public bool BeginAGroup { get; set; }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                OnPropertyChanged(nameof(Image));
            }
        }

        /// <summary>Announces the state that may have changed, so the bound bar item refreshes.</summary>
        public virtual void UpdateItemStatus()
        {
            OnPropertyChanged(nameof(Caption));
            OnPropertyChanged(nameof(Enabled));
            OnPropertyChanged(nameof(Visible));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A command with a pressed state.</summary>
    public class TBarSubItemCheckButton : TBarSubItemButton
    {
        public virtual bool Down { get; set; }

        public override void UpdateItemStatus()
        {
            base.UpdateItemStatus();
            OnPropertyChanged(nameof(Down));
        }
    }

    /// <summary>A command the application adds to the editor's toolbar or context menu.</summary>
    public class TMenuItem : TBarSubItemButton
    {
    }
}
