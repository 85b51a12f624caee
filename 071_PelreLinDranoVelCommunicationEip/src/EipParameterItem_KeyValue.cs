/*
 * Holds one named parameter as a string key/value pair, keeping the value it was created with
 * apart from the value later requested through SetNewValue. Code inside the assembly may attach a
 * ValidateNewSetValue handler, which SetNewValue consults before storing a new value.
 * PropertyChanged fires only when the value is actually stored. Child items and named actions live
 * in internal lists that are exposed read-only.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherNetIP.Structure;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PelreLin.DranoVel.Communication.Eip
{
    public class EipParameterItem_KeyValue : IEipParameterItem_KeyValue
    {
        internal readonly List<IEipParameterItem_KeyValue> _items = new List<IEipParameterItem_KeyValue>();
        internal readonly List<KeyValuePair<string, Func<bool>>> _actions = new List<KeyValuePair<string, Func<bool>>>();
        public EipParameterItem_KeyValue(string id, string name, string value, bool isReadOnly)
        {
            Id = id;
            Name = name;
            SetValue = value;
            PresentValue = value;
            IsReadOnly = isReadOnly;
        }
        /// <summary>
        /// Creates an item that is always read-only.
        /// </summary>
        public EipParameterItem_KeyValue(string id, string name, string value) : this(id, name, value, true) { }

        public string Id { get; }
        public string Name { get; }
        public string SetValue { get; private set; }
        public string PresentValue { get; }
        public IReadOnlyList<IEipParameterItem_KeyValue> Items { get { return _items; } }
        public bool IsReadOnly { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler gets no arguments, so it decides without seeing the proposed value. With
        /// several subscribers, only the last handler's result is returned.
        /// </summary>
        internal event Func<MyResult> ValidateNewSetValue;
        public IReadOnlyList<KeyValuePair<string, Func<bool>>> Actions { get { return _actions; } }

        public MyResult SetNewValue(string newValue)
        {
            // Copying the event to a local before the null check keeps a handler that unsubscribes
            // in between from causing a null call.
            Func<MyResult> evs = ValidateNewSetValue;
            if (evs == null)
            {
                SetValue = newValue;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SetValue)));
                return MyResult.OK();
            }
            else
            {
                MyResult myResult = evs();
                if (myResult.Result)
                {
                    SetValue = newValue;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SetValue)));
                }
                // On failure, the validator's result is passed back unchanged and SetValue keeps
                // its old value.
                return myResult;
            }
        }

        public MyResult DoAction(string action)
        {
            // Returns failure for every action string, without looking at Actions.
            return MyResult.Failure("I don't wanna do anything");
        }
    }
}
