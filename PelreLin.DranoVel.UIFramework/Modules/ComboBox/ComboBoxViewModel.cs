using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.ComboBox
{
    /// <summary>
    /// A choice among items (ComboBoxView, added for 093's master selection): Confirm reports the selected item
    /// through Confirmed with a <see cref="ProductEventArgs"/>, Cancel reports Canceled.
    /// </summary>
    public class ComboBoxViewModel : NotifyPropertyChanged
    {
        private Item selectedItem;

        public ComboBoxViewModel(string titleKey, List<Item> items)
        {
            TitleKey = titleKey;
            Items = items ?? new List<Item>();
            selectedItem = Items.FirstOrDefault();
        }

        public event EventHandler Confirmed;

        public event EventHandler Canceled;

        /// <summary>Language key of the text above the drop-down.</summary>
        public string TitleKey { get; }

        public string Title => UIFrameworkManager.LanguageManager.GetString(TitleKey);

        public List<Item> Items { get; }

        public Item SelectedItem
        {
            get => selectedItem;
            set => Set(ref selectedItem, value);
        }

        public void Confirm()
        {
            Confirmed?.Invoke(this, new ProductEventArgs(SelectedItem));
        }

        public void Cancel()
        {
            Canceled?.Invoke(this, EventArgs.Empty);
        }
    }
}
