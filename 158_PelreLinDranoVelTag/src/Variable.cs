using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Tag
{
    public enum VarScope
    {
        VAR, VAR_INPUT, VAR_OUTPUT, VAR_IN_OUT, VAR_TEMP, VAR_GMC, VAR_GLOBAL, VAR_AUTOMATIC, VAR_EXTERNAL,
        VAR_CONFIG, VAR_ACCESS, VAR_MACRO, VAR_MACRO_DELEGATE, VAR_MACRO_EXTERNAL, Document_In, Bridge,
        // A variable made for the download image only (an address and its value), outside any declaration.
        NONE,
        // Scopes that the Corner compilation (096) maps to the compiler's import, export and retain usages.
        Export, Retain,
        Local,
        // added for 117 (motion controller)
        OWNER, Public, RO, RW,
        // the scope the DVP-15MC variable options offer for a plain variable (123)
        Default,
        // used by the PLC devices (123): the scope of a variable-table entry
        VarTable
    }

    /// <summary>
    /// Qualifier of variable
    /// </summary>
    public enum VarQualifier
    {
        RETAIN, NON_RETAIN, STATIC, CONSTANT, PERSISTENT,
        // The in-out qualifier that the variable table strips from pasted variables where it
        // may not stand (function and FB tables, EIP and OPC UA sheets).
        InOut = 5,
        // The input qualifier that the Corner compilation (096) makes read-only.
        Input = 6,
        // the qualifiers the AS and DVP-15MC variable options offer for a plain variable (123)
        Normal, None
    }

    /// <summary>
    /// Enumeration for variable of sync when the var name is changed
    /// </summary>
    public enum SynFlag
    {
        E_ONLY_ONE = 0,
        E_ALL = 1,
        // Where a variable stands in a batch that the variable table deletes: alone, or first,
        // in the middle or last of the batch.
        SINGLE = 2,
        START = 3,
        MID = 4,
        END = 5,
    }

    /// <summary>
    /// View model for one controller variable. Every edit that changes the project raises
    /// ProjectModified with the variable's current name pushed into the call stack.
    /// </summary>
    public class Variable : ViewModelBase, IXMLObject, IEditableObject, ITag
    {
        /// <summary>
        /// Format string of variable's data
        /// </summary>
        public const string DATA_FORMATE = "Variable";

        /// <summary>
        /// Only these four qualifiers have an attribute name. AppendVarQualifiersXml indexes this
        /// map directly, so any other qualifier in the collection throws KeyNotFoundException
        /// there.
        /// </summary>
        private static readonly Dictionary<VarQualifier, string> varQualifierOutString =
            new Dictionary<VarQualifier, string>
            {
                { VarQualifier.RETAIN, PLCopenXMLTag.Retain },
                { VarQualifier.STATIC, PLCopenXMLTag.Static },
                { VarQualifier.CONSTANT, PLCopenXMLTag.Constant },
                { VarQualifier.PERSISTENT, PLCopenXMLTag.Persistent }
            };

        /// <summary>
        /// Reverse of varQualifierOutString, from attribute name back to qualifier, with the same
        /// four entries.
        /// </summary>
        private static readonly Dictionary<string, VarQualifier> varQualifierOutVarQualifier =
            new Dictionary<string, VarQualifier>
            {
                { PLCopenXMLTag.Retain, VarQualifier.RETAIN },
                { PLCopenXMLTag.Static, VarQualifier.STATIC },
                { PLCopenXMLTag.Constant, VarQualifier.CONSTANT },
                { PLCopenXMLTag.Persistent, VarQualifier.PERSISTENT }
            };

        /// <summary>
        /// Level of Variable SYNC when you change this variable
        /// </summary>
        public static SynFlag VAR_SYNC_FLAG = SynFlag.E_ONLY_ONE;

        /// <summary>
        /// Flag for whether to update the address after the variable is modified.
        /// </summary>
        public static bool NeedToSyncAddr = true;

        private string name;

        private string aliasFor = string.Empty;

        private string baseTag = string.Empty;

        private string address = string.Empty;

        private BaseType dataType;

        private BaseInitialValue initialValue = new SimpleValue();

        private string comment = string.Empty;

        private string subComment = string.Empty;

        private VarScope variableScope;

        private ObservableCollection<VarQualifier> variableQualifiers = new ObservableCollection<VarQualifier>();

        private Guid globalId = Guid.NewGuid();

        private string varWorkSheetName;

        private VarScope oldVarScope;

        /// <summary>
        /// Initializes a new instance of the <see cref="Variable" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="variableClass">The variable class.</param>
        public Variable(string name, BaseType dataType, VarScope variableClass)
        {
            // OldName starts equal to the name, so the first rename reports the constructor's name
            // as the old one.
            this.name = this.OldName = name;
            this.dataType             = dataType;
            this.VariableClass        = variableClass;
            // Adding or removing a qualifier then refreshes ShowVarClassString and raises
            // ProjectModified.
            this.VariableQualifiers.CollectionChanged += this.VarQualifier_CollectionChanged;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copy">The copy.</param>
        public Variable(Variable copy)
        {
            // The copy gets a fresh GlobalId from the field initializer. Alias, base tag, sheet
            // name and the boolean flags keep their defaults and are not taken from the source.
            this.name                 = copy.Name;
            this.OldName              = copy.OldName;
            // The type is deep-copied so that editing the copy's type leaves the source untouched;
            // a null type on the source throws here.
            this.dataType                   = copy.dataType.DeepCopy();
            this.address              = copy.Address;
            this.comment              = copy.Comment;
            this.subComment           = copy.SubComment;
            // Set through the field, so no notification is raised and OldVarScope stays at its
            // default.
            this.variableScope        = copy.VariableClass;

            if (copy.InitialValue != null)
            {
                // Goes through the setter, but a new instance has no ProjectModified subscribers
                // yet, so only PropertyChanged fires.
                this.InitialValue = copy.InitialValue.DeepCopy();
            }

            foreach (var varQualifier in copy.VariableQualifiers)
            {
                this.variableQualifiers.Add(varQualifier);
            }

            // Subscribed only after the qualifiers are copied, so filling the collection raises no
            // change events.
            this.variableQualifiers.CollectionChanged += this.VarQualifier_CollectionChanged;
        }

        /// <summary>
        /// Event handler about variable name changed
        /// </summary>
        public event EventHandler<NameChangedEventArgs> VariableNameChanged;

        /// <summary>
        /// Event handler when variable changed
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public string NameSpace { get; set; }

        public bool IsDeltaLib { get; set; }

        /// <summary>
        /// For foresummary they are not allowed to be changed not allow rename.
        /// </summary>
        public bool ForeverLock { get; set; }

        /// <summary>
        /// If initial value is changed update variable name of initial value.
        /// </summary>
        public bool IsNeedRefactoringRename { get; set; }

        public string Source { get; set; } = string.Empty;

        /// <summary>
        /// Determine whether variable can rename in ide.
        /// </summary>
        public bool IsEnableRename { get; set; } = true;

        /// <summary>
        /// Property of variable's name
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public virtual string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                // Null and unchanged names are ignored.
                if (this.name != value && value != null)
                {
                    this.name = value;
                    this.RaisePropertyChanged(nameof(Name));

                    // An empty property name tells bindings that every property may have changed.
                    this.RaiseVariableProperty();
                    // Handlers still see the previous name in OldName, because OldName is only
                    // updated at the end of this block.
                    this.VariableNameChanged?.Invoke(this, new NameChangedEventArgs(this.OldName, this.name));

                    var eventArg = new ProjectModifiedEventArgs(true);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);

                    // Must stay last; moving it above the events would make both names in
                    // NameChangedEventArgs the same.
                    this.OldName = this.name;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the old.
        /// </summary>
        /// <value>
        /// The name of the old.
        /// </value>
        public string OldName { get; set; } = string.Empty;

        /// <summary>
        /// The variable is a resource of a communication module (simulation resources only).
        /// </summary>
        public bool IsComRsc { get; set; }

        /// <summary>
        /// Only RETAIN counts here; PERSISTENT alone gives false.
        /// </summary>
        public bool IsRetain
        {
            get
            {
                return this.VariableQualifiers.Contains(VarQualifier.RETAIN);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.VariableQualifiers.Contains(VarQualifier.CONSTANT);
            }
        }

        public string AliasFor
        {
            get
            {
                return this.aliasFor;
            }

            set
            {
                if (this.aliasFor != value)
                {
                    this.aliasFor = value;
                    this.RaisePropertyChanged(nameof(AliasFor));

                    var eventArg = new ProjectModifiedEventArgs(true);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of value comparison for variables.
        /// </summary>
        /// <value>
        /// The name of the base.
        /// </value>
        public string BaseTag
        {
            get
            {
                return this.baseTag;
            }

            set
            {
                if (this.baseTag != value)
                {
                    this.baseTag = value;
                    this.RaisePropertyChanged(nameof(BaseTag));

                    var eventArg = new ProjectModifiedEventArgs(true);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Property of variable's type
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public BaseType DataType
        {
            get
            {
                return this.dataType;
            }

            set
            {
                // Null is ignored, so the type cannot be cleared once set.
                if (value != null)
                {
                    if (this.dataType != null)
                    {
                        // Change detection relies on the type's Equals. For ArrayType that
                        // compares the ToString text case-insensitively.
                        if (!this.dataType.Equals(value))
                        {
                            this.dataType = value;
                            this.RaisePropertyChanged(nameof(DataType));
                            // Address and InitialValue are raised as well because their display
                            // depends on the type.
                            this.RaisePropertyChanged(nameof(Address));
                            this.RaisePropertyChanged(nameof(InitialValue));

                            var eventArg = new ProjectModifiedEventArgs(true);
                            eventArg.AddIntoCallStack(this.Name);
                            this.ProjectModified?.Invoke(this, eventArg);
                        }
                    }
                    else
                    {
                        this.dataType = value;
                        this.RaisePropertyChanged(nameof(DataType));
                        this.RaisePropertyChanged(nameof(Address));
                        this.RaisePropertyChanged(nameof(InitialValue));

                        var eventArg = new ProjectModifiedEventArgs(true);
                        eventArg.AddIntoCallStack(this.Name);
                        this.ProjectModified?.Invoke(this, eventArg);
                    }
                }
            }
        }

        /// <summary>
        /// Property of variable's address
        /// </summary>
        ///<returns>The address</returns>
        public string Address
        {
            get
            {
                return this.address;
            }

            set
            {
                if (this.address != value)
                {
                    this.address = value;
                    // Setting NeedToSyncAddr to false silences only PropertyChanged;
                    // ProjectModified is still raised.
                    if (NeedToSyncAddr)
                    {
                        this.RaisePropertyChanged(nameof(Address));
                    }

                    var eventArg = new ProjectModifiedEventArgs(true);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Property of variable's global ID
        /// </summary>
        /// <value>
        /// The global identifier.
        /// </value>
        /// <returns>The  global ID</returns>
        public Guid GlobalId
        {
            get
            {
                return this.globalId;
            }

            set
            {
                this.SetProperty(ref this.globalId, value);
            }
        }

        /// <summary>
        /// Property of variable's comment
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        /// <returns>The  comment string</returns>
        public string Comment
        {
            get
            {
                return this.comment;
            }

            set
            {
                if (this.comment != value)
                {
                    this.comment = value;
                    this.RaisePropertyChanged(nameof(Comment));

                    // Comment edits pass false to ProjectModifiedEventArgs, unlike the other
                    // edits, which pass true.
                    var eventArg = new ProjectModifiedEventArgs(false);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Property of variable's subComment
        /// </summary>
        /// <value>
        /// The sub comment.
        /// </value>
        public string SubComment
        {
            get
            {
                return this.subComment;
            }

            set
            {
                if (this.subComment != value)
                {
                    this.subComment = value;
                    this.RaisePropertyChanged(nameof(SubComment));

                    var eventArg = new ProjectModifiedEventArgs(false);
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Property of variable's scope
        /// </summary>
        /// <value>
        /// The variable class.
        /// </value>
        public VarScope VariableClass
        {
            get
            {
                return this.variableScope;
            }

            set
            {
                // Recorded on every set, even when the value is unchanged, so setting the same
                // scope makes OldVarScope equal the current one.
                this.oldVarScope = this.variableScope;
                if (this.variableScope != value)
                {
                    this.variableScope = value;
                    this.RaisePropertyChanged(nameof(VariableClass));
                    this.RaisePropertyChanged(nameof(ShowVarClassString));

                    var eventArg = new ProjectModifiedEventArgs(true);
                    // Reset tells listeners that a scope change affects the variable as a whole.
                    eventArg.Action = NotifyCollectionChangedAction.Reset;
                    eventArg.AddIntoCallStack(this.Name);
                    this.ProjectModified?.Invoke(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Property of variable's qualifiers
        /// </summary>
        /// <value>
        /// The variable qualifiers.
        /// </value>
        public ObservableCollection<VarQualifier> VariableQualifiers
        {
            get
            {
                return this.variableQualifiers;
            }

            set
            {
                if (this.variableQualifiers != value)
                {
                    // Swaps the collection without raising any notification; the CollectionChanged
                    // subscription moves to the new collection.
                    if (this.variableQualifiers != null)
                    {
                        this.variableQualifiers.CollectionChanged -= this.VarQualifier_CollectionChanged;
                    }

                    this.variableQualifiers = value;
                    if (this.variableQualifiers != null)
                    {
                        this.variableQualifiers.CollectionChanged += this.VarQualifier_CollectionChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Property of variable's type
        /// </summary>
        public int ByteType { get; set; }

        /// <summary>
        /// Property of variable's qualifiers string
        /// </summary>
        /// <value>
        /// The show variable class string.
        /// </value>
        public string ShowVarClassString
        {
            get
            {
                // Scope followed by each qualifier in collection order, separated by two spaces,
                // e.g. "VAR_GLOBAL  RETAIN  CONSTANT". IsEqual compares this text, so qualifier
                // order matters.
                var varClassString = this.variableScope.ToString();
                if (this.variableQualifiers.Count > 0)
                {
                    for (var i = 0; i < this.variableQualifiers.Count; i++)
                    {
                        varClassString = varClassString + "  " + this.variableQualifiers[i];
                    }
                }

                return varClassString;
            }
        }

        /// <summary>
        /// Property of variable's initial value
        /// </summary>
        /// <value>
        /// The initial value.
        /// </value>
        /// <returns>The initial value</returns>
        public BaseInitialValue InitialValue
        {
            get
            {
                return this.initialValue;
            }

            set
            {
                // Null is replaced with an empty SimpleValue, so InitialValue is never null. The
                // events fire even when the same instance is assigned.
                if (value == null)
                {
                    this.initialValue = new SimpleValue();
                }
                else
                {
                    this.initialValue = value;
                }

                this.RaisePropertyChanged(nameof(InitialValue));

                var eventArg = new ProjectModifiedEventArgs(true);
                eventArg.AddIntoCallStack(this.Name);
                this.ProjectModified?.Invoke(this, eventArg);
            }
        }

        /// <summary>
        /// Property of variable's sheet name
        /// </summary>
        ///<returns>Name of variable's located sheet</returns>
        public string VarWorkSheetName
        {
            get
            {
                return this.varWorkSheetName;
            }

            set
            {
                this.SetProperty(ref this.varWorkSheetName, value);
                // OldVarWorkSheetName keeps the last name that was not empty. A null value is not
                // equal to string.Empty, so null also overwrites it.
                if (value != string.Empty)
                {
                    this.OldVarWorkSheetName = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the old variable work sheet.
        /// </summary>
        /// <value>
        /// The name of the old variable work sheet.
        /// </value>
        public string OldVarWorkSheetName { get; set; }

        /// <summary>
        /// Gets the old VarScope.
        /// </summary>
        /// <value>
        /// The old var scope.
        /// </value>
        public VarScope OldVarScope
        {
            get
            {
                return this.oldVarScope;
            }
        }

        /// <summary>
        /// Variable's type is system or not
        /// </summary>
        public bool IsSystemDefault { get; set; }

        /// <summary>
        /// The flag of variable's visibility on user interface
        /// </summary>
        public bool IsHidden { get; set; }

        public string Record { get; set; }

        /// <summary>
        /// Compares with another variable and returns if they are equal
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <returns>
        ///   <c>true</c> if the specified variable is equal; otherwise, <c>false</c>.
        /// </returns>
        public bool IsEqual(Variable variable)
        {
            // Name, address, comment, initial value text and the scope/qualifier text are compared
            // ignoring case. Alias, base tag, sub comment and GlobalId are not compared.
            if (!this.name.EqualsIgnoreCase(variable.name))
            {
                return false;
            }

            if (!this.address.EqualsIgnoreCase(variable.address))
            {
                return false;
            }

            if (!this.comment.EqualsIgnoreCase(variable.comment))
            {
                return false;
            }

            if (!this.dataType.Equals(variable.dataType))
            {
                return false;
            }

            if (!this.InitialValue.ToString().EqualsIgnoreCase(variable.InitialValue.ToString()))
            {
                return false;
            }

            if (!this.ShowVarClassString.EqualsIgnoreCase(variable.ShowVarClassString))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compile form: it writes GlobalID but leaves out alias, base tag, initial value and
        /// documentation, which AppendXml writes.
        /// </summary>
        public void AppendCompileXml(XElement source)
        {
            var variableElement = new XElement(PLCopenXMLTag.Variable);

            var nameAttribute = new XAttribute(PLCopenXMLTag.Name, this.name);
            variableElement.Add(nameAttribute);
            if (this.address != null && this.address != string.Empty)
            {
                variableElement.Add(
                    new XAttribute(PLCopenXMLTag.Address, this.Address));
            }

            variableElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, this.globalId));

            var dataTypeElement = new XElement(PLCopenXMLTag.Type);
            this.dataType.AppendXml(dataTypeElement);
            variableElement.Add(dataTypeElement);

            if (this.variableQualifiers.Count > 0)
            {
                var qualifierElement = new XElement(PLCopenXMLTag.Qualifier);
                this.AppendVarQualifiersXml(qualifierElement);
                variableElement.Add(qualifierElement);
            }

            var scopeElement = new XElement(PLCopenXMLTag.Scope);
            // The scope is written as an empty element named after the enum member, e.g.
            // <VAR_GLOBAL />.
            scopeElement.Add(new XElement(Convert.ToString(this.variableScope)));
            variableElement.Add(scopeElement);

            source.Add(variableElement);
        }

        /// <summary>
        /// Appends its infomation to XElement.
        /// </summary>
        /// <param name="source">XElement where variable data appended to</param>
        public void AppendXml(XElement source)
        {
            var variableElement = new XElement(PLCopenXMLTag.Variable);

            var nameAttribute = new XAttribute(PLCopenXMLTag.Name, this.name);
            variableElement.Add(nameAttribute);

            if (this.aliasFor != null && this.aliasFor != string.Empty)
            {
                var aliasElement = new XElement(PLCopenXMLTag.AliasFor);
                // The alias text becomes an element name, so it must be a valid XML name, or
                // creating the XElement throws.
                aliasElement.Add(new XElement(this.AliasFor));
                variableElement.Add(aliasElement);
            }

            if (this.baseTag != null && this.baseTag != string.Empty)
            {
                var baseTagElement = new XElement(PLCopenXMLTag.BaseTag);
                // Same rule as the alias: the base tag text is used as an element name.
                baseTagElement.Add(new XElement(this.BaseTag));
                variableElement.Add(baseTagElement);
            }

            if (this.address != null && this.address != string.Empty)
            {
                variableElement.Add(
                    new XAttribute(PLCopenXMLTag.Address, this.Address));
            }

            var dataTypeElement = new XElement(PLCopenXMLTag.Type);
            // The RefTo attribute is written only when true, giving RefTo="true".
            if (this.DataType.IsRefTo)
            {
                dataTypeElement.Add(new XAttribute(PLCopenXMLTag.RefTo, this.DataType.IsRefTo));
            }

            this.dataType.AppendXml(dataTypeElement);
            variableElement.Add(dataTypeElement);

            if (this.variableQualifiers.Count > 0)
            {
                var qualifierElement = new XElement(PLCopenXMLTag.Qualifier);
                this.AppendVarQualifiersXml(qualifierElement);
                variableElement.Add(qualifierElement);
            }

            var scopeElement = new XElement(PLCopenXMLTag.Scope);
            scopeElement.Add(new XElement(Convert.ToString(variableScope)));
            variableElement.Add(scopeElement);

            var initialElement = new XElement(PLCopenXMLTag.InitialValue);
            this.InitialValue.AppendXml(initialElement);
            variableElement.Add(initialElement);

            if (!string.IsNullOrEmpty(this.comment))
            {
                var commentElement = new XElement(PLCopenXMLTag.Documentation);
                // CDATA keeps the comment text as is, markup characters included.
                commentElement?.Add(new XCData(this.comment));
                variableElement.Add(commentElement);
            }

            if (!string.IsNullOrEmpty(subComment))
            {
                var subCommentElement = new XElement(PLCopenXMLTag.SubComment);
                subCommentElement?.Add(new XCData(this.subComment));
                variableElement.Add(subCommentElement);
            }

            source.Add(variableElement);
        }

        /// <summary>
        /// Appends the variable qualifiers XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendVarQualifiersXml(XElement source)
        {
            foreach (var varQulifier in this.variableQualifiers)
            {
                // Each qualifier becomes an attribute with value "true" (Convert.ToString(true)
                // gives "True", lowered here). A qualifier listed twice throws
                // InvalidOperationException, because an element cannot carry the same attribute
                // twice.
                source.Add(new XAttribute(varQualifierOutString[varQulifier], Convert.ToString(true).ToLower()));
            }
        }

        /// <summary>
        /// Parses the XML to variable.
        /// </summary>
        /// <param name="variableNode">The variable node.</param>
        public void ParseXml(XElement variableNode)
        {
        }

        /// <summary>
        /// Raise the changed event of variable's property manully
        /// </summary>
        /// <param name="propertyName">Name for changed property</param>
        public void RaiseProperty(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Makes the deep copy variable.
        /// </summary>
        /// <returns>Variable class</returns>
        public Variable DeepCopy()
        {
            return new Variable(this);
        }

        private void RaiseVariableProperty()
        {
            this.RaiseProperty(string.Empty);
        }

        private void VarQualifier_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(nameof(ShowVarClassString));

            var eventArg = new ProjectModifiedEventArgs(true);
            eventArg.AddIntoCallStack(this.Name);
            this.ProjectModified?.Invoke(this, eventArg);
        }
    }
}
