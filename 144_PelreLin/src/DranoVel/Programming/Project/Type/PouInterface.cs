using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// POU Interface
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(PouInterface))]
    public class PouInterface : IXMLObject
    {
        /// <summary>
        /// The local variables.
        /// </summary>
        private LocalVarWorkSheet localVariables;

        /// <summary>
        /// The return type.
        /// </summary>
        private BaseType returnType;

        /// <summary>
        /// The local variables by name, case insensitive.
        /// </summary>
        private Dictionary<string, Variable> localVarWorkSheetDictionary = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Initializes a new instance of the <see cref="PouInterface"/> class.
        /// </summary>
        /// <param name="localVariables">The local variables.</param>
        [ImportingConstructor]
        public PouInterface(LocalVarWorkSheet localVariables)
        {
            // LocalVariables must not be null; its sheet's CollectionChanged is subscribed
            // straight away.
            this.localVariables = localVariables;

            // save all variables to hash table
            localVariables.VariableWorkSheet.CollectionChanged += this.VariableWorkSheet_CollectionChanged;
        }

        /// <summary>
        /// Gets or sets the return type.
        /// </summary>
        /// <value>
        /// The return type.
        /// </value>
        public BaseType ReturnType
        {
            get => this.returnType;

            set => this.returnType = value;
        }

        /// <summary>
        /// Gets the variable work sheet.
        /// </summary>
        /// <returns>Variable work sheet</returns>
        public VarWorkSheet GetVarWorkSheet()
        {
            return this.localVariables;
        }

        /// <summary>
        /// Adds a variable to the list.
        /// </summary>
        /// <param name="var">The variable.</param>
        public void AddVariable(Variable var)
        {
            this.localVariables.AddVariable(var);
        }

        /// <summary>
        /// Removes the variable from list.
        /// </summary>
        /// <param name="var">The variable.</param>
        public void RemoveVariable(Variable var)
        {
            this.localVariables.RemoveVariable(var);
        }

        /// <summary>
        /// Appends the compile XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendCompileXml(XElement source)
        {
            var localNameSpaceTag = new XElement(PLCopenXMLTag.Interface);

            // Export ReturnType
            if (this.returnType != null)
            {
                // The return type is written before the variables and is left out entirely when it
                // is null.
                var returnTag = new XElement(PLCopenXMLTag.ReturnType);
                this.returnType.AppendXml(returnTag);
                localNameSpaceTag.Add(returnTag);
            }

            // Export Variables
            this.localVariables.AppendCompileXml(localNameSpaceTag);

            source.Add(localNameSpaceTag);
        }

        /// <summary>
        /// Appends the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public void AppendXml(XElement source)
        {
            var localNameSpaceTag = new XElement(PLCopenXMLTag.Interface);

            // Export ReturnType
            if (this.returnType != null)
            {
                var returnTag = new XElement(PLCopenXMLTag.ReturnType);
                this.returnType.AppendXml(returnTag);
                localNameSpaceTag.Add(returnTag);
            }

            // Export Variables
            this.localVariables.AppendXml(localNameSpaceTag);

            source.Add(localNameSpaceTag);
        }

        /// <summary>
        /// Parse Xml content
        /// </summary>
        /// <param name="source">The source.</param>
        public void ParseXml(XElement source)
        {
            // Nothing to do
        }

        /// <summary>
        /// Checks the name duplicated.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>true where the value exist</returns>
        public bool CheckNameDuplicated(string name)
        {
            // Lookup ignores case, so "Count" and "COUNT" are treated as duplicates of each other.
            return this.localVarWorkSheetDictionary.ContainsKey(name);
        }

        /// <summary>
        /// Adds the variable name to dictionary.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NameChangedEventArgs"/> instance containing the event data.</param>
        private void AddVariableNameToDictionary(object sender, NameChangedEventArgs e)
        {
            // A change that only alters letter case keeps the existing key. On a real rename the
            // new name is indexed only if it is free, so a variable renamed onto a name already
            // taken is not indexed under that name.
            if (!e.OldItem.EqualsIgnoreCase(e.NewItem))
            {
                if (!this.localVarWorkSheetDictionary.ContainsKey(e.NewItem))
                {
                    this.localVarWorkSheetDictionary.Add(e.NewItem, sender as Variable);
                }
            }
        }

        /// <summary>
        /// Removes the old variable name in dictionary.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NameChangedEventArgs"/> instance containing the event data.</param>
        private void RemoveOldVariableNameInDictionary(object sender, NameChangedEventArgs e)
        {
            // The old key is dropped without checking which variable it belongs to.
            if (!e.OldItem.EqualsIgnoreCase(e.NewItem))
            {
                this.localVarWorkSheetDictionary.Remove(e.OldItem);
            }
        }

        /// <summary>
        /// Variables the work sheet collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void VariableWorkSheet_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Variable var in e.NewItems)
                {
                    // Add variable's name changed event
                    if (!this.localVarWorkSheetDictionary.ContainsKey(var.Name))
                    {
                        this.localVarWorkSheetDictionary.Add(var.Name, var);
                    }

                    var.VariableNameChanged += this.AddVariableNameToDictionary;
                    // On a rename the add handler runs before the remove handler, so the new key
                    // is inserted while the old key is still present.
                    var.VariableNameChanged += this.RemoveOldVariableNameInDictionary;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable localVariable in e.OldItems)
                {
                    // Finds the variable by reference. FirstOrDefault gives a default pair with a
                    // null key when the variable has no entry, and that case is skipped below.
                    var key = this.localVarWorkSheetDictionary.Where(item => item.Value == localVariable).FirstOrDefault().Key;

                    // Name-change handlers stay attached to removed variables, so a removed
                    // variable that is later renamed still changes this index.
                    if (!string.IsNullOrEmpty(key))
                    {
                        this.localVarWorkSheetDictionary.Remove(key);
                    }
                }
            }
        }
    }
}
