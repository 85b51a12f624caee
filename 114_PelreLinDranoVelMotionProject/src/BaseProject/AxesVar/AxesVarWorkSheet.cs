/*
 * Models one axis variable of a motion project as a shared MEF-exported worksheet: its ID, axis
 * type, using state, hardware node ID, display-name node ID, comment, data type and a list of
 * parameter variables. Setters compare the new value with the stored one before storing it, then
 * raise change notifications and call InvokeProjectModified. GetXElement writes the state as an
 * element built from PLCopenXMLTag names, and AppendXml attaches that element to a parent. The
 * copying constructor builds a second instance whose parameter list holds the results of each
 * parameter's DeepCopy.
 */
using PelreLin.DranoVel.Motion.AxesTag.Definition;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Programming.Utility;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;


namespace PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar
{
    /// <summary>
    /// Shared creation policy makes the MEF container hand every importer of this export the same
    /// instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(AxesVarWorkSheet))]
    public class AxesVarWorkSheet : VarWorkSheet, IAxisVar
    {
        private uint id;
        private AxesType axesType;
        private AxisUsingState axisUsingState;
        /// <summary>
        /// Node ID and comment start as empty strings, so a fresh instance writes empty attributes
        /// rather than null values.
        /// </summary>
        private string nodeID = string.Empty;
        private string comment = string.Empty;

        #region Variables
        /// <summary>
        /// Parameters are appended to the XML in this collection's order.
        /// </summary>
        private ObservableCollection<Variable> axesParameterWorkSheet = new ObservableCollection<Variable>();
        #endregion

        #region InitialValue
        /// <summary>
        /// Each instance starts with its own derived type named AXIS_REF_LOCAL, which also holds
        /// InitialValue; the copying constructor does not copy this field, so a copy starts from
        /// this default again.
        /// </summary>
        private BaseType dataType = new DerivedType("AXIS_REF_LOCAL");
        #endregion

        #region Constructors
        public AxesVarWorkSheet()
        {
            Name = String.Empty;
            DeviceNodeID = string.Empty;
            AxisDisplayNameNodeID = string.Empty;
        }

        public AxesVarWorkSheet(uint axesID)
        {
            Name = String.Empty;
            // The ID field starts at 0, so passing 0 leaves it unchanged and does not call
            // InvokeProjectModified.
            AxesID = axesID;
            DeviceNodeID = string.Empty;
            AxisDisplayNameNodeID = string.Empty;
        }

        public AxesVarWorkSheet(uint axesID, AxesType axesType)
        {
            Name = String.Empty;
            AxesID = axesID;
            AxesType = axesType;
            DeviceNodeID = string.Empty;
            AxisDisplayNameNodeID = string.Empty;
        }

        public AxesVarWorkSheet(string logicAxisVarName, uint axesID, AxesType axesType)
        {
            Name = logicAxisVarName;
            AxesID = axesID;
            AxesType = axesType;
            DeviceNodeID = string.Empty;
            AxisDisplayNameNodeID = string.Empty;
        }

        public AxesVarWorkSheet(string driveAxisName, uint axesID, AxesType axesType, string nodeID)
        {
            Name = driveAxisName;
            AxesID = axesID;
            AxesType = axesType;
            // A null node ID is stored as an empty string, which ServoNodeID later reads as 0.
            DeviceNodeID = nodeID == null ? string.Empty : nodeID;
            AxisDisplayNameNodeID = string.Empty;
        }

        /// <summary>
        /// DeepCopy
        /// </summary>
        /// <param name="other"></param>
        public AxesVarWorkSheet(AxesVarWorkSheet other)
        {
            // AxesID, AxesType, AxisUsingState and DeviceNodeID go through their setters, so each
            // value that differs from the new instance's defaults raises notifications and calls
            // InvokeProjectModified on the copy.
            Name = other.Name;
            AxesID = other.AxesID;
            AxesType = other.AxesType;
            AxisUsingState = other.AxisUsingState;
            DeviceNodeID = (null == other.DeviceNodeID) ? string.Empty : other.DeviceNodeID;
            AxisDisplayNameNodeID = (null == other.AxisDisplayNameNodeID) ? string.Empty : other.AxisDisplayNameNodeID;
            // The comment is written straight to the field, so the copy raises no change for it.
            this.comment = other.comment;
            foreach (Variable parameter in other.AxesParameterWorkSheet)
            {
                // Each parameter is added as the result of its DeepCopy rather than as the same
                // object reference.
                AxesParameterWorkSheet.Add(parameter.DeepCopy());
            }
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
        }

        #endregion

        #region PropertyChanged

        public uint AxesID
        {
            get { return this.id; }
            set
            {
                // Setting the same ID is a no-op; only a real change stores it and calls
                // InvokeProjectModified(true).
                if (id != value)
                {
                    this.id = value;
                    InvokeProjectModified(true);
                }
            }
        }

        public AxesType AxesType
        {
            get { return this.axesType; }
            set
            {
                if (this.axesType != value)
                {
                    this.axesType = value;
                    SetProperty(() => AxesType, value);
                    // AxisTypeName is computed from AxesType, so its change has to be raised by
                    // hand here.
                    RaisePropertyChanged("AxisTypeName");
                    InvokeProjectModified(true);
                }
            }
        }

        public AxisUsingState AxisUsingState
        {
            get { return this.axisUsingState; }
            set
            {
                // Same pattern as AxesType: an unchanged state raises nothing and leaves the
                // project unmodified.
                if (this.axisUsingState != value)
                {
                    this.axisUsingState = value;
                    SetProperty(() => AxisUsingState, value);
                    InvokeProjectModified(true);
                }
            }
        }

        public string AxisTypeName
        {
            get
            {
                string axisType = string.Empty;

                // Finds the enum field named by the current value and reads its
                // LanguageKeyAttribute entries; the Description of the first one is returned, or
                // an empty string when the field has none.
                object[] attributes = this.AxesType.GetType().GetField(this.AxesType.ToString()).GetCustomAttributes(typeof(LanguageKeyAttribute), false);
                if (attributes.Any())
                {
                    axisType = (attributes.First() as LanguageKeyAttribute).Description;
                }

                return axisType;
            }
        }

        /// <summary>
        /// Property definition
        /// </summary>
        public string DeviceNodeID
        {
            get { return this.nodeID; }
            set
            {
                // Ordinal string comparison, so "5" and "05" count as different values and trigger
                // a change.
                if (this.nodeID != value)
                {
                    this.nodeID = value;
                    RaisePropertyChanged("DeviceNodeID");
                    InvokeProjectModified(true);
                }
            }
        }

        public string AxisDisplayNameNodeID
        {
            // Stored through the base class's property store rather than a field of this class.
            get { return GetProperty(() => AxisDisplayNameNodeID); }
            set { SetProperty(() => AxisDisplayNameNodeID, value); }
        }

        public BaseInitialValue InitialValue
        {
            // Reads through the current data type, so replacing DataType also changes what this
            // returns.
            get { return this.dataType.InitialValue; }
            set
            {
                // The setter raises the change and calls InvokeProjectModified(false) even when
                // the value is the same.
                dataType.InitialValue = value;
                RaisePropertyChanged("InitialValue");
                InvokeProjectModified(false);
            }
        }

        public BaseType DataType
        {
            get { return this.dataType; }
            set
            {
                // Null is ignored; a non-null type replaces the current one only when the current
                // is null or not Equal to it, and each replacement also raises InitialValue
                // because that reads through the type.
                if (null != value && null != this.dataType && false == this.dataType.Equals(value))
                {
                    this.dataType = value;
                    RaisePropertyChanged("DataType");
                    RaisePropertyChanged("InitialValue");
                    InvokeProjectModified(false);
                }
                else if (null != value && null == this.dataType)
                {
                    this.dataType = value;
                    RaisePropertyChanged("DataType");
                    RaisePropertyChanged("InitialValue");
                    InvokeProjectModified(false);
                }
            }
        }
        
        public string Comment
        {
            get { return this.comment; }
            set
            {
                if (this.comment != value)
                {
                    this.comment = value;
                    RaisePropertyChanged("Comment");
                    InvokeProjectModified(false);
                }
            }
        }

        public ObservableCollection<Variable> AxesParameterWorkSheet
        {
            // Only the reference is exposed; callers change parameters by editing this collection
            // itself.
            get { return this.axesParameterWorkSheet; }
        }

        /// <summary>
        /// Read only properties to get info from interface IAxisVar
        /// </summary>
        public string AxisVariableName
        {
            get
            {
                return Name;
            }
        }

        public uint ServoNodeID
        {
            get
            {
                uint val = 0;
                // TryParse leaves 0 on failure: "12" gives 12, while "", "abc" or "-1" give 0.
                uint.TryParse(DeviceNodeID, out val);
                return val;
            }
        }

        public string GetPositionCode(string var)
        {
            // Returns null when nothing has subscribed; with several subscribers the multicast
            // call returns the last handler's result.
            return LazyInitialPositionCode?.Invoke(var);
        }

        public event Func<string, string> LazyInitialPositionCode;
        #endregion

        #region Other functions
        public AxesVarWorkSheet DeepCopy()
        {
            // Goes through the copying constructor, so the same rules on which fields carry over
            // apply.
            return new AxesVarWorkSheet(this);
        }

        public override void AppendCompileXml(XElement source)
        {

        }

        /// <summary>
        /// get xelement of current AxesVarWorkSheet
        /// </summary>
        /// <returns>XElement for WorkSheet collection</returns>
        public XElement GetXElement()
        {
            XElement xe = new XElement(PLCopenXMLTag.AxesVars);
            // Identity attributes are written only for a named axis; parameters and the comment
            // are appended either way, so an unnamed worksheet still yields an AxesVars element
            // holding any parameters.
            if (Name != String.Empty)
            {
                xe.Add(new XAttribute(PLCopenXMLTag.Name, Name));
                // Enum values are written as their ToString names and the numeric ID as decimal
                // text.
                xe.Add(new XAttribute(PLCopenXMLTag.AxisType, AxesType));
                xe.Add(new XAttribute(PLCopenXMLTag.AxisID, AxesID));
                xe.Add(new XAttribute(PLCopenXMLTag.AxisUsingState, AxisUsingState));
                xe.Add(new XAttribute(PLCopenXMLTag.AxisHWNodeID, null != DeviceNodeID ? DeviceNodeID : string.Empty));
                xe.Add(new XAttribute(PLCopenXMLTag.AxisDisplayNameNodeID, null != AxisDisplayNameNodeID ? AxisDisplayNameNodeID : string.Empty));
            }

            foreach (Variable argument in AxesParameterWorkSheet)
            {
                argument.AppendXml(xe);
            }

            if (!String.IsNullOrEmpty(comment))
            {
                // The comment goes into a Documentation child as CDATA, so text such as a<b is
                // kept as is rather than escaped.
                XElement xeComment = new XElement(PLCopenXMLTag.Documentation);
                xeComment?.Add(new XCData(comment));
                xe.Add(xeComment);
            }

            return xe;
        }

        public override void AppendXml(XElement source)
        {
            // Builds a fresh element on each call and adds it as the last child of source.
            XElement xe = this.GetXElement();
            source.Add(xe);
        }

        public override void ParseXml(XElement source)
        {

        }
        #endregion
    }
}
