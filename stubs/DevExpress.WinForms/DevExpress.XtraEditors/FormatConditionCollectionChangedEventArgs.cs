// Stand-in for DevExpress XtraEditors: tells that a format rule collection changed, and how.
using System.ComponentModel;

namespace DevExpress.XtraEditors
{
    public class FormatConditionCollectionChangedEventArgs : CollectionChangeEventArgs
    {
        public FormatConditionCollectionChangedEventArgs(CollectionChangeAction action, object element) : base(action, element) { }
    }

    public delegate void FormatConditionCollectionChangedEventHandler(object sender, FormatConditionCollectionChangedEventArgs e);
}
