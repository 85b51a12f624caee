/*
 * Models one row of an EIP parameter tree: a localized name, a value, per-port link details, an
 * edit flag and child rows. Each row keeps its Name in step with the active language by rebuilding
 * it from NameKeyString plus an optional index. Lookups into the tree compare against that same
 * rebuilt text. Picking an IP configuration type writes its description into Value and turns
 * editing on or off for the rows listed in SyncItem, with a separate rule for the host name row.
 * ClearItemValue resets the row through the same selection setters, so the sync rows follow along.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Property values are held through the base class GetProperty and SetProperty calls rather
    /// than through backing fields declared here.
    /// </summary>
    public class EIPParameterItem : UIViewModelBase
    {
        public string Name
        {
            get { return GetProperty(() => Name); }
            set { SetProperty(() => Name, value); }
        }
        public string Value
        {
            get { return GetProperty(() => Value); }
            set { SetProperty(() => Value, value); }
        }
        /// <summary>
        /// Port is -1 for rows built by the two name-based constructors; only the port constructor
        /// sets a real value.
        /// </summary>
        public int Port
        {
            get { return GetProperty(() => Port); }
            set { SetProperty(() => Port, value); }
        }
        public string LinkStatus
        {
            get { return GetProperty(() => LinkStatus); }
            set { SetProperty(() => LinkStatus, value); }
        }
        public string Speed
        {
            get { return GetProperty(() => Speed); }
            set { SetProperty(() => Speed, value); }
        }
        public string Duplex
        {
            get { return GetProperty(() => Duplex); }
            set { SetProperty(() => Duplex, value); }
        }
        public string NegotiationStatus
        {
            get { return GetProperty(() => NegotiationStatus); }
            set { SetProperty(() => NegotiationStatus, value); }
        }
        public string HardwareFault
        {
            get { return GetProperty(() => HardwareFault); }
            set { SetProperty(() => HardwareFault, value); }
        }
        public bool IsEnableEdit
        {
            get { return GetProperty(() => IsEnableEdit); }
            set { SetProperty(() => IsEnableEdit, value); }
        }

        /// <summary>
        /// True when no parent is assigned; none of the constructors set ParentItem, so a new item
        /// counts as a root until a caller links it.
        /// </summary>
        public bool IsRootItem { get { return ParentItem == null; } }

        public EIPParameterItem ParentItem { get; set; }
        public List<EIPParameterItem> ChildItems { get; set; }
        public int ChildItemCount { get { return ChildItems.Count; } }

        /// <summary>
        /// Peer rows whose IsEnableEdit follows this row's IP configuration selection; every
        /// constructor starts it as an empty list.
        /// </summary>
        public List<EIPParameterItem> SyncItem { get; set; }

        public string NameKeyString { get; set; }
        /// <summary>
        /// Suffix appended to the localized name, where -1 means no suffix. The port constructor
        /// leaves it at its default 0, but that path never builds a name because NameKeyString
        /// stays null.
        /// </summary>
        int itemIndex;
        public SelectTemplateType SelectTemplateType
        {
            get { return GetProperty(() => SelectTemplateType); }
            set 
            { 
                SetProperty(() => SelectTemplateType, value); 
            }
        }

        List<EnumToMultiLanguage<IPConfiguredType>> ipConfigTypeItemSources;
        public IEnumerable<EnumToMultiLanguage<IPConfiguredType>> IPConfigTypeItemSources
        {
            get
            {
                // Built on first read and cached, so later reads return the same instances; each
                // item keeps its own list.
                if (ipConfigTypeItemSources == null)
                {
                    ipConfigTypeItemSources = new List<EnumToMultiLanguage<IPConfiguredType>>();
                    var languageItems = Enum.GetValues(typeof(IPConfiguredType)).Cast<IPConfiguredType>();
                    foreach (var item in languageItems)
                    {
                        ipConfigTypeItemSources.Add(new EnumToMultiLanguage<IPConfiguredType>(item));
                    }
                }
                return ipConfigTypeItemSources;
            }
        }              

        public EnumToMultiLanguage<IPConfiguredType> SelectedIPConfigTypeItem
        {
            get { return GetProperty(() => SelectedIPConfigTypeItem); }
            set
            {
                if (value != null)
                {
                    // Value takes the description of the chosen type before the selection itself
                    // is stored.
                    Value = value.Description;
                    SetProperty(() => SelectedIPConfigTypeItem, value);

                    EIPParameterItem hostNameEIPParameterItem = null;
                    // Static enables every other row in SyncItem and any other type disables them.
                    // Rows are matched by Name, so a sync row sharing this row's name, including
                    // this row itself, is left untouched.
                    if(value.Value == IPConfiguredType.Static)
                    {
                        foreach (var syncItem in SyncItem)
                        {
                            if (Name != syncItem.Name)
                            {
                                syncItem.IsEnableEdit = true;
                                // The host name row is recognised by comparing with the current
                                // localized text, so it is found only when its Name was built in
                                // the active language.
                                if (syncItem.Name == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_HOSTNAME"))
                                {
                                    hostNameEIPParameterItem = syncItem;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (var syncItem in SyncItem)
                        {
                            if (Name != syncItem.Name)
                            {
                                syncItem.IsEnableEdit = false;
                                if (syncItem.Name == UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_ITEM_HOSTNAME"))
                                {
                                    hostNameEIPParameterItem = syncItem;
                                }
                            }
                        }
                    }
                    // Overrides the state just set for the host name row: it becomes editable only
                    // when every row in its own SyncItem list shows the Static description, and an
                    // empty list makes it editable. Example: with two IP-type rows feeding it, one
                    // at Static and one at DHCP, it stays read-only even after this row picks
                    // Static.
                    if (hostNameEIPParameterItem != null)
                    {
                        hostNameEIPParameterItem.IsEnableEdit = hostNameEIPParameterItem.SyncItem.All(x => x.Value == EnumHelper.GetLanguageDescription<IPConfiguredType>(IPConfiguredType.Static));
                    }
                }
                else
                {
                    // Clearing the selection empties Value and disables the other sync rows; the
                    // host name rule is not applied on this path.
                    Value = string.Empty;
                    SetProperty(() => SelectedIPConfigTypeItem, value);
                    foreach (var syncItem in SyncItem)
                    {
                        if (Name != syncItem.Name)
                        {
                            syncItem.IsEnableEdit = false;
                        }
                    }
                }
            }
        }

        List<EnumToMultiLanguage<DLRSupervisorMode>> dlrSupervisorMode;
        public IEnumerable<EnumToMultiLanguage<DLRSupervisorMode>> DLRSupervisorModeItemSources
        {
            get
            {
                if (dlrSupervisorMode == null)
                {
                    dlrSupervisorMode = new List<EnumToMultiLanguage<DLRSupervisorMode>>();
                    var languageItems = Enum.GetValues(typeof(DLRSupervisorMode)).Cast<DLRSupervisorMode>();
                    foreach (var item in languageItems)
                    {
                        dlrSupervisorMode.Add(new EnumToMultiLanguage<DLRSupervisorMode>(item));
                    }
                }
                return dlrSupervisorMode;
            }
        }

        public EnumToMultiLanguage<DLRSupervisorMode> SelectedDLRSupervisorModeItem
        {
            get { return GetProperty(() => SelectedDLRSupervisorModeItem); }
            set
            {
                if (value != null)
                {
                    // As with the IP type, the chosen mode's description becomes Value, but no
                    // other rows are affected.
                    Value = value.Description;
                    SetProperty(() => SelectedDLRSupervisorModeItem, value);
                }
                else
                {
                    Value = string.Empty;
                    SetProperty(() => SelectedDLRSupervisorModeItem, value);
                }
            }
        }

        /// <summary>
        /// Only appends to ChildItems; the child's ParentItem is not set here.
        /// </summary>
        public virtual void SetChildItem(EIPParameterItem item)
        {
            ChildItems.Add(item);
        }

        public virtual void ClearItemValue()
        {
            Value = string.Empty;
            // A selection is reset only when one exists, because assigning null runs the setter's
            // side effects, such as disabling the sync rows, even when nothing was chosen.
            if (SelectedIPConfigTypeItem != null)
            {
                SelectedIPConfigTypeItem = null;
            }
            if (SelectedDLRSupervisorModeItem != null)
            {
                SelectedDLRSupervisorModeItem = null;
            }
            LinkStatus = string.Empty;
            Speed = string.Empty;
            Duplex = string.Empty;
            NegotiationStatus = string.Empty;
            HardwareFault = string.Empty;
        }

        /// <summary>
        /// Searches below item, never item itself. It checks the direct children by localized name
        /// first, then each child's subtree depth first. It returns the first match, or null when
        /// nothing matches or item has no children.
        /// </summary>
        public EIPParameterItem GetChildItemByRecursive(EIPParameterItem item, string nameKeyString)
        {
            EIPParameterItem result = null;
            if (item.ChildItemCount > 0)
            {
                // The key is resolved again for each child compared, using the current language.
                result = item.ChildItems.FirstOrDefault(s => s.Name == UIFrameworkManager.LanguageManager.GetString(nameKeyString));
                if (result == null)
                {
                    foreach (var child in item.ChildItems)
                    {
                        result = GetChildItemByRecursive(child, nameKeyString);
                        if (result != null)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same search, but the target name is the localized text followed by index, matching names
        /// built by the index constructor. Example: if the key resolves to "Port" and index is 2,
        /// it looks for "Port2".
        /// </summary>
        public EIPParameterItem GetChildItemByRecursive(EIPParameterItem item, string nameKeyString, int index)
        {
            EIPParameterItem result = null;
            if (item.ChildItemCount > 0)
            {
                result = item.ChildItems.FirstOrDefault(s => s.Name == UIFrameworkManager.LanguageManager.GetString(nameKeyString) + index.ToString());
                if (result == null)
                {
                    foreach (var child in item.ChildItems)
                    {
                        result = GetChildItemByRecursive(child, nameKeyString, index);
                        if (result != null)
                        {
                            break;
                        }
                    }
                }
            }
            return result;
        }

        protected override void OnLanguageChanged()
        {
            // Rows built by the port constructor have no key and keep their empty name.
            if (string.IsNullOrEmpty(NameKeyString))
            {
                return;
            }
            Name = UIFrameworkManager.LanguageManager.GetString(NameKeyString);
            // Only a non-negative index is appended, so the -1 set by the key constructor yields
            // the bare localized text.
            if (itemIndex >= 0)
            {
                Name = Name + itemIndex;
            }
        }

        /// <summary>
        /// Read-only text row whose name carries a numeric suffix; Value starts empty.
        /// </summary>
        public EIPParameterItem(int itemIndex, string nameKeyString)
        {
            IsEnableEdit = false;
            SelectTemplateType = SelectTemplateType.TextReadonly;

            this.itemIndex = itemIndex;
            NameKeyString = nameKeyString;
            // Runs after itemIndex and NameKeyString are assigned, since the name is built from
            // both.
            OnLanguageChanged();
            Value = string.Empty;                    

            Port = -1;
            LinkStatus = string.Empty;
            Speed = string.Empty;
            Duplex = string.Empty;
            NegotiationStatus = string.Empty;
            HardwareFault = string.Empty;
            ChildItems = new List<EIPParameterItem>();
            SyncItem = new List<EIPParameterItem>();
        }

        /// <summary>
        /// Row named from a key with no suffix; the caller may make it editable and choose its
        /// template and initial value.
        /// </summary>
        public EIPParameterItem(string nameKeyString, string value = "", bool isEnableEdit = false, SelectTemplateType selectTemplateType = SelectTemplateType.TextReadonly)
        {
            IsEnableEdit = isEnableEdit;
            SelectTemplateType = selectTemplateType;

            itemIndex = -1;
            NameKeyString = nameKeyString;
            OnLanguageChanged();
            Value = value;

            Port = -1;
            LinkStatus = string.Empty;
            Speed = string.Empty;
            Duplex = string.Empty;
            NegotiationStatus = string.Empty;
            HardwareFault = string.Empty;
            ChildItems = new List<EIPParameterItem>();
            SyncItem = new List<EIPParameterItem>();
        }

        /// <summary>
        /// Port status row with no name key, so its Name stays empty across language changes.
        /// </summary>
        public EIPParameterItem(int port, string linkStatus = "", string speed = "", string duplex = "", string negotiationStatus = "", string hardwareFault = "")
        {
            IsEnableEdit = false;
            SelectTemplateType = SelectTemplateType.TextReadonly;

            Name = string.Empty;
            Value = string.Empty;

            Port = port;
            LinkStatus = linkStatus;
            Speed = speed;
            Duplex = duplex;
            NegotiationStatus = negotiationStatus;
            HardwareFault = hardwareFault;
            ChildItems = new List<EIPParameterItem>();
            SyncItem = new List<EIPParameterItem>();
        }
    }
}
