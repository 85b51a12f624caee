/*
 * Models one EIP configuration item whose address and value are each described by a ParamInfo
 * lookup table, and keeps those lookups in step when the item is loaded, saved, given defaults,
 * deep-copied or disposed. LoadXml and Load both let the base class read the common fields first,
 * then pass four strings to ImplementParameter, which resolves the current address and value by
 * numeric key first and by display text second. AppendXml and GetProjectstructure write back the
 * resolved address number and value name, so a saved item can reload through those same lookups.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    public class Parameter : Configure, IDisposable
    {
        /// <summary>
        /// Both lookups start null and must be assigned before loading, or the resolution step does
        /// nothing; each ValueArray is keyed by a ushort and holds the display text.
        /// </summary>
        public ParamInfo ParamInfoAddr { get; set; } = null;
        public ParamInfo ParamInfoValue { get; set; } = null;

        private bool disposedValue;

        /// <summary>
        /// Updates Name and CurrValue of each non-null lookup. For example, with ValueArray {1:"A",
        /// 2:"B"}, a nameValueString of "2" gives Name "B" and CurrValue 2; if it were "9" or
        /// missing, a name of "A" would give Name "A" and CurrValue 1. When neither matches, the
        /// lookup keeps its earlier values.
        /// </summary>
        private void ImplementParameter(string name, string nameValueString, string valueNameString, string value)
        {
            //Address Value
            if (ParamInfoAddr != null)
            {
                if (ushort.TryParse(nameValueString, out ushort addr) && ParamInfoAddr.ValueArray.TryGetValue(addr, out string strname))
                {
                    ParamInfoAddr.Name = strname;
                    ParamInfoAddr.CurrValue = addr;
                }
                else if (ParamInfoAddr.ValueArray.ContainsValue(name))
                {
                    // Text fallback: the first pair whose value equals name supplies both Name and
                    // CurrValue, so a duplicate text resolves to the first one enumerated.
                    var pairAddress = ParamInfoAddr.ValueArray.FirstOrDefault(x => x.Value == name);
                    ParamInfoAddr.Name = pairAddress.Value;
                    ParamInfoAddr.CurrValue = pairAddress.Key;
                }
            }

            //Connection Path Value
            if (ParamInfoValue != null)
            {
                // The value side parses the raw value string as the key, but its text fallback
                // matches valueNameString, not value.
                if (ushort.TryParse(value, out ushort iValue) && ParamInfoValue.ValueArray.TryGetValue(iValue, out string strvalue))
                {
                    ParamInfoValue.Name = strvalue;
                    ParamInfoValue.CurrValue = iValue;
                }
                else if (ParamInfoValue.ValueArray.ContainsValue(valueNameString))
                {
                    var pairValue = ParamInfoValue.ValueArray.FirstOrDefault(x => x.Value == valueNameString);
                    ParamInfoValue.Name = pairValue.Value;
                    ParamInfoValue.CurrValue = pairValue.Key;
                }
            }
        }

        public override void AppendXml(object source)
        {
            // The base writes into a throwaway parent so the element it produced can be found and
            // extended before it is attached to source.
            var tempXElement = new XElement("temp");
            base.AppendXml(tempXElement);
            // Takes the last Item element the base wrote; Last throws if there is none, and source
            // must be an XElement or the final Add fails on null.
            var lsItem = tempXElement.Descendants(DataExchangeTableOpenXMLTag.Item).ToList().Last();
            lsItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigName_Value, ParamInfoAddr?.CurrValue.ToString() ?? string.Empty));
            lsItem.Add(new XAttribute(DataExchangeTableOpenXMLTag.ConfigValue_Name, ParamInfoValue?.Name ?? string.Empty));

            (source as XElement).Add(lsItem);
        }

        public override object GetProjectstructure()
        {
            // Requires the base to return a Project_exConfigItem; only non-null lookups overwrite
            // ConfigName_Value and ConfigValue_Name, so the base values stand otherwise.
            Project_exConfigItem projectstructure = base.GetProjectstructure() as Project_exConfigItem;
            if (ParamInfoAddr != null)
            {
                projectstructure.ConfigName_Value = ParamInfoAddr.CurrValue.ToString();
            }
            if (ParamInfoValue != null)
            {
                projectstructure.ConfigValue_Name = ParamInfoValue.Name.ToString();
            }
            return projectstructure;
        }

        public override void LoadXml(object source)
        {
            base.LoadXml(source);
            //Address Value
            XElement sourceElement = source as XElement;

            // Each read yields null when source isn't an XElement or the attribute is absent; a
            // null string never passes TryParse, so that lookup can only be set by the text
            // fallback.
            string name = (source as XElement)?.Attribute(DataExchangeTableOpenXMLTag.ConfigName)?.Value;
            string nameValueString = sourceElement?.Attribute(DataExchangeTableOpenXMLTag.ConfigName_Value)?.Value;
            string valueNameString = sourceElement?.Attribute(DataExchangeTableOpenXMLTag.ConfigValue_Name)?.Value;
            string value = sourceElement?.Attribute(DataExchangeTableOpenXMLTag.ConfigValue)?.Value;

            ImplementParameter(name, nameValueString, valueNameString, value);
        }

        public override void Load(object source)
        {
            base.Load(source);

            // The base has already loaded; any other source type stops here and leaves both
            // lookups unchanged.
            if (!(source is Project_exConfigItem item))
            {
                return;
            }

            ImplementParameter(item.ConfigName, item.ConfigName_Value, item.ConfigValue_Name, item.ConfigValue);
        }

        /// <summary>
        /// Both lookups must be non-null. The address default, cast to ushort, is used as a key;
        /// only when it exists are CfgName set to its text and CfgValue set to the value default as
        /// a string, otherwise nothing changes.
        /// </summary>
        public void SetDefaultConfig()
        {
            ushort nDefaultAddr = (ushort)ParamInfoAddr.DValue;
            if (ParamInfoAddr.ValueArray.ContainsKey(nDefaultAddr))
            {
                CfgName = ParamInfoAddr.ValueArray[nDefaultAddr];
                CfgValue = ParamInfoValue.DValue.ToString();
            }
        }

        public Parameter DeepClone()
        {
            return DeepClone(this) as Parameter;
        }

        /// <summary>
        /// Uses the same property-by-property copy of the runtime type as a plain clone, extended
        /// so ParamInfo, ValueRange and Dictionary&lt;string,string&gt; properties get fresh copies
        /// instead of being shared with the source. Exceptions are swallowed, so a failure returns
        /// null or a partial copy.
        /// </summary>
        public override object DeepClone(object opSource)
        {
            object clonedObj = null;
            try
            {
                Type sourceObjType = opSource.GetType();
                //將來源物件的類別，建立出一個新的實體給新物件.
                clonedObj = Activator.CreateInstance(sourceObjType);

                PropertyInfo[] pis = sourceObjType.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                foreach (PropertyInfo pi in pis)
                {
                    if (!pi.CanWrite)
                    {
                        continue;
                    }
                    else
                    {
                        if (pi.PropertyType.IsValueType || pi.PropertyType.IsEnum || pi.PropertyType.Equals(typeof(string)))
                        {
                            if (pi.PropertyType.Equals(typeof(string)))
                            {
                                string str = pi.GetValue(opSource, null) as string;
                                if (str != null)
                                {
                                    string strNew = string.Copy(str);
                                    pi.SetValue(clonedObj, strNew, null);
                                }
                            }
                            else
                            {
                                pi.SetValue(clonedObj, pi.GetValue(opSource, null), null);
                            }
                        }
                        else if (pi.PropertyType.Equals(typeof(ParamInfo)))
                        {
                            // Matched on the exact declared property type, so ParamInfoAddr and
                            // ParamInfoValue are copied through ParamInfo.Clone; a null source
                            // value leaves the clone's default.
                            ParamInfo obj = pi.GetValue(opSource, null) as ParamInfo;
                            if (obj != null)
                            {
                                object objNew = obj.Clone();
                                pi.SetValue(clonedObj, objNew, null);
                            }
                        }
                        else if (pi.PropertyType.Equals(typeof(ValueRange)))
                        {
                            ValueRange obj = pi.GetValue(opSource, null) as ValueRange;
                            if (obj != null)
                            {
                                object objNew = obj.Clone();
                                pi.SetValue(clonedObj, objNew, null);
                            }
                        }
                        else if (pi.PropertyType.Equals(typeof(System.Collections.Generic.Dictionary<string, string>)))
                        {
                            System.Collections.Generic.Dictionary<string, string> dictionary = pi.GetValue(opSource, null) as System.Collections.Generic.Dictionary<string, string>;
                            if (dictionary != null)
                            {
                                System.Collections.Generic.Dictionary<string, string> dictionaryNew = new System.Collections.Generic.Dictionary<string, string>();
                                foreach (System.Collections.Generic.KeyValuePair<string, string> item in dictionary)
                                {
                                    string str = item.Value != null ? string.Copy(item.Value) : null;
                                    dictionaryNew.Add(item.Key, str);
                                }
                                pi.SetValue(clonedObj, dictionaryNew, null);
                            }
                        }
                        else
                        {
                            // Any other reference type is assigned as the same instance, so clone
                            // and source share it; both branches below assign the same value.
                            object vObj = pi.GetValue(opSource, null);
                            if (vObj == null)
                            {
                                pi.SetValue(clonedObj, null, null);
                            }
                            else
                            {
                                pi.SetValue(clonedObj, vObj, null);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return clonedObj;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The guard turns repeated calls into no-ops; the same steps run whether disposing
                // is true or false, ending with both lookups released.
                Dispose();
                ParamInfoAddr = null;
                ParamInfoValue = null;
                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
