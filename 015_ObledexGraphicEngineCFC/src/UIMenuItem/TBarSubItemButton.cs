using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC.UIMenuItem
{
    /// <summary>
    /// A menu or toolbar command the editor offers: caption, image and state are read from the
    /// derived item; the bar item bound to it follows the change notices.
    /// </summary>
    public class TMenuItem : IMenuItem, INotifyPropertyChanged, IDisposable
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

        /// <summary>Drops the listeners of the item's change notices.</summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;
        }
    }

    /// <summary>An item with a shortcut key (Keys.None: no shortcut).</summary>
    public class TBarSubItemShortCut : TMenuItem
    {
        public Keys ShortCutKey { get; set; } = KeyTag.NONE;
    }

    /// <summary>The value of ShortCutKey that means no shortcut.</summary>
    public static class KeyTag
    {
        public const Keys NONE = Keys.None;
    }

    /// <summary>A command button: a click runs the handlers of OnButtonClickEvt.</summary>
    public class TBarSubItemButton : TBarSubItemShortCut
    {
        public event Action OnButtonClickEvt;

        /// <summary>Runs the button's command, as a click on its bar item does.</summary>
        public void PerformClick()
        {
            OnButtonClickEvt?.Invoke();
        }

        public override void Dispose()
        {
            OnButtonClickEvt = null;
            base.Dispose();
        }
    }

    /// <summary>A submenu holding other items.</summary>
    public class TBarSubItemMenu : TMenuItem
    {
        private readonly List<IMenuItem> menuItems = new List<IMenuItem>();

        public IEnumerable<IMenuItem> MenuItems => menuItems;

        public void AddMenuItemRange(IEnumerable<IMenuItem> items)
        {
            menuItems.AddRange(items);
        }

        public override void UpdateItemStatus()
        {
            base.UpdateItemStatus();
            foreach (IMenuItem item in menuItems)
            {
                (item as TMenuItem)?.UpdateItemStatus();
            }
        }

        public override void Dispose()
        {
            foreach (IMenuItem item in menuItems)
            {
                (item as IDisposable)?.Dispose();
            }
            menuItems.Clear();
            base.Dispose();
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

}
