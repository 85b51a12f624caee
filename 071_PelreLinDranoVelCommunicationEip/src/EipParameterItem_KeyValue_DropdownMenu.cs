/*
 * Holds a string parameter whose new value must be one of a list of key/value options that the
 * caller fills in after construction. SetNewValue accepts a value only when it equals the Value
 * part of some option, using ordinal string equality. Option keys are never matched. Options
 * starts empty, so every call fails until options are added.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.Communication.Eip
{
    public class EipParameterItem_KeyValue_DropdownMenu : IEipParameterItem_KeyValue_DropdownMenu
    {
        internal readonly List<IEipParameterItem_KeyValue> _items = new List<IEipParameterItem_KeyValue>();
        internal readonly List<KeyValuePair<string, Func<bool>>> _actions = new List<KeyValuePair<string, Func<bool>>>();
        public EipParameterItem_KeyValue_DropdownMenu(string id, string name, string value, bool isReadOnly)
        {
            Id = id;
            Name = name;
            SetValue = value;
            PresentValue = value;
            IsReadOnly = isReadOnly;
            Options = new List<KeyValuePair<string, string>>();
        }

        public string Id { get; }
        public string Name { get; }
        public string SetValue { get; private set; }
        public string PresentValue { get; }
        public IReadOnlyList<IEipParameterItem_KeyValue> Items { get { return _items; } }
        /// <summary>
        /// The property has no setter, but callers can still add or remove entries through the
        /// IList.
        /// </summary>
        public IList<KeyValuePair<string, string>> Options { get; }
        public bool IsReadOnly { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public IReadOnlyList<KeyValuePair<string, Func<bool>>> Actions { get { return _actions; } }

        public MyResult SetNewValue(string newValue)
        {
            // Example: with options ("Auto","1") and ("Manual","2"), SetNewValue("2") is stored,
            // while "Manual" fails because only values are compared.
            if (Options.Any(x => x.Value == newValue))
            {
                SetValue = newValue;
                return MyResult.OK();
            }
            else
            {
                return MyResult.Failure("new value is not an option of this parameter");
            }
        }

        public MyResult DoAction(string action)
        {
            // Reports failure whatever action is named.
            return MyResult.Failure("I don't wanna do anything");
        }
    }
}
