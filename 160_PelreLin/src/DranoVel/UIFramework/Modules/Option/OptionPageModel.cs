/*
 * Tree node for the options dialog: Key holds a page name or path, Editors holds the single editor
 * shown on the page, and Children holds nested pages.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    using System.Collections.Generic;

    public class OptionPageModel : UIViewModelBase
    {
        public OptionPageModel(string keyname)
        {
            this.Key = keyname;
            this.Children = new List<OptionPageModel>();
        }

        public IOptionEditorViewModel Editors { get; set; }

        public List<OptionPageModel> Children { get; private set; }
    }
}
