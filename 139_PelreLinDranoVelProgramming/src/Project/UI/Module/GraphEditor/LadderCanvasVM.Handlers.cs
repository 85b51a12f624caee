using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The in-place editors' handlers and the canvas-model bindings that the canvas' other parts call.
    /// </summary>
    public partial class LadderCanvasVM
    {
        /// <summary>
        /// Looks a name up among the resources of the simulated project.
        /// </summary>
        public event Func<string, object> OnTryGetResouce;

        /// <summary>
        /// Binds the canvas model to this canvas and, unless the document is locked, the editing handlers.
        /// </summary>
        public void BindingCanvasViewModelEvent()
        {
            BindingCanvasGraphicalModelEvent();
            BindingEditingMode();
        }

        public void UnBindingCanvasViewModelEvent()
        {
            UnBindingEditingMode();
            UnBindingCanvasGraphicalModelEvent();
        }

        /// <summary>
        /// Enter confirms the symbol or box editor (the inline ST editor keeps Enter for new lines); Escape drops the edit.
        /// </summary>
        private void CheckContentHandler(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                HideActiveEditor();
                OnHideIntelliSensePopupEvent?.Invoke();
                e.Handled = true;
            }
            else if (e.Key == Key.Return && !(sender is STView))
            {
                if (OnIsAddSymbolHandlingEvent != null && OnIsAddSymbolHandlingEvent())
                    return;
                ConfirmAndCheckEditorConetnt(sender, true);
                HideActiveEditor();
                e.Handled = true;
            }
        }

        /// <summary>
        /// An editor that writes through (IsSynToObj) passes each change of its text to the edited object.
        /// </summary>
        private void ContentEditorTextChangedHandler(object sender, TextChangedEventArgs e)
        {
            if ((sender as ObjBoxEditor)?.IsSynToObj == true)
                SyncActiveEditorValueToText(sender, false, false);
        }

        private void ContentEditorTextChangedHandler(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if ((sender as ObjCommonEditor)?.IsSynToObj == true)
                SyncActiveEditorValueToText(sender, false, false);
        }

        /// <summary>
        /// Leaving a visible comment editor keeps what was typed.
        /// </summary>
        private void CmntEditorLostFocusHandler(object sender, RoutedEventArgs e)
        {
            ObjCommonEditor editor = sender as ObjCommonEditor;
            if (editor != null && editor.Visibility == Visibility.Visible)
                ConfirmCommentEditorContent(editor);
        }

        /// <summary>
        /// A comment editor that is hidden takes its suggestion list with it.
        /// </summary>
        private void ContentEditorVisibilityChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool visible && !visible)
                OnHideIntelliSensePopupEvent?.Invoke();
        }

        /// <summary>
        /// Writes the comment editor's text into the comment it edits.
        /// </summary>
        private void ConfirmCommentEditorContent(ObjCommonEditor editor)
        {
            if (editor == null)
                return;
            editor.EditValue = editor.Text;
            SyncActiveEditorValueToText(editor, false, true);
        }

        /// <summary>
        /// Checks the symbol editor's text and writes it into the part it edits; false when the text is refused.
        /// </summary>
        private bool ConfirmSymbolEditorContent(object sender)
        {
            ObjEditorBase editor = sender as ObjEditorBase;
            if (editor != null)
            {
                if (!editor.DoValidate())
                    return false;
                editor.EditValue = editor.Text;
            }
            return SyncActiveEditorValueToText(sender, true, true);
        }

        /// <summary>
        /// Shift+Enter in a multi-line editor: the editor grows by one line for the new line.
        /// </summary>
        private void RefreshEditorHeight(ObjCommonEditor editor)
        {
            if (editor != null)
                editor.Height += TextPattern.TextHeight;
        }

        /// <summary>
        /// The variable that the symbol editor names was renamed: the editor shows the new name.
        /// </summary>
        private void VarInstance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Variable variable = sender as Variable;
            if (variable != null && e.PropertyName == nameof(Variable.Name) && ActiveEditor.VarInstance == variable)
                ActiveEditor.Text = variable.Name;
        }

        /// <summary>
        /// The blocks that stand in a branch or a series, however deep.
        /// </summary>
        private List<ObjectBase> GetBlockBases(ObjectBase container)
        {
            List<ObjectBase> blocks = new List<ObjectBase>();
            List<ObjectBase> parts = container is BlockBranchData branch ? branch.GetBranchObjs() : (container as BlockBase)?.BlockParts;
            foreach (ObjectBase part in parts ?? new List<ObjectBase>())
                UpdateBlocksByBlockType(blocks, part);
            return blocks;
        }

        /// <summary>
        /// The suggestion the user picked is now the editor's value.
        /// </summary>
        public void OnIntellisenseItemSelected()
        {
            ActiveEditor.EditValue = ActiveEditor.Text;
        }

        /// <summary>
        /// The controller stands at the position asked for: the debugger goes on to the next step.
        /// </summary>
        public void ToNexPoint()
        {
            DebugAdaptor?.StepOver();
        }
    }
}
