/*
 * Validates an integer typed into a graphic text editor against adjustable minimum and maximum
 * bounds. The EditValue setter parses and range-checks the input, and it records failures as error
 * items instead of letting the exception escape. The DoCheckError handler registered in the
 * constructor later copies those items into errorMsg. An accepted value clears errorMsg, is
 * stored, fires DoAfterEditValueSetted and raises a property change.
 */
using System;
using System.Collections.Generic;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditTransferConf : VM_GraphicTextEditorErrorCheckerEnable
    {
        /// <summary>
        /// Keeps the raw input so the getter can return exactly what was typed when validation
        /// fails.
        /// </summary>
        private object tmpEditValue; // 暫存 所輸入值

        /// <summary>
        /// The setter writes -1 here before validating, and the getter treats a negative value as
        /// meaning the last input was rejected.
        /// </summary>
        private int editedValue;
        private int editedValueMax;
        private int editedValueMin;

        private List<IErrorItem> checkErrorList = new List<IErrorItem>();

        public VM_GraphicTextEditTransferConf(string name) : base(name)
        {
            editedValueMax = int.MaxValue;
            editedValueMin = 0;
            editedValue = 0;

            // Errors found by the setter are reported only when this check runs and the editor is
            // enabled.
            DoCheckError += () =>
            {
                if (Enabled)
                {
                    foreach (var item in checkErrorList)
                    {
                        errorMsg.AddErrorItem(item);
                    }
                }
            };
        }

        public int EditedValueMax
        {
            get
            {
                return editedValueMax;
            }
            set
            {
                editedValueMax = value;
            }
        }

        public int EditedValueMin
        {
            get
            {
                return editedValueMin;
            }
            set
            {
                editedValueMin = value;
            }
        }

        public override string Maximum
        {
            get
            {
                return editedValueMax.ToString();
            }
        }

        public override string Minimum
        {
            get
            {
                return editedValueMin.ToString();
            }
        }

        public override object EditValue
        {
            get
            {
                if (editedValue < 0)
                {
                    return tmpEditValue;
                }
                else
                {
                    return editedValue;
                }
            }
            set
            {
                if (IsDisposing)
                    return;

                // This reset must come before validation so that any early throw leaves the
                // rejected state in place.
                editedValue = -1; // 初始化狀態
                checkErrorList.Clear();
                tmpEditValue = value;

                try
                {
                    if (!int.TryParse(value.ToString(), out int intEditValue))
                    {
                        throw new Exception(ResourceGeneral.NotIntegerFormat);
                    }

                    IntRange range = new IntRange();
                    range.Minimum = editedValueMin;
                    range.Maximum = editedValueMax;

                    // With bounds 0 and 100, the input "150" parses but fails here, so editedValue
                    // stays -1 and the getter returns "150".
                    if (!range.ContainsValue(intEditValue))
                    {
                        throw new Exception(ResourceGeneral.TheValueRange + " " + range.ToString(string.Empty));
                    }

                    // Earlier error messages are cleared only when a value passes both checks.
                    errorMsg.Clear();
                    editedValue = intEditValue;

                    DoAfterEditValueSetted?.Invoke();

                    OnPropertyChanged("EditValue");
                }
                catch (Exception ex)
                {
                    // The exception's message becomes the text of the error item reported by
                    // DoCheckError.
                    checkErrorList.Add(new ValueOutOfRangeError(GetName, ex.Message));
                }
            }
        }

        protected override void DisposeEvent()
        {
        }
    }
}
