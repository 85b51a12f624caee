/*
 * Holds the state of a base-type picker: the selectable type names, the chosen type, a length
 * value and a validity flag that together decide whether confirming is allowed. Setting
 * SelectedBaseType hands OnClickBaseType to SetProperty, which raises ClickCurrentBaseType. The
 * constructor subscribes this class's own handler first, so it runs before any outside subscriber.
 * That handler turns StringLengthIsEnabled on only for the exact name "STRING" and passes "ARRAY"
 * on as a ClickArrayType event.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.VariableTable
{
    public class BaseTypeViewModel : ViewModelBase
    {
        private bool stringLengthIsEnabled;
        /// <summary>
        /// Starts at 1, so a length value exists even before the user edits it.
        /// </summary>
        private int length = 1;
        private IVariableOptionManager variableOptionManager;
        private ObservableCollection<string> typeList;

        public BaseTypeViewModel(IVariableOptionManager variableOptionManager, ObservableCollection<string> typeList)
        {
            this.variableOptionManager = variableOptionManager;
            this.typeList = typeList;
            this.ClickCurrentBaseType += BaseTypeViewModel_ClickCurrentBaseType;
        }

        /// <summary>
        /// Reads through to the option manager on every access, so it always shows the manager's
        /// current range.
        /// </summary>
        public Range GetStringTypeLengthRange
        {
            get { return variableOptionManager.GetStringTypeLengthRange; }
        }

        public ObservableCollection<string> TypeList
        {
            get
            {
                return this.typeList;
            }
        }

        public string SelectedBaseType
        {
            get { return GetProperty(() => SelectedBaseType); }
            set
            {
                SetProperty(() => SelectedBaseType, value, this.OnClickBaseType);
            }
        }
        
        public bool StringLengthIsEnabled
        {
            get { return stringLengthIsEnabled; }
        }
        
        public int Length
        {
            get { return length; }
            set {
                if (value != length)
                {
                    length = value;
                }
            }
        }

        public bool IsValid { get; set; } = true;

        /// <summary>
        /// Example: with SelectedBaseType "INT" and IsValid true this returns true; a null
        /// selection returns false whatever IsValid holds.
        /// </summary>
        public bool CanConfirmExecute()
        {
            return SelectedBaseType != null && IsValid;
        }

        public event Action<string> ClickCurrentBaseType;

        private void OnClickBaseType()
        {
            ClickCurrentBaseType?.Invoke(SelectedBaseType);
        }

        private void BaseTypeViewModel_ClickCurrentBaseType(string type)
        {
            // string.Equals is ordinal and case-sensitive, so "string" leaves the length disabled;
            // a null type falls to the else branch and disables it.
            if (type?.Equals("STRING") == true)
            {
                this.stringLengthIsEnabled = true;
                this.RaisePropertyChanged(() => StringLengthIsEnabled);
            }
            else
            {
                this.stringLengthIsEnabled = false;
                this.RaisePropertyChanged(() => StringLengthIsEnabled);
            }
            
            // Checked separately from the string test, with this view model passed as both the
            // sender and the item argument.
            if (type?.Equals("ARRAY")==true)
            {
                ClickArrayType?.Invoke(this,new ItemChangedEventArgs(this,type));
            }
        }
        
        public event ItemChangedEventHandler ClickArrayType;

    }
}
