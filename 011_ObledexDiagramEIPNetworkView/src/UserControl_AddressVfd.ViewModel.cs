/*
 * Presents one grid row built from two ConfigData objects: one supplies the Name column and the
 * other the Value column. The Value setter turns text into a number, either by matching an enum
 * entry's content or by parsing a decimal, and stores it through CheckAndSetValue. Per-column
 * methods decide whether a cell can be edited, whether it shows as edited, which colors it gets
 * and which DevExpress editor to create for it. The constructor subscribes to both ConfigData
 * PropertyChanged events and re-raises them as Name or Value changes. Dispose detaches those
 * subscriptions, so the row should be disposed when it leaves the grid.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Obledex.Diagram.EIP.NetworkView.EditAreaPage;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using static Obledex.Diagram.EIP.NetworkView.Form_Parameter;

namespace Obledex.Diagram.EIP.NetworkView
{
    internal class UserControl_AddressVfd_ViewModel : PropertyObservable, IDisposable
    {
        private ConfigData _configName;
        private readonly DataExchangeInfoRowTypeOptions _rowType;
        private ConfigData _configValue;

        public UserControl_AddressVfd_ViewModel(DataExchangeInfoRowTypeOptions rowType, ConfigData configName, ConfigData configValue)
        {
            _rowType = rowType;
            _configName = configName;
            _configValue = configValue;
            // These subscriptions keep both ConfigData objects pointing at this row until Dispose
            // runs.
            _configName.PropertyChanged += NameViewModel_PropertyChanged;
            _configValue.PropertyChanged += ValueViewModel_PropertyChanged;
        }
       
        [Display(Name = "Name")]
        public string Name
        {
            get
            {
                // A plain, non-combo name backed by a parameter shows its raw Name; every other
                // case falls back to the formatted display value.
                if (!_configName.IsCombo && _configName.IParamN != null)
                    return _configName.Name;
                else
                    return _configName.GetDisplayValue();
            }

        }

        [Display(Name = "Value")]
        public string Value
        {
            get
            {
                return _configValue.GetDisplayValue();
            }
            set
            {
                // Without a parameter definition there is nothing to validate against, so any
                // assignment is silently dropped.
                if (_configValue.IParamN is null)
                    return;

                // With a non-empty enum list, the text must equal an entry's Content exactly. For
                // example, if the entry "Stop" has Number 0, assigning "Stop" stores 0, while any
                // unlisted text is ignored.
                if ((_configValue.IParamN.EnumN is not null) && _configValue.IParamN.EnumN.EnumList.Any())
                {
                    var content = value;
                    var item = _configValue.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Content == content);
                    if (item is null)
                        return;

                    _configValue.CheckAndSetValue(item.Number);
                }
                else
                {
                    // Without an enum, the text is parsed as a decimal using the current culture.
                    // For example, "12.5" stores 12.5m, and text that does not parse leaves the
                    // value unchanged.
                    if (decimal.TryParse(value, out var number))
                        _configValue.CheckAndSetValue(number);
                }
            }
        }

        /// <summary>
        /// Gives the same answers as IsCellEditable: only the Name and Value columns can qualify,
        /// and any other field name yields false.
        /// </summary>
        public virtual bool IsCellContentSelectable(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Value):
                    return !_configValue.IsReadOnly;
                case nameof(Name):
                    return !_configName.IsReadOnly;
            }

            return false;
        }

        public void Dispose()
        {
            _configName.PropertyChanged -= NameViewModel_PropertyChanged;
            _configValue.PropertyChanged -= ValueViewModel_PropertyChanged;
        }

        public virtual bool IsCellEditable(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Value):
                    return !_configValue.IsReadOnly;
                case nameof(Name):
                    return !_configName.IsReadOnly;
            }
            return false;
        }

        /// <summary>
        /// Reports whether the underlying ConfigData has an edit; GetCellColor uses this to choose
        /// the Edited fore color.
        /// </summary>
        public virtual bool HasCellEdit(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Value):
                    return _configValue.HasEdit;
                case nameof(Name):
                    return _configName.HasEdit;
            }

            return false;
        }

        /// <summary>
        /// Each call builds a new editor and attaches its handler. A writable Name gets a button
        /// editor, while any column other than Name follows the Value rules.
        /// </summary>
        public virtual RepositoryItem CustomNodeCellEdit(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Name):
                    if (_configName.IsReadOnly)
                    {
                        // A read-only cell gets a text editor that cannot take focus, so the user
                        // cannot enter it.
                        return new RepositoryItemTextEdit()
                        {
                            AllowFocused = false,
                            ReadOnly = true
                        };
                    }
                    else
                    {
                        var button = new RepositoryItemButtonEdit();
                        button.Click += ButtonParamEnum_Click;
                        return button;
                    }
                default:
                    if (_configValue.IsReadOnly)
                    {
                        return new RepositoryItemTextEdit()
                        {
                            AllowFocused = false,
                            ReadOnly = true
                        };
                    }
                    else if (_configValue.IParamN != null && (_configValue.IParamN.EnumN is not null) && _configValue.IParamN.EnumN.EnumList.Any())
                    {
                        // The combo lists each enum entry's Content in list order; the Value
                        // setter maps the chosen text back to its Number.
                        var combo = new RepositoryItemComboBox();
                        var items = _configValue.IParamN.EnumN.EnumList.Select(x => x.Content).ToList();
                        combo.Items.AddRange(items);
                        // Hiding the text editor lets the user only pick from the list and never
                        // type free text.
                        combo.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                        combo.EditValueChanged += RepositoryItemComboBox_EditValueChanged;
                        return combo;
                    }

                    // A writable value with no enum list gets a free text editor, whose input goes
                    // through the Value setter's decimal parse.
                    return new RepositoryItemTextEdit()
                    {
                        AllowFocused = true,
                        ReadOnly = false
                    };

            }
        }

        /// <summary>
        /// For example, a read-only Value with an edit gives (Edited, LeafDisabled), and a
        /// writable, unedited cell gives (Normal, LeafEnabled).
        /// </summary>
        public (CellForeColor, CellBackColor) GetCellColor(string columnFieldName)
        {
            CellForeColor foreColor = CellForeColor.Normal;
            CellBackColor backColor = CellBackColor.LeafEnabled;

            if (!IsCellEditable(columnFieldName))
                backColor = CellBackColor.LeafDisabled;

            if (HasCellEdit(columnFieldName))
                foreColor = CellForeColor.Edited;

            return (foreColor, backColor);
        }

        private void RepositoryItemComboBox_EditValueChanged(object sender, EventArgs e)
        {
            // Only changing-style arguments carry NewValue and Cancel, so any other argument type
            // leaves the handler without effect.
            if ((e is not ChangingEventArgs arg))
                return;

            if ((_configValue.IParamN.EnumN is not null) && _configValue.IParamN.EnumN.EnumList.Any())
            {
                arg.Cancel = true;
                return;
            }

            var content = arg.NewValue as string;
            var item = _configValue.IParamN.EnumN.EnumList.FirstOrDefault(x => x.Content == content);
            if (item is null)
            {
                arg.Cancel = true;
                return;
            }

            if (decimal.TryParse(content, out var number))
            {
                arg.Cancel = true;
                return;
            }

            _configValue.CheckAndSetValue(number);

            this.OnPropertyChanged(nameof(Value));
        }

        /// <summary>
        /// Opens the modal parameter form only when the name parameter has a non-empty enum list;
        /// otherwise the click does nothing.
        /// </summary>
        private void ButtonParamEnum_Click(object sender, EventArgs e)
        {
            if ((_configName.IParamN.EnumN is not null) && _configName.IParamN.EnumN.EnumList.Any())
            {
                var form = new Form_Parameter(this._configName.IParamN.EnumN.EnumList, _configName);
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Any change on the name config, whatever the property, is re-raised as a Name change so
        /// the grid redraws that cell.
        /// </summary>
        private void NameViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(Name));
        }

        /// <summary>
        /// Any change on the value config is likewise re-raised as a Value change.
        /// </summary>
        private void ValueViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(Value));
        }
    }
}
