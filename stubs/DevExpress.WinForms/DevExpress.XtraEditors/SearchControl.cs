// Stand-in for DevExpress XtraEditors: a search box; the text typed filters its client control.
using System;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>A control that a search box filters.</summary>
    public interface ISearchControlClient
    {
        void ApplyFindFilter(string filter);
    }

    public class SearchControl : TextEdit
    {
        protected override RepositoryItemTextEdit CreateRepositoryItem() => new RepositoryItemSearchControl();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemSearchControl Properties => (RepositoryItemSearchControl)base.Properties;

        public ISearchControlClient Client
        {
            get { return Properties.Client; }
            set { Properties.Client = value; }
        }

        /// <summary>Hands the text to the client as its find filter.</summary>
        public void SetFilter(string text)
        {
            Properties.Client?.ApplyFindFilter(text);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            SetFilter(Text);
        }
    }
}
