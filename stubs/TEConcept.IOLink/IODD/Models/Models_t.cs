// Stand-in for the TEConcept IO-Link/IODD library: the tree of models that the user interface of
// an IODD is built from (menus, variables, record items, process data).
using System.Collections.Generic;
using System.Linq;
using TEConcept.IOLink.IODD.Datatypes;
using TEConcept.IOLink.IODD.Types;
using Type = TEConcept.IOLink.IODD.Types.Type;

namespace TEConcept.IOLink.IODD.Models
{
    public interface ITreeElement
    {
        bool CanExpand();

        List<AbstractModelBase_t> Childs();
    }

    public abstract class AbstractModelBase_t : ITreeElement
    {
        protected internal List<AbstractModelBase_t> Children { get; } = new List<AbstractModelBase_t>();

        public Text_t Name { get; internal set; }

        public bool CanExpand() => Children.Any();

        public List<AbstractModelBase_t> Childs() => Children;

        public string GetName() => Name?.Value ?? string.Empty;
    }

    /// <summary>
    /// A model that stands for a value of the device, with its data type.
    /// </summary>
    public abstract class AbstractParameterBase_t : AbstractModelBase_t
    {
        protected AbstractParameterBase_t(Datatype_t datatype, Access access)
        {
            Datatype = datatype;
            Access = access;
        }

        private Datatype_t Datatype { get; }

        private Access Access { get; }

        public Access GetAccessRights() => Access;

        public Datatype_t GetDatatype() => Datatype;

        public Type GetTypeInfo() => Datatype.TypeInfo;

        public string GetValue() => Datatype.GetFormattedValue();

        /// <summary>
        /// The value, by the name the file gives it when it has one ("name (value)").
        /// </summary>
        public string GetFormattedValue()
        {
            var value = Datatype.GetFormattedValue();
            var single = Datatype.SingleValues.FirstOrDefault(x => x.Value == value);
            return single == null ? value : $"{single.Name?.Value} ({value})";
        }

        public bool TrySetFormattedValue(string value, out string errorMessage)
        {
            var parts = value.Split('(', ')');
            return Datatype.TrySetFormattedValue(parts.Length > 2 ? parts[parts.Length - 2] : value, out errorMessage);
        }

        public List<SingleValueModel_t> GetSingleValues() => Datatype.SingleValues.Select(x => new SingleValueModel_t(x.Value, x.Name?.Value)).ToList();

        public List<SingleValueModel_t> GetFormattedSingleValues() => Datatype.SingleValues.Select(x => new SingleValueModel_t(x.Value, $"{x.Name?.Value} ({x.Value})")).ToList();
    }

    public class SingleValueModel_t
    {
        public SingleValueModel_t(string value, string text)
        {
            Value = value;
            Text = text;
        }

        public string Value { get; }

        public string Text { get; }

        public override string ToString() => Text;
    }

    public class MenuModel_t : AbstractModelBase_t
    {
    }

    public class VariableModel_t : AbstractParameterBase_t
    {
        public VariableModel_t(Variable_t variable)
            : base(variable.Datatype, variable.AccessRights)
        {
            Variable = variable;
            Index = variable.Index;
            Name = variable.Name;
        }

        public int Index { get; }

        public Variable_t Variable { get; }
    }

    public class ButtonModel_t : AbstractParameterBase_t
    {
        public ButtonModel_t(Variable_t variable)
            : base(variable.Datatype, Access.WriteOnly)
        {
            Index = variable.Index;
            Name = variable.Name;
        }

        public int Index { get; }
    }

    public class RecordItemModel_t : AbstractParameterBase_t
    {
        private readonly Variable_t _variable;

        public RecordItemModel_t(Variable_t variable, RecordItem_t recordItem)
            : base(recordItem.Datatype, variable.AccessRights)
        {
            _variable = variable;
            Index = variable.Index;
            Name = recordItem.Name;
        }

        public int Index { get; }

        public Variable_t GetRecordItemVariable() => _variable;
    }

    public class ArrayItemModel_t : AbstractParameterBase_t
    {
        public ArrayItemModel_t(Variable_t variable, Datatype_t itemDatatype)
            : base(itemDatatype, variable.AccessRights)
        {
            Index = variable.Index;
            Name = variable.Name;
        }

        public int Index { get; }
    }

    /// <summary>
    /// The input or output process data; a record has one child per record item.
    /// </summary>
    public class ProcessDataModel_t : AbstractParameterBase_t
    {
        public ProcessDataModel_t(ProcessDataInOut_t processDataInOut)
            : base(processDataInOut.Datatype, Access.ReadOnly)
        {
            ProcessDataInOut = processDataInOut;
            Name = processDataInOut.Name;
            if (processDataInOut.Datatype is Record_t record)
            {
                foreach (var item in record.Items)
                {
                    Children.Add(new ProcessRecordItemDataModel_t(item));
                }
            }
        }

        public ProcessDataInOut_t ProcessDataInOut { get; }
    }

    public class ProcessRecordItemDataModel_t : AbstractParameterBase_t
    {
        public ProcessRecordItemDataModel_t(RecordItem_t recordItem)
            : base(recordItem.Datatype, Access.ReadOnly)
        {
            RecordItem = recordItem;
            Name = recordItem.Name;
        }

        public RecordItem_t RecordItem { get; }
    }

    public class ProcessArrayItemDataModel_t : AbstractParameterBase_t
    {
        public ProcessArrayItemDataModel_t(Datatype_t itemDatatype)
            : base(itemDatatype, Access.ReadOnly)
        {
        }
    }

    public class ProcessDataLayoutModel_t
    {
        public string Id { get; internal set; }

        public ProcessDataModel_t ProcessDataInModel { get; internal set; }

        public ProcessDataModel_t ProcessDataOutModel { get; internal set; }
    }
}
