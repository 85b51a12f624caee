// Stand-in for DevExpress XtraEditors.Repository: the settings and the choices of a radio group.
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public bool AllowMouseWheel { get; set; } = true;
        public RepositoryItemRadioGroup()
        {
            Items.Changed += (s, e) => OnPropertiesChanged();
        }

        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public BorderStyles BorderStyle { get; set; }
        /// <summary>The count of columns the choices are laid out in (0: one column).</summary>
        public int Columns { get; set; }
        public System.Windows.Forms.Padding Padding { get; set; }

        /// <summary>Adds one choice per value of the enum, captioned by its Display name where it has one.</summary>
        public void AddEnum<TEnum>()
        {
            foreach (object value in Enum.GetValues(typeof(TEnum)))
            {
                FieldInfo field = typeof(TEnum).GetField(value.ToString());
                string caption = field?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
                Items.Add(new RadioGroupItem(value, caption));
            }
        }
    }
}
