/*
 * Reads a parameter setting element into a Project_ParameterSetting, choosing the reader by its
 * FormatVersion attribute. Both readers collect ParameterGroup elements with their Param children
 * into ParameterGroupList. They then sort CustomerParameterGroup elements: the one named "Selected
 * List" becomes SelectedParameterGroup and the rest go to CustomerParameterGroupList, each filled
 * with the Ids of its Parameter elements. The readers differ in the attributes they copy:
 * pre-release gives a group Name and a parameter BufferValueText, while V1.0.01 gives a group Id
 * and a parameter BufferValue.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_ParameterSetting
    {
        /// <summary>
        /// A CustomerParameterGroup whose Name equals this text exactly, including the space and
        /// letter case, is loaded as the selected group instead of a customer group.
        /// </summary>
        private const string SELECTEDLIST = "Selected List";
        private const string GROUP_NODE_NAME = "ParameterGroup";
        private const string NODE_NAME = "CustomerParameterGroup";
        private const string PARAM_NODE_NAME = "Param";
        private const string PARAMETER_NODE_NAME = "Parameter";
        private const string FORMAT_VERSION_NODE = "FormatVersion";

        /// <summary>
        /// Switch label for files without a FormatVersion attribute; a missing attribute is read
        /// as this value before the switch.
        /// </summary>
        private const string FORMAT_VERSION_PRE_RELEASE = "";   //去掉version的版本(pre-release)
        /// <summary>
        /// Only this exact text selects the 1001 reader. The string switch compares
        /// case-sensitively, so "v1.0.01" or "V1.0.1" falls to the default case.
        /// </summary>
        private const string FORMAT_VERSION_1001 = "V1.0.01"; 
        private readonly Project_ParameterSetting _projectParameterSetting;
        private readonly XElement _parameterSettingElement;

        public LoadXml_ParameterSetting(Project_ParameterSetting projectParameterSetting, XElement parameterSettingElement)
        {
            _projectParameterSetting = projectParameterSetting;
            _parameterSettingElement = parameterSettingElement;
        }

        public bool LoadParameterSettingXml()
        {
            // The FormatVersion attribute is read first. Only when it is absent is an attribute
            // looked up under nameof(FORMAT_VERSION_NODE), which is the identifier text
            // "FORMAT_VERSION_NODE", not the constant's value.
            var formatVersion = _parameterSettingElement.Attribute(FORMAT_VERSION_NODE) != null ? _parameterSettingElement.Attribute(FORMAT_VERSION_NODE)?.Value : _parameterSettingElement.Attribute(nameof(FORMAT_VERSION_NODE))?.Value;
            // A missing version means the pre-release layout, which had no FormatVersion.
            if (formatVersion == null)
            {
                formatVersion = FORMAT_VERSION_PRE_RELEASE;
            }
            // An attribute that is present but empty also matches the pre-release case, so
            // FormatVersion="" and no attribute at all are read the same way.
            switch (formatVersion)
            {
                // Each reader logs its own exception and returns false, and that false is passed
                // straight up.
                case FORMAT_VERSION_PRE_RELEASE:
                    if (!LoadPreReleaseParameterSettingXml(_parameterSettingElement))
                    {
                        return false;
                    }
                    break;
                case FORMAT_VERSION_1001:
                    if (!LoadVersion1001ParameterSettingXml(_parameterSettingElement))
                    {
                        return false;
                    }
                    break;
                default:
                    // This throw sits outside any try block, so an unknown version reaches the
                    // caller as NotSupportedException rather than as a logged false.
                    throw new NotSupportedException($"Unsupported parameter setting format version: {formatVersion}");
            }
            return true;
        }

        /// <summary>
        /// Appends to the shared Project_ParameterSetting lists without clearing them, so groups
        /// added before a failure stay there when false is returned.
        /// </summary>
        private bool LoadPreReleaseParameterSettingXml(XElement parameterSettingElement)
        {
            try
            {
                // Descendants matches at any depth, and so does the Param search below. A Param
                // inside a ParameterGroup nested in another group is therefore added to both
                // groups.
                var groupNodes = parameterSettingElement.Descendants(GROUP_NODE_NAME);
                if (groupNodes != null && groupNodes.Any())
                {
                    foreach (var group in groupNodes)
                    {
                        Project_ParameterGroup projectParameterGroup = new Project_ParameterGroup();
                        projectParameterGroup.Name = group.Attribute("Name")?.Value;
                        var paramNodes = group?.Descendants(PARAM_NODE_NAME);
                        if (paramNodes != null && paramNodes.Any())
                        {
                            foreach (var param in paramNodes)
                            {
                                Project_Parameter projectParameter = new Project_Parameter();
                                projectParameter.Id = param.Attribute("Id")?.Value;
                                var bufferValueText = param.Attribute("BufferValueText");
                                projectParameter.BufferValueText= bufferValueText?.Value; //升級1002版本需使用
                                projectParameterGroup.ParameterList.Add(projectParameter);
                            }
                        }
                        _projectParameterSetting.ParameterGroupList.Add(projectParameterGroup);
                    }
                }
                var nodes = parameterSettingElement.Descendants(NODE_NAME);
                if (nodes != null && nodes.Any())
                {
                    foreach (var node in nodes)
                    {
                        if (node != null)
                        {
                            string nodeName = node.Attribute("Name")?.Value;
                            // Each matching element replaces SelectedParameterGroup with a new
                            // group, so with two "Selected List" elements only the last one's
                            // parameters are kept.
                            if (nodeName == SELECTEDLIST)
                            {
                                _projectParameterSetting.SelectedParameterGroup = new Project_CustomerParameterGroup { Name = nodeName };
                                if (!LoadSelectedParameterGroupXml(_projectParameterSetting.SelectedParameterGroup, node))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                Project_CustomerParameterGroup customerParameterGroup = new Project_CustomerParameterGroup();
                                customerParameterGroup.Name = nodeName;
                                // A customer group is added to the list only after its parameters
                                // load. A missing Name gives a group with a null name, not an
                                // error.
                                if (!LoadParameterCustomerGroupXml(customerParameterGroup, node))
                                {
                                    return false;
                                }
                                _projectParameterSetting.CustomerParameterGroupList.Add(customerParameterGroup);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadPreReleaseParameterSettingXml failed", ex);
                return false;
            }
        }

        private bool LoadVersion1001ParameterSettingXml(XElement parameterSettingElement)
        {
            try
            {
                var groupNodes = parameterSettingElement.Descendants(GROUP_NODE_NAME);
                if (groupNodes != null && groupNodes.Any())
                {
                    foreach (var group in groupNodes)
                    {
                        if (group != null)
                        {
                            Project_ParameterGroup projectParameterGroup = new Project_ParameterGroup();
                            // This format identifies a group by its Id attribute and does not set
                            // Name, unlike the pre-release reader.
                            projectParameterGroup.Id = group.Attribute("Id")?.Value;
                            var paramNodes = group.Descendants(PARAM_NODE_NAME);
                            if (paramNodes != null && paramNodes.Any())
                            {
                                foreach (var param in paramNodes)
                                {
                                    Project_Parameter projectParameter = new Project_Parameter();
                                    projectParameter.Id = param.Attribute("Id")?.Value;
                                    // The stored value comes from BufferValue here;
                                    // BufferValueText is not read in this format.
                                    projectParameter.BufferValue = param.Attribute("BufferValue")?.Value;
                                    projectParameterGroup.ParameterList.Add(projectParameter);
                                }
                            }
                            _projectParameterSetting.ParameterGroupList.Add(projectParameterGroup);
                        }
                    }
                }
                var nodes = parameterSettingElement.Descendants(NODE_NAME);
                if (nodes != null && nodes.Any())
                {
                    foreach (var node in nodes)
                    {
                        if (node != null)
                        {
                            // There is no null-conditional here, unlike in the pre-release reader.
                            // A CustomerParameterGroup lacking Name throws at this point, and the
                            // catch logs it and returns false.
                            string nodeName = node.Attribute("Name").Value;
                            if (nodeName == SELECTEDLIST)
                            {
                                _projectParameterSetting.SelectedParameterGroup = new Project_CustomerParameterGroup { Name = nodeName };
                                if (!LoadSelectedParameterGroupXml(_projectParameterSetting.SelectedParameterGroup, node))
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                Project_CustomerParameterGroup customerParameterGroup = new Project_CustomerParameterGroup();
                                customerParameterGroup.Name = nodeName;
                                if (!LoadParameterCustomerGroupXml(customerParameterGroup, node))
                                {
                                    return false;
                                }
                                _projectParameterSetting.CustomerParameterGroupList.Add(customerParameterGroup);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadVersion1001ParameterSettingXml failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Reads only the Id of each Parameter element at any depth. Names must match exactly, so
        /// Param elements are not picked up here. Returns false only when an exception is thrown.
        /// </summary>
        private bool LoadSelectedParameterGroupXml(Project_CustomerParameterGroup selectedParameterGroup, XElement selectedParameterGroupXml)
        {
            try
            {
                var nodes = selectedParameterGroupXml.Descendants(PARAMETER_NODE_NAME);
                if (nodes != null && nodes.Any())
                {
                    foreach (var node in nodes)
                    {
                        Project_Parameter projectParameter = new Project_Parameter();
                        projectParameter.Id = node.Attribute("Id")?.Value;
                        selectedParameterGroup.ParameterList.Add(projectParameter);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadSelectedParameterGroupXml failed", ex);
                return false;
            }
        }

        /// <summary>
        /// Does the same work as LoadSelectedParameterGroupXml, but for an ordinary customer group.
        /// An element with no Parameter children yields an empty ParameterList.
        /// </summary>
        private bool LoadParameterCustomerGroupXml(Project_CustomerParameterGroup parameterCustomerGroup, XElement parameterCustomerGroupXml)
        {
            try
            {
                var nodes = parameterCustomerGroupXml.Descendants(PARAMETER_NODE_NAME);
                if (nodes != null && nodes.Any())
                {
                    foreach (var node in nodes)
                    {
                        Project_Parameter projectParameter = new Project_Parameter();
                        projectParameter.Id = node.Attribute("Id")?.Value;
                        parameterCustomerGroup.ParameterList.Add(projectParameter);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadParameterCustomerGroupXml failed", ex);
                return false;
            }
        }
    }
}
