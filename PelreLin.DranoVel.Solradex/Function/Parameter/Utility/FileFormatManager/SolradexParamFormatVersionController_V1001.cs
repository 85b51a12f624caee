using System;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager
{
    /// <summary>
    /// The V1.0.01 layout of the parameter file: a FormatVersion attribute, one ParameterGroup per
    /// group keyed by its Id, each Param with its Id and the raw BufferValue, then the customer
    /// groups as in the pre-release layout. Load matches groups by Id and parameters by Id, and
    /// skips what it does not find.
    /// </summary>
    internal class SolradexParamFormatVersionController_V1001 : ISolradexParamFormatVersionController
    {
        public SolradexParameterSetting ParameterSettingUnit { get; }

        public XElement XmlSource { get; }

        public string TargetVersion => "V1.0.01";

        public SolradexParamFormatVersionController_V1001(SolradexParameterSetting parameterSettingUnit, XElement xmlSource)
        {
            this.ParameterSettingUnit = parameterSettingUnit;
            this.XmlSource = xmlSource;
        }

        public bool Save()
        {
            try
            {
                if (this.XmlSource == null || this.ParameterSettingUnit.Groups == null)
                {
                    LogService.Error("[" + this.ParameterSettingUnit.deviceReource?.DeviceName + "] SolradexParameterSetting - SolradexParamFormatVersionController_V1001.Save(): XmlSource or Groups is null");
                    return false;
                }

                this.XmlSource.SetAttributeValue("FormatVersion", this.TargetVersion);
                foreach (SolradexParameterGroup group in this.ParameterSettingUnit.Groups)
                {
                    XElement groupNode = new XElement(SolradexParameterGroup.NODE_NAME, new XAttribute("Id", group.Id ?? string.Empty));
                    foreach (SolradexParameter parameter in group.Parameters.OfType<SolradexParameter>())
                    {
                        groupNode.Add(new XElement(SolradexParameter.NODE_NAME,
                            new XAttribute("Id", parameter.Id ?? string.Empty),
                            new XAttribute("BufferValue", parameter.BufferValue)));
                    }

                    this.XmlSource.Add(groupNode);
                }

                if (this.ParameterSettingUnit.CustomerParameterGroup != null)
                {
                    foreach (ParameterCustomerGroup group in this.ParameterSettingUnit.CustomerParameterGroup.Values)
                    {
                        XElement groupNode = new XElement(SolradexParameterGroup.CUSTOMER_NODE_NAME, new XAttribute("Name", group.Name));
                        group.AppendXml(groupNode);
                        this.XmlSource.Add(groupNode);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("SolradexParameterSetting - SolradexParamFormatVersionController_V1001.Save(): " + ex);
                return false;
            }
        }

        public bool Load()
        {
            try
            {
                if (this.XmlSource == null || this.ParameterSettingUnit.Groups == null)
                {
                    return false;
                }

                foreach (XElement groupNode in this.XmlSource.Elements(SolradexParameterGroup.NODE_NAME))
                {
                    string groupId = (string)groupNode.Attribute("Id");
                    SolradexParameterGroup group = this.ParameterSettingUnit.Groups.FirstOrDefault(g => g.Id == groupId);
                    if (group == null)
                    {
                        continue;
                    }

                    foreach (XElement parameterNode in groupNode.Elements(SolradexParameter.NODE_NAME))
                    {
                        string id = (string)parameterNode.Attribute("Id");
                        SolradexParameter parameter = group.Parameters.FirstOrDefault(p => p.Id == id) as SolradexParameter;
                        XAttribute bufferValue = parameterNode.Attribute("BufferValue");
                        if (parameter != null && bufferValue != null && long.TryParse(bufferValue.Value, out long value))
                        {
                            parameter.BufferValue = value;
                            parameter.ResetPropertiesAfterLoadFile();
                        }
                    }
                }

                var customerNodes = this.XmlSource.Elements(SolradexParameterGroup.CUSTOMER_NODE_NAME).ToList();
                if (customerNodes.Count > 0)
                {
                    this.ParameterSettingUnit.CustomerParameterGroup.Clear();
                    foreach (XElement groupNode in customerNodes)
                    {
                        string groupName = (string)groupNode.Attribute("Name");
                        ParameterCustomerGroup group = groupName == SolradexParameterSetting.SELECTEDLIST
                            ? this.ParameterSettingUnit.SelectedParameterGroup
                            : new ParameterCustomerGroup(this.ParameterSettingUnit, groupName);
                        group.ParserXml(groupNode);
                        this.ParameterSettingUnit.CustomerParameterGroup[group.Name ?? groupName] = group;
                        group.CollectionChanged -= this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                        group.CollectionChanged += this.ParameterSettingUnit.SolradexParameterGroup_OnDataChanged;
                    }

                    this.ParameterSettingUnit.InvokeCustomerGroupCollectionChanged();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("SolradexParameterSetting - SolradexParamFormatVersionController_V1001.Load(): " + ex);
                return false;
            }
        }
    }
}
