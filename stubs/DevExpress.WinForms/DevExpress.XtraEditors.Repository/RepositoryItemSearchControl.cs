// Stand-in for DevExpress XtraEditors.Repository: the settings of a search box: its prompt and the control it filters.
namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemSearchControl : RepositoryItemButtonEdit
    {
        public ISearchControlClient Client { get; set; }

    }
}
