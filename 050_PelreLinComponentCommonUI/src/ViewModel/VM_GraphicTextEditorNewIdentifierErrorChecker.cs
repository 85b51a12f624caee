/*
 * Holds a proposed name for a new identifier and validates it only when DoCheckError runs. The
 * name must be non-empty, follow the checker's naming rule and not repeat an existing name. The
 * first failure is recorded as a GeneralStringInputError under the editor's name. Unlike the
 * rename checker there is no old name, so any existing match counts as a repeat.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Error;
using System;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorNewIdentifierErrorChecker : VM_GraphicTextEditorErrorChecker
    {
        /// <summary>
        /// Starts as the default passed in and is then replaced by whatever text the editor sets.
        /// </summary>
        private string _DefaultIdentifier;
        private AppFuncIdentifierCheckHelper _Checker;
        public VM_GraphicTextEditorNewIdentifierErrorChecker(string name, AppFuncIdentifierCheckHelper checker, string defaultIdentifier) :
            base(name)
        {
            _DefaultIdentifier = defaultIdentifier;
            _Checker = checker;
            DoCheckError += () =>
            {
                try
                {
                    string IdentifierName = _DefaultIdentifier;
                    if (string.IsNullOrEmpty(IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierCanNotBeEmpty);
                    if (!_Checker.IsIdentifierNameRuleValid(IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierNameRuleIsInvalid);
                    if (_Checker.IsIdentifierNameRepeat(IdentifierName))
                        throw new Exception(ResourceGeneral.TheIdentifierNameIsRepeat);
                }
                catch (Exception ex)
                {
                    // A failure whose message is empty records nothing, so the name is treated as
                    // valid.
                    if(ex.Message!=string.Empty)                    
                        errorMsg.AddErrorItem(new GeneralStringInputError(GetName, ex.Message));
                }
            };
        }
        public override object EditValue
        {
            get
            {
                return _DefaultIdentifier;
            }
            set
            {
                if (IsDisposing) return;
                // Stored without checks; errors appear only on the next DoCheckError run.
                _DefaultIdentifier = value.ToString();
                DoAfterEditValueSetted?.Invoke();
                OnPropertyChanged("EditValue");
            }
        }
        public override string EditMask
        {
            get
            {
                // Uses the checker's regular expression when it returns one. Otherwise, or with no
                // checker, the fallback mask requires a leading letter.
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
