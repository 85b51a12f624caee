namespace PelreLin.DranoVel.Programming.Project.VariableWorkSheet
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Address;
    using PelreLin.DranoVel.Programming.Address.Usage;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Utility;
    using PelreLin.DranoVel.Programming.Utility.Debug;
    using PelreLin.DranoVel.Programming.Utility.EventArg;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Function;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Helper;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// VarWorkSheet class represents common variables container and also contains common property of variables worksheet.
    /// </summary>
    public abstract class VarWorkSheet : ViewModelBase, IXMLObject, IEditableObject, IAddressUsageFunction, IFindReplace
    {
        /// <summary>
        /// The variables worksheet name.
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// The variables worksheet id
        /// </summary>
        private Guid globalId = Guid.NewGuid();

        /// <summary>
        /// Whether the variables in this worksheet are constant.
        /// </summary>
        private bool constant;

        private bool retain;

        /// <summary>
        /// The data of the function block instance.
        /// </summary>
        protected FbInstance fbInstance;

        /// <summary>
        /// Variable list.
        /// </summary>
        private ObservableCollection<Variable> variableWorkSheet = new ObservableCollection<Variable>();

        /// <summary>
        /// Initializes a new instance of the <see cref="VarWorkSheet" /> class.
        /// </summary>
        protected VarWorkSheet()
            : base()
        {
            this.InitialEditSetting();
            // Subscribing here means every variable added later, including through the copy
            // constructors, is linked to this sheet.
            this.variableWorkSheet.CollectionChanged += this.VariableWorkSheetCollectionChanged;
        }


        /// <summary>
        /// Occurs when project modified.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Gets or sets GUID is to identify a variable work sheet in AddressManager.
        /// </summary>
        public Guid GlobalId
        {
            get
            {
                return this.globalId;
            }

            set
            {
                this.globalId = value;
            }
        }

        /// <summary>
        /// Gets or sets NameSpace of the variable work sheet in the library.
        /// </summary>
        public virtual string NameSpace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable work sheet belongs to the built-in library.
        /// </summary>
        public bool IsDeltaLib { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether renaming is enabled.
        /// </summary>
        public bool IsEnableRename { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet is permanently locked.
        /// </summary>
        public bool ForeverLock { get; set; }

        /// <summary>
        /// Gets or sets the variables worksheet name.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    // Variables are renamed before listeners are told, so handlers of the change
                    // see consistent variable sheet names.
                    ChangeVarsWorkSheetName();
                    RaisePropertyChanged("Name");
                    if (this.ProjectModified != null)
                    {
                        // A rename asks for a recompile, unlike a comment change.
                        this.ProjectModified(this, new ProjectModifiedEventArgs(true));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the data of the function block instance state.
        /// </summary>
        public FbInstance FbInstance
        {
            get
            {
                return this.fbInstance;
            }

            set
            {
                // Setting the same instance again is a no-op; no change notification is raised
                // either way.
                if (!object.ReferenceEquals(this.fbInstance, value))
                {
                    this.fbInstance = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable in this worksheet is constant.
        /// </summary>
        public bool Constant
        {
            get
            {
                return this.constant;
            }

            set
            {
                this.constant = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable in this worksheet is retain.
        /// </summary>
        public bool Retain
        {
            get
            {
                return this.retain;
            }

            set
            {
                this.retain = value;
            }
        }

        /// <summary>
        /// Gets variables worksheet list.
        /// </summary>
        public virtual ObservableCollection<Variable> VariableWorkSheet
        {
            get
            {
                return this.variableWorkSheet;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the variable worksheet is corresponding to system default.
        /// </summary>
        public bool IsSystemDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the worksheet is hidden on UI display.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this sheet is read-only.
        /// </summary>
        public virtual bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the address manager.
        /// </summary>
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// Gets or sets KeyWordManager.IsValidObjectName
        /// </summary>
        public Predicate<string> KeyWordManager_IsValidObjectName { get; set; }
        /// <summary>
        /// Gets or sets CheckNameDuplicated
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }

        /// <summary>
        /// Appends XML format by using compile XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public abstract void AppendCompileXml(XElement source);

        /// <summary>
        /// Appends XML format by using project serialization XML format.
        /// </summary>
        /// <param name="source">XML element which XML format data is appended into.</param>
        public abstract void AppendXml(XElement source);

        /// <summary>
        /// Parses XML format.
        /// </summary>
        /// <param name="source">XML element to parse.</param>
        public abstract void ParseXml(XElement source);

        /// <summary>
        /// Invokes the ProjectModified event
        /// </summary>
        /// <param name="needToRecompile">whether the project need to recompile</param>
        protected void InvokeProjectModified(bool needToRecompile)
        {
            this.ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(needToRecompile));
        }

        /// <summary>
        /// Get Input and InOut variables.
        /// </summary>
        /// <returns>Variables in input or inout variable scope.</returns>
        public IEnumerable<Variable> GetInputAndInOutVariables()
        {
            return this.variableWorkSheet.Where(v => v.VariableClass == VarScope.VAR_INPUT || v.VariableClass == VarScope.VAR_IN_OUT);
        }

        /// <summary>
        /// Get InOut variables.
        /// </summary>
        /// <returns>Variables in InOut variable scope.</returns>
        public IEnumerable<Variable> GetInOutVariables()
        {
            return this.variableWorkSheet.Where(v => v.VariableClass == VarScope.VAR_IN_OUT);
        }

        /// <summary>
        /// Get Input variables.
        /// </summary>
        /// <returns>Variables in Input variable scope.</returns>
        public IEnumerable<Variable> GetInputVariables()
        {
            return this.variableWorkSheet.Where(v => v.VariableClass == VarScope.VAR_INPUT);
        }

        /// <summary>
        /// Get Output variables.
        /// </summary>
        /// <returns>Variables in output variables scope.</returns>
        public IEnumerable<Variable> GetOutputVariables()
        {
            return this.variableWorkSheet.Where(v => v.VariableClass == VarScope.VAR_OUTPUT);
        }

        /// <summary>
        /// Get Var variables.
        /// </summary>
        /// <returns>Variables in var variables scope.</returns>
        public IEnumerable<Variable> GetVarVariables()
        {
            return this.variableWorkSheet.Where(v => v.VariableClass == VarScope.VAR);
        }

        /// <summary>
        /// Tries to get variable by name.
        /// </summary>
        /// <param name="varName">The variable name.</param>
        /// <param name="variable">Return the variable in this Variable sheet.</param>
        /// <returns>Find the variable.</returns>
        public bool TryGetVariableByName(string varName, out Variable variable)
        {
            foreach (Variable v in this.variableWorkSheet)
            {
                // The match ignores case and returns the first hit, so of two names differing only
                // in case just the earlier one is found.
                if (varName.EqualsIgnoreCase(v.Name))
                {
                    variable = v;
                    return true;
                }
            }

            variable = null;
            return false;
        }

        /// <summary>
        /// Add variable in worksheet.
        /// </summary>
        /// <param name="var">Variable to be added in variable worksheet.</param>
        public virtual void AddVariable(Variable var)
        {
            this.variableWorkSheet.Add(var);
        }

        /// <summary>
        /// Removes variable in variable list.
        /// </summary>
        /// <param name="var">Variable to be removed in variable worksheet.</param>
        public void RemoveVariable(Variable var)
        {
            this.variableWorkSheet.Remove(var);
        }

        /// <summary>
        /// Removes all variable in variable list box.
        /// </summary>
        public void RemoveAllVariables()
        {
            // The count is taken once and index 0 is removed each time, so every removal raises
            // its own Remove event and each variable is unhooked and has its sheet name cleared.
            int tempVariablesCount = this.variableWorkSheet.Count();
            for (int i = 0; i < tempVariablesCount; i++)
            {
                this.variableWorkSheet.RemoveAt(0);
            }
        }

        /// <summary>
        /// Changes the variable derived type name.
        /// </summary>
        /// <param name="oldType">old type name.</param>
        /// <param name="newType">new type name.</param>
        public void ChangeVariableDerivedType(string oldType, string newType)
        {
            foreach (Variable variable in this.variableWorkSheet)
            {
                // Only derived types whose name matches ignoring case are replaced, each with a
                // fresh DerivedType object holding the new name.
                if (variable.DataType is Tag.Type.DerivedType && (variable.DataType as Tag.Type.DerivedType).Name.EqualsIgnoreCase(oldType))
                {
                    variable.DataType = new Tag.Type.DerivedType(newType);
                }
            }
        }

        /// <summary>
        /// The implementation of IAddressUsageFunction.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="args">The instance contains event data.</param>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            if (this.variableWorkSheet.Count <= 0)
            {
                return;
            }

            List<AddressUsingInfo> usingInfoList = new List<AddressUsingInfo>();
            foreach (var var in this.variableWorkSheet)
            {
                string address = var.Address;

                // A variable is skipped when it has no address, when the address is not a valid
                // user-typed address, or when it runs out of the device range for its data type,
                // so it records no usage.
                if (string.IsNullOrEmpty(address))
                {
                    continue;
                }

                if (!args.AddressManager.IsValidUserKeyinVarAddressInTag(address))
                {
                    continue;
                }

                if (args.AddressManager.IsDeviceOutOfRange(address, var.DataType))
                {
                    continue;
                }

                AddressUsingInfo addUsingInfo = new AddressUsingInfo();
                List<string> rangeList = new List<string>();

                addUsingInfo.ParentGuid = this.GlobalId;
                addUsingInfo.UsingItemGuid = var.GlobalId;
                addUsingInfo.UsingObjectName = var.Name;
                addUsingInfo.VariableDataType = var.DataType;
                // If no range list is found, RangeList is left unset rather than given an empty
                // list.
                if (args.AddressManager.TryGetRangeList(var.Address, var.DataType, args, out rangeList))
                {
                    addUsingInfo.RangeList = rangeList;
                }

                addUsingInfo.Category = UsageCategory.DirectUse;
                addUsingInfo.Location = new PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation();
                addUsingInfo.Location.SourceName = var.VarWorkSheetName;
                // MainLocation is the zero-based row of the variable in this sheet.
                addUsingInfo.Location.MainLocation = this.variableWorkSheet.IndexOf(var);
                addUsingInfo.Location.Position = Position.VariableTable;
                addUsingInfo.Location.LocationShowingKey = "PRG_VarLine";
                addUsingInfo.Location.StartLocation = 0;
                addUsingInfo.Location.MemberName = var.Name;

                usingInfoList.Add(addUsingInfo);
            }

            // Usage is reported under this sheet's id only when at least one variable qualified.
            if (usingInfoList.Count() > 0)
            {
                args.AddNewUsageList(this.GlobalId, usingInfoList);
            }
        }

        /// <summary>
        /// Initial the default setting of the VarWorkSheet.
        /// </summary>
        private void InitialEditSetting()
        {
            this.IsSystemDefault = false;
        }

        /// <summary>
        /// Get variable changed or not.
        /// </summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">event arguments.</param>
        private void VariableChanged(object sender, ProjectModifiedEventArgs e)
        {
            this.ProjectModified?.Invoke(sender, e);
        }

        /// <summary>
        /// Variable worksheet event handling.
        /// </summary>
        /// <param name="sender">the contained variable list.</param>
        /// <param name="e">event data.</param>
        private void VariableWorkSheetCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (Variable var in e.NewItems)
                        {
                            // New variables take this sheet's name and forward their changes
                            // through this sheet's ProjectModified event.
                            var.VarWorkSheetName = this.name;
                            var.ProjectModified += this.VariableChanged;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (Variable var in e.OldItems)
                        {
                            // Removed variables are unhooked so they no longer raise this sheet's
                            // event.
                            var.VarWorkSheetName = string.Empty;
                            var.ProjectModified -= this.VariableChanged;
                        }
                    }

                    break;
            }

            // Every collection change, including Move, Replace and Reset, is reported as needing a
            // recompile.
            this.ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }

        /// <summary>
        /// Change the variables worksheet name.
        /// </summary>
        private void ChangeVarsWorkSheetName()
        {
            foreach (Variable var in this.variableWorkSheet)
            {
                var.VarWorkSheetName = this.name;
            }
        }

        /// <summary>
        /// Try get variable by address.
        /// </summary>
        /// <param name="address">The variable address.</param>
        /// <param name="variable">The variable of the variable worksheet.</param>
        /// <returns>Finding the variable has or not.</returns>
        public bool TryGetVariableByAddress(string address, out Variable variable)
        {
            // Null or empty addresses never match, so variables without an address are not
            // returned.
            if (string.IsNullOrEmpty(address))
            {
                variable = null;
                return false;
            }

            variable = this.variableWorkSheet.FirstOrDefault(x => string.Equals(x.Address, address, StringComparison.OrdinalIgnoreCase));
            return variable != null;
        }

        #region IFindReplace implementation
        /// <summary>
        /// Finds all.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>Find part results.</returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<ProgrammingFindResultInfo> resultInfos = new List<ProgrammingFindResultInfo>();
            // Worksheets are skipped in ST look-at mode.
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ST)
            {
                return resultInfos;
            }

            // Unlike the ST check just above, this check tolerates a null info.
            if (string.IsNullOrEmpty(info?.FindEditorValue))
            {
                return resultInfos;
            }

            string allString = info.CurrentDevice + " " + this.Name;
            Regex findEditorRegex = StringMatch.GetRegEx(info, false);
            var variableList = this.VariableWorkSheet;
            if (variableList != null && variableList.Any())
            {
                string rowStr = UIFrameworkManager.LanguageManager.GetString("PRG_VarLine");
                for (int i = 0; i < variableList.Count(); i++)
                {
                    Variable var = variableList.ElementAt(i);
                    string name = var.Name;
                    string address = var.Address;
                    string comment = var.Comment;
                    string type = var.DataType.ToString();
                    // Name, address, comment, type and initial value all take part in a find
                    // match.
                    string initValue = var.InitialValue.ToString();
                    if (findEditorRegex.Match(name).Success
                        || findEditorRegex.Match(address).Success
                        || findEditorRegex.Match(comment).Success
                        || findEditorRegex.Match(type).Success
                        || findEditorRegex.Match(initValue).Success)
                    {
                        ProgramLocation location = new ProgramLocation(this.Name, name, i, Guid.Empty)
                        {
                            Position = Position.VariableTable
                        };
                        // Rows are shown one-based, so the variable at index 0 appears as row 1.
                        var programmingFindResultInfo = new ProgrammingFindResultInfo(allString + " " + rowStr + " (" + (i + 1) + ") " + this.GetVariableRowString(var))
                        {
                            ProgramLocation = location,
                            ProgrammingViewManagerType = this.GetViewManagerType()
                        };
                        resultInfos.Add(programmingFindResultInfo);
                    }
                }
            }

            return resultInfos;
        }

        /// <summary>
        /// Builds a declaration-style line such as "X AT addr : INT := 5 ; (* note *)". The builder
        /// is reused, so the returned string must be taken before the next call.
        /// </summary>
        protected string GetVariableRowString(Variable variable)
        {
            sb1.Clear();
            sb1.Append(variable.Name);
            // The AT part is left out for addresses starting with W or U in either case.
            if (!string.IsNullOrWhiteSpace(variable.Address) && !variable.Address[0].EqualsIgnoreCase('W') && !variable.Address[0].EqualsIgnoreCase('U'))
            {
                sb1.Append(" AT ");
                sb1.Append(variable.Address);
            }

            string dataType = variable.DataType.ToString();
            if (!string.IsNullOrWhiteSpace(dataType))
            {
                sb1.Append(" : ");
                sb1.Append(dataType);
            }

            string initialValue = variable.InitialValue.ToString();
            if (!string.IsNullOrWhiteSpace(initialValue))
            {
                sb1.Append(" := ");
                sb1.Append(initialValue);
            }

            sb1.Append(" ;");
            if (!string.IsNullOrWhiteSpace(variable.Comment))
            {
                sb1.Append(" (* ");
                sb1.Append(variable.Comment);
                sb1.Append(" *) ");
            }

            return sb1.ToString();
        }
        private StringBuilder sb1 = new StringBuilder();

        /// <summary>
        /// Finds the next.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>Whether found it or not.</returns>
        public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// Replaces the specified information.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>Whether this source is replaced or not.</returns>
        public bool Replace(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// Replaces all.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>Replace the same string in this WorkSheet.</returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            List<ProgrammingFindResultInfo> resultInfos = new List<ProgrammingFindResultInfo>();

            // Batch mode is any non-empty list of register pairs; it changes addresses only and
            // leaves names and comments alone.
            bool isSearchReplaceBatchMode = info?.BatchRegisterPairs?.Any() == true;
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.ST)
            {
                return resultInfos;
            }

            // Outside batch mode, a blank find or replace text means nothing is replaced.
            bool isNotSearchingEmptyString = string.IsNullOrWhiteSpace(info?.FindEditorValue)
                            || string.IsNullOrWhiteSpace(info?.ReplaceEditorValue);
            if (!isSearchReplaceBatchMode && isNotSearchingEmptyString)
            {
                return resultInfos;
            }

            string allString = info.CurrentDevice + " " + this.Name;
            Regex findEditorRegex = isSearchReplaceBatchMode ? StringMatch.GetBatchRegEx(info, true) : StringMatch.GetRegEx(info, false);

            var variableList = this.VariableWorkSheet;
            // A read-only sheet yields no replacements and no results.
            if (findEditorRegex != null && !IsReadOnly && (variableList != null && variableList.Any()))
            {
                Regex replaceEditorRegex = StringMatch.GetRegEx(info, true);
                string rowStr = UIFrameworkManager.LanguageManager.GetString("PRG_VarLine");
                for (int i = 0; i < variableList.Count(); i++)
                {
                    Variable var = variableList.ElementAt(i);
                    string name = var.Name;
                    string address = var.Address;
                    string comment = var.Comment;
                    bool isChanged = false;
                    bool isSymbolDeclared = false;
                    string nameModified = string.Empty;

                    if (findEditorRegex.Match(name).Success && !isSearchReplaceBatchMode)
                    {
                        nameModified = replaceEditorRegex.Replace(name, info.ReplaceEditorValue);
                        // A new name must pass the name check with a limit of 42, be an accepted
                        // object name, and not be parsable as an address; a name failing any check
                        // is left unchanged and not reported.
                        if (ValidationNameHelper.GetNameError(nameModified, 42) == null)
                        {
                            if (this.KeyWordManager_IsValidObjectName?.Invoke(nameModified) ?? true)
                            {
                                if (this.AddressManager?.IsValidUserKeyinVarAddressInTag(nameModified) != true)
                                {
                                    // A name already in use is not applied, but the row is still
                                    // reported with the already-declared notice.
                                    if (this.CheckNameDuplicated?.Invoke(nameModified) == true)
                                    {
                                        isSymbolDeclared = true;
                                    }
                                    else
                                    {
                                        variableList[i].Name = nameModified;
                                    }

                                    isChanged = true;
                                }
                            }
                        }
                    }

                    // Comments are replaced without any validation.
                    if (findEditorRegex.Match(comment).Success && !isSearchReplaceBatchMode)
                    {
                        variableList[i].Comment = replaceEditorRegex.Replace(comment, info.ReplaceEditorValue);
                        isChanged = true;
                    }
                    if (findEditorRegex.Match(address).Success)
                    {
                        string newAddress = string.Empty;

                        if (isSearchReplaceBatchMode)
                        {
                            // In batch mode a new address is computed only when the current
                            // address equals a pair's first item, ignoring case; otherwise
                            // newAddress stays empty.
                            if(info.BatchRegisterPairs.FirstOrDefault(x=>x.Item1.Equals(address, StringComparison.InvariantCultureIgnoreCase)) != null)
                            {
                                newAddress = BatchReplaceUtility.GetBatchReplaceNewExpression(address, info);
                            }
                        }
                        else
                        {
                            newAddress = replaceEditorRegex.Replace(address, info.ReplaceEditorValue);
                        }
                        // The address is written when valid or when no address manager is set; the
                        // check takes the variable's retain flag into account.
                        if (this.AddressManager?.IsValidVarAddressInTag(newAddress, true, variableList[i].IsRetain) != false)
                        {
                            variableList[i].Address = newAddress;
                            isChanged = true;
                        }
                    }
                    if (isChanged)
                    {
                        ProgramLocation location = new ProgramLocation(this.Name, variableList[i].Name, i, Guid.Empty)
                        {
                            Position = Position.VariableTable
                        };
                        string duplicatedInfo = string.Empty;
                        if (isSymbolDeclared)
                        {
                            duplicatedInfo = " ( " + string.Format(UIFrameworkManager.LanguageManager.GetString("PRG_SYMBOL_ALREADY_DECLARED_CANNOT_REPLACE"), nameModified) + " )";
                        }
                        // The row text is built after the changes, so it shows the new values.
                        var programmingFindResultInfo = new ProgrammingFindResultInfo(allString + " " + rowStr + " (" + (i + 1) + ") " + this.GetVariableRowString(var) + duplicatedInfo)
                        {
                            ProgramLocation = location,
                            ProgrammingViewManagerType = this.GetViewManagerType()
                        };
                        resultInfos.Add(programmingFindResultInfo);
                    }
                }
            }

            return resultInfos;
        }


        /// <summary>
        /// Gets the view manager type.
        /// </summary>
        public ProgrammingViewManagerType GetViewManagerType()
        {
            // Local sheets open in the FB view; every other sheet opens as a global variable list.
            if (this is LocalVarWorkSheet)
            {
                return ProgrammingViewManagerType.FB;
            }
            else
            {
                return ProgrammingViewManagerType.GlobalVarWorkSheet;
            }
        }
        #endregion
    }
}
