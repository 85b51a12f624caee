/*
 * Toolbar view models that copy a key and a glyph from the SFC editor view model and keep them
 * current. The base class subscribes to the editor's PropertyChanged in its constructor and
 * unsubscribes in OnDispose. Its handler does nothing, so each subclass overrides it and refreshes
 * only the value whose property name matches. The fold item follows SFC_Fold and IconFold, and the
 * toggle item follows ToggleBase and IconToggleBase. Key is read with an 'as string' cast, so a
 * value that is not a string becomes null.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Bar;
using DevExpress.Xpf.Editors;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class BarAdapterItem : UIViewModelBase
    {
        public BarAdapterItem(SFCEditorViewModel editorViewModel)
        {
            this.editorViewModel = editorViewModel;
            this.editorViewModel.PropertyChanged += EditorViewModel_PropertyChanged;
        }

        /// <summary>
        /// Virtual so that subclasses receive events through the one subscription made in the
        /// constructor; because they override rather than subscribe again, the single unsubscribe
        /// in OnDispose is enough.
        /// </summary>
        public virtual void EditorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        protected override void OnDispose()
        {
            this.editorViewModel.PropertyChanged -= EditorViewModel_PropertyChanged;
            // The reference is cleared only after the handler is removed, so neither object keeps
            // the other alive.
            editorViewModel = null;
            base.OnDispose();
        }

        protected SFCEditorViewModel editorViewModel;
    }

    public class FoldBarAdapterItem : BarAdapterItem
    {
        public FoldBarAdapterItem(SFCEditorViewModel editorViewModel) : base(editorViewModel)
        {
            // These values are read once here; after that, only the overridden handler updates
            // them.
            Key = editorViewModel.SFC_Fold as string;
            Glyph = editorViewModel.IconFold;
        }

        /// <summary>
        /// Other property names are ignored. For example, a change to "IconFold" replaces only
        /// Glyph and leaves Key untouched.
        /// </summary>
        public override void EditorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IconFold")
            {
                Glyph = editorViewModel.IconFold;
            }
            else if (e.PropertyName == "SFC_Fold")
            {
                Key = editorViewModel.SFC_Fold as string;
            }
        }

        protected override void OnDispose()
        {
            // The glyph is released before the base class detaches from the editor and clears the
            // reference.
            Glyph = null;
            base.OnDispose();
        }
    }

    public class ToggleVariableAndAddressAdapterItem : BarAdapterItem
    {
        public ToggleVariableAndAddressAdapterItem(SFCEditorViewModel editorViewModel) : base(editorViewModel)
        {
            Key = editorViewModel.ToggleBase as string;
            Glyph = editorViewModel.IconToggleBase;
        }

        public override void EditorViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IconToggleBase")
            {
                Glyph = editorViewModel.IconToggleBase;
            }
            else if (e.PropertyName == "ToggleBase")
            {
                Key = editorViewModel.ToggleBase as string;
            }
        }

        protected override void OnDispose()
        {
            Glyph = null;
            base.OnDispose();
        }
    }
}
