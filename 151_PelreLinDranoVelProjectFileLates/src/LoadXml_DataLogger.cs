/*
 * Reads a data logger section of a project XML document into a Project_DataLogger. It takes the
 * mode and selected group name from the section's attributes, then each ChannelGroup element found
 * at any depth with its DeviceChannel children, condition checkers, variable elements and
 * LoggerData. LoadDataLoggerXml is the only public entry: it calls LoadChannelGroup, which fills
 * ProjectChannelGroupList and calls LoadLoggerData per group, then calls LoadLoggerData again when
 * the section itself has a LoggerData child. Each method catches its own exceptions, logs them
 * through LogService and returns false, so a malformed value ends the load instead of propagating.
 * Groups already appended stay in the list after a later failure.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Drawing;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_DataLogger
    {
        /// <summary>
        /// Element and attribute names as they must appear in the XML; XML names are
        /// case-sensitive, so the VARIABLE element has to be spelled in lower case.
        /// </summary>
        private const string OSCILLOSCOPEMODE = "OscilloscopeMode";
        private const string CHANNELGROUPNAME = "ChannelGroupName";
        private const string CHANNELGROUP = "ChannelGroup";
        private const string DEVICECHANNEL = "DeviceChannel";
        private const string LOGGERDATA = "LoggerData";
        private const string CONDITIONCHECKER = "ConditionChecker";
        private const string VARIABLE = "variable";

        /// <summary>
        /// Fallback both for the section's selected group name and for any group whose Name
        /// attribute is missing or empty, so when neither is given the two names match and the
        /// section-level LoggerData goes to that group.
        /// </summary>
        private const string CHANNELGROUPNAME_DEFAULT = "Default_1";

        private readonly Project_DataLogger _projectDataLogger;
        private readonly XElement _dataLoggerElement;

        /// <summary>
        /// Only stores the two references; nothing is parsed until LoadDataLoggerXml runs, and the
        /// target object is filled in place rather than returned.
        /// </summary>
        public LoadXml_DataLogger(Project_DataLogger projectDataLogger, XElement dataLoggerElement)
        {
            _projectDataLogger = projectDataLogger;
            _dataLoggerElement = dataLoggerElement;
        }

        #region Load methods

        /// <summary>
        /// Returns true when the whole section was read, or false after logging when any parse or
        /// nested load fails, with the project then left partly filled.
        /// </summary>
        public bool LoadDataLoggerXml()
        {
            try
            {
                // Parsed case-insensitively. A missing attribute leaves OscilloscopeMode
                // unchanged, while an empty or unknown value makes Enum.Parse throw and the catch
                // return false; Enum.Parse also accepts a numeric string such as "1" as that
                // underlying value.
                string? strOscilloscopeMode = _dataLoggerElement.Attribute(OSCILLOSCOPEMODE)?.Value;
                if (strOscilloscopeMode != null)
                {
                    _projectDataLogger.OscilloscopeMode = (PlcDataLoggerMode)Enum.Parse(typeof(PlcDataLoggerMode), strOscilloscopeMode, true);
                }

                // A present but empty attribute sets the name to an empty string, and since
                // LoadChannelGroup never gives a group an empty name, the later Find then matches
                // no group.
                if (_dataLoggerElement.Attribute(CHANNELGROUPNAME)!=null)
                {
                    _projectDataLogger.ChannelGroupName = _dataLoggerElement.Attribute(CHANNELGROUPNAME).Value;
                }
                else
                {
                    _projectDataLogger.ChannelGroupName = CHANNELGROUPNAME_DEFAULT;
                }

                // Has to run before the lookup below, which searches the list this call fills.
                if (LoadChannelGroup()==false)
                {
                    return false;
                }

                // Element looks only at direct children, so this finds a LoggerData directly under
                // the section, not the ones inside each ChannelGroup.
                if (_dataLoggerElement.Element(LOGGERDATA) != null)
                {
                    Project_LoggerData project_LoggerData;
                    // If the parse fails, the method logs and returns null, and the load reports
                    // failure without replacing the LoggerData the group read from its own element.
                    if (!LoadLoggerData(_dataLoggerElement, out project_LoggerData))
                    {
                        return false;
                    }

                    // Find returns the first group with the selected name, so with duplicate names
                    // only the earliest in document order is updated; with no match the parsed
                    // data is dropped and true is still returned.
                    var projectChannelGroup = _projectDataLogger.ProjectChannelGroupList.Find(s => s.Name == _projectDataLogger.ChannelGroupName);
                    if (projectChannelGroup != null)
                    {
                        // Overwrites the LoggerData the group read from its own child, so the
                        // section-level element takes precedence.
                        projectChannelGroup.ProjectLoggerData = project_LoggerData;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadDataLoggerXml failed", ex);
                return false;
            }
        }

        #endregion

        #region Local functions

        /// <summary>
        /// Builds one Project_ChannelGroup per ChannelGroup descendant in document order, appends
        /// it to ProjectChannelGroupList and attaches its LoggerData; the first failure ends the
        /// loop with false, and earlier groups stay in the list.
        /// </summary>
        private bool LoadChannelGroup()
        {
            try
            {
                // Descendants searches every depth below the section, not just its direct
                // children.
                foreach (XElement groupElement in _dataLoggerElement.Descendants(CHANNELGROUP))
                {
                    var projectChannelGroup = new Project_ChannelGroup();

                    // A missing or empty Name falls back to Default_1, so every group built here
                    // has a non-empty name.
                    if ((groupElement.Attribute("Name") != null) && (string.IsNullOrEmpty(groupElement.Attribute("Name")?.Value) == false))
                        projectChannelGroup.Name = groupElement.Attribute("Name")?.Value;
                    else
                        projectChannelGroup.Name = CHANNELGROUPNAME_DEFAULT;

                    string? str_ChannelGroupType = groupElement.Attribute("ChannelGroupType")?.Value;
                    // Customize is the starting value; a non-empty ChannelGroupType replaces it
                    // through Enum.Parse without the ignore-case flag, so this text must match the
                    // member's case exactly, unlike the other parses here.
                    projectChannelGroup.ChannelGroupType = ChannelGroupType.Customize;
                    if (string.IsNullOrEmpty(str_ChannelGroupType))
                    {
                        if (string.IsNullOrEmpty(projectChannelGroup.Name))
                            projectChannelGroup.ChannelGroupType = ChannelGroupType.Default;
                    }
                    else
                    {
                        projectChannelGroup.ChannelGroupType = (ChannelGroupType)Enum.Parse(typeof(ChannelGroupType), str_ChannelGroupType!);
                    }

                    // Searches every depth under the group and adds channels in document order.
                    foreach (XElement channelElement in groupElement.Descendants(DEVICECHANNEL))
                    {
                        var projectChannel = new Project_Channel();

                        string? strDeviceChannelType = channelElement.Attribute("DeviceChannelType")?.Value;
                        // Only a missing attribute is skipped here; a present but empty value
                        // reaches Enum.Parse, which throws, and the whole load returns false.
                        if (strDeviceChannelType != null)
                        {
                            projectChannel.DeviceChannelType = (DeviceChannelType)Enum.Parse(typeof(DeviceChannelType), strDeviceChannelType, true);
                        }

                        projectChannel.Name = channelElement.Attribute("Name")?.Value;
                        // Convert.ToBoolean and Convert.ToInt32 give false and 0 for a missing
                        // (null) attribute but throw on text they cannot read, such as "yes" or a
                        // number outside the Int32 range, which ends the load through the catch.
                        projectChannel.IsEnable = Convert.ToBoolean(channelElement.Attribute("IsEnable")?.Value);
                        projectChannel.IsShowYAxis = Convert.ToBoolean(channelElement.Attribute("IsShowYAxis")?.Value);
                        // The attribute is a signed 32-bit ARGB value with alpha in the top byte:
                        // -65536 is 0xFFFF0000, opaque red, while a missing attribute gives 0, a
                        // fully transparent black.
                        int color = Convert.ToInt32(channelElement.Attribute("Color")?.Value);
                        projectChannel.Color = Color.FromArgb(color);
                        projectChannel.LineThickness = Convert.ToInt32(channelElement.Attribute("LineThickness")?.Value);
                        string? lineType = channelElement.Attribute("LineType")?.Value;
                        // These optional enums are skipped when empty or whitespace as well as
                        // when missing, leaving the property at its default.
                        if(string.IsNullOrWhiteSpace(lineType) == false)
                            projectChannel.LineType = (LineType)Enum.Parse(typeof(LineType), lineType!, true);
                        projectChannel.Description = channelElement.Attribute("Description")?.Value;
                        string? ChannelType = channelElement.Attribute("ChannelType")?.Value;
                        if (string.IsNullOrWhiteSpace(ChannelType) == false)
                        {
                            projectChannel.ChannelType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), ChannelType!, true);
                        }

                        projectChannel.Index = Convert.ToInt32(channelElement.Attribute("Index")?.Value);
                        projectChannel.MonitorItem = Convert.ToInt32(channelElement.Attribute("MonitorItem")?.Value);
                        projectChannel.MonitorSubItem = Convert.ToInt32(channelElement.Attribute("MonitorSubItem")?.Value);
                        projectChannel.MonitorIndex = Convert.ToInt32(channelElement.Attribute("MonitorIndex")?.Value);
                        projectChannel.IsSelected = Convert.ToBoolean(channelElement.Attribute("IsSelected")?.Value);
                        string? workSheetType = channelElement.Attribute("MainWorkSheetType")?.Value;
                        if (string.IsNullOrWhiteSpace(workSheetType) == false)
                        {
                            projectChannel.MainWorkSheetType = (MainWorkSheetType)Enum.Parse(typeof(MainWorkSheetType), workSheetType!, true);
                        }

                        projectChannel.SourcePath = channelElement.Attribute("SourcePath")?.Value;
                        projectChannel.SizeUnit = channelElement.Attribute("SizeUnit")?.Value;
                        string? bitType = channelElement.Attribute("BitType")?.Value;
                        if (string.IsNullOrWhiteSpace(bitType) == false)
                        {
                            projectChannel.BitType = (BitType)Enum.Parse(typeof(BitType), bitType, true);
                        }

                        string? wordType = channelElement.Attribute("WordType")?.Value;
                        if (string.IsNullOrWhiteSpace(wordType) == false)
                        {
                            projectChannel.WordType = (WordType)Enum.Parse(typeof(WordType), wordType, true);
                        }

                        string? bitWordType = channelElement.Attribute("BitWordType")?.Value;
                        if (string.IsNullOrWhiteSpace(bitWordType) == false)
                        {
                            projectChannel.BitWordType = (BitWordType)Enum.Parse(typeof(BitWordType), bitWordType, true);
                        }

                        string? bitDwordType = channelElement.Attribute("BitDwordType")?.Value;
                        if (string.IsNullOrWhiteSpace(bitDwordType) == false)
                        {
                            projectChannel.BitDwordType = (BitDwordType)Enum.Parse(typeof(BitDwordType), bitDwordType, true);
                        }

                        // Element reads only a direct child; without a ConditionChecker the
                        // channel's ProjectConditionChecker is not assigned here.
                        XElement conditionChecker = channelElement.Element(CONDITIONCHECKER);
                        if (conditionChecker != null)
                        {
                            var checker = new Project_ConditionChecker();
                            // The numeric, flag and enum values all come from the ConditionChecker
                            // element.
                            checker.IsEnable = Convert.ToBoolean(conditionChecker.Attribute("IsEnable")?.Value);
                            checker.DelayTime = Convert.ToInt32(conditionChecker.Attribute("DelayTime")?.Value);
                            checker.DelayCount = Convert.ToInt32(conditionChecker.Attribute("DelayCount")?.Value);
                            checker.CompareYValue = conditionChecker.Attribute("CompareYValue")?.Value;

                            checker.CompareYValue_2 = conditionChecker.Attribute("CompareYValue_2")?.Value;
                            checker.YType = conditionChecker.Attribute("YType")?.Value;

                            string? compareOperatorType = conditionChecker.Attribute("CompareOperatorType")?.Value;
                            // These two checks skip only a missing attribute, so an empty value
                            // throws in Enum.Parse.
                            if (compareOperatorType != null)
                            {
                                checker.CompareOperatorType = (ValueCheckerOperatorType)Enum.Parse(typeof(ValueCheckerOperatorType), compareOperatorType, true);
                            }

                            string? stopCondCaptureType = conditionChecker.Attribute("StopCondCaptureType")?.Value;
                            if (stopCondCaptureType != null)
                            {
                                checker.StopCondCaptureType = (StopCondCaptureType)Enum.Parse(typeof(StopCondCaptureType), stopCondCaptureType, true);
                            }

                            projectChannel.ProjectConditionChecker = checker;
                        }

                        // Each channel gets a Project_Variable even without a variable child; when
                        // the child exists, the element itself is handed over rather than parsed
                        // into fields.
                        XElement debugVariable = channelElement.Element(VARIABLE);
                        var variable = new Project_Variable();
                        if (debugVariable != null)
                        {
                            variable.Variable = debugVariable;
                        }
                        projectChannel.ProjectVariable = variable;

                        projectChannelGroup.ProjectChannelList.Add(projectChannel);
                    }
                    // The group is added before its LoggerData is read, so a failure in
                    // LoadLoggerData leaves this group in the list without its LoggerData
                    // assigned.
                    _projectDataLogger.ProjectChannelGroupList.Add(projectChannelGroup);

                    Project_LoggerData project_LoggerData;
                    // A group without its own LoggerData child gets null, because LoadLoggerData
                    // reports success with a null result in that case.
                    if (!LoadLoggerData(groupElement, out project_LoggerData))
                    {
                        return false;
                    }
                    projectChannelGroup.ProjectLoggerData = project_LoggerData;

                }

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] Load data logger ChannelGroup failed", ex);
                return false;
            }
        }
        /// <summary>
        /// Reads the LoggerData child of the given element, which is either a ChannelGroup or the
        /// section itself. A missing child yields true with a null result; a parse error is logged
        /// and yields false.
        /// </summary>
        private bool LoadLoggerData(XElement elementDataSource, out Project_LoggerData? project_LoggerData)
        {
            project_LoggerData = null;
            try
            {
                XElement elementLoggerData = elementDataSource.Element(LOGGERDATA);
                if (elementLoggerData == null)
                {
                    return true;
                }
                project_LoggerData = new Project_LoggerData();

                // Integer fields become 0 when their attributes are missing, while the three
                // RangeText values stay raw strings, null when absent.
                project_LoggerData.SamplingNumber = Convert.ToInt32(elementLoggerData.Attribute("SamplingNumber")?.Value);
                string? strSamplingType = elementLoggerData.Attribute("SamplingType")?.Value;
                // Enum attributes here are parsed case-insensitively only when present, so an
                // empty value throws and the method returns false.
                if (strSamplingType != null)
                {
                    project_LoggerData.SamplingType = (LoggerSamplingType)Enum.Parse(typeof(LoggerSamplingType), strSamplingType, true);
                }
                project_LoggerData.SamplingPeriod = Convert.ToInt32(elementLoggerData.Attribute("SamplingPeriod")?.Value);
                project_LoggerData.TriggerAddress = Convert.ToInt32(elementLoggerData.Attribute("TriggerAddress")?.Value);
                string? strSampledMode = elementLoggerData.Attribute("SampledMode")?.Value;
                if (strSampledMode != null)
                {
                    project_LoggerData.SampledMode = (LoggerSampledMode)Enum.Parse(typeof(LoggerSampledMode), strSampledMode, true);
                }
                project_LoggerData.PerChannelMaxSamplingNumber = Convert.ToInt32(elementLoggerData.Attribute("PerChannelMaxSamplingNumber")?.Value);
                project_LoggerData.SamplingNumberRangeText = elementLoggerData.Attribute("SamplingNumberRangeText")?.Value;
                project_LoggerData.SamplingPeriodRangeText = elementLoggerData.Attribute("SamplingPeriodRangeText")?.Value;
                project_LoggerData.TriggerAddressRangeText = elementLoggerData.Attribute("TriggerAddressRangeText")?.Value;

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] Load data logger LoggerData failed", ex);
                return false;
            }
        }

        #endregion
    }
}
