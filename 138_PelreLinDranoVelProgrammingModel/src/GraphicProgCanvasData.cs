/*
 * Keeps a graphical program as an ordered list of networks and passes most work on to each
 * NetworkCanvasData in turn, reading its zero-based position as the network index. The address
 * usage scan reads AllRegisterUsageList to rebuild the collected usages. That read also stamps
 * each network with its index and with Args. Each usage is then turned into an AddressUsingInfo,
 * K-prefixed ranges are expanded into one entry per device, and the result goes to the scan
 * arguments. Shared state includes networks, visibleDeviceList, decimalPlace, isShowBookmarks, the
 * undo manager and eventObject. Other members deal with visible devices, display formats, lock
 * states, bookmarks, navigation, undo and redo, and pass host callbacks to eventObject.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Undo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using static PelreLin.DranoVel.Programming.Model.ProgrammingDef;

namespace PelreLin.DranoVel.Programming.Model
{
    public partial class GraphicProgCanvasData : GraphicProgBase, IFindReplace, IAddressUsageFunction,
        IGraphicLangAddressUsages, INetworkEventObject, IDisposable
    {
        #region For usage address

        /// <summary>
        /// Used as the ParentGuid of every usage entry this canvas produces and as the key under
        /// which ScanUsingInfoEvent hands its list to the scan arguments.
        /// </summary>
        public Guid GlobalId { get; set; }

        /// <summary>
        /// ScanUsingInfoEvent sets this before it reads AllRegisterUsageList, because the getter
        /// copies it into every network.
        /// </summary>
        public ScanUsageEventArgs Args { get; set; }



        /// <summary>
        /// Each read rebuilds the collection in the same list instance. Callers holding an earlier
        /// result therefore see it cleared and refilled. Each read also writes Index, Args and
        /// NetworkIndex on the networks and their entries.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                // The list is created on first use and reused after that, so its reference stays
                // stable across reads.
                if (allRegisterUsageList == null)
                    allRegisterUsageList = new List<IGraphicLangAddressUsageInfo>();
                else
                    allRegisterUsageList.Clear();

                var idx = 0;
                // The foreach casts each element to NetworkCanvasData, so any other INetwork in
                // networks raises an InvalidCastException here.
                foreach (NetworkCanvasData obj in networks)
                {
                    obj.Index = idx;
                    obj.Args = Args;
                    allRegisterUsageList.AddRange(obj.AllRegisterUsageList);
                    // Stamps the zero-based network position onto the entries this network exposes
                    // through its reference list. For example, every entry from the third network
                    // gets NetworkIndex 2.
                    foreach (IGraphicLangAddressUsageInfo addressUsageInfo in obj.AllRegisterUsageListRef)
                    {
                        addressUsageInfo.NetworkIndex = idx;
                    }

                    idx++;
                }

                return allRegisterUsageList;
            }
        }

        /// <summary>
        /// Returns the list as last built, with no rebuild. It is null until AllRegisterUsageList
        /// has been read once.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageListRef => allRegisterUsageList;

        #endregion

        /// <summary>
        ///     method of usage address
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            // Any open inline editors are hidden before the scan. This step is skipped when no
            // eventObject is attached.
            eventObject?.HideActiveEditors();

            var addressUsingInfoList = new List<AddressUsingInfo>();
            // Must come before the AllRegisterUsageList read below, because that getter passes
            // Args on to each network.
            Args = args;


            // Reading Count triggers the full rebuild. The loop then walks the Ref list, so the
            // collection is not rebuilt a second time.
            if (AllRegisterUsageList.Count > 0)
            {
                // A string sender overrides the canvas POU name in every location produced by this
                // scan.
                var pouName = sender is string ? sender as string : POUName;
                // A member name is attached only when the host reports this POU as a member;
                // otherwise it is empty.
                var memberName = (eventObject.OnIsPouMemberHandler()) ? MemberName : string.Empty;
                foreach (IGraphicLangAddressUsageInfo usageInfo in AllRegisterUsageListRef)
                {
                    {
                        // Usages that carry no addresses produce no entry.
                        if (usageInfo.Addresses.Count > 0)
                        {
                            var copyInfo = new AddressUsingInfo();
                            copyInfo.ParentGuid = GlobalId;
                            // Line holds the zero-based network index. The next statement also
                            // uses it to pick the network in which the block is looked up.
                            copyInfo.Line = (int)usageInfo.NetworkIndex;
                            copyInfo.UsingItemGuid = Utilities.LongToGuid(usageInfo.ObjectID);
                            // Resolves the block identity through GetObjBlockGuid. This can give a
                            // fresh random Guid when neither lookup finds a block.
                            copyInfo.ObjBlockGuid =
                                GetObjBlockGuid(networks[copyInfo.Line] as NetworkCanvasData,
                                    Utilities.LongToGuid(usageInfo.Obj.ID));
                            copyInfo.UsingObjectKey = usageInfo.ObjectName;

                            copyInfo.RangeList = usageInfo.Addresses;


                            copyInfo.Category = UsageCategory.GraphicProgram;
                            copyInfo.Location = new ProgramLocation(pouName, memberName, (int)usageInfo.NetworkIndex,
                                copyInfo.UsingItemGuid);
                            // All graphic program locations start at offset 0 and use a fixed
                            // showing key. Text offsets are added below only when the usage has
                            // its own Location.
                            copyInfo.Location.StartLocation = 0;
                            copyInfo.Location.LocationShowingKey = "PRG_LD_Network";
                            if (usageInfo.Location != null)
                            {
                                copyInfo.InlineBlockIndex = usageInfo.InlineBlockIndex;
                                copyInfo.InlineLineNumber = usageInfo.InlineLineNumber;
                                copyInfo.Location.TextOffset = usageInfo.Location.TextOffset;
                                copyInfo.Location.TextLength = usageInfo.Location.TextLength;
                            }

                            // A first address that starts with K or k followed by a digit from 1
                            // to 8 (for example "K2X10") is expanded into per-device entries. In
                            // that case copyInfo itself is not added.
                            if (Regex.Match(usageInfo.Addresses.FirstOrDefault(), "^[kK][1-8]").Success)
                            {
                                KnXmUsingInfo(copyInfo, pouName, memberName, args.AddressManager,
                                    addressUsingInfoList);
                            }
                            else
                            {
                                addressUsingInfoList.Add(copyInfo);
                            }
                        }
                    }
                }
            }

            // Called even when nothing was found, so the scan arguments receive an empty list for
            // this GlobalId.
            args.AddNewUsageList(GlobalId, addressUsingInfoList);
        }


        /// <summary>
        /// Finds the identity to report for a block. FindBlockObjectByGUID is called only for its
        /// compilerRefGuid output; the coordinates are discarded. A block found directly by blockID
        /// gives its own Guid(). Otherwise the block found through compilerRefGuid gives its
        /// CompilerRefGuid. If neither lookup succeeds, a new random Guid is returned, which
        /// matches nothing.
        /// </summary>
        private Guid GetObjBlockGuid(NetworkCanvasData network, Guid blockID)
        {
            double x = 0;
            double y = 0;
            Guid compilerRefGuid;
            network.FindBlockObjectByGUID(blockID, Guid.NewGuid(), ref x, ref y, out compilerRefGuid);
            var id = Utilities.GuidToLong(blockID);
            var block = network.FindBlockByUUID(id) as BlockCanvasData;
            if (block == null)
            {
                id = Utilities.GuidToLong(compilerRefGuid);
                block = network.FindBlockByUUID(id) as BlockCanvasData;
            }
            else
            {
                return block.Guid();
            }

            if (block != null)
                return block.CompilerRefGuid;

            return Guid.NewGuid();
        }

        /// <summary>
        /// Expands a K-prefixed range into one AddressUsingInfo per device. The digit after K times
        /// 4 gives the count: "K2M100" becomes eight entries, M100 to M107. Nothing is added when
        /// the address manager rejects the whole range or when a numeric part fails to parse.
        /// </summary>
        private void KnXmUsingInfo(AddressUsingInfo copyInfo, string pouName, string memberName,
            AddressManager addressManager, List<AddressUsingInfo> addressUsingInfoList)
        {
            var range = copyInfo.AllRangeString;
            // Splits the range. For "K2X10", knXm is "K2" and accXm is "X10".
            var knXm = Regex.Match(range, "^[kK][1-8]").Value;
            var accXm = range.Substring(knXm.Length, range.Length - knXm.Length);

            //if invalid knxm value, do not add the information to the usage address viewer
            if (!addressManager.IsValidAddress(range))
            {
                return;
            }

            int knValue = -1;
            if (!int.TryParse(knXm.Substring(1, knXm.Length - 1), out knValue)) return;

            // K1 to K8 gives 4 to 32 entries.
            var xmCount = knValue * 4;
            // The first character after the K prefix picks the numbering below. It is compared
            // case-sensitively against "X", "Y" and "S".
            var objType = accXm.Substring(0, 1);
            int xmValue = -1;

            if (!int.TryParse(accXm.Substring(1), out xmValue))
                return;

            int intXm = 0;
            // Each pass starts again from xmValue and adds i, so entry i is the start device
            // offset by i rather than a running total.
            for (var i = 0; i < xmCount; i++)
            {
                // Only the fields copied below are carried from copyInfo into each expanded entry.
                var newInfo = new AddressUsingInfo();
                newInfo.ParentGuid = copyInfo.ParentGuid;
                newInfo.Line = copyInfo.Line;
                newInfo.UsingItemGuid = copyInfo.UsingItemGuid;
                newInfo.ObjBlockGuid = copyInfo.ObjBlockGuid;
                newInfo.UsingObjectKey = copyInfo.UsingObjectKey;
                newInfo.RangeList = new List<string>();
                foreach (string item in copyInfo.RangeList)
                {
                    newInfo.RangeList.Add(item);
                }

                newInfo.Category = UsageCategory.GraphicProgram;
                newInfo.Location = new ProgramLocation(pouName, memberName, copyInfo.Line,
                    copyInfo.UsingItemGuid);
                newInfo.Location.StartLocation = copyInfo.Location.StartLocation;
                newInfo.Location.LocationShowingKey = copyInfo.Location.LocationShowingKey;
                string rangeOctDec;
                // X and Y offsets are counted in octal. "K1X6" turns 6 into decimal 6, adds 0 to
                // 3, and converts back, giving X6, X7, X10 and X11.
                if (objType == "X" || objType == "Y")
                {
                    //K type number series for X and Y are octal number.
                    intXm = NumericPattern.OctalToDecimal(xmValue);
                    intXm += i;
                    rangeOctDec = objType + NumericPattern.DecimalToOctal(intXm).ToString();
                }
                else if (objType == "S")
                {
                    // An S range stops on the first pass, so it adds no entries at all.
                    break;
                }
                else
                {
                    // Other device types count in decimal. "K1D7" gives D7, D8, D9 and D10.
                    intXm = xmValue + i;
                    rangeOctDec = objType + intXm.ToString();
                }

                // Replaces the copied range list with the single computed device, so each entry
                // reports exactly one address.
                newInfo.RangeList = new List<string>() { rangeOctDec };
                addressUsingInfoList.Add(newInfo);
            }
        }

        #region Decimal Place

        /// <summary>
        /// Assigning the current value does nothing. Only a changed value is stored and pushed to
        /// every network. OnGetNumberOfDecimalHandler reads the same field.
        /// </summary>
        public int DecimalPlace
        {
            get => decimalPlace;
            set
            {
                if (decimalPlace != value)
                {
                    decimalPlace = value;
                    RefreshDecimalPlace(value);
                }
            }
        }

        /// <summary>
        /// Pushes the given value to every network without storing it. This lets a caller force a
        /// refresh that the DecimalPlace setter would skip.
        /// </summary>
        public void RefreshDecimalPlace(int decimalPlace)
        {
            foreach (NetworkCanvasData obj in networks)
            {
                obj.RefreshDecimalPlace(decimalPlace);
            }
        }

        #endregion


        #region Update visible device

        /// <summary>
        /// Keyed by address string; UpdateBooleanRegistersState matches keys exactly. The setter
        /// replaces the reference only when a different instance is assigned.
        /// </summary>
        public Dictionary<string, List<IObject>> VisibleDeviceList
        {
            get => visibleDeviceList;
            set
            {
                if (!ReferenceEquals(visibleDeviceList, value))
                {
                    visibleDeviceList = value;
                }
            }
        }

        /// <summary>
        /// Changes only the Editable flag of each network. ReloadNeworkColorByEditable is the
        /// separate step that recolours networks by that flag.
        /// </summary>
        public void DisableAllNetworksEditable()
        {
            foreach (NetworkCanvasData network in networks)
            {
                network.Editable = false;
            }
        }

        public void EnableAllNetworksEditable()
        {
            foreach (NetworkCanvasData network in networks)
            {
                network.Editable = true;
            }
        }

        public void ReloadNeworkColorByEditable()
        {
            foreach (NetworkCanvasData network in networks)
            {
                network.ReloadNeworkColorByEditable();
            }
        }

        /// <summary>
        /// Rebuilds the visible device record for a scroll viewport. The dictionary is cleared
        /// first, then each intersecting network refreshes itself and adds its devices. The
        /// dictionary is passed by reference, so a network may replace it.
        /// </summary>
        public void UpdateVisibleDeviceList(double x, double y, double endX, double endY)
        {
            VisibleDeviceList.Clear();
            RefreshVisibleDeviceList(x, y, endX, endY);
            // WPF's Rect(x, y, width, height) reads endX and endY as width and height. For
            // example, (0, 100, 800, 600) spans y from 100 to 700. A negative width or height
            // throws.
            var rect = new Rect(x, y, endX, endY);
            //get all visible device in scrolling event.
            foreach (NetworkCanvasData obj in networks)
            {
                if (obj.Area.IntersectsWith(rect))
                {
                    obj.UpdateVisibleDeviceList(rect, ref visibleDeviceList);
                }
            }
        }

        /// <summary>
        /// Asks only the networks whose Area intersects the rectangle to refresh. The same
        /// width-and-height reading of endX and endY applies.
        /// </summary>
        public void RefreshVisibleDeviceList(double x, double y, double endX, double endY)
        {
            var rect = new Rect(x, y, endX, endY);
            foreach (NetworkCanvasData obj in networks)
            {
                if (obj.Area.IntersectsWith(rect))
                {
                    obj.RefreshVisibleDeviceList(rect);
                }
            }
        }

        /// <summary>
        /// Empties each device list in the given dictionary but keeps its keys. The result counts
        /// the keys of the field, not of the parameter.
        /// </summary>
        private bool ClearAllVisibleDeviceObjectsInRecord(
            Dictionary<string, List<IObject>> visibleDeviceList)
        {
            foreach (KeyValuePair<string, List<IObject>> visibleDevice in visibleDeviceList)
            {
                visibleDevice.Value.Clear();
            }

            return this.visibleDeviceList.Count > 0;
        }

        /// <summary>
        /// Only online objects are updated. Boolean and value objects are redrawn at once; other
        /// online types just keep the new value until their next redraw.
        /// </summary>
        public void UpdateAddressValueByObject(IObject obj, string monitorValue)
        {
            var onlineObject = obj as ObjOnlineObjBase;
            if (onlineObject != null)
            {
                onlineObject.MonitorValue = monitorValue;
                if (onlineObject.OnlineObjectType == OBJECT_TYPE.TAG_BOOLEAN)
                {
                    (onlineObject as ObjOnlineBoolean)?.InvalidateVisual();
                }
                else if (onlineObject.OnlineObjectType == OBJECT_TYPE.TAG_VALUE)
                {
                    (onlineObject as ObjOnlineValue).InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Changes the format only of objects whose symbol name or address equals symbolName, and
        /// marks them as user-changed. Every online object is redrawn either way.
        /// </summary>
        public void UpdateSymbolDisplayFormat(string symbolName, DisplayFormat format)
        {
            foreach (IObject controlObj in GetAllOnlineObj())
            {
                var obj = controlObj as ObjOnlineObjBase;
                if (obj.SymbolName == symbolName || obj.Address == symbolName)
                {
                    obj.DispFormat = format;
                    obj.IsUserChange = true;
                }

                obj.InvalidateVisual();
            }
        }

        /// <summary>
        /// Applies one format to every online object whose display size is not NONE. The two
        /// floating formats reach only DWORD objects with an address that is not a high-speed
        /// counter.
        /// </summary>
        public void UpdateAllDisplayFormat(DisplayFormat format)
        {
            foreach (IObject controlObj in GetAllOnlineObj())
            {
                var obj = controlObj as ObjOnlineObjBase;
                if (obj.DispSize != DisplayBit.NONE)
                {
                    // The floating formats are applied only to DWORD-sized objects that have an
                    // address that is not a high-speed counter; other objects are left alone.
                    if (format == DisplayFormat.GeneralFloating)
                    {
                        if (obj.DispSize == DisplayBit.DWORD && obj.Address != string.Empty &&
                            !AddressUtility.IsHCounter(obj.Address))
                        {
                            obj.DispFormat = format;
                            obj.IsUserChange = true;
                        }
                    }
                    else if (format == DisplayFormat.ScientificFloating)
                    {
                        if (obj.DispSize == DisplayBit.DWORD && obj.Address != string.Empty &&
                            !AddressUtility.IsHCounter(obj.Address))
                        {
                            obj.DispFormat = format;
                            obj.IsUserChange = true;
                        }
                    }
                    else if (obj.DispFormat != DisplayFormat.UnsignDecimal)
                    {
                        if (format == DisplayFormat.DEFAULT)
                        {
                            obj.DispFormat = obj.DefaultDispFormat;
                        }
                        else
                        {
                            obj.DispFormat = format;
                        }

                        obj.IsUserChange = true;
                    }
                    else
                    {
                        // An object already in UnsignDecimal takes the format as given. DEFAULT is
                        // then stored literally rather than resolved to DefaultDispFormat.
                        obj.DispFormat = format;
                        obj.IsUserChange = true;
                    }

                    obj.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Collects every ObjOnlineObjBase in the block items of each NetworkCanvasData. Networks
        /// of any other type are skipped. The display format updates rely on every element returned
        /// here being an ObjOnlineObjBase.
        /// </summary>
        private List<IObject> GetAllOnlineObj()
        {
            var onlineList = new List<IObject>();
            foreach (INetwork obj in networks)
            {
                var network = obj as NetworkCanvasData;
                if (network == null)
                {
                    continue;
                }

                var objList = network.BlockItems(false);
                foreach (ObjectBase controlObj in objList)
                {
                    if (controlObj is ObjOnlineObjBase)
                    {
                        onlineList.Add(controlObj);
                    }
                }
            }

            return onlineList;
        }

        public void UpdateLockingBooleanRegisters(string address)
        {
            UpdateBooleanRegistersState(address, true);
        }

        public void UpdateUnlockingBooleanRegisters(string address)
        {
            UpdateBooleanRegistersState(address, false);
        }

        /// <summary>
        /// Reaches only objects recorded in visibleDeviceList under a key exactly equal to address.
        /// Matching devices outside the last recorded viewport keep their state. Each object is
        /// locked or unlocked as a boolean or as a value, whichever type it has.
        /// </summary>
        private void UpdateBooleanRegistersState(string address, bool isLock)
        {
            foreach (KeyValuePair<string, List<IObject>> record in visibleDeviceList)
            {
                if (record.Key.ToString() == address)
                {
                    foreach (IObject obj in record.Value)
                    {
                        (obj as ObjOnlineBoolean)?.SetLockState(isLock);
                        (obj as ObjOnlineValue)?.SetLockState(isLock);
                    }
                }
            }
        }

        /// <summary>
        /// Unlocks, under every key, only boolean objects whose display size is NONE. Value objects
        /// keep their lock state.
        /// </summary>
        public void UpdateUnlockingAllBooleanRegisters()
        {
            foreach (KeyValuePair<string, List<IObject>> record in visibleDeviceList)
            {
                foreach (IObject obj in record.Value)
                {
                    if ((obj as ObjOnlineObjBase).DispSize == DisplayBit.NONE)
                    {
                        (obj as ObjOnlineBoolean)?.SetLockState(false);
                    }
                }
            }
        }

        #endregion

        public void RemoveBookmark(long networkID)
        {
            (FindNetworkByUUID(networkID) as NetworkCanvasData).RemoveBookmark();
        }

        /// <summary>
        /// Maps the Guid of each bookmarked network to its zero-based position among all networks.
        /// With bookmarks on the first and third networks, the result is {first: 0, third: 2}.
        /// Dictionary.Add throws if two networks convert to the same Guid.
        /// </summary>
        public Dictionary<Guid, int> GetBookmarksInfo()
        {
            var idAndPosition = new Dictionary<Guid, int>();
            var idx = 0;
            foreach (NetworkCanvasData network in networks)
            {
                if (network.IsBookmark)
                {
                    idAndPosition.Add(Utilities.LongToGuid(network.ID), idx);
                }

                idx++;
            }

            return idAndPosition;
        }

        /// <summary>
        /// Unlike RemoveAllBookmarks, this also clears each network's IsBookmark flag.
        /// </summary>
        public void ClearAllBookmarks()
        {
            foreach (NetworkCanvasData network in networks)
            {
                network.RemoveBookmark();
                network.IsBookmark = false;
            }
        }

        public bool IsShowBookmarks()
        {
            return isShowBookmarks;
        }

        /// <summary>
        /// The isShowBookmarks flag records the current state for IsShowBookmarks; the loop hides
        /// each network's bookmark.
        /// </summary>
        public void HideBookmarks()
        {
            isShowBookmarks = false;
            foreach (NetworkCanvasData network in networks)
            {
                network.HideBookmark();
            }
        }

        public void ShowBookmarks()
        {
            isShowBookmarks = true;
            foreach (NetworkCanvasData network in networks)
            {
                network.ShowBookmark();
            }
        }

        private bool IsBookmarkEnabled(long networkID)
        {
            return (FindNetworkByUUID(networkID) as NetworkCanvasData).IsBookmark;
        }

        public void ReloadBookmarks(IEnumerable<IBookMarkItem> bookmarkItems)
        {
            DisableAllBookmarks();
            RemoveAllBookmarks();
            var itemList = bookmarkItems.ToList();
            if (itemList != null)
                foreach (IBookMarkItem item in itemList)
                {
                    if (item != null)
                    {
                        if (item.Line > 0)
                        {
                            var id = FindNetworkIDByIndex(item.Line.Value - 1);
                            if (EnableBookmark(id) != null)
                                item.ContentId = Utilities.LongToGuid(id);
                        }
                    }
                }
        }

        /// <summary>
        /// Each network bookmarked when the loop runs is disabled. The host is then given the
        /// network ID together with the value DisableBookmark returns, so it can update that
        /// network's head state.
        /// </summary>
        public void DisableAllBookmarks()
        {
            var networkEnabled = networks.OfType<NetworkCanvasData>().Where(x => x.IsBookmark);
            foreach (var network in networkEnabled)
            {
                var networkID = DisableBookmark(network.ID);
                eventObject.OnUpdateNetworkHeadStateHandler(network.ID, networkID);
            }
        }

        /// <summary>
        /// Removes each network's bookmark without touching its IsBookmark flag.
        /// </summary>
        public void RemoveAllBookmarks()
        {
            foreach (NetworkCanvasData network in networks)
            {
                network.RemoveBookmark();
            }
        }

        /// <summary>
        /// Sums the counts from every network. Each network gets its zero-based index and the
        /// variable's GlobalId converted to a long.
        /// </summary>
        public int InitialSyncVariableUsage(Variable variable)
        {
            var countNumber = 0;
            var longVariableId = Utilities.GuidToLong(variable.GlobalId);
            var indexNetwork = 0;
            foreach (NetworkCanvasData network in networks)
            {
                countNumber += network.InitialSyncVariableUsage(longVariableId, variable, indexNetwork);
                indexNetwork++;
            }

            return countNumber;
        }

        /// <summary>
        /// Same walk as InitialSyncVariableUsage, adding up the change counts each network reports
        /// for propertyName.
        /// </summary>
        public int RefreshVariableUsage(Variable variable, string propertyName)
        {
            var countChanged = 0;
            var longVariableId = Utilities.GuidToLong(variable.GlobalId);
            var indexNetWork = 0;
            foreach (NetworkCanvasData network in networks)
            {
                countChanged += network.RefreshVariableUsage(longVariableId, variable, propertyName,
                    indexNetWork);
                indexNetWork++;
            }

            return countChanged;
        }

        /// <summary>
        /// Reuses a single list across calls and returns it. A later call clears and overwrites
        /// results the caller may still hold.
        /// </summary>
        public List<NetworkCanvasData.BlockLocation> FindAllBlocksByFBname(string FBname)
        {
            if (FBusages == null)
            {
                FBusages = new List<NetworkCanvasData.BlockLocation>();
            }

            FBusages.Clear();
            foreach (NetworkCanvasData network in networks)
            {
                var FBNetworkList = network.FindAllBlocksByFBname(FBname);
                FBusages.AddRange(FBNetworkList);
            }

            return FBusages;
        }

        /// <summary>
        /// Returns null when the network is not found, when the block is not found, or when the
        /// block is not a BlockCanvasData.
        /// </summary>
        public string FindBlockNameByUUID(long networkID, long blockID)
        {
            return ((FindNetworkByUUID(networkID) as NetworkCanvasData)?.FindBlockByUUID(blockID) as BlockCanvasData)
                ?.FindFBDeclarationName();
        }

        public string FindSymbolNameByUUID(long networkID, long blockID)
        {
            return ((FindNetworkByUUID(networkID) as NetworkCanvasData)?.FindBlockByUUID(blockID) as BlockCanvasData)
                ?.FindSymbolName();
        }

        /// <summary>
        /// Adds up the counts each network returns for blocks of the given FB name.
        /// </summary>
        public int RefreshInvalidBlocks(string FBname)
        {
            var countNumber = 0;
            foreach (NetworkCanvasData network in networks)
            {
                countNumber += network.RefreshInvalidBlocks(FBname);
            }

            return countNumber;
        }


        public void OnActiveShapeClickHandler(object sender, MouseButtonEventArgs e)
        {
            eventObject?.OnActiveShapeClickHandler(sender, e);
        }

        public void OnShowMessageWhenPouForeverLock(object sender, MouseButtonEventArgs e)
        {
            eventObject?.OnShowMessageWhenPouForeverLock(sender, e);
        }


        /// <summary>
        /// Runs only for the compiler algorithm. Every network updates its in/out link info before
        /// any network updates its jump info, as two complete passes.
        /// </summary>
        public override void UpdateCompilerInfo(PARSER_ALGORITHM alog)
        {
            if (alog == PARSER_ALGORITHM.PARSER_COMPLIER)
            {
                foreach (NetworkCanvasData network in networks)
                {
                    network.UpdateCompilerInfoWithInOutLink();
                }

                foreach (NetworkCanvasData network in networks)
                {
                    network.UpdateCompilerJumpInfo();
                }
            }
        }

        /// <summary>
        /// Asks the host to rebuild its visible device list. This differs from the public overload,
        /// which works on a viewport rectangle.
        /// </summary>
        private void RefreshVisibleDeviceList()
        {
            eventObject.OnUpdateVisibleDeviceListHandler();
        }


        /// <summary>
        /// Navigates to a compiler reference inside one network. An index past the end is ignored.
        /// blockID is compared after conversion to long: first with the network itself, which shows
        /// its label, then with the text objects in background slots 4, 6 and 8, which focuses that
        /// editor. Any other id is handed to the network's own GotoPosition.
        /// </summary>
        public void GotoPosition(int networkIndex, Guid blockID, int txtLine, int txtOffset, int txtLength,
            bool isJumpToBreakPoint, Guid pinID)
        {
            if (networks.Count <= networkIndex)
            {
                return;
            }

            if ((networks[networkIndex] as NetworkCanvasData).ID == Utilities.GuidToLong(blockID) ||
                Utilities.GuidToLong((networks[networkIndex] as NetworkCanvasData).CompilerRefGuid) ==
                Utilities.GuidToLong(blockID))
            {
                ShowNetworkLabel((networks[networkIndex] as NetworkCanvasData).ID);
            }
            else if (Utilities.GuidToLong((((networks[networkIndex] as NetworkCanvasData).backgroundItems[4])
                       as ObjectTextBase).CompilerRefGuid) == Utilities.GuidToLong(blockID))
            {
                var network = networks[networkIndex] as NetworkCanvasData;
                var textEditor =
                    (((networks[networkIndex] as NetworkCanvasData).backgroundItems[4]) as
                        ObjectTextBase);
                GotoFocusActiveEditor(networkIndex, network, textEditor);
            }
            else if (Utilities.GuidToLong((((networks[networkIndex] as NetworkCanvasData).backgroundItems[6])
                       as ObjectTextBase).CompilerRefGuid) == Utilities.GuidToLong(blockID))
            {
                var network = networks[networkIndex] as NetworkCanvasData;
                var textEditor =
                    (((networks[networkIndex] as NetworkCanvasData).backgroundItems[6]) as
                        ObjectTextBase);
                GotoFocusActiveEditor(networkIndex, network, textEditor);
            }
            else if (Utilities.GuidToLong((((networks[networkIndex] as NetworkCanvasData).backgroundItems[8])
                       as ObjectTextBase).CompilerRefGuid) == Utilities.GuidToLong(blockID))
            {
                var network = networks[networkIndex] as NetworkCanvasData;
                var textEditor =
                    (((networks[networkIndex] as NetworkCanvasData).backgroundItems[8]) as
                        ObjectTextBase);
                GotoFocusActiveEditor(networkIndex, network, textEditor);
            }
            else
            {
                (networks[networkIndex] as NetworkCanvasData).GotoPosition(networkIndex, blockID, txtLine, txtOffset,
                    txtLength, isJumpToBreakPoint, pinID);
            }
        }

        /// <summary>Unfolds the network if needed and focuses the text editor.</summary>
        /// <param name="networkIndex"></param>
        /// <param name="network"></param>
        /// <param name="textEditor"></param>
        private void GotoFocusActiveEditor(int networkIndex, NetworkCanvasData network, ObjectTextBase textEditor)
        {
            if (network == null || textEditor == null)
            {
                return;
            }

            if (network.IsFoldingIn())
            {
                network.TriggerFoldingOut(network.FoldingOutHeight);
                network.EventObject.UpdateCanvas(network.ID);
                network.OnContentChanged();
            }

            eventObject?.OnActivateDocumentHandler();
            // When bCmnt is false, the comment folding is toggled before the scroll.
            if (network.bCmnt == false)
            {
                network.ToggleCommentFolding();
            }

            network.OnContentChanged();
            eventObject.OnScrollToNetworkHandler(networkIndex, textEditor.X, textEditor.Y, textEditor.Width,
                textEditor.Height);
            network.SyncTextValueToActiveEditor(textEditor, false, false, false, false);
        }

        #region VIII Online

        /// <summary>
        /// Returns false when no eventObject is attached instead of asking the host.
        /// </summary>
        public bool OnIsDeviceDisplayOctHandler()
        {
            return eventObject?.OnIsDeviceDisplayOctEventHandler() ?? false;
        }

        /// <summary>
        /// Also returns false when no eventObject is attached.
        /// </summary>
        public bool OnIsOnlineHandler()
        {
            return eventObject != null && eventObject.OnIsOnlineHandler();
        }

        public ONLINE_MODE OnGetOnlineModeHandler()
        {
            return eventObject.OnGetOnlineModeHandler();
        }

        #region Display format

        /// <summary>
        ///     Default display Bit and Format by getting the enum type defined.
        /// </summary>
        /// <param name="elementaryType">It gives a hit for default display Bit and Format</param>
        /// <param name="displayBit">Out value</param>
        /// <param name="displayFormat">Out value</param>
        /// <returns>Success or not</returns>
        public bool OnTryGetDefaultDisplayFormatHandler(ElementaryType elementaryType,
            ref DisplayBit displayBit,
            ref DisplayFormat displayFormat)
        {
            // The host fills displayBit and displayFormat and reports whether it found a default
            // for the type.
            return
                eventObject.OnTryGetDefaultDisplayFormatHandler(elementaryType, ref displayBit, ref displayFormat);
        }


        public bool OnGetDisplayStringHandler(string value,
            BaseType dataType,
            ref DisplayFormat defaultDispFormat,
            ref DisplayBit defaultDispSize,
            DisplayFormat dispFormat,
            DisplayBit dispSize,
            int floatCount,
            ref string displayString)
        {
            // The host formats value into displayString and may update the default format and size
            // passed by reference.
            return eventObject.OnGetDisplayStringHandler(value, dataType, ref defaultDispFormat,
                ref defaultDispSize, dispFormat, dispSize, floatCount, ref displayString);
        }

        #endregion

        #region Online folding

        public void OnOnlineFoldingOutBooleanHandler(Rect area, long networkID, long objID,
            OBJECT_TYPE type,
            string tagName,
            string address,
            bool state,
            string referenceName)
        {
            // Passes the object's area and identity to the host, which shows the expanded boolean
            // view for it.
            eventObject.OnOnlineFoldingOutBooleanHandler(area, networkID, objID, type, tagName, address, state,
                referenceName);
        }

        public void OnOnlineFoldingOutValueHandler(Rect area,
            long networkID,
            long objID,
            OBJECT_TYPE type,
            string tagName,
            string address,
            string value,
            DisplayFormat defaultDispFormat,
            DisplayBit defaultDispSize,
            DisplayFormat dispFormat,
            DisplayBit dispSize,
            BaseType dataType,
            string lastEditValue,
            string referenceName)
        {
            eventObject.OnOnlineFoldingOutValueHandler(area, networkID, objID, type, tagName, address, value,
                defaultDispFormat, defaultDispSize, dispFormat, dispSize, dataType, lastEditValue, referenceName);
        }

        public void OnOnlineFoldingInValueHandler()
        {
            eventObject.OnOnlineFoldingInValueHandler();
        }

        public void OnHitOnlineActionHandler(object sender, EventArgs e)
        {
            eventObject.OnHitOnlineActionHandler(sender, e);
        }

        public void OnClearContextMenuHandler()
        {
            eventObject.OnClearContextMenu();
        }

        #endregion

        #endregion

        #region IX Enum

        /// <summary>
        /// Returns the value last stored through the DecimalPlace setter.
        /// </summary>
        public int OnGetNumberOfDecimalHandler()
        {
            return decimalPlace;
        }

        public bool OnGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType)
        {
            return eventObject.OnGetEnumDefinedHandler(typeName, enumValue, ref enumType);
        }

        public bool OnGetEnumValueHandler(string typeName, string enumType, ref int enumValue)
        {
            return eventObject.OnGetEnumValueHandler(typeName, enumType, ref enumValue);
        }

        public bool OnIsEnumDefinedHandler(string typeName, string enumType)
        {
            return eventObject.OnIsEnumDefinedHandler(typeName, enumType);
        }

        #endregion

        #region X Undo Redo

        public UndoableActionManager UndoableActionManager { get => undoableActionManager; set => undoableActionManager = value; }
        public bool PasteNetworkIsRun { get; set; } = false;

        /// <summary>
        /// Redraws every background object and block item of the given network. The network must be
        /// a NetworkCanvasData.
        /// </summary>
        public void SetNetworkInvalidateVisual(INetwork network)
        {
            var n = network as NetworkCanvasData;
            var objBackgroundItems = n.BackgroundObjs(false);
            foreach (var background in objBackgroundItems)
            {
                background.InvalidateVisual();
            }

            var objBlockItems = n.BlockItems(false);
            foreach (var block in objBlockItems)
            {
                block.InvalidateVisual();
            }
        }


        /// <summary>
        /// Clears the whole undo and redo history.
        /// </summary>
        public void InitUndoRedoActionManager()
        {
            UndoableActionManager.Clear();
        }

        /// <summary>
        /// Redo is offered only when there is something to redo and the current online mode allows
        /// editing.
        /// </summary>
        public bool IsRedoEnable()
        {
            return UndoableActionManager.CanRedo && CanEdit();

        }

        /// <summary>
        /// Monitor, debug and read-only-without-monitor modes block editing. Any other mode allows
        /// it.
        /// </summary>
        private bool CanEdit()
        {
            var online = OnGetOnlineModeHandler();
            switch (online)
            {
                case ONLINE_MODE.MODE_MONITOR:
                case ONLINE_MODE.MODE_DEBUG:
                case ONLINE_MODE.MODE_READONLY_NO_MONITOR:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Needs both something to undo and a mode that allows editing.
        /// </summary>
        public bool IsUndoEnable()
        {
            return UndoableActionManager.CanUndo && CanEdit();
        }

        /// <summary>
        /// Does not check CanEdit itself; callers are expected to check IsUndoEnable first.
        /// </summary>
        public void Undo()
        {
            UndoableActionManager.Undo();
        }

        public void Redo()
        {
            UndoableActionManager.Redo();
        }

        #endregion

        #region XI GraphicLanguageDecorator



        /// <summary>
        /// Replaces a network with a fresh one that has the same ID and is marked IsLoad, then asks
        /// the host to fill it from networkXml. The neighbour and insert direction must be read
        /// before the delete, while the network is still in the list. The neighbour's index is
        /// looked up after the delete, so it reflects the shortened list.
        /// </summary>
        public void ReloadNetWork(long networkID, XElement networkXml, bool isForceInsert, bool isFromPaste)
        {
            long editorNetworkID = 0L;
            INSERT_DIRECTION insertType = INSERT_DIRECTION.BEFORE;
            GetDeleteReferenceInfo(networkID, ref editorNetworkID, ref insertType);
            var deleteNetwork = FindNetworkByUUID(networkID);
            DeleteNetwork(deleteNetwork, true);
            var network = new NetworkCanvasData(networkID,
                GraphicalSize.Width, this)
            { IsLoad = true };
            int index = FindNetworkIndexByID(editorNetworkID);
            InsertNetwork(network, insertType, index, true, false,
                false, isFromPaste);
            eventObject.OnReloadNetWorkByXMLHandler(networkID, networkXml, isForceInsert, isFromPaste);

        }

        /// <summary>
        /// Asks the host to serialise the network with the given ID.
        /// </summary>
        public XElement GetNetworkXml(long networkID)
        {
            return eventObject.OnGetNetworkXMLHandler(networkID);
        }

        /// <summary>
        /// Tells the host that the content changed.
        /// </summary>
        public void OnUpdateWhenContentChangedEvent()
        {
            eventObject.OnContentChangedHandler();
        }
        #endregion
    }
}
