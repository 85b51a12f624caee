/*
 * Lets a text editor rename an identifier held in a shared ReferenceString. The setter checks the
 * new name for emptiness, the naming rule and a clash, in that order, and writes it back only when
 * all three pass. A rejection shows a warning and leaves the name unchanged. Changes made to the
 * string elsewhere are forwarded as EditValue notifications until DisposeEvent unsubscribes.
 */
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using System;
using System.ComponentModel;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorIdentifierModify : VM_GraphicTextEditor
    {
        private ReferenceString _identifier;
        private AppFuncIdentifierCheckHelper _Checker;

        public VM_GraphicTextEditorIdentifierModify(AppFuncIdentifierCheckHelper checker,ReferenceString identifier)
        {
            _identifier = identifier;
            _Checker = checker;
            // This subscription pairs with the unsubscribe in DisposeEvent; without that, the view
            // model would stay attached to the shared string.
            _identifier.PropertyChanged += EditValueChanged;
        }
        public override object EditValue
        {
            get
            {
                return _identifier.RString;
            }
            set
            {
                try
                {
                    if (IsDisposing) return;

                    string NewIdentifier = value.ToString();
                    if (string.IsNullOrEmpty(NewIdentifier))
                        throw new Exception(ResourceGeneral.TheIdentifierCanNotBeEmpty);
                    if (!_Checker.IsIdentifierNameRuleValid(NewIdentifier))
                        throw new Exception(ResourceGeneral.TheIdentifierNameRuleIsInvalid);
                    // The current name is passed alongside the new one, so the checker judges the
                    // change against it.
                    if (!_Checker.IsIdentifierModifyValid(_identifier.RString,NewIdentifier))
                        throw new Exception(ResourceGeneral.TheIdentifierNameIsRepeat);

                    _identifier.RString =  NewIdentifier;
                    DoAfterEditValueSetted?.Invoke();
                    OnPropertyChanged("EditValue");
                }
                catch (Exception ex)
                {
                    // An exception with an empty message ends the edit silently, with no warning
                    // box.
                    if(ex.Message!=string.Empty)
                        DisplayTool.MessageBox(ex.Message,
                            ResourceGeneral.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }

            }
        }
        /// <summary>
        /// Requires a leading letter followed by letters, digits or underscores, as in 'Motor_1'; a
        /// leading digit, as in '1Motor', does not fit.
        /// </summary>
        public override string EditMask { get { return @"(([a-zA-Z]+)(\w+)?)+"; } }
        public override string Hint { get { return ResourceGeneral.PleaseInputValidIdentifierName; } }
        protected override void DisposeEvent() {
            _identifier.PropertyChanged -= EditValueChanged;
        }

        private void EditValueChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("EditValue");
        }
    }
}
