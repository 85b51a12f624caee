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
    }
}
