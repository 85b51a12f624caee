/*
 * Backs an array-type dialog: ArrayTypeViewModel keeps up to three lower/upper bound pairs, a
 * choice between a base and a derived element type, and a ref-to flag, and builds a new ArrayType
 * each time ArrayTypeResult is read. Every setter that affects the result raises change
 * notifications for ArrayTypeResult and for the enable flags that depend on it, so bound views
 * re-read them. The constructor fills the derived-type name list once from the data types and
 * fbPouList, according to the option manager. The two converters move values between editors and
 * the model. ValidationDataTypeHelper checks a ComboBoxEdit's value against its BaseType items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag.Parser;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.DevExpressExtension;
using DevExpress.XtraEditors.DXErrorProvider;
using ICommand = System.Windows.Input.ICommand;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Dimension one starts as [0..0], so a fresh instance already yields a valid one-dimensional
    /// array and passes the dimension part of CanConfirmExecute.
    /// </summary>
    public class ArrayTypeViewModel : ViewModelBase
    {
        /// <summary>
        /// Nothing in this class writes IsValid. It is combined with the dimension-one check in
        /// CanConfirmExecute.
        /// </summary>
        public bool IsValid { get; set; } = true;

        public ArrayTypeViewModel(
            ObservableCollection<BaseType> arrayBaseTypeList,
            IVariableOptionManager variableOptionManager,
            ObservableCollection<DataType> dataTypeList,
            ObservableCollection<POU> fbPouList,
            bool derivedTypeIsVisible,
            VarTypeParser varTypeParser)
        {
            this.VarTypeParser = varTypeParser;
            this.arrayBaseTypeList = arrayBaseTypeList;
            this.fbPouList = fbPouList;
            this.derivedTypeIsVisible = derivedTypeIsVisible;
            this.variableOptionManager = variableOptionManager;
            // When ArraySupportFb is set, every data type name is offered as a derived type,
            // whatever its base type is.
            if (variableOptionManager.ArraySupportFb && dataTypeList.Count() > 0)
            {
                foreach (DataType dataType in dataTypeList)
                {
                    this.derivedTypeList.Add(dataType.Name);
                }
            }
            else if (dataTypeList.Count() > 3)
            {
                foreach (DataType dataType in dataTypeList)
                {
                    // In this branch only struct and union data types qualify. The names ACTION,
                    // TRANSITION and STEP are left out even when they are structs or unions.
                    if (dataType.BaseType as StructType != null || dataType.BaseType as UnionType != null)
                    {
                        if (dataType.Name != "ACTION" && dataType.Name != "TRANSITION" && dataType.Name != "STEP")
                            derivedTypeList.Add(dataType.Name);
                    }
                }
            }
            // fbPouList names are appended after the data type names, and duplicates are not
            // removed. A name present in both collections therefore appears twice.
            if (fbPouList.Count() > 0 && variableOptionManager.ArraySupportFb)
            {
                foreach (POU pou in fbPouList)
                {
                    this.derivedTypeList.Add(pou.Name);
                }
            }
            // The first entry is preselected so the derived branch of ArrayTypeResult has a name
            // to wrap. The assignment goes through the setter, so it already raises a notification
            // during construction.
            if (derivedTypeList.Count() > 0)
                this.SelectedDerivedType = derivedTypeList.First();
            else
                this.SelectedDerivedType = String.Empty;
        }

        public VarTypeParser VarTypeParser { get; set; }

        public bool DerivedTypeRadioButtonIsEnabled
        {
            // The radio button needs at least one support flag and a non-empty list.
            // DerivedTypeIsEnabled also requires the derived radio to be chosen, which is why the
            // RadioEnum setter re-raises it.
            get => (variableOptionManager.ArraySupportFb || variableOptionManager.ArraySupportDut) && derivedTypeList.Count() > 0;
        }
        public bool DerivedTypeIsEnabled
        {
            get => (variableOptionManager.ArraySupportFb || variableOptionManager.ArraySupportDut) && this.ChooseDerivedType;
        }

        public string MaskOption
        {
            // With ArraySupportFb, the pattern allows an optional minus sign and up to three
            // digits, so bounds from -999 to 999. Otherwise it allows up to four digits with no
            // sign, so 0 to 9999.
            get
            {
                if (variableOptionManager.ArraySupportFb)
                    return "-?[0-9]?[0-9]?[0-9]?";
                else
                    return "[0-9]?[0-9]?[0-9]?[0-9]?";
            }
        }

        public IVariableOptionManager VariableOptionManager
        {
            get { return variableOptionManager; }
            // Replacing the manager raises no notification. Bound values computed from it, such as
            // MaskOption and the enable flags, are not re-read until another notification names
            // them.
            set
            {
                if (variableOptionManager != value)
                {
                    variableOptionManager = value;
                }
            }
        }

        public DataTypeRadioEnum RadioEnum
        {
            get { return GetProperty(() => RadioEnum); }
            // The computed properties below have no storage of their own. They must be raised here
            // by hand, or views bound to them keep showing the old radio choice.
            set
            {
                SetProperty(() => RadioEnum, value);
                RaisePropertyChanged(() => ChooseBaseType);
                RaisePropertyChanged(() => ChooseDerivedType);
                RaisePropertyChanged(() => ArrayTypeResult);
                RaisePropertyChanged(() => DerivedTypeIsEnabled);
            }
        }

        public bool ChooseBaseType
        {
            get { return RadioEnum == DataTypeRadioEnum.BaseType; }
        }
        public bool ChooseDerivedType
        {
            get { return RadioEnum == DataTypeRadioEnum.DerivedType; }
        }

        public ObservableCollection<BaseType> ArrayBaseTypeList
        {
            get { return arrayBaseTypeList; }
        }
        public ObservableCollection<string> DerivedTypeList
        {
            get { return derivedTypeList; }
        }
        public ObservableCollection<POU> FbPouList
        {
            get { return fbPouList; }
        }

        /// <summary>
        /// Changing dimension one can change both later enable flags, because
        /// DimensionThreeIsEnabled also checks DimensionTwoIsEnabled. For example, setting it to
        /// [5..2] disables dimensions two and three together.
        /// </summary>
        public int? DimensionOneLower
        {
            get { return dimensionOneLower; }
            set
            {
                if (dimensionOneLower != value)
                {
                    dimensionOneLower = value;
                    RaisePropertyChanged(() => DimensionTwoIsEnabled);
                    RaisePropertyChanged(() => DimensionThreeIsEnabled);
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        public int? DimensionOneUpper
        {
            get { return dimensionOneUpper; }
            set
            {
                if (dimensionOneUpper != value)
                {
                    dimensionOneUpper = value;
                    RaisePropertyChanged(() => DimensionTwoIsEnabled);
                    RaisePropertyChanged(() => DimensionThreeIsEnabled);
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        /// <summary>
        /// Dimension two only affects dimension three, so only that flag and the result are raised.
        /// </summary>
        public int? DimensionTwoLower
        {
            get { return dimensionTwoLower; }
            set
            {
                if (dimensionTwoLower != value)
                {
                    dimensionTwoLower = value;
                    RaisePropertyChanged(() => DimensionThreeIsEnabled);
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        public int? DimensionTwoUpper
        {
            get { return dimensionTwoUpper; }
            set
            {
                if (dimensionTwoUpper != value)
                {
                    dimensionTwoUpper = value;
                    RaisePropertyChanged(() => DimensionThreeIsEnabled);
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        /// <summary>
        /// Dimension three gates nothing, so only the result needs refreshing.
        /// </summary>
        public int? DimensionThreeLower
        {
            get { return dimensionThreeLower; }
            set
            {
                if (dimensionThreeLower != value)
                {
                    dimensionThreeLower = value;
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        public int? DimensionThreeUpper
        {
            get { return dimensionThreeUpper; }
            set
            {
                if (dimensionThreeUpper != value)
                {
                    dimensionThreeUpper = value;
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        /// <summary>
        /// Builds the result fresh on every read. A dimension is added only when every earlier one
        /// is valid. For example, [0..9], an empty second pair and [1..2] give a one-dimensional
        /// array, because the third pair is never reached once the second fails. The element type
        /// follows RadioEnum. The derived branch wraps the SelectedDerivedType value.
        /// </summary>
        public ArrayType ArrayTypeResult
        {
            get
            {
                ArrayType retArrayType;
                var dimensionList = new System.Collections.Generic.List<Dimension>();
                // The (int) casts depend on CheckDimension having returned true, which requires
                // both values to be non-null.
                if (CheckDimension(dimensionOneLower, dimensionOneUpper))
                {
                    dimensionList.Add(new Dimension((int)dimensionOneLower, (int)dimensionOneUpper));
                    if (CheckDimension(dimensionTwoLower, dimensionTwoUpper))
                    {
                        dimensionList.Add(new Dimension((int)dimensionTwoLower, (int)dimensionTwoUpper));
                        if (CheckDimension(dimensionThreeLower, dimensionThreeUpper))
                        {
                            dimensionList.Add(new Dimension((int)dimensionThreeLower, (int)dimensionThreeUpper));
                        }
                    }
                }
                // Any RadioEnum value other than BaseType takes the derived branch.
                if (RadioEnum == DataTypeRadioEnum.BaseType)
                {
                    retArrayType = new ArrayType(dimensionList, this.baseType);
                }
                else
                {
                    retArrayType = new ArrayType(dimensionList, new DerivedType(this.derivedType));
                }
                // The ref-to flag is copied onto each new result, so RefToIsChecked must raise
                // ArrayTypeResult for views to see it.
                retArrayType.IsRefTo = RefToIsChecked;
                return retArrayType;
            }
        }

        /// <summary>
        /// A null assignment is ignored and the previous base type is kept. The starting value is a
        /// new ElementaryType.
        /// </summary>
        public BaseType SelectedBaseType
        {
            get { return baseType; }
            set
            {
                if (value != null)
                {
                    baseType = value;
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        public string SelectedDerivedType
        {
            get { return derivedType; }
            set
            {
                if (value != null)
                {
                    derivedType = value;
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }
        public string DataType
        {
            get { return dataType; }
            set
            {
                if (value != null)
                {
                    dataType = value;
                    RaisePropertyChanged(() => ArrayTypeResult);
                }
            }
        }

        public bool DimensionOneIsEnabled
        {
            get { return !variableOptionManager.IsArrayOnlyForDimensionOne; }
        }

        /// <summary>
        /// Dimension two is enabled only while dimension one is a valid pair. The default [0..0]
        /// enables it at once.
        /// </summary>
        public bool DimensionTwoIsEnabled
        {
            get
            {
                if (variableOptionManager.IsArrayOnlyForDimensionOne)
                    return false;

                return CheckDimension(dimensionOneLower, dimensionOneUpper);
            }
        }

        /// <summary>
        /// A valid second pair is not enough: with dimension one at [5..2] and dimension two at
        /// [0..1], dimension three stays disabled. This matches the nesting in ArrayTypeResult,
        /// which would drop that third pair anyway.
        /// </summary>
        public bool DimensionThreeIsEnabled
        {
            get
            {
                if (variableOptionManager.IsArrayOnlyForDimensionOne)
                    return false;

                return CheckDimension(dimensionTwoLower, dimensionTwoUpper) && DimensionTwoIsEnabled;
            }
        }

        public bool DerivedTypeIsVisible
        {
            get { return derivedTypeIsVisible; }
        }

        /// <summary>
        /// The setter raises only ArrayTypeResult, not its own property, and it fires even when the
        /// value is unchanged.
        /// </summary>
        public bool RefToIsChecked { get => refToIsChecked; set { refToIsChecked = value; RaisePropertyChanged(() => ArrayTypeResult); } }
        private bool refToIsChecked;


        /// <summary>
        /// Only dimension one is checked, because an invalid later pair is dropped from the result
        /// rather than rejected.
        /// </summary>
        public bool CanConfirmExecute()
        {
            return CheckDimension(dimensionOneLower, dimensionOneUpper) && IsValid;
        }

        /// <summary>
        /// Lifted comparisons on int? are false when either side is null, so lower &lt;= upper
        /// already fails for an empty bound. With IsArrayOnlyForDimensionOne set, negative bounds
        /// also fail. For example, [-1..3] passes normally but fails in that mode, [3..3] passes in
        /// both, and [4..3] fails in both.
        /// </summary>
        private bool CheckDimension(int? lower, int? upper)
        {
            if (variableOptionManager.IsArrayOnlyForDimensionOne)
            {
                return lower <= upper && lower >= 0 && upper >= 0 && lower != null && upper != null;
            }
            return lower <= upper && lower != null && upper != null;
        }

        private ObservableCollection<BaseType> arrayBaseTypeList;
        private ObservableCollection<string> derivedTypeList = new ObservableCollection<string>();
        private ObservableCollection<POU> fbPouList;

        private string derivedType;
        private string dataType;
        private IVariableOptionManager variableOptionManager;

        private int? dimensionTwoLower;
        private int? dimensionTwoUpper;

        private int? dimensionThreeLower;
        private int? dimensionThreeUpper;

        private bool derivedTypeIsVisible;

        private int? dimensionOneLower = 0;
        private int? dimensionOneUpper = 0;

        private BaseType baseType = new ElementaryType();
    }


    /// <summary>
    /// Convert passes a BaseType through. Any other value returns Binding.DoNothing, which leaves
    /// the target unchanged.
    /// </summary>
    public class DataTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bt = value as BaseType;
            if (bt != null) return bt;
            return Binding.DoNothing;
        }

        /// <summary>
        /// The value going back to the source is a new instance, not the editor's item, so the
        /// source does not share an object with the item list. Types that match neither branch
        /// return Binding.DoNothing and leave the source unchanged.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            BaseType baseType = null;
            if (value is ElementaryType)
            {
                // StringType is tested inside the ElementaryType branch and replaced by a
                // parameterless StringType. Other elementary types are rebuilt from their
                // DataType.
                if (value is StringType)
                {
                    baseType = new StringType();
                }
                else
                {
                    baseType = new ElementaryType((value as ElementaryType).DataType);
                }
            }
            else if (value is ArrayType)
            {
                // Whatever array was selected, the source receives a fixed one-dimensional [0..1]
                // array of BOOL.
                Dimension one = new Dimension(0, 1);
                var lst = new List<Dimension>();
                lst.Add(one);
                baseType = new ArrayType(lst, new ElementaryType(ElementaryDataType.BOOL));
            }

            if (baseType != null)
                return baseType;
            return Binding.DoNothing;
        }


    }

    /// <summary>
    /// Convert shows the value's ToString text and leaves the target alone on null. ConvertBack
    /// parses the text with InitialValueParser.SetInitialValue and returns null for a null value.
    /// </summary>
    public class StringToBaseInitialValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Binding.DoNothing;
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
                return InitialValueParser.SetInitialValue(value.ToString());
            return null;
        }
    }

    public class NotifyWrongValueBehavior
    {
    }

    /// <summary>
    /// The handler is added in OnAttached and removed in OnDetaching, so a detached behavior no
    /// longer validates the editor.
    /// </summary>
    public class ValidationDataTypeHelper : Behavior<ComboBoxEdit>
    {

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Validate += AssociatedObject_Validate;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Validate -= AssociatedObject_Validate;
        }

        /// <summary>
        /// Checks run in order. An empty or null value fails first. An editor without ItemsSource
        /// accepts any non-empty value. Otherwise the value must Equals one of the BaseType items.
        /// Everything else, including an ItemsSource that is not an IEnumerable&lt;BaseType&gt;,
        /// ends as a critical error. Handled is set only on the accepting paths.
        /// </summary>
        void AssociatedObject_Validate(object sender, ValidationEventArgs e)
        {
            if (e.Value == null || String.IsNullOrEmpty(e.Value.ToString()))
            {
                e.IsValid = false;
                e.ErrorType = ErrorType.Critical;
                e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_BLANK_OR_SPACE_VIOLATION");
                return;
            }
            if ((e.Source as ComboBoxEdit).ItemsSource == null)
            {
                e.IsValid = true;
                e.ErrorType = ErrorType.None;
                e.ErrorContent = null;
                e.Handled = true;
                return;
            }

            var list = (e.Source as ComboBoxEdit).ItemsSource as IEnumerable<BaseType>;
            if (list != null)
            {
                foreach (BaseType baseType in list)
                {
                    // Membership uses BaseType.Equals rather than reference identity, so an equal
                    // instance built by DataTypeConverter.ConvertBack can still match a list item.
                    if (baseType.Equals(e.Value))
                    {
                        e.IsValid = true;
                        e.ErrorType = ErrorType.None;
                        e.ErrorContent = null;
                        e.Handled = true;
                        return;
                    }
                }
            }

            e.IsValid = false;
            e.ErrorType = ErrorType.Critical;
            e.ErrorContent = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_ERROR_TYPE_IS_INVALID");

        }
    }
}
