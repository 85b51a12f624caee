/*
 * Drives an options dialog over a fixed set of option editors. The constructor groups the editors
 * into a page tree. The OK, Cancel and Default commands send SaveChanges, CancelChanges or
 * SetDefault to every editor, and OK and Cancel then raise OkClicked or Canceled. The tree is at
 * most two levels deep: editors with an empty PagePath become top-level pages, and the rest go
 * under a top-level node keyed by the whole PagePath string.
 */
namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    public class OptionViewModel : NotifyPropertyChanged
    {
        private readonly IEnumerable<IOptionEditorViewModel> _optionEditors;

        public OptionViewModel(IEnumerable<IOptionEditorViewModel> optionEditors)
        {
            _optionEditors = optionEditors;

            OkCommand = DelegateCommandFactory.Create(OnOk, true);
            CancelCommand = DelegateCommandFactory.Create(OnCancel, true);
            DefaultCommand = DelegateCommandFactory.Create(OnDefault, true);

            // OnInit is virtual and called from the constructor, so an override runs before any
            // derived constructor body.
            OnInit();
        }

        public event EventHandler OkClicked;

        public event EventHandler Canceled;

        public void CancelChanges()
        {
            foreach (var optionEditor in _optionEditors)
            {
                optionEditor.CancelChanges();
            }
        }

        public ICommand CancelCommand { get; }

        public ICommand DefaultCommand { get; }

        public ICommand OkCommand { get; }

        public List<OptionPageModel> Pages { get; private set; }

        public virtual void OnCancel()
        {
            CancelChanges();
            Canceled?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnInit()
        {
            var pages = new List<OptionPageModel>();
            foreach (var optionEditor in _optionEditors)
            {
                var collection = this.GetParentCollection(optionEditor, pages);

                // Two editors with the same PageName under the same parent share one node, and the
                // later one replaces the earlier in Editors. Example: editors (path "", name
                // "General") and (path "Display", name "Fonts") give Pages = [General, Display],
                // with Fonts as Display's only child.
                var model = collection.FirstOrDefault(m => m.Key == optionEditor.PageName);
                if (model == null)
                {
                    model = new OptionPageModel(optionEditor.PageName);
                    collection.Add(model);
                }

                model.Editors = optionEditor;
            }

            Pages = pages;
        }

        /// <summary>
        /// Handlers of OkClicked run only after every editor's SaveChanges has returned.
        /// </summary>
        protected virtual void OnOk()
        {
            SaveChanges();
            OkClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the list a page belongs in and creates the parent node on first use; PagePath is
        /// matched as one key and is not split into segments.
        /// </summary>
        private List<OptionPageModel> GetParentCollection(IOptionEditorViewModel optionEditor, List<OptionPageModel> pages)
        {
            if (string.IsNullOrEmpty(optionEditor.PagePath))
            {
                return pages;
            }

            var path = optionEditor.PagePath;

            var parent = pages.FirstOrDefault(s => s.Key == path);
            if (parent == null)
            {
                parent = new OptionPageModel(path);
                pages.Add(parent);
            }

            pages = parent.Children;
            return pages;
        }

        /// <summary>
        /// Asks for confirmation first; only a Yes result resets every editor, and no event is
        /// raised either way.
        /// </summary>
        private void OnDefault()
        {
            var result = MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_ARE_YOU_SURE_TO_SET_ALL_DEFAULTS"), UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "", MessageBoxButton.YesNo,
                    MessageBoxImage.Question, ButtonType.Yes);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                foreach (var optionEditor in _optionEditors)
                {
                    optionEditor.SetDefault();
                }
            }
        }

        private void SaveChanges()
        {
            foreach (var optionEditor in _optionEditors)
            {
                optionEditor.SaveChanges();
            }
        }
    }
}
