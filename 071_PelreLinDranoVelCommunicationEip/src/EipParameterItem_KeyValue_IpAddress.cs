/*
 * Holds a dotted IPv4 address as text and accepts a new value only when it matches a four-octet
 * pattern. A string that does not match leaves SetValue unchanged and returns a failure result.
 * PresentValue always keeps the constructor value.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Communication.Eip
{
    public class EipParameterItem_KeyValue_IpAddress : IEipParameterItem_KeyValue_IpAddress
    {
        private const string IP_PATTERN = @"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$";
        internal readonly List<IEipParameterItem_KeyValue> _items = new List<IEipParameterItem_KeyValue>();
        internal readonly List<KeyValuePair<string, Func<bool>>> _actions = new List<KeyValuePair<string, Func<bool>>>();
        public EipParameterItem_KeyValue_IpAddress(string id, string name, string value)
        {
            Id = id;
            Name = name;
            SetValue = value;
            PresentValue = value;
        }

        public string Id { get; }
        public string Name { get; }
        public string SetValue { get; private set; }
        public string PresentValue { get; }
        public IReadOnlyList<IEipParameterItem_KeyValue> Items { get { return _items; } }
        public bool IsReadOnly { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        public IReadOnlyList<KeyValuePair<string, Func<bool>>> Actions { get { return _actions; } }

        public MyResult SetNewValue(string newValue)
        {
            // Regex.IsMatch throws ArgumentNullException on null input, so a null is not turned
            // into a failure result.
            if (!Regex.IsMatch(newValue, IP_PATTERN))
            {
                return MyResult.Failure("Invalid format of IP address");
            }
            SetValue = newValue;
            return MyResult.OK();
        }

        public MyResult DoAction(string action)
        {
            // Throws for any action, whereas the sibling item types return a failure result.
            throw new NotSupportedException();
        }
    }
}
