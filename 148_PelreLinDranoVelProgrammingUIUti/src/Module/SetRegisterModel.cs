/*
 * Holds one register's display settings, name, display name, present value, symbol and data type,
 * and raises PropertyChanged when a setter changes a value. The full constructor stores
 * DefaultDisplayFormat in place of a DEFAULT display format and deep-copies the type. DeepCopy
 * goes through that constructor, so each copy owns its own type object. Copy instead assigns
 * through the setters, shares the source's VarBaseType reference, keeps DEFAULT as given and
 * leaves RegisterDisplayName alone. This is why SetRegisterManager resolves DEFAULT and sets the
 * display name after copying into the panel's model.
 */
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    public class SetRegisterModel : INotifyPropertyChanged, ISetRegisterModel
    {
        #region Field

        /// <summary>
        /// The parameterless constructor keeps these defaults: WORD display, UnsignDecimal for both
        /// formats, empty strings and a null type.
        /// </summary>
        private DisplayBit displayBit = DisplayBit.WORD;
        private DisplayFormat displayFormat = DisplayFormat.UnsignDecimal;
        private DisplayFormat defaultDisplayFormat = DisplayFormat.UnsignDecimal;
        private string registerName = "";
        private string registerDisplayName = "";
        private string presentValue = "";
        private string symbolName = "";
        private BaseType varBaseType;
        #endregion

        #region Constructor

        public SetRegisterModel()
        {
        }

        public SetRegisterModel(DisplayBit displayBit, DisplayFormat displayFormat, DisplayFormat defaultDisplayFormat, string presentValue, 
            string registerName, string symbolName, BaseType varBaseType)
        {
            this.displayBit = displayBit;
            // Example: DEFAULT with a default of Hexadecimal stores Hexadecimal; DEFAULT survives
            // only when the default is itself DEFAULT.
            this.displayFormat = displayFormat == DisplayFormat.DEFAULT ? defaultDisplayFormat : displayFormat;
            this.defaultDisplayFormat = defaultDisplayFormat;
            this.registerName = registerName;
            this.presentValue = presentValue;
            this.symbolName = symbolName;
            // A null type stays null; otherwise the model owns a separate copy, so later changes
            // to the caller's type object do not reach it.
            this.varBaseType = varBaseType?.DeepCopy();
        }
        #endregion

        #region Method
        /// <summary>
        /// RegisterDisplayName is not a constructor parameter, so the initializer carries it over;
        /// building through the constructor raises no PropertyChanged events.
        /// </summary>
        public ISetRegisterModel DeepCopy()
        {
            return new SetRegisterModel(displayBit, displayFormat, defaultDisplayFormat, presentValue, registerName, symbolName, varBaseType)
            {
                RegisterDisplayName = registerDisplayName
            };
        }

        /// <summary>
        /// Each setter notifies only for fields that differ from the source; RegisterDisplayName is
        /// not copied, so the caller must set it afterwards.
        /// </summary>
        public void Copy(ISetRegisterModel model)
        {
            DisplayBit = model.DisplayBit;
            DisplayFormat = model.DisplayFormat;
            DefaultDisplayFormat = model.DefaultDisplayFormat;
            RegisterName = model.RegisterName;
            PresentValue = model.PresentValue;
            SymbolName = model.SymbolName;
            VarBaseType = model.VarBaseType;
        }
        #endregion

        #region ISetRegisterModel (INotifyPropertyChanged)

        public event PropertyChangedEventHandler PropertyChanged;

        public DisplayBit DisplayBit
        {
            get { return displayBit; }
            set
            {
                // All setters follow this pattern: the field is assigned and PropertyChanged
                // raised only when the new value differs, so writing the current value raises
                // nothing.
                if (displayBit != value)
                {
                    displayBit = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayBit"));
                }
            }
        }

        public DisplayFormat DisplayFormat
        {
            get { return displayFormat; }
            set
            {
                if (displayFormat != value)
                {
                    displayFormat = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DisplayFormat"));
                }
            }
        }

        public DisplayFormat DefaultDisplayFormat
        {
            get { return defaultDisplayFormat; }
            set
            {
                if (defaultDisplayFormat != value)
                {
                    defaultDisplayFormat = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DefaultDisplayFormat"));
                }
            }
        }

        public string RegisterName
        {
            get { return registerName; }
            set
            {
                if (registerName != value)
                {
                    registerName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RegisterName"));
                }
            }
        }

        public string RegisterDisplayName
        {
            get { return registerDisplayName; }
            set
            {
                if (registerDisplayName != value)
                {
                    registerDisplayName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RegisterDisplayName"));
                }
            }
        }

        public string PresentValue
        {
            get { return presentValue; }
            set
            {
                if (presentValue != value)
                {
                    presentValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("PresentValue"));
                }
            }
        }

        public string SymbolName
        {
            get { return symbolName; }
            set
            {
                if (symbolName != value)
                {
                    symbolName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SymbolName"));
                }
            }
        }

        public BaseType VarBaseType
        {
            get { return varBaseType; }
            set
            {
                // Compares with BaseType's != operator; without an overload this compares
                // references, so an equal but distinct type object still replaces the field and
                // notifies.
                if (varBaseType != value)
                {
                    varBaseType = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VarBaseType"));
                }
            }
        }

        #endregion
    }
}
