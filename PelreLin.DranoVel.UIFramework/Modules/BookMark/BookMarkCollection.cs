using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.BookMark
{
    /// <summary>The bookmarks of a group; SortItems lists them by SortIndex (their line).</summary>
    public class BookMarkCollection : ObservableCollection<IBookMarkItem>
    {
        public IEnumerable<IBookMarkItem> SortItems => this.OrderBy(item => item.SortIndex).ToList();
    }
}
