/*
 * Turns one object-dictionary entry into an editable parameter, copying its descriptive fields and
 * starting Value and every array element from their defaults. The second constructor does the same
 * for a slot's entry, marking it as a slot parameter and storing the slot number. The Value setter
 * enforces the length limit of STRING(n) types by cutting the text and logging, and both
 * constructors rely on it for the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using SolsaVel.Common.Logger;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class ParameterInfo : ObjectBase
    {
        #region Constructor
        /// <summary>
        /// A device-level entry: IsSlotParameter is false and SlotIndex stays 0.
        /// </summary>
        public ParameterInfo(ObjectBase objectInfo)
        {
            this.Index = objectInfo.Index;
            this.SubIndex = objectInfo.SubIndex;
            this.Name = objectInfo.Name;
            // Type must be set before Value below, because the Value setter reads Type to find a
            // STRING limit.
            this.Type = objectInfo.Type;
            this.BitSize = objectInfo.BitSize;
            this.Info = objectInfo.Info;
            this.PdoMapping = objectInfo.PdoMapping;
            this.FlagAccess = objectInfo.FlagAccess;

            this.IsSlotParameter = false;
            this.Value = objectInfo.Info.DefaultValue;
            ArrayValue = new Dictionary<uint, string>();
            // Array defaults are added in ascending key order; with no array elements, ArrayValue
            // stays empty.
            if (objectInfo.Info.ArrayElementCount > 0)
            {
                foreach (KeyValuePair<uint, ArrayItemInfo> item in objectInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                {
                    ArrayValue.Add(item.Key, item.Value.DefaultValue);
                }
            }
            // Starts empty; Parameter fills in the sub-entries after construction.
            ParameterSubInfo = new List<ParameterInfo>();
        }

        /// <summary>
        /// Same as the constructor above, but marks the entry as belonging to slot slotIndex, which
        /// Parameter uses to remove it when that slot's module goes.
        /// </summary>
        public ParameterInfo(ObjectBase objectInfo, uint slotIndex)
        {
            this.Index = objectInfo.Index;
            this.SubIndex = objectInfo.SubIndex;
            this.Name = objectInfo.Name;
            this.Type = objectInfo.Type;
            this.BitSize = objectInfo.BitSize;
            this.Info = objectInfo.Info;
            this.PdoMapping = objectInfo.PdoMapping;
            this.FlagAccess = objectInfo.FlagAccess;

            this.IsSlotParameter = true;
            this.SlotIndex = slotIndex;
            this.Value = objectInfo.Info.DefaultValue;
            ArrayValue = new Dictionary<uint, string>();
            if (objectInfo.Info.ArrayElementCount > 0)
            {
                foreach (KeyValuePair<uint, ArrayItemInfo> item in objectInfo.Info.ArrayIndexInfo.OrderBy(x => x.Key))
                {
                    ArrayValue.Add(item.Key, item.Value.DefaultValue);
                }
            }
            ParameterSubInfo = new List<ParameterInfo>();
        }
        #endregion Constructor
        #region Method
        #endregion Method
        #region Property
        #region Parameter Value Check
        public bool IsSlotParameter { get; set; }
        public uint SlotIndex { get; set; }
        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Check string limit
                string stringPattern = @"^STRING\((\d+)\)";
                if (!string.IsNullOrWhiteSpace(Type) && Regex.Match(Type, stringPattern).Success)
                {
                    // A null value, or a number too large for int, stores null.
                    if (!int.TryParse(Regex.Match(Type, stringPattern).Groups[1].Value, out int limit) || value == null)
                    {
                        _value = null;
                    }
                    else
                    {
                        // For example, Type STRING(8) with a 10-character value logs a verbose
                        // message and keeps the first 8 characters.
                        if (value.Length > limit)
                        {
                            #region User Command Log
                            string str = string.Format(Message.EsiStringOutRange, value, value.Length, limit);
                            Log.Write(SolsaVel.Define.Enum.Level.Verbose, str);
                            #endregion User Command Log
                            _value = value.Substring(0, limit);
                        }
                        else
                        {
                            _value = value;
                        }

                    }
                }
                else
                {
                    // Values of other types are stored as given, without any check.
                    _value = value;
                }
            }
        }
        #endregion Parameter Value Check
        public bool IsEnabled { get; set; }
        public Dictionary<uint, string> ArrayValue { get; set; }
        public List<ParameterInfo> ParameterSubInfo { get; set; }
        #endregion Property
        #region Variable
        #endregion Variable
    }
}
