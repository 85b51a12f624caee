using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using LdColorPattern = PelreLin.DranoVel.Programming.Model.ColorPattern;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// The colour table of an option page. A colour picked in a row raises ColorChangedEvent with
    /// that row.
    /// </summary>
    public class ColorListTableViewModel : ViewModelBase
    {
        private readonly ObservableCollection<ColorWorkSheet> colorList = new ObservableCollection<ColorWorkSheet>();

        public event Func<ColorWorkSheet, bool> ColorChangedEvent;

        public int ColorChangedEventCount
        {
            get { return ColorChangedEvent == null ? 0 : ColorChangedEvent.GetInvocationList().Length; }
        }

        public ObservableCollection<ColorWorkSheet> ColorList
        {
            get { return colorList; }
        }

        /// <summary>
        /// Fills the table with the ladder colours out of the box.
        /// </summary>
        public void SetLDColorDefaults()
        {
            Fill(typeof(LdColorPattern.ENUM_LD_COLOR), ColorPattern.DefaultLDColors());
        }

        /// <summary>
        /// Fills the table with the text editor colours out of the box.
        /// </summary>
        public void SetTextEditorColorDefaults()
        {
            Fill(typeof(ColorPattern.ENUM_TEXTEDITOR_COLOR), ColorPattern.DefaultTextEditorColors());
        }

        /// <summary>
        /// Takes the ladder colours of a colour table into the rows.
        /// </summary>
        public void SetColorList(Dictionary<int, System.Drawing.Color> colors)
        {
            Fill(typeof(LdColorPattern.ENUM_LD_COLOR), colors);
        }

        /// <summary>
        /// Takes the text editor colours of a colour table into the rows.
        /// </summary>
        public void SetTextEditorColorList(Dictionary<int, System.Drawing.Color> colors)
        {
            Fill(typeof(ColorPattern.ENUM_TEXTEDITOR_COLOR), colors);
        }

        /// <summary>
        /// Names the rows again in the current language.
        /// </summary>
        public void SetColorListName()
        {
            foreach (ColorWorkSheet item in colorList)
            {
                item.ColorItemName = ItemName(item.ColorName);
            }
        }

        /// <summary>
        /// Rows already in the table keep their instance (the pages share them) and take the new
        /// colour; missing rows are added in key order. Keys the table lacks keep their colour.
        /// </summary>
        private void Fill(Type enumType, Dictionary<int, System.Drawing.Color> colors)
        {
            if (colors == null)
            {
                return;
            }
            foreach (int key in Enum.GetValues(enumType).Cast<int>().Where(k => k >= 0).OrderBy(k => k))
            {
                if (!colors.TryGetValue(key, out System.Drawing.Color color))
                {
                    continue;
                }
                ColorWorkSheet row = colorList.FirstOrDefault(x => x.ColorKey == key);
                if (row == null)
                {
                    string name = Enum.GetName(enumType, key);
                    row = new ColorWorkSheet { ColorKey = key, ColorName = name, ColorItemName = ItemName(name), Color = color };
                    row.PropertyChanged += Row_PropertyChanged;
                    colorList.Add(row);
                }
                else
                {
                    row.Color = color;
                }
            }
        }

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
            {
                ColorChangedEvent?.Invoke(sender as ColorWorkSheet);
            }
        }

        private static string ItemName(string colorName)
        {
            string text = UIFrameworkManager.LanguageManager?.GetString(colorName);
            return string.IsNullOrEmpty(text) ? colorName : text;
        }
    }
}
