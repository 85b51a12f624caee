using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// One entry of a combo: Id is its position, Index the value it stands for (as text) and Name
    /// the text shown.
    /// </summary>
    public class VM_GraphicComboParItem
    {
        public int Id { get; set; }

        public string Index { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The object the entry stands for (a device, for example).
        /// </summary>
        public object Data { get; set; }
    }

    /// <summary>
    /// Base of the view models bound to a combo: the names it offers (DisplayValues) and the one
    /// chosen (EditValue), and the binding of both to an editor.
    /// </summary>
    public abstract class VM_GraphicComboPar : PropertyObservable, IMultiLanguageControl, IDisposable
    {
        public abstract IEnumerable<string> DisplayValues { get; }

        public abstract object EditValue { get; set; }

        /// <summary>
        /// Called after a new value was taken.
        /// </summary>
        public Action DoAfterEditValueSetted;

        /// <summary>
        /// Checks of the chosen value; each adds its errors to ErrorMgr.
        /// </summary>
        public Action DoCheckError;

        protected readonly PelreLin.Component.Common.Utils.Error.ErrorsManager errorMsg = new PelreLin.Component.Common.Utils.Error.ErrorsManager();

        public PelreLin.Component.Common.Utils.Error.ErrorsManager ErrorMgr
        {
            get { return errorMsg; }
        }

        /// <summary>
        /// The position of the chosen name among DisplayValues; -1 with none.
        /// </summary>
        public virtual int SelectedIndex
        {
            get { return DisplayValues.ToList().IndexOf(EditValue?.ToString()); }
        }

        /// <summary>
        /// Handler for the changes of what the value is shown from: the editor reads EditValue
        /// again.
        /// </summary>
        public void RefreshEditValue(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshEditValueImp();
        }

        protected virtual void RefreshEditValueImp()
        {
            OnPropertyChanged(nameof(EditValue));
        }

        public virtual void BindingComboPar(ComboBoxEdit comboBox, bool isEnable)
        {
            if (comboBox == null) return;
            comboBox.Properties.Items.Clear();
            foreach (var name in DisplayValues)
                comboBox.Properties.Items.Add(name);
            comboBox.DataBindings.Add("EditValue", this, "EditValue", false, DataSourceUpdateMode.OnPropertyChanged);
            comboBox.EditValueChanging += EditValueChanging;
            comboBox.Enabled = isEnable;
        }

        /// <summary>
        /// Fills the editor's list again from DisplayValues, for lists that change while shown.
        /// </summary>
        protected void RefreshComboPar(ComboBoxEdit comboBox)
        {
            if (comboBox == null) return;
            var names = DisplayValues.ToList();
            if (comboBox.Properties.Items.Cast<object>().Select(x => x?.ToString()).SequenceEqual(names)) return;
            comboBox.Properties.Items.Clear();
            foreach (var name in names)
                comboBox.Properties.Items.Add(name);
        }

        /// <summary>
        /// Runs before the editor takes a new value; setting e.Cancel keeps the old one.
        /// </summary>
        protected virtual void EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        /// <summary>
        /// A bar item is no control, so its value and the view model's are kept equal by their
        /// change events.
        /// </summary>
        public void BindingRepositoryItemComboPar(BarEditItem barEditItem, bool isEnable)
        {
            if (barEditItem == null) return;
            var repositoryItem = barEditItem.Edit as RepositoryItemComboBox;
            if (repositoryItem != null)
            {
                repositoryItem.Items.Clear();
                foreach (var name in DisplayValues)
                    repositoryItem.Items.Add(name);
            }
            barEditItem.EditValue = EditValue;
            barEditItem.EditValueChanged += (sender, e) => EditValue = barEditItem.EditValue;
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(EditValue))
                    barEditItem.EditValue = EditValue;
            };
            barEditItem.Enabled = isEnable;
        }

        public void MultiLangeUpdate()
        {
            MultiLanguageImplement();
        }

        protected virtual void MultiLanguageImplement()
        {
        }

        protected virtual void DisposeEvent()
        {
        }

        public void Dispose()
        {
            DisposeEvent();
        }
    }

    /// <summary>
    /// A combo of a fixed list of entries (ComboParList): the chosen one (CurrentValue) is shown
    /// and set by name through EditValue.
    /// </summary>
    public class VM_GraphicComboParEx : VM_GraphicComboPar
    {
        private VM_GraphicComboParItem _CurrentValue;

        protected List<VM_GraphicComboParItem> ComboParList { get; } = new List<VM_GraphicComboParItem>();

        public VM_GraphicComboParItem CurrentValue
        {
            get { return _CurrentValue; }
            set
            {
                _CurrentValue = value;
                OnPropertyChanged(nameof(EditValue));
            }
        }

        /// <summary>
        /// The value (Index) of the chosen entry; -1 with none.
        /// </summary>
        public override int SelectedIndex
        {
            get { return int.TryParse(CurrentValue?.Index, out int index) ? index : -1; }
        }

        public override IEnumerable<string> DisplayValues
        {
            get { return ComboParList.Select(x => x.Name).ToList(); }
        }

        public override object EditValue
        {
            get { return CurrentValue?.Name; }
            set { CurrentValue = ComboParList.FirstOrDefault(x => x.Name == value?.ToString()); }
        }
    }
}
