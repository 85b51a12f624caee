using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Interface.EIP;
using SolsaVel.Common.Utility;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    /// <summary>
    /// Dropdown parameter whose choices come from the parameter's enum list; each option pairs the
    /// display text (Key) with the enum number as a string (Value).
    /// </summary>
    public sealed class DeviceParameterItem_DropdownMenu : DeviceParameterItem, IDeviceParameterItem_DropdownMenu
    {
        // Fields...
        private readonly List<KeyValuePair<string, string>> _actions = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _options = new List<KeyValuePair<string, string>>();

        // Constructors...
        public DeviceParameterItem_DropdownMenu(IParamNBase paramN, string groupName) : base(paramN, groupName)
        {
            // Options are filled once here, so the enum list must already be present when the base
            // constructor returns.
            foreach (IEnum @enum in IParamN.EnumN.EnumList)
            {
                _options.Add(new KeyValuePair<string, string>(@enum.Content, @enum.Number.ToString()));
            }
        }

        // Properties...

        public override string SetValue
        {
            get
            {
                if (IParamN == null)
                {
                    return string.Empty;
                }

                // _value holds the option Value (the number string), not the display text, so
                // matching is done on Value.
                var enums = _options.Where(x => x.Value == _value);
                // A value that matches no option is returned unchanged rather than blanked, so
                // out-of-list device values still show.
                if (enums == null || !enums.Any())
                {
                    return _value;
                }

                return enums.First().Value;
            }
            set
            {
                _value = value;
                OnPropertyChanged(nameof(SetValue));
            }
        }

        /// <summary>
        /// Enum-backed parameters have no numeric range, so "-" is shown instead of the maximum.
        /// </summary>
        public override string Max => (IParamN.EnumN.EnumList.Any()) ? "-" : IParamN.MaximumValue.ToString();

        /// <summary>
        /// Same rule as Max: "-" whenever the enum list has entries.
        /// </summary>
        public override string Min => (IParamN.EnumN.EnumList.Any()) ? "-" : IParamN.MinimumValue.ToString();

        public IList<KeyValuePair<string, string>> Options => _options;

        public IReadOnlyList<KeyValuePair<string, string>> Actions => _actions;

        // Methods.
        public MyResult DoAction(string action)
        {
            return MyResult.Failure("I don't wanna do anything");
        }

        /// <summary>
        /// Callers pass display text (an option Key), which is translated to the stored number
        /// string before being set, or that number string itself, as a saved project holds it.
        /// </summary>
        public override MyResult SetNewValue(string newValue)
        {
            // Text that matches no Key is refused and leaves the current value untouched, unless
            // it is an option's Value, as SetValue returns it, which is stored as it is.
            if (!Options.Any(x => x.Key == newValue))
            {
                if (Options.Any(x => x.Value == newValue))
                {
                    SetValue = newValue;
                    return MyResult.OK();
                }
                return MyResult.Failure("new value is not an option of this parameter");
            }

            var option = Options.FirstOrDefault(x => x.Key == newValue);
            // Assigning through the property raises the change notification for SetValue.
            SetValue = option.Value;
            return MyResult.OK();
        }

    }
}
