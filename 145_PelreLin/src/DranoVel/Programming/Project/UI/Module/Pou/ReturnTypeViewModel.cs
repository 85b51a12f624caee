/*
 * Backs a dialog for choosing a return type from four kinds: base types, arrays, FB types and DUT
 * types. Each kind is shown by its own sub-view, which has its own view model. The RadioEnum
 * property decides which sub-view goes into ContentView, and the constructor preselects a kind and
 * values by parsing the given type text with the VarTypeParser. On confirm, the active sub-view's
 * choice is turned back into type text, stored in selectedReturnType and handed to the Confirmed
 * delegate, but arrays above 10000 elements are refused with a message. The Escape and Enter keys
 * route to the same handlers as the commands.
 */
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    using DataType = PelreLin.DranoVel.Tag.DataType;
    public class ReturnTypeViewModel : ViewModelBase
    {
        public event EventHandler Cancel;
        private ICommand confirmCommand;
        private ICommand cancelCommand;

        /// <summary>
        /// The four sub-views are created once and kept for the dialog's life, so switching kinds
        /// keeps each sub-view's entries. ContentView is compared against these exact instances
        /// when confirming.
        /// </summary>
        private BaseTypeView baseTypeView = new BaseTypeView();
        private ArrayTypeView arrayTypeView = new ArrayTypeView();
        private FbView fbView = new FbView();
        private DutView dutView = new DutView();

        private VarTypeParser varTypeParser;
        private IVariableOptionManager variableOptionManager;
        private ObservableCollection<POU> fbPouList;
        /// <summary>
        /// Starts as the type text handed in, is overwritten by the Set methods on confirm, and is
        /// what Confirmed receives.
        /// </summary>
        private string selectedReturnType;
        /// <summary>
        /// Element count of the array last checked. OnConfirm resets it to 0 so that non-array
        /// choices pass the limit test.
        /// </summary>
        private int? arrayCount = 0;

        public Action<string> Confirmed;
        public bool RetainIsCheckedFbIsEnabled { get; set; } = true;

        public ReturnTypeViewModel(string selectedReturnType, ObservableCollection<string> typeList, ObservableCollection<BaseType> arrayBaseTypeList,
            ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList, IVariableOptionManager variableOptionManager, VarTypeParser varTypeParser)
        {
            this.varTypeParser = varTypeParser;
            this.selectedReturnType = selectedReturnType;
            this.fbPouList = fbPouList;
            this.variableOptionManager = variableOptionManager;

            this.baseTypeView.DataContext = new BaseTypeViewModel(variableOptionManager, typeList);
            this.arrayTypeView.DataContext = new ArrayTypeViewModel(arrayBaseTypeList, variableOptionManager, dataTypeList, fbPouList, DutIsVisible, varTypeParser);
            this.fbView.DataContext = new FbViewModel(variableOptionManager, fbPouList, (POU)null, (ProgrammingLibraryManager)null);
            this.dutView.DataContext = new DutViewModel(dataTypeList, (ProgrammingLibraryManager)null);

            // The base-type view is shown first. Its ClickArrayType event lets that view ask for
            // the array view.
            ContentView = baseTypeView;
            (baseTypeView.DataContext as BaseTypeViewModel).ClickArrayType += DataTypeViewModel_ClickArrayType;
            // With no type text given, nothing is preselected and the base-type view stays.
            if (!string.IsNullOrEmpty(selectedReturnType))
            {
                InitialDataType(fbPouList, dataTypeList);
            }
        }

        public bool IsEipVarWorkSheet => false;

        public bool FbIsVisible => true;

        public bool DutIsVisible => true;

        public DataTypeRadioEnum RadioEnum
        {
            get { return GetProperty(() => RadioEnum); }
            set
            {
                // Each of the four values swaps in its sub-view; any other value leaves
                // ContentView as it was.
                SetProperty(() => RadioEnum, value);
                if (RadioEnum == DataTypeRadioEnum.BaseType)
                {
                    ContentView = baseTypeView;
                }
                else if (RadioEnum == DataTypeRadioEnum.ArrayType)
                {
                    ContentView = arrayTypeView;
                }
                else if (RadioEnum == DataTypeRadioEnum.FbType)
                {
                    ContentView = fbView;

                }
                else if (RadioEnum == DataTypeRadioEnum.DutType)
                {
                    ContentView = dutView;
                }
            }
        }

        public bool RefToIsVisible => false;

        public object ContentView
        {
            get { return GetProperty(() => ContentView); }
            set { SetProperty(() => ContentView, value); }
        }

        public ICommand ConfirmCommand => this.confirmCommand ?? (this.confirmCommand = DelegateCommandFactory.Create(this.OnConfirm, CanConfirmExecute));
        /// <summary>
        /// Asks the active sub-view's view model. If ContentView is none of the four views,
        /// confirming is allowed.
        /// </summary>
        private bool CanConfirmExecute()
        {
            bool canConfirm = true;
            if (ContentView == baseTypeView)
            {
                canConfirm = (baseTypeView.DataContext as BaseTypeViewModel).CanConfirmExecute();
            }
            else if (ContentView == arrayTypeView)
            {
                canConfirm = (arrayTypeView.DataContext as ArrayTypeViewModel).CanConfirmExecute();
            }
            else if (ContentView == fbView)
            {
                canConfirm = (fbView.DataContext as FbViewModel).CanConfirmExecute();
            }
            else if (ContentView == dutView)
            {
                canConfirm = (dutView.DataContext as DutViewModel).CanConfirmExecute();
            }
            return canConfirm;
        }

        public ICommand CancelCommand => this.cancelCommand ?? (this.cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));

        /// <summary>
        /// If the text cannot be parsed, nothing changes and the base-type view stays. The type
        /// checks run in this order, so a type that passes more than one check takes the first
        /// branch.
        /// </summary>
        private void InitialDataType(ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList)
        {
            BaseType getType;
            if (!string.IsNullOrEmpty(selectedReturnType) && varTypeParser.TryGetVariableTableType(selectedReturnType, out getType))
            {
                if (getType is ElementaryType)
                {
                    InitialElementaryType(getType);
                }
                else if (getType is ArrayType)
                {
                    InitialArrayType(getType);
                }
                else if (getType is DerivedType)
                {
                    InitialDerivedType(fbPouList, dataTypeList, getType);
                }
                else
                {
                    RadioEnum = DataTypeRadioEnum.BaseType;
                    ContentView = baseTypeView;
                }
            }
        }
        /// <summary>
        /// A string type with a positive length passes that length to the view model. Any other
        /// length is set to 0 on the parsed object, and the view model's length is left alone.
        /// Strings are selected under the name STRING whatever their length.
        /// </summary>
        private void InitialElementaryType(BaseType baseType)
        {
            RadioEnum = DataTypeRadioEnum.BaseType;
            ContentView = baseTypeView;
            BaseTypeViewModel baseTypeViewModel = (ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
            if (baseType is StringType)
            {
                if ((baseType as StringType).Length > 0)
                {
                    baseTypeViewModel.Length = (baseType as StringType).Length;
                }
                else
                {
                    (baseType as StringType).Length = 0;
                }
                baseTypeViewModel.SelectedBaseType = "STRING";
            }
            else
            {
                baseTypeViewModel.SelectedBaseType = baseType.ToString();
            }
        }
        /// <summary>
        /// Only upper bounds are copied. The second and third are copied only when the option
        /// allows more than one dimension, so a three-dimensional type under
        /// IsArrayOnlyForDimensionOne fills in only the first. An empty dimension list shows the
        /// array view with nothing filled in.
        /// </summary>
        private void InitialArrayType(BaseType baseType)
        {
            RadioEnum = DataTypeRadioEnum.ArrayType;
            ContentView = arrayTypeView;
            ArrayType arrayType = baseType as ArrayType;
            ArrayTypeViewModel arrayTypeViewModel = (ContentView as ArrayTypeView).DataContext as ArrayTypeViewModel;
            if (arrayType.DimensionList.Count > 0)
            {
                arrayTypeViewModel.DimensionOneUpper = arrayType.DimensionList[0].Upper;
                if (!variableOptionManager.IsArrayOnlyForDimensionOne && arrayType.DimensionList.Count > 1)
                {
                    arrayTypeViewModel.DimensionTwoUpper = arrayType.DimensionList[1].Upper;
                    if (arrayType.DimensionList.Count > 2)
                    {
                        arrayTypeViewModel.DimensionThreeUpper = arrayType.DimensionList[2].Upper;
                    }
                }

                // Any derived element type is preselected under the DUT choice of the array view.
                if (arrayType.BaseType is DerivedType)
                {
                    arrayTypeViewModel.SelectedDerivedType = (arrayType.BaseType as DerivedType).Name;
                    arrayTypeViewModel.RadioEnum = DataTypeRadioEnum.DutType;
                }
                else
                {
                    arrayTypeViewModel.SelectedBaseType = arrayType.BaseType;
                    arrayTypeViewModel.RadioEnum = DataTypeRadioEnum.BaseType;
                }
            }
        }
        /// <summary>
        /// FB names are checked before DUT names, so a name found in both lists opens the FB view.
        /// A name in neither list falls back to the base-type view, where only STEP, in any letter
        /// case, is preselected.
        /// </summary>
        private void InitialDerivedType(ObservableCollection<POU> fbPouList, ObservableCollection<DataType> dataTypeList, BaseType baseType)
        {
            string selectedName = (baseType as DerivedType).Name;
            IEnumerable<string> fbTypeNames = fbPouList.Select(x => x.Name);
            IEnumerable<string> dutTypeNames = dataTypeList.Select(x => x.Name);
            if (fbTypeNames.Contains(selectedName))
            {
                RadioEnum = DataTypeRadioEnum.FbType;
                ContentView = fbView;
                ((ContentView as FbView).DataContext as FbViewModel).SetSelectTypeByName(selectedName);
            }
            else if (dutTypeNames.Contains(selectedName))
            {
                RadioEnum = DataTypeRadioEnum.DutType;
                ContentView = dutView;
                ((ContentView as DutView).DataContext as DutViewModel).SetSelectTypeByName(selectedName);
            }
            else
            {
                RadioEnum = DataTypeRadioEnum.BaseType;
                ContentView = baseTypeView;
                BaseTypeViewModel baseTypeViewModel = (ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
                if (selectedName.ToUpper().Equals("STEP"))
                {
                    baseTypeViewModel.SelectedBaseType = baseType.ToString();
                }
            }
        }

        /// <summary>
        /// The RadioEnum setter has already assigned ContentView, and raising ContentView once more
        /// makes bindings refresh even when that assignment raised no change.
        /// </summary>
        private void DataTypeViewModel_ClickArrayType(object sender, UIFramework.ItemChangedEventArgs e)
        {
            RadioEnum = DataTypeRadioEnum.ArrayType;
            ContentView = arrayTypeView;
            this.RaisePropertyChanged(() => ContentView);
        }

        /// <summary>
        /// If the selected name cannot be parsed, selectedReturnType keeps its earlier value. The
        /// string length is set on the DeepCopy result, not on the object returned by the parser.
        /// </summary>
        private void SetBaseType()
        {
            BaseTypeViewModel typeArgViewModel = (ContentView as BaseTypeView).DataContext as BaseTypeViewModel;
            BaseType getType;
            if (varTypeParser.TryGetVariableTableType(typeArgViewModel.SelectedBaseType, out getType))
            {
                BaseType baseType = getType.DeepCopy();
                if (baseType is StringType)
                {
                    (baseType as StringType).Length = typeArgViewModel.Length;
                }
                selectedReturnType = baseType.ToString();
            }
        }
        private void SetArrayType()
        {
            ArrayTypeViewModel arrayTypeViewModel = (ContentView as ArrayTypeView).DataContext as ArrayTypeViewModel;
            // The element count is checked only when a second dimension exists. The third
            // bounds are counted only when a third upper bound is set. Example: [0..99,
            // 0..9, 0..9] gives 100*10*10 = 10000, which is accepted; [0..100, 0..9, 0..9] gives
            // 10100, which is refused.
            if (arrayTypeViewModel.DimensionTwoUpper != null)
            {
                // This is nullable arithmetic. If any bound used here is null, arrayCount becomes
                // null and both comparisons with 10000 are false, so no message is shown, no
                // result is stored and OnConfirm does not call Confirmed.
                arrayCount = arrayTypeViewModel.DimensionOneUpper - arrayTypeViewModel.DimensionOneLower + 1;
                arrayCount = arrayCount * (arrayTypeViewModel.DimensionTwoUpper - arrayTypeViewModel.DimensionTwoLower + 1);
                if (arrayTypeViewModel.DimensionThreeUpper != null)
                {
                    // The third upper bound is known to be set here, so the fallback of 1 applies
                    // only when the third lower bound is null.
                    arrayCount = arrayCount * ((arrayTypeViewModel.DimensionThreeUpper - arrayTypeViewModel.DimensionThreeLower + 1) ?? 1);
                }
                // A refused array leaves arrayCount above 10000, which also stops OnConfirm from
                // calling Confirmed.
                if (arrayCount > 10000)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_ARRAY_IS_OUT_OF_RANGE"),
                        UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Error_Message"), string.Empty,
                        MessageBoxButton.OKCancel, MessageBoxImage.Hand, ButtonType.OK);
                }
            }
            // A one-dimensional array skips the count above. arrayCount is still 0 from OnConfirm,
            // so such an array is accepted.
            if (arrayCount <= 10000)
            {
                selectedReturnType = (arrayTypeViewModel.ArrayTypeResult as BaseType).DeepCopy().ToString();
            }
        }
        private void SetFbType()
        {
            FbViewModel fbViewModel = (ContentView as FbView).DataContext as FbViewModel;
            // Only the Name of the new DerivedType is kept, built from the selected FB's
            // DisplayName.
            DerivedType selectDerved = new DerivedType(fbViewModel.SelectedfbType.DisplayName);
            selectedReturnType = selectDerved.Name;
        }

        private void SetDutType()
        {
            DutViewModel dutViewModel = (ContentView as DutView).DataContext as DutViewModel;
            DerivedType selectDerved = new DerivedType(dutViewModel.SelectedDutType.DisplayName);
            selectedReturnType = selectDerved.Name;
        }

        /// <summary>
        /// The Set method is chosen by the runtime type of ContentView. If that method stores
        /// nothing new, Confirmed receives the earlier text, which can be the type text given to
        /// the constructor.
        /// </summary>
        public void OnConfirm()
        {
            // Cleared first so that a refused array from an earlier attempt does not block a later
            // confirm.
            arrayCount = 0;
            if (ContentView is BaseTypeView)
            {
                SetBaseType();
            }
            else if (ContentView is ArrayTypeView)
            {
                SetArrayType();
            }
            else if (ContentView is FbView)
            {
                SetFbType();
            }
            else if (ContentView is DutView)
            {
                SetDutType();
            }
            if (arrayCount <= 10000)
            {
                Confirmed?.Invoke(selectedReturnType);
            }
        }

        public void OnCancel()
        {
            // Listeners receive this view model as sender, with empty event data.
            Cancel?.Invoke(this, new EventArgs());
        }
        /// <summary>
        /// Escape always cancels. Enter confirms only when CanConfirmExecute allows it, which is
        /// the same guard the confirm command uses.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == Key.Return && CanConfirmExecute())
            {
                OnConfirm();
            }
        }
    }
}
