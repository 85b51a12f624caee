/*
 * Reads a data tracer section of a project XML document into a Project_DataTracer. It takes the
 * oscilloscope mode and selected group name from the section's attributes, then each ChannelGroup
 * element found at any depth with its DeviceChannel children, condition checkers, variable
 * elements and TracerData. LoadDataTracerXml is the only public entry: it calls LoadChannelGroup,
 * which fills ProjectChannelGroupList and calls LoadTracerData per group, then calls
 * LoadTracerData again when the section itself has a TracerData child and gives that result to the
 * selected group. Each method catches its own exceptions, logs them through LogService and returns
 * false, and whatever was already added to the project stays there.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Drawing;
using System.Globalization;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_DataTracer
    {
        /// <summary>
        /// Element and attribute names as they must appear in the XML; XML names are
        /// case-sensitive, so the VARIABLE element has to be spelled in lower case.
        /// </summary>
        private const string OSCILLOSCOPEMODE = "OscilloscopeMode";
        private const string CHANNELGROUP = "ChannelGroup";
        private const string DEVICECHANNEL = "DeviceChannel";
        private const string TRACERDATA = "TracerData";
        private const string CONDITIONCHECKER = "ConditionChecker";
        private const string VARIABLE = "variable";

        private const string CHANNELGROUPNAME = "ChannelGroupName";
        /// <summary>
        /// Fallback both for the section's selected group name and for any group whose Name
        /// attribute is missing or empty, so when neither is given the two names match and the
        /// section-level TracerData goes to that group.
        /// </summary>
        private const string CHANNELGROUPNAME_DEFAULT = "Default_1";

        private readonly Project_DataTracer _projectDataTracer;
        private readonly XElement _dataTracerElement;

        /// <summary>
        /// Only stores the two references; nothing is parsed until LoadDataTracerXml runs, and the
        /// target object is filled in place rather than returned.
        /// </summary>
        public LoadXml_DataTracer(Project_DataTracer projectDataTracer, XElement dataTracerElement)
        {
            _projectDataTracer = projectDataTracer;
            _dataTracerElement = dataTracerElement;
        }

        #region Load Methods

        /// <summary>
        /// Returns true when the whole section was read, or false after logging when any parse or
        /// nested load fails, with the project then left partly filled.
        /// </summary>
        public bool LoadDataTracerXml()
        {
            try
            {
                // Parsed case-insensitively into PlcDataTracerMode. A missing attribute leaves the
                // mode unchanged, while an empty or unknown value throws inside Enum.Parse and the
                // catch returns false; a numeric string such as "1" is also accepted as that
                // underlying value.
                string? str_OscilloscopeMode = _dataTracerElement.Attribute(OSCILLOSCOPEMODE)?.Value;
                if (str_OscilloscopeMode != null)
                {
                    _projectDataTracer.OscilloscopeMode = (PlcDataTracerMode)Enum.Parse(typeof(PlcDataTracerMode), str_OscilloscopeMode, true);
                }

                // A present but empty attribute sets the name to an empty string, and since
                // LoadChannelGroup never gives a group an empty name, the later Find then matches
                // no group.
                if (_dataTracerElement.Attribute(CHANNELGROUPNAME) != null)
                {
                    _projectDataTracer.ChannelGroupName = _dataTracerElement.Attribute(CHANNELGROUPNAME).Value;
                }
                else
                {
                    _projectDataTracer.ChannelGroupName = CHANNELGROUPNAME_DEFAULT;
                }

                // Has to run before the lookup below, because Find searches the list this call
                // fills.
                if (LoadChannelGroup() == false)
                {
                    return false;
                }

                // Element looks only at direct children, so this is a TracerData placed directly
                // under the section, separate from the ones each ChannelGroup carries.
                if (_dataTracerElement.Element(TRACERDATA) != null)
                {
                    Project_TracerData project_TracerData;
                    // A failed parse ends the load with false, so the TracerData the matched group
                    // may have loaded from its own element is kept.
                    if (!LoadTracerData(_dataTracerElement, out project_TracerData))
                    {
                        return false;
                    }

                    // Find returns the first group whose name equals the selected one; with
                    // duplicate names only the earliest in document order is updated, and with no
                    // match the parsed data is dropped while the method still returns true.
                    var projectChannelGroup = _projectDataTracer.ProjectChannelGroupList.Find(s => s.Name == _projectDataTracer.ChannelGroupName);
                    if (projectChannelGroup != null)
                    {
                        // Overwrites the TracerData the group read from its own child, so the
                        // section-level element takes precedence for the selected group.
                        projectChannelGroup.ProjectTracerData = project_TracerData;
                    }
                }

                return true;

            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadDataTracerXml failed", ex);
                return false;
            }
        }

        #endregion
        #region Local functions

        /// <summary>
        /// Builds one Project_ChannelGroup per ChannelGroup descendant in document order, appends
        /// it to ProjectChannelGroupList and attaches its TracerData; the first failure ends the
        /// loop with false and leaves earlier groups in the list.
        /// </summary>
        private bool LoadChannelGroup()
        {
            try
            {
                // Descendants searches every depth below the section, not just its direct
                // children.
                foreach (XElement groupElement in _dataTracerElement.Descendants(CHANNELGROUP))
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
                    // member's case exactly, unlike the other parses in this class.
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
                        // Empty or whitespace values are skipped as well as missing ones, so the
                        // property keeps its default and Enum.Parse is never handed an empty
                        // string here.
                        if (string.IsNullOrWhiteSpace(strDeviceChannelType) == false)
                        {
                            projectChannel.DeviceChannelType = (DeviceChannelType)Enum.Parse(typeof(DeviceChannelType), strDeviceChannelType!, true);
                        }

                        projectChannel.Name = channelElement.Attribute("Name")?.Value;
                        // Convert.ToBoolean and Convert.ToInt32 give false and 0 for a missing
                        // (null) attribute but throw on unreadable text, such as "yes" or a number
                        // outside the Int32 range, ending the load through the catch.
                        projectChannel.IsEnable = Convert.ToBoolean(channelElement.Attribute("IsEnable")?.Value);
                        projectChannel.IsShowYAxis = Convert.ToBoolean(channelElement.Attribute("IsShowYAxis")?.Value);
                        // The attribute is a signed 32-bit ARGB value with alpha in the top byte:
                        // -65536 is 0xFFFF0000, opaque red, while a missing attribute gives 0, a
                        // fully transparent black.
                        int chartColor = Convert.ToInt32(channelElement.Attribute("Color")?.Value);
                        projectChannel.Color = Color.FromArgb(chartColor);
                        projectChannel.LineThickness = Convert.ToInt32(channelElement.Attribute("LineThickness")?.Value);
                        string? lineType = channelElement.Attribute("LineType")?.Value;
                        if (string.IsNullOrWhiteSpace(lineType) == false)
                            projectChannel.LineType = (LineType)Enum.Parse(typeof(LineType), lineType!, true);
                        projectChannel.Description = channelElement.Attribute("Description")?.Value;
                        string? ChannelType = channelElement.Attribute("ChannelType")?.Value;
                        if (string.IsNullOrWhiteSpace(ChannelType) == false)
                        {
                            projectChannel.ChannelType = (ChannelDataType)Enum.Parse(typeof(ChannelDataType), ChannelType!, true);
                        }

                        // Index and the three Monitor values are read with Convert.ToInt32 under
                        // the current culture and become 0 when absent.
                        projectChannel.Index = Convert.ToInt32(channelElement.Attribute("Index")?.Value);
                        projectChannel.MonitorItem = Convert.ToInt32(channelElement.Attribute("MonitorItem")?.Value);
                        projectChannel.MonitorSubItem = Convert.ToInt32(channelElement.Attribute("MonitorSubItem")?.Value);
                        projectChannel.MonitorIndex = Convert.ToInt32(channelElement.Attribute("MonitorIndex")?.Value);
                        projectChannel.IsSelected = Convert.ToBoolean(channelElement.Attribute("IsSelected")?.Value);
                        string? strMainWorkSheetType = channelElement.Attribute("MainWorkSheetType")?.Value;
                        if (string.IsNullOrWhiteSpace(strMainWorkSheetType) == false)
                        {
                            projectChannel.MainWorkSheetType = (MainWorkSheetType)Enum.Parse(typeof(MainWorkSheetType), strMainWorkSheetType!, true);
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

                        string? strBitWordType = channelElement.Attribute("BitWordType")?.Value;
                        if (string.IsNullOrWhiteSpace(strBitWordType) == false)
                        {
                            projectChannel.BitWordType = (BitWordType)Enum.Parse(typeof(BitWordType), strBitWordType, true);
                        }

                        string? strBitDwordType = channelElement.Attribute("BitDwordType")?.Value;
                        if (string.IsNullOrWhiteSpace(strBitDwordType) == false)
                        {
                            projectChannel.BitDwordType = (BitDwordType)Enum.Parse(typeof(BitDwordType), strBitDwordType, true);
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

                            string? strCompareOperatorType = conditionChecker.Attribute("CompareOperatorType")?.Value;
                            // Both checker enums are skipped when missing, empty or whitespace, so
                            // only a non-blank unknown name throws.
                            if (string.IsNullOrWhiteSpace(strCompareOperatorType) == false)
                            {
                                checker.CompareOperatorType = (ValueCheckerOperatorType)Enum.Parse(typeof(ValueCheckerOperatorType), strCompareOperatorType, true);
                            }

                            string? strStopCond = conditionChecker.Attribute("StopCondCaptureType")?.Value;
                            if (string.IsNullOrWhiteSpace(strStopCond) == false)
                            {
                                checker.StopCondCaptureType = (StopCondCaptureType)Enum.Parse(typeof(StopCondCaptureType), strStopCond, true);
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
                    // The group is added before its TracerData is read, so a failure in
                    // LoadTracerData leaves this group in the list without its TracerData
                    // assigned.
                    _projectDataTracer.ProjectChannelGroupList.Add(projectChannelGroup);

                    Project_TracerData project_TracerData;
                    // A group without its own TracerData child gets null, because LoadTracerData
                    // reports success with a null result in that case.
                    if (!LoadTracerData(groupElement, out project_TracerData))
                    {
                        return false;
                    }
                    projectChannelGroup.ProjectTracerData = project_TracerData;
                }
                return true;
            }

            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] Load data tracer ChannelGroup Xml failed", ex);
                return false;
            }
        }
        /// <summary>
        /// Reads the TracerData child of the given element, which is either a ChannelGroup or the
        /// section itself. A missing child yields true with a null result; a parse error is logged
        /// and yields false.
        /// </summary>
        private bool LoadTracerData(XElement elementDataSource, out Project_TracerData? project_TracerData)
        {
            project_TracerData = null;
            try
            {
                // Despite its name, the local holds the TracerData child; Element finds only a
                // direct child.
                XElement elementLoggerData = elementDataSource.Element(TRACERDATA);
                if (elementLoggerData == null)
                {
                    return true;
                }
                project_TracerData = new Project_TracerData();

                // Unlike the channel enums above, the enum attributes in this method are skipped
                // only when missing, so a present but empty value throws in Enum.Parse and the
                // method returns false.
                string? strSamplingType = elementLoggerData.Attribute("SamplingType")?.Value;
                if (strSamplingType != null)
                {
                    project_TracerData.SamplingType = (OscilloscopeSamplingType)Enum.Parse(typeof(OscilloscopeSamplingType), strSamplingType, true);
                }
                // SamplingPeriod, CompareValue and SourceValue are read as doubles using the
                // invariant culture, so a decimal point is read the same under any locale.
                project_TracerData.SamplingPeriod = Convert.ToDouble(elementLoggerData.Attribute("SamplingPeriod")?.Value, CultureInfo.InvariantCulture);
                // TriggerPosition is read as an integer, so a decimal value such as "2.5" throws,
                // unlike the double fields next to it.
                project_TracerData.TriggerPosition = Convert.ToInt32(elementLoggerData.Attribute("TriggerPosition")?.Value);
                string? compareType = elementLoggerData.Attribute("CompareType")?.Value;
                if (compareType != null)
                {
                    project_TracerData.CompareType = (OscilloscopeCompareType)Enum.Parse(typeof(OscilloscopeCompareType), compareType, true);
                }
                string? compareValueType = elementLoggerData.Attribute("CompareValueType")?.Value;
                if (compareValueType != null)
                {
                    project_TracerData.CompareValueType = (OscilloscopeCompareValueType)Enum.Parse(typeof(OscilloscopeCompareValueType), compareValueType, true);
                }
                // CompareBool is parsed as the BoolStatus enum, not with Convert.ToBoolean, so its
                // text has to name a BoolStatus member, in any letter case.
                string? compareBool = elementLoggerData.Attribute("CompareBool")?.Value;
                if (compareBool != null)
                {
                    project_TracerData.CompareBool = (BoolStatus)Enum.Parse(typeof(BoolStatus), compareBool, true);
                }
                string? compareOperatorType = elementLoggerData.Attribute("CompareOperatorType")?.Value;
                if (compareOperatorType != null)
                {
                    project_TracerData.CompareOperatorType = (CompareOperatorType)Enum.Parse(typeof(CompareOperatorType), compareOperatorType, true);
                }
                project_TracerData.CompareValue = Convert.ToDouble(elementLoggerData.Attribute("CompareValue")?.Value, CultureInfo.InvariantCulture);
                project_TracerData.SourceValue = Convert.ToDouble(elementLoggerData.Attribute("SourceValue")?.Value, CultureInfo.InvariantCulture);
                // IsSelected is false when absent, and only text Convert.ToBoolean accepts, such
                // as "true" in any case, avoids an exception.
                project_TracerData.IsSelected = Convert.ToBoolean(elementLoggerData.Attribute("IsSelected")?.Value);
                string? mainWorkSheetType = elementLoggerData.Attribute("MainWorkSheetType")?.Value;
                if (mainWorkSheetType != null)
                {
                    project_TracerData.MainWorkSheetType = (MainWorkSheetType)Enum.Parse(typeof(MainWorkSheetType), mainWorkSheetType, true);
                }
                // SourcePath and SizeUnit are kept as raw strings, null when absent.
                project_TracerData.SourcePath = elementLoggerData.Attribute("SourcePath")?.Value;
                project_TracerData.SizeUnit = elementLoggerData.Attribute("SizeUnit")?.Value;

                string? bitType = elementLoggerData.Attribute("BitType")?.Value;
                if (bitType != null)
                {
                    project_TracerData.BitType = (BitType)Enum.Parse(typeof(BitType), bitType, true);
                }

                string? wordType = elementLoggerData.Attribute("WordType")?.Value;
                if (wordType != null)
                {
                    project_TracerData.WordType = (WordType)Enum.Parse(typeof(WordType), wordType, true);
                }

                string? bitWordType = elementLoggerData.Attribute("BitWordType")?.Value;
                if (bitWordType != null)
                {
                    project_TracerData.BitWordType = (BitWordType)Enum.Parse(typeof(BitWordType), bitWordType, true);
                }

                string? bitDwordType = elementLoggerData.Attribute("BitDwordType")?.Value;
                if (bitDwordType != null)
                {
                    project_TracerData.BitDwordType = (BitDwordType)Enum.Parse(typeof(BitDwordType), bitDwordType, true);
                }

                // The TracerData element can carry its own variable child, handled as for
                // channels: a Project_Variable is always assigned, holding the element only when
                // one exists.
                XElement debugVariable = elementLoggerData.Element(VARIABLE);
                var variable = new Project_Variable();
                if (debugVariable != null)
                {
                    variable.Variable = debugVariable;
                }
                project_TracerData.ProjectVariable = variable;

                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] Load data tracer TracerData Xml failed", ex);
                return false;
            }
        }
        #endregion
    }
}
