/*
 * Presents the homing-mode parameter as a drop-down of named modes taken from a fixed table rather
 * than from the parameter's own list. The getters convert the stored value with
 * ConvertHexStringToInt32 and look it up by Index. The setter maps a chosen name back to its Index
 * and writes it with SetValidValue. SelectedIndex and DisplayValues use the same table order, so
 * their positions agree. RefreshEditValue is attached to the parameter in the constructor and
 * detached in DisposeEvent.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// HomingMode的下拉的修正 
    /// </summary>
    public class VM_GraphicComboPar_HominigMode : VM_GraphicComboPar
    {
        /// <summary>
        /// The parameter whose value the selection reads and writes.
        /// </summary>
        private IDdfParameterValue Para_Item;
        /// <summary>
        /// Fixed mode table: Index holds the mode number as a decimal string, and Name holds the
        /// localized text.
        /// </summary>
        private List<VM_GraphicComboParItem> ComboParList;

        /// <summary>
        /// 顯示HominigMode
        /// </summary>
        public VM_GraphicComboPar_HominigMode(IDdfParameterValue paraItem)
        {
            this.Para_Item = paraItem;
            // Changes made to the parameter elsewhere reach the combo through this handler.
            this.Para_Item.PropertyChanged += RefreshEditValue;

            // Mode numbers 16, 17, 31 and 32 have no entry, and Id is the mode number minus one
            // rather than the list position; after each gap, positions trail the mode numbers
            // further.
            this.ComboParList = new List<VM_GraphicComboParItem>()
            {
                new VM_GraphicComboParItem() { Id = 0,  Index = "1",  Name = ResourceAxis.HomingMode_1 },
                new VM_GraphicComboParItem() { Id = 1,  Index = "2",  Name = ResourceAxis.HomingMode_2 },
                new VM_GraphicComboParItem() { Id = 2,  Index = "3",  Name = ResourceAxis.HomingMode_3 },
                new VM_GraphicComboParItem() { Id = 3,  Index = "4",  Name = ResourceAxis.HomingMode_4 },
                new VM_GraphicComboParItem() { Id = 4,  Index = "5",  Name = ResourceAxis.HomingMode_5 },
                new VM_GraphicComboParItem() { Id = 5,  Index = "6",  Name = ResourceAxis.HomingMode_6 },
                new VM_GraphicComboParItem() { Id = 6,  Index = "7",  Name = ResourceAxis.HomingMode_7 },
                new VM_GraphicComboParItem() { Id = 7,  Index = "8",  Name = ResourceAxis.HomingMode_8 },
                new VM_GraphicComboParItem() { Id = 8,  Index = "9",  Name = ResourceAxis.HomingMode_9 },
                new VM_GraphicComboParItem() { Id = 9,  Index = "10", Name = ResourceAxis.HomingMode_10 },
                new VM_GraphicComboParItem() { Id = 10, Index = "11", Name = ResourceAxis.HomingMode_11 },
                new VM_GraphicComboParItem() { Id = 11, Index = "12", Name = ResourceAxis.HomingMode_12 },
                new VM_GraphicComboParItem() { Id = 12, Index = "13", Name = ResourceAxis.HomingMode_13 },
                new VM_GraphicComboParItem() { Id = 13, Index = "14", Name = ResourceAxis.HomingMode_14 },
                new VM_GraphicComboParItem() { Id = 14, Index = "15", Name = ResourceAxis.HomingMode_15 },
                new VM_GraphicComboParItem() { Id = 17, Index = "18", Name = ResourceAxis.HomingMode_18 },
                new VM_GraphicComboParItem() { Id = 18, Index = "19", Name = ResourceAxis.HomingMode_19 },
                new VM_GraphicComboParItem() { Id = 19, Index = "20", Name = ResourceAxis.HomingMode_20 },
                new VM_GraphicComboParItem() { Id = 20, Index = "21", Name = ResourceAxis.HomingMode_21 },
                new VM_GraphicComboParItem() { Id = 21, Index = "22", Name = ResourceAxis.HomingMode_22 },
                new VM_GraphicComboParItem() { Id = 22, Index = "23", Name = ResourceAxis.HomingMode_23 },
                new VM_GraphicComboParItem() { Id = 23, Index = "24", Name = ResourceAxis.HomingMode_24 },
                new VM_GraphicComboParItem() { Id = 24, Index = "25", Name = ResourceAxis.HomingMode_25 },
                new VM_GraphicComboParItem() { Id = 25, Index = "26", Name = ResourceAxis.HomingMode_26 },
                new VM_GraphicComboParItem() { Id = 26, Index = "27", Name = ResourceAxis.HomingMode_27 },
                new VM_GraphicComboParItem() { Id = 27, Index = "28", Name = ResourceAxis.HomingMode_28 },
                new VM_GraphicComboParItem() { Id = 28, Index = "29", Name = ResourceAxis.HomingMode_29 },
                new VM_GraphicComboParItem() { Id = 29, Index = "30", Name = ResourceAxis.HomingMode_30 },
                new VM_GraphicComboParItem() { Id = 32, Index = "33", Name = ResourceAxis.HomingMode_33 },
                new VM_GraphicComboParItem() { Id = 33, Index = "34", Name = ResourceAxis.HomingMode_34 },
                new VM_GraphicComboParItem() { Id = 34, Index = "35", Name = ResourceAxis.HomingMode_35 }
            };
        }

        public override object EditValue
        {
            get
            {
                int modeID = this.Para_Item.Value.ConvertHexStringToInt32();
                // The converted number is turned back into decimal text to match Index; for
                // example, 18 finds the HomingMode_18 name.
                VM_GraphicComboParItem item = this.ComboParList.FirstOrDefault(x => x.Index == modeID.ToString());
                if (item == null)
                {
                    // For a mode with no entry, the mode number itself is shown.
                    return modeID.ToString();
                }
                else
                {
                    return item.Name;
                }
            }
            set
            {
                // The value must not be null, since its ToString is compared with each Name.
                VM_GraphicComboParItem item = this.ComboParList.FirstOrDefault(x => x.Name == value.ToString());
                // An unknown name writes nothing, but the notifications below still fire, so bound
                // controls can re-read the unchanged value.
                if (item != null)
                {
                    // Writes the decimal Index string through SetValidValue, for example "18".
                    this.Para_Item.SetValidValue(item.Index);
                }

                this.DoAfterEditValueSetted?.Invoke();
                this.OnPropertyChanged(nameof(this.EditValue));
            }
        }

        /// <summary>
        /// Because of the gaps in the table, mode 18 yields 15 and mode 33 yields 28.
        /// </summary>
        public override int SelectedIndex
        {
            // This returns the position of the current mode in DisplayValues, or -1 if it has no entry.
            get { return this.ComboParList.FindIndex(x => x.Index == this.Para_Item.Value.ConvertHexStringToInt32().ToString()); }
        }

        public override IEnumerable<string> DisplayValues
        {
            // Builds a new list of all names in table order on each read, so its positions line up
            // with SelectedIndex.
            get { return this.ComboParList.Select(x => x.Name).ToList(); }
        }

        protected override void DisposeEvent()
        {
            // Detaches the handler added in the constructor.
            this.Para_Item.PropertyChanged -= RefreshEditValue;
        }
    }
}
