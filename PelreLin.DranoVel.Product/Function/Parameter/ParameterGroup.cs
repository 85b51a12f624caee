using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// A node of the parameter view's group tree: a level of a device group path ("A\B\C") with the
    /// parameters of that path, its child groups and its parent.
    /// </summary>
    public class ParameterGroup : NotifyPropertyChangedModel, IDisposable
    {
        public ParameterGroup(string name, IEnumerable<IParameterItem> parameterItems, string groupPath)
        {
            Name = name;
            ParameterItems = parameterItems;
            GroupPath = groupPath;
        }

        public string Name
        {
            get { return GetProperty(() => Name); }
            set { SetProperty(() => Name, value); }
        }

        /// <summary>The group's path from the top level, its levels parted by '\'.</summary>
        public string GroupPath { get; }

        public IEnumerable<IParameterItem> ParameterItems
        {
            get { return GetProperty(() => ParameterItems); }
            set { SetProperty(() => ParameterItems, value); }
        }

        public ObservableCollection<ParameterGroup> Children { get; private set; } = new ObservableCollection<ParameterGroup>();

        public ParameterGroup Parent { get; set; }

        /// <summary>This group or the first group beneath it (depth first) with the name; null when none (added for 117).</summary>
        public ParameterGroup GetChildItemByRecursive(string name)
        {
            if (Name == name)
                return this;
            foreach (var child in Children)
            {
                var found = child.GetChildItemByRecursive(name);
                if (found != null)
                    return found;
            }
            return null;
        }


        public bool IsExpanded
        {
            get { return GetProperty(() => IsExpanded); }
            set { SetProperty(() => IsExpanded, value); }
        }

        /// <summary>True while records dragged over the group may be dropped into it.</summary>
        public bool EnableAddChild
        {
            get { return GetProperty(() => EnableAddChild); }
            set { SetProperty(() => EnableAddChild, value); }
        }

        public void Dispose()
        {
            ParameterItems = null;
            Children = null;
            Parent = null;
            DetachPropertyChanged();
        }
    }

    /// <summary>A group the user made (a customer group): it holds the parameters the user put in it.</summary>
    public class UserCustomerGroup : ParameterGroup
    {
        public UserCustomerGroup(ParameterCustomerGroup customerGroup)
            : base(customerGroup.Name, customerGroup.Parameters, customerGroup.Name)
        {
        }
    }

    /// <summary>A group of the printed parameter list, or one parameter row of it.</summary>
    public class PrintParameterGroup : IDisposable
    {
        public string UniqueName { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string ValueText { get; set; }
        public string BufferValueText { get; set; }
        public string DefaultValueText { get; set; }
        public string MinimumText { get; set; }
        public string MaximumText { get; set; }
        public ObservableCollection<PrintParameterGroup> Children { get; set; }

        public void Dispose()
        {
            Children = null;
        }
    }
}
