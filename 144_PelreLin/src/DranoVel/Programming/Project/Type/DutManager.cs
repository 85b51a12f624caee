using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.Type
{
    /// <summary>
    /// Global data types in a project.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(DutManager))]
    public class DutManager : IXMLObject
    {
        /// <summary>
        /// Global data types in a project.
        /// </summary>
        private ObservableCollection<DataType> dataTypeList = new ObservableCollection<DataType>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DutManager" /> class.
        /// </summary>
        public DutManager()
        {
            // Adding or removing a type from the collection raises the handler below, which
            // attaches or detaches the per-item property listener and reports a structural change.
            // Types put in any other way are not watched.
            this.dataTypeList.CollectionChanged += this.DutCollectionChanged;
        }

        /// <summary>
        /// Occurred when project is modified
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Gets all of the declaration for data types in a project.
        /// </summary>
        public ObservableCollection<DataType> DataTypeList => this.dataTypeList;

        /// <summary>
        /// Gets or sets a value indicating whether the POUs has been external implemented.
        /// </summary>
        public bool CanExternalImplement { get; set; }

        /// <summary>
        /// Add a data type item into the data type collection
        /// </summary>
        /// <param name="dataType">A data type item.</param>
        public void AddDataType(DataType dataType)
        {
            // Duplicate names are not rejected here. Lookups by name return the first match in
            // list order, so a later type with the same name, ignoring case, is never found by
            // name.
            this.dataTypeList.Add(dataType);
        }

        /// <summary>
        /// Remove a data type item from the data type collection
        /// </summary>
        /// <param name="dataType">The data type instance that needs to be removed</param>
        public void RemoveDataType(DataType dataType)
        {
            // Removing an instance that is not in the list does nothing and raises no collection
            // change, so no modification is reported.
            this.dataTypeList.Remove(dataType);
        }

        /// <summary>
        /// Check the DUT named 'name' exists
        /// </summary>
        /// <param name="name">the name of variable type</param>
        /// <returns>Return true sucess</returns>
        public bool IsDutExist(string name)
        {
            // Names match without regard to case, so "MyEnum" and "MYENUM" count as the same type.
            foreach (DataType dut in this.dataTypeList)
            {
                if (dut.Name.EqualsIgnoreCase(name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the specified user data type.
        /// </summary>
        /// <param name="typeName">Name of type.</param>
        /// <param name="dataType">Type of data.</param>
        /// <returns>Returns data type, if successed, returns true</returns>
        public bool TryGetDut(string typeName, out DataType dataType)
        {
            // The first case-insensitive match wins. When nothing matches, the out value is set to
            // null and the method returns false.
            foreach (DataType typeItem in this.dataTypeList)
            {
                if (typeItem.Name.EqualsIgnoreCase(typeName))
                {
                    dataType = typeItem;
                    return true;
                }
            }

            dataType = null;
            return false;
        }

        /// <summary>
        /// Get Dut type's last element Variable
        /// </summary>
        /// <param name="dutType">Dut type</param>
        /// <param name="nextElements">element's name</param>
        /// <returns>Variable instance</returns>
        public Variable TryGetDutLastElement(DataType dutType, string[] nextElements)
        {
            // Stays null when the first name in the path is not an element of the type, or when
            // the base type is neither a union nor a struct.
            Variable variableItem = null;

            // nextElements must hold at least one name, because index 0 is read without a length
            // check. Union members are looked up only at the top level and never followed into
            // nested types.
            if (dutType.BaseType is UnionType)
            {
                if ((dutType.BaseType as UnionType).TryGetElement(nextElements[0], out variableItem))
                {
                }
            }
            else if (dutType.BaseType is StructType)
            {
                // For a struct, a path like { "a", "b" } first resolves "a". If more names follow,
                // the type of "a" is looked up as a project type and resolved against the
                // remaining names { "b" }.
                if ((dutType.BaseType as StructType).TryGetElement(nextElements[0], out variableItem))
                {
                    // get nested struct type element
                    if (nextElements.Length > 1)
                    {
                        // If the element's type is not a DerivedType this stays empty, the type
                        // lookup below fails, and the element found for the first name is
                        // returned.
                        string nestedTypeName = string.Empty;

                        if ((dutType.BaseType is UnionType) &&
                            (dutType.BaseType as UnionType).TryGetElement(nextElements[0], out variableItem))
                        {
                            if (variableItem.DataType is DerivedType)
                            {
                                nestedTypeName = (variableItem.DataType as DerivedType).Name;
                            }
                        }
                        else if ((dutType.BaseType is StructType) &&
                                 (dutType.BaseType as StructType).TryGetElement(nextElements[0], out variableItem))
                        {
                            if (variableItem.DataType is DerivedType)
                            {
                                nestedTypeName = (variableItem.DataType as DerivedType).Name;
                            }
                        }

                        // The out parameter overwrites dutType, so the recursion runs on the
                        // nested type. When the nested type is not a project type, the result is
                        // the element matched one level up.
                        if (this.TryGetDut(nestedTypeName, out dutType))
                        {
                            // Keeps everything but the first name. For example, a path of length 3
                            // becomes the last 2 names for the next level.
                            int resLength = nextElements.Length - 1;
                            nextElements = nextElements.Skip(1).Take(resLength).ToArray();
                            variableItem = this.TryGetDutLastElement(dutType, nextElements);
                        }
                    }
                }
            }

            return variableItem;
        }

        /// <summary>
        /// Check enum type value defined in struct type
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <param name="enumValue">Enum type</param>
        /// <param name="enumType">Name of enum type</param>
        /// <returns>Exsit enum value</returns>
        public bool GetEnumDefined(string typeName, int enumValue, ref string enumType)
        {
            // Returns false when the type is unknown, is not an enum, or has no item with this
            // value. In those cases enumType is left unchanged.
            bool isDefined = false;
            if (this.TryGetDut(typeName, out DataType dutType))
            {
                if ((dutType.BaseType is EnumType) == false)
                {
                    return isDefined;
                }

                foreach (var item in (dutType.BaseType as EnumType).EnumBody)
                {
                    // A null item value never equals enumValue, so items with no value are
                    // skipped.
                    if (item != null && item.ItemValue == enumValue)
                    {
                        enumType = item.Name;
                        return true;
                    }
                }
            }

            return isDefined;
        }

        /// <summary>
        /// Check enum type value defined in struct type
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <param name="enumType">Enum type</param>
        /// <param name="enumValue">Enum value</param>
        /// <returns>Exsit enum value</returns>
        public bool GetEnumValue(string typeName, string enumType, ref int enumValue)
        {
            // enumValue is written only on a match and is otherwise left as passed in.
            bool isDefined = false;
            if (this.TryGetDut(typeName, out DataType dutType))
            {
                if ((dutType.BaseType is EnumType) == false)
                {
                    return isDefined;
                }

                // An item without a value takes the previous item's value plus one, counting from 0.
                int nextValue = 0;
                foreach (var item in (dutType.BaseType as EnumType).EnumBody)
                {
                    // Compares names with ToUpper instead of the case-insensitive helper. Null
                    // items and null names are skipped, but enumType itself must not be null.
                    if (item?.Name?.ToUpper() == enumType.ToUpper())
                    {
                        enumValue = item.ItemValue ?? nextValue;
                        return true;
                    }

                    nextValue = (item?.ItemValue ?? nextValue) + 1;
                }
            }

            return isDefined;
        }

        /// <summary>
        /// Check enum type defined
        /// </summary>
        /// <param name="typeName">type name</param>
        /// <param name="enumType">Enum type</param>
        /// <returns>Exsit enum type</returns>
        public bool IsEnumDefined(string typeName, string enumType)
        {
            // Unlike GetEnumValue, this does not check for null items or null item names before
            // comparing.
            if (this.TryGetDut(typeName, out DataType dutType))
            {
                if ((dutType.BaseType is EnumType) == false)
                {
                    return false;
                }

                foreach (var item in (dutType.BaseType as EnumType).EnumBody)
                {
                    if (item.Name.ToUpper() == enumType.ToUpper())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Check enum type defined
        /// </summary>
        /// <param name="enumType">Enum type</param>
        /// <returns>Exsit enum type</returns>
        public bool IsEnumDefined(string enumType)
        {
            // Checks only for an enum type with this name. Its items are not examined.
            foreach (var dutType in this.dataTypeList)
            {
                if ((dutType.BaseType is EnumType) && dutType.Name.EqualsIgnoreCase(enumType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check struct type defined
        /// </summary>
        /// <param name="structType">struct type</param>
        /// <returns>Exsit struct type</returns>
        public bool IsStructDefined(string structType)
        {
            foreach (var dutType in this.dataTypeList)
            {
                if ((dutType.BaseType is StructType) && dutType.Name.EqualsIgnoreCase(structType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check union type defined
        /// </summary>
        /// <param name="unionType">union type</param>
        /// <returns>Exsit union type</returns>
        public bool IsUnionDefined(string unionType)
        {
            foreach (var dutType in this.dataTypeList)
            {
                if ((dutType.BaseType is UnionType) && dutType.Name.EqualsIgnoreCase(unionType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Generate element for xml file..
        /// </summary>
        /// <param name="source">The xml element.</param>
        public void AppendCompileXml(System.Xml.Linq.XElement source)
        {
            // All types are placed under a single data-types element, in list order, and that
            // element is added to source even when the list is empty.
            var dutTypeList = new System.Xml.Linq.XElement(PLCopenXMLTag.DataTypes);

            foreach (var dutType in this.dataTypeList)
            {
                dutType.AppendCompileXml(dutTypeList);
            }

            source.Add(dutTypeList);
        }

        /// <summary>
        /// Generate project xml file.
        /// </summary>
        /// <param name="source">The Xml element to be added.</param>
        public void AppendXml(System.Xml.Linq.XElement source)
        {
            // Same layout as the compile output, except each type writes itself through AppendXml.
            var dutTypeList = new System.Xml.Linq.XElement(PLCopenXMLTag.DataTypes);

            foreach (var dutType in this.dataTypeList)
            {
                dutType.AppendXml(dutTypeList);
            }

            source.Add(dutTypeList);
        }

        /// <summary>
        /// Parse the project xml file.
        /// </summary>
        /// <param name="source">The Xml element to be parsed.</param>
        public void ParseXml(System.Xml.Linq.XElement source)
        {
        }

        /// <summary>
        /// Dut property changed event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event parameter</param>
        private void DutChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to Name or CodeSection is reported with true. Any other property change on
            // a type is still reported, but with false.
            if (e.PropertyName == "Name" || e.PropertyName == "CodeSection")
            {
                this.ProjectModified?.Invoke(sender, new ProjectModifiedEventArgs(true));
                return;
            }

            this.ProjectModified?.Invoke(sender, new ProjectModifiedEventArgs(false));
        }

        /// <summary>
        /// Occurs when the data type collection is changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void DutCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Replace, Move and Reset actions fall through without changing subscriptions. An item
            // swapped in by Replace stays unwatched, and one swapped out stays subscribed.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Register the property changed event.
                foreach (DataType dut in e.NewItems)
                {
                    dut.PropertyChanged += this.DutChanged;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // UnRegister the property changed event.
                foreach (DataType dut in e.OldItems)
                {
                    dut.PropertyChanged -= this.DutChanged;
                }
            }

            // Every kind of collection change is reported as a structural change, including the
            // actions not handled above.
            this.ProjectModified?.Invoke(this, new ProjectModifiedEventArgs(true));
        }
    }
}
