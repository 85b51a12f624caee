/*
 * Holds an identifier being renamed as plain text and validates it only when DoCheckError runs.
 * The checks are emptiness, the naming rule and then a clash, and each failure is recorded as a
 * GeneralStringInputError under the editor's name. The setter stores any text without checks.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Error;
using System;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorIdentifierModifyErrorChecker : VM_GraphicTextEditorErrorChecker
    {
        private string _identifier;
        private string _oldIdentifier;
        private AppFuncIdentifierCheckHelper _Checker;

        public VM_GraphicTextEditorIdentifierModifyErrorChecker(string name, AppFuncIdentifierCheckHelper checker, string identifier) :
            base(name)
        {
            _identifier = identifier;
            // The original name is captured once and never updated, so every check compares the
            // current text with the name given at construction.
            _oldIdentifier = identifier;
            _Checker = checker;
            DoCheckError += () =>
            {
                try
                {
                    string IdentifierName = _identifier;
                    if (string.IsNullOrEmpty(IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierCanNotBeEmpty);
                    if (!_Checker.IsIdentifierNameRuleValid(IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierNameRuleIsInvalid);
                    if (!_Checker.IsIdentifierModifyValid(_oldIdentifier,IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierNameIsRepeat);
                }
                catch (Exception ex)
                {
                    // A failure with an empty message adds no error item, so such a name passes as
                    // valid.
                    if (ex.Message != string.Empty)
                        errorMsg.AddErrorItem(new GeneralStringInputError(GetName, ex.Message));
                }
            };
        }
        public override object EditValue
        {
            get
            {
                return _identifier;
            }
            set
            {
                if (IsDisposing) return;
                // No checks are made on set; the text waits for the next DoCheckError run.
                _identifier = value.ToString();
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged("EditValue");
            }
        }
        public override string EditMask
        {
            get
            {
                // A null checker, or an empty expression from it, falls back to the built-in mask,
                // which requires a leading letter.
                if (_Checker != null)
                {
                    string editMask = _Checker.GetIdentifierRegularExpression();
                    if (!string.IsNullOrEmpty(editMask))
                        return editMask;
                }
                return @"(([a-zA-Z]+)(\w+)?)+";
            }
        }
        public override string Hint { get { return ResourceGeneral.PleaseInputValidIdentifierName; } }
        protected override void DisposeEvent() { }
    }
}
