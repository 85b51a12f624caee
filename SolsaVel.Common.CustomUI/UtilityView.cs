using System.Collections.Generic;
using DevExpress.XtraEditors;

namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Helpers for the configurator's editors.
    /// </summary>
    public static partial class UtilityView
    {
        /// <summary>
        /// Makes the lookup a plain drop-down list of the pairs: it shows each value text and its
        /// EditValue is the key.
        /// </summary>
        public static void SetLookUpEditAsComboBox<TKey>(this LookUpEdit lookUpEdit, IList<KeyValuePair<TKey, string>> items)
        {
            lookUpEdit.Properties.DisplayMember = "Value";
            lookUpEdit.Properties.ValueMember = "Key";
            lookUpEdit.Properties.DataSource = items;
        }

        /// <summary>
        /// The same for a lookup editor of a grid or tree list cell.
        /// </summary>
        public static void SetLookUpEditAsComboBox<TKey>(this DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit lookUpEdit, IList<KeyValuePair<TKey, string>> items)
        {
            lookUpEdit.DisplayMember = "Value";
            lookUpEdit.ValueMember = "Key";
            lookUpEdit.DataSource = items;
        }
    }
}
