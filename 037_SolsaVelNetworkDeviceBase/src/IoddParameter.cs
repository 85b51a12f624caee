using System;
using System.Linq;

using SolsaVel.Common.Utility;
using TEConcept.IOLink.IODD.Models;
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// One row of the parameter tree of an IO-Link device: a menu, a variable or a record item of
    /// its IODD, with the value the model holds for it.
    /// </summary>
    public class IoddParameter : PropertyObservable
    {
        private static int _lastId;

        private readonly AbstractModelBase_t _model;
        private readonly Variable_t _variable;

        public IoddParameter(AbstractModelBase_t model, int parentId)
        {
            _model = model;
            ID = ++_lastId;
            ParentId = parentId;
            Name = model.GetName();
            HasChild = model.CanExpand();
            switch (model)
            {
                case VariableModel_t variableModel:
                    Index = (ushort)variableModel.Index;
                    _variable = variableModel.Variable;
                    break;
                case ButtonModel_t buttonModel:
                    Index = (ushort)buttonModel.Index;
                    break;
                case ArrayItemModel_t arrayItemModel:
                    Index = (ushort)arrayItemModel.Index;
                    break;
                case RecordItemModel_t recordItemModel:
                    Index = (ushort)recordItemModel.Index;
                    _variable = recordItemModel.GetRecordItemVariable();
                    break;
            }
        }

        public IoddParameter(Variable_t variable, int parentId)
            : this(new VariableModel_t(variable), parentId)
        {
        }

        public int ID { get; }

        public int ParentId { get; }

        public string Name { get; }

        public ushort Index { get; }

        public ushort Subindex { get; }

        public bool HasChild { get; }

        /// <summary>
        /// Whether the value is the default, or was set by the user or by the constant initial
        /// value of the file.
        /// </summary>
        public ValueState ValueState => _variable?.ValueState ?? ValueState.Default;

        /// <summary>
        /// The value as the user sees it; setting it tells the process data when this parameter
        /// selects the layout.
        /// </summary>
        public object FormattedValue
        {
            get { return (_model as AbstractParameterBase_t)?.GetFormattedValue() ?? string.Empty; }
            set
            {
                if (!(_model is AbstractParameterBase_t parameter) || !parameter.TrySetFormattedValue(value?.ToString() ?? string.Empty, out _))
                    return;
                if (_variable != null)
                    _variable.ValueState = ValueState.SetByUser;
                ValueChangeNotify();
            }
        }

        public object Value => FormattedValue;

        public byte[] RawData => (_model as AbstractParameterBase_t)?.GetDatatype().GetRawValue() ?? new byte[0];

        /// <summary>
        /// Set once this parameter is found to select the process data layout.
        /// </summary>
        public bool IsProcessDataConditionParameter { get; private set; }

        /// <summary>
        /// Raised with the new value when the value of the condition parameter changes.
        /// </summary>
        public Action<string> ProcessDataIdChangedNotify { get; set; }

        public bool IsConditionProcessDataParameter(int conditionIndex, byte conditionSubIndex)
        {
            IsProcessDataConditionParameter = !HasChild && Index == conditionIndex && Subindex == conditionSubIndex;
            return IsProcessDataConditionParameter;
        }

        public MyResult SetDefaultValue()
        {
            if (!(_model is AbstractParameterBase_t parameter))
                return MyResult.OK();
            var defaultValue = parameter.GetDatatype().GetValueRanges().FirstOrDefault()?.LowerValue ?? "0";
            return parameter.TrySetFormattedValue(defaultValue, out var errorMessage)
                ? MyResult.OK()
                : MyResult.Failure(errorMessage);
        }

        public void ValueChangeNotify()
        {
            OnPropertyChanged(nameof(FormattedValue));
            if (IsProcessDataConditionParameter)
                ProcessDataIdChangedNotify?.Invoke(FormattedValue.ToString());
        }

        // What the IO-Link parameter page of the AS device view (006) reads of a row.
        public int ParentID => ParentId;

        /// <summary>A top-level menu of the device (created with parent 0).</summary>
        public bool IsRootNode => ParentId == 0;

        public bool IsMenuModel => _model is MenuModel_t;

        /// <summary>A row without rows under it: the only kind that holds a value to edit.</summary>
        public bool IsLastNode => !HasChild;

        public Access Access => (_model as AbstractParameterBase_t)?.GetAccessRights() ?? Access.None;

        public bool CanRead => Access == Access.ReadOnly || Access == Access.ReadWrite;

        public bool CanWrite => Access == Access.WriteOnly || Access == Access.ReadWrite;

        /// <summary>The IODD data type by its name, for example "Boolean" or "UInteger".</summary>
        public string DataType
        {
            get
            {
                var name = (_model as AbstractParameterBase_t)?.GetDatatype().GetType().Name ?? string.Empty;
                return name.EndsWith("_t") ? name.Substring(0, name.Length - 2) : name;
            }
        }

        public ushort DataByteLength => (ushort)((_model as AbstractParameterBase_t)?.GetDatatype().GetLength() ?? 0);

        /// <summary>The named values of the parameter, as the combo box offers them.</summary>
        public object[] ComboboxInfo => (_model as AbstractParameterBase_t)?.GetFormattedSingleValues().Cast<object>().ToArray() ?? new object[0];

        /// <summary>The value SetDefaultValue sets; null for a row without a value.</summary>
        public string DefaultValue => _model is AbstractParameterBase_t parameter
            ? parameter.GetDatatype().GetValueRanges().FirstOrDefault()?.LowerValue ?? "0"
            : null;

        /// <summary>The editor of the row: a button, a check box for a flag, a list for named values, else text.</summary>
        public SolsaVel.Define.Enum.ControlType ControlType
        {
            get
            {
                if (_model is ButtonModel_t) return SolsaVel.Define.Enum.ControlType.Button;
                if (!(_model is AbstractParameterBase_t parameter)) return SolsaVel.Define.Enum.ControlType.Unknow;
                if (parameter.GetDatatype() is TEConcept.IOLink.IODD.Datatypes.Boolean_t) return SolsaVel.Define.Enum.ControlType.Checkbox;
                return parameter.GetDatatype().SingleValues.Any() ? SolsaVel.Define.Enum.ControlType.Combobox : SolsaVel.Define.Enum.ControlType.String;
            }
        }
    }
}
