/*
 * Keeps an EtherCAT IO mapping tree up to date in DeviceIOMapItemList. Each tree runs from device
 * nodes, through optional PDO group nodes, down to leaf entries, and each leaf can carry an
 * assigned global variable from an EtherCAT-type worksheet. Initial subscribes to the adapter's
 * PDO-entry and device-info events, which add, remove, rename, reorder and relabel nodes, and
 * Dispose unsubscribes them. SaveIoMapping and LoadIoMapping exchange leaf-to-tag assignments with
 * PlcEtherCAT, keyed by device GUID and PDO index, entry index and subindex. ApplyAllVariable
 * generates names for unassigned leaves and prunes unused sheet variables. The view and its view
 * model are created lazily and dropped together when the view model closes.
 */
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Helper;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Plc.Function.IOMapping;
using Application = System.Windows.Application;

namespace PelreLin.DranoVel.Plc.Function.IOMapping {
  public class EtherCATIOMappingManager : IOMappingMgrBase {

    /// <summary>
    /// Language resource key; ReloadDisplayName appends its translation to the resource's device
    /// name to form the view title.
    /// </summary>
    public const string NODE_NAME = "HWC_IOMAP_ETHERCAT_IOMAPPING";

    /// <summary>
    /// Created together with _ioMappingViewModel by the EtherCATIOMappingView getter, and set back
    /// to null by IoMappingViewModel_Closed so the next access builds a fresh pair.
    /// </summary>
    private FrameworkElement _etherCATIOMappingView;
    private int decimalPlace;

    /// <summary>
    /// Any read of this property builds a view when none exists, so the null checks on it in
    /// RemoveTreeNode, Dispose and ReloadDisplayName see a view every time.
    /// </summary>
    protected FrameworkElement EtherCATIOMappingView {
      get {
        if (_etherCATIOMappingView == null) {
          _etherCATIOMappingView = new IOMappingView();
          _ioMappingViewModel = new IOMappingViewModel( this );
          _ioMappingViewModel.Closed += IoMappingViewModel_Closed;
          ( _etherCATIOMappingView as IOMappingView ).SetDataContext( _ioMappingViewModel );
        }

        return _etherCATIOMappingView;
      }
    }

    /// <summary>
    /// Setter goes through SetProperty, passing a lambda naming DecimalPlace as the changed
    /// property.
    /// </summary>
    public int DecimalPlace {
      get {
        return decimalPlace;
      }
      set {
        SetProperty( ref decimalPlace, value, () => DecimalPlace );
      }
    }

    public override IOMappingType IOMappingType { get { return IOMappingType.EtherCAT; } }

    /// <summary>
    /// Builds a new collection on every read, filtered to EtherCAT-type sheets, so adding to the
    /// returned collection does not change the manager's sheet list. Callers take First() as the
    /// default sheet, which throws InvalidOperationException when no EtherCAT sheet exists.
    /// </summary>
    public override ObservableCollection<GlobalVarWorkSheet> GlobalVariableSheetList {
      get {
        return new ObservableCollection<GlobalVarWorkSheet>( this._globalVarManager.GlobalVarWorkSheetList.Where( x => x.Type == GlobalVarSheetType.EtherCAT ) );
      }
    }

    /// <summary>
    /// Flattens the tree to leaf entries and reports whether any leaf has a variable assigned.
    /// </summary>
    public override bool HasVariable {
      get {
        List<IIOMappingItem> allPdoItems = new List<IIOMappingItem>();
        FindAllIOMappingItem( ref allPdoItems, this.DeviceIOMapItemList );
        if ( allPdoItems.Any( x => x.AssignedVariable != null ) ) {
          return true;
        }

        return false;
      }
    }

    private PlcEtherCAT _plcEtherCAT;
    private IOMappingViewModel _ioMappingViewModel;

    /// <summary>
    /// Only stores the PLC object here; event subscriptions wait for Initial.
    /// </summary>
    public EtherCATIOMappingManager( PlcEtherCAT plcEtherCAT, PlcResource resource, GlobalVarManager globalVarManager,
        MonitorAdaptor monitorAdaptor, IOMappingTreeNodeManager treeNodeMgr ) : base( resource, globalVarManager, monitorAdaptor, treeNodeMgr ) {
      this._plcEtherCAT = plcEtherCAT;
    }

    /// <summary>
    /// Must be called once after construction for adapter events to reach this manager. A second
    /// call attaches each handler again, so every event would then be handled twice.
    /// </summary>
    public void Initial() {
      if ( this._plcEtherCAT.IEtherCATAdapter != null ) {
        this._plcEtherCAT.IEtherCATAdapter.EventManager.OnPdoEntriesChanged += PdoEvent_OnPdoEntriesChanged;
        this._plcEtherCAT.IEtherCATAdapter.EventManager.OnDeviceInfoChanged += EventManager_OnDeviceInfoChanged;
      }
    }

    /// <summary>
    /// The tree node gets OpenEtherCATIOMappingView as its open action.
    /// </summary>
    public override void AppendTreeNode( ITreeNodeItem sourceNode ) {
      this._ioMappingTreeNodeManager.AppendEtherCATIOMapTreeNode( sourceNode, OpenEtherCATIOMappingView );
    }

    public void RemoveTreeNode( ITreeNodeItem sourceNode ) {
      this._ioMappingTreeNodeManager.RemoveEtherCATIOMapTreeNode( sourceNode );
      if ( this.EtherCATIOMappingView != null ) {
        if ( this.EtherCATIOMappingView.DataContext is IOMappingViewModel ethercatIoMappingViewModel ) {
          ethercatIoMappingViewModel.Close();
        }
      }
    }

    public override void CleanBeforeRemoveToolNode() {
      base.CleanBeforeRemoveToolNode();

      this.Dispose();
    }

    public override bool IOMapItemAddNewVariable( IIOMappingItem ioMapItem, string varName, IOMappingType iOMappingType ) {
      bool isSuccess = base.IOMapItemAddNewVariable( ioMapItem, varName, iOMappingType );

      return isSuccess;
    }

    public override void IOMapItemRemoveVariable( IIOMappingItem ioMapItem, IOMappingType ioMappingType ) {
      base.IOMapItemRemoveVariable( ioMapItem, ioMappingType );
      // After the base clears the assignment, the item's target sheet goes back to the first
      // EtherCAT sheet, ready for a later assignment.
      ioMapItem.AssignedVarWorkSheet = GlobalVariableSheetList.First();
    }

    /// <summary>
    /// Collects one list of (PDO index, entry index, subindex, tag name, comment) per device node.
    /// A device with no assigned leaves still gets an empty list.
    /// </summary>
    public void SaveIoMapping() {
      var deviceMappings = new Dictionary<Guid, List<(ulong pdoIndex, ulong entryIndex, uint entrySubindex, string tagName, string tagNameComment)>>();

      foreach ( var deviceIoMappingItem in this.DeviceIOMapItemList ) {
        if ( deviceIoMappingItem.IsDevice ) {
          List<(ulong pdoIndex, ulong entryIndex, uint entrySubindex, string tagName, string tagNameComment)> ecatMappingItemData =
              new List<(ulong pdoIndex, ulong entryIndex, uint entrySubindex, string tagName, string tagNameComment)> ();
          // A child flagged IsDevice is a PDO group whose own children are the entries. Any other
          // child is treated as an entry directly under the device. Only these two depths are
          // read.
          foreach ( var pdoIoMappingItem in deviceIoMappingItem.SubIOMapItemList ) {
            if ( pdoIoMappingItem.IsDevice ) {
              foreach ( var entryIoMappingItem in pdoIoMappingItem.SubIOMapItemList ) {
                if ( entryIoMappingItem is EtherCATIOMappingItem ecatItem && ecatItem.AssignedVariable != null ) {
                  ecatMappingItemData.Add( (ecatItem.PdoModel.PdoIndex, ecatItem.PdoModel.EntryIndex, ecatItem.PdoModel.EntrySubindex,
                      ecatItem.AssignedVariable.Name, ecatItem.AssignedVariable.Comment) );
                }
              }
            } else {
              if ( pdoIoMappingItem is EtherCATIOMappingItem ecatItem && ecatItem.AssignedVariable != null ) {
                ecatMappingItemData.Add( (ecatItem.PdoModel.PdoIndex, ecatItem.PdoModel.EntryIndex, ecatItem.PdoModel.EntrySubindex,
                    ecatItem.AssignedVariable.Name, ecatItem.AssignedVariable.Comment) );
              }
            }
          }

          // DeviceID must parse as a Guid, or the Guid constructor throws FormatException. Two
          // device nodes with the same ID make Dictionary.Add throw ArgumentException.
          deviceMappings.Add( new Guid( deviceIoMappingItem.DeviceID ), ecatMappingItemData );
        }
      }

      this._plcEtherCAT.SaveIoMapping( deviceMappings );
    }

    public void LoadIoMapping() {
      var deviceMappings = new Dictionary<Guid, List<(ulong pdoIndex, ulong entryIndex, uint entrySubindex, string tagName, string tagNameComment)>>();
      // PlcEtherCAT fills the dictionary passed by ref with the stored assignments.
      this._plcEtherCAT.LoadIoMapping( ref deviceMappings );

      foreach ( var oneDevice in deviceMappings ) {
        // Guid.ToString() gives the lowercase hyphenated form, so a stored device matches only a
        // node whose DeviceID is in that form. Devices not in the tree are skipped.
        if ( this.DeviceIOMapItemList.FirstOrDefault( x => x.IsDevice && x.DeviceID == oneDevice.Key.ToString() ) != null ) {
          foreach ( var oneIoMapping in oneDevice.Value ) {
            // A tag name with no matching global variable leaves globalVariable null, and that
            // entry is ignored.
            this._globalVarManager.TryGetVariableByName( oneIoMapping.tagName, out Variable globalVariable );
            if ( globalVariable != null ) {
              var ioMappingItem = this.FindIOMappingItemByPdoIndex( oneDevice.Key, oneIoMapping.pdoIndex,
                  oneIoMapping.entryIndex, oneIoMapping.entrySubindex, this.DeviceIOMapItemList );
              if ( ioMappingItem != null ) {
                // Sanitizes the name: prohibited symbols become '_', a leading digit gets a '_'
                // prefix, trailing '_' are trimmed, then runs of '_' collapse. With no prohibited
                // symbols present, "9x__y_" becomes "_9x__y_", then "_9x__y", then "_9x_y".
                string newName = globalVariable.Name;
                foreach ( string item in ValidationNameHelper.ProhibitSymbols ) {
                  newName = newName.Replace( item, "_" );
                }

                Regex startsWithDigit = new Regex( @"^\d" );
                if ( startsWithDigit.IsMatch( newName ) ) {
                  newName = "_" + newName;
                }

                newName = newName.TrimEnd( '_' );
                newName = Regex.Replace( newName, @"_+", "_" );
                // The variable is renamed only when the sanitized name passes the length check
                // against 42. The duplicate-aware helper chooses the final name so it does not
                // collide with another global variable. Otherwise the original name is kept.
                if ( ValidationNameHelper.IsNameLengthUnderLimit( newName, 42 ) ) {
                  globalVariable.Name = this._globalVarManager.GetVaildGlobalVarNameWithoutDuplicate( newName );
                }

                ioMappingItem.AssignedVariable = globalVariable;
                ioMappingItem.AssignedVariable.Comment = globalVariable.Comment;
                ioMappingItem.AssignedVarWorkSheet = this.GlobalVariableSheetList.First();
              }
            }
          }
        }
      }
    }

    public override bool ApplyAllVariable() {
      // Names a leaf from its station address, module slot (only when Slot > 0) and entry name.
      // For example, station 1001, slot 2 and entry "Input__" give "_1001_M2_Input__" and then
      // "_1001_M2_Input", while slot 0 gives "_1001_Input". The leading '_' means no digit check
      // is needed.
      Func<EtherCATIOMappingItem, string> createVariableName = ecatItem => {
        string newName = string.Empty;
        if ( ecatItem.PdoModel.Slot > 0 ) {
          newName = $"_{ecatItem.PdoModel.StationAddress}_M{ecatItem.PdoModel.Slot}_{ecatItem.PdoModel.PdoEntryName}";
        } else {
          newName = $"_{ecatItem.PdoModel.StationAddress}_{ecatItem.PdoModel.PdoEntryName}";
        }

        foreach ( string item in ValidationNameHelper.ProhibitSymbols ) {
          newName = newName.Replace( item, "_" );
        }

        newName = newName.TrimEnd( '_' );
        newName = Regex.Replace( newName, @"_+", "_" );

        return newName;
      };

      // Every name that stays mapped is collected here. Sheet variables missing from this list are
      // deleted at the end.
      List<string> allTagNameList = new List<string>();
      List<IIOMappingItem> iIoMappingItemList = new List<IIOMappingItem> ();
      foreach ( var deviceItem in DeviceIOMapItemList ) {
        if ( deviceItem.IsDevice ) {
          // The list is reused per device, so it is cleared before each device's leaves are
          // gathered.
          iIoMappingItemList.Clear();
          this.FindAllIOMappingItem( ref iIoMappingItemList, deviceItem.SubIOMapItemList );
          foreach ( var pdoItem in iIoMappingItemList ) {
            if ( pdoItem is EtherCATIOMappingItem ethercatIoMapItem ) {
              // An unassigned leaf gets the default sheet and a newly created variable. The name
              // read afterwards relies on that call having assigned the variable.
              if ( pdoItem.AssignedVariable == null ) {
                pdoItem.AssignedVarWorkSheet = GlobalVariableSheetList.First();
                IOMapItemAddNewVariable( pdoItem, createVariableName( ethercatIoMapItem ), IOMappingType.EtherCAT );
              } else {
                allTagNameList.Add( pdoItem.AssignedVariable.Name );
                // An assigned variable that the global manager no longer knows is put back into
                // its sheet, when that sheet has a variable list.
                if ( !this._globalVarManager.TryGetVariableByName( pdoItem.AssignedVariable.Name, out Variable variable ) ) {
                  if ( pdoItem.AssignedVarWorkSheet.VariableWorkSheet != null ) {
                    pdoItem.AssignedVarWorkSheet.VariableWorkSheet.Add( pdoItem.AssignedVariable );
                  }
                }
              }

              allTagNameList.Add( pdoItem.AssignedVariable.Name );
            }
          }
        }
      }

      foreach ( GlobalVarWorkSheet globalVarWorkSheet in GlobalVariableSheetList ) {
        // ToLookup is evaluated eagerly, so removing variables inside the loop does not change the
        // sequence being enumerated. Group [false] holds the variables no leaf uses.
        foreach ( var variable in globalVarWorkSheet.VariableWorkSheet.ToLookup( x => allTagNameList.Contains( x.Name ) )[false] ) {
          globalVarWorkSheet.RemoveVariable( variable );
        }
      }

      return true;
    }

    /// <summary>
    /// After the base clears assignments, every EtherCAT sheet is emptied.
    /// </summary>
    public override bool ClearAllVariable() {
      base.ClearAllVariable();

      foreach ( GlobalVarWorkSheet globalVarWorkSheet in GlobalVariableSheetList ) {
        globalVarWorkSheet.RemoveAllVariables();
      }

      return true;
    }

    public bool GenerateEcatTagInfosBySecName( out string message ) {
      // Saves first so PlcEtherCAT generates tag information from the current tree.
      this.SaveIoMapping();

      var variableMapList = this._plcEtherCAT.GenerateEcatTagInfosBySecName( out message );
      // Fails when nothing is returned or when any message text comes back, and leaves addresses
      // untouched.
      if ( variableMapList == null || !string.IsNullOrWhiteSpace( message ) ) {
        return false;
      }

      var pdoItems = new List<IIOMappingItem>();
      this.FindAllIOMappingItem( ref pdoItems, this.DeviceIOMapItemList );

      // Copies each generated address onto the assigned variable with the same name. Variables
      // with no match keep their address.
      foreach ( var pdoItem in pdoItems ) {
        if ( pdoItem.AssignedVariable != null ) {
          var varInfo = variableMapList.FirstOrDefault( x => x.Value.Variable == pdoItem.AssignedVariable.Name );
          if ( varInfo.Value != null ) {
            pdoItem.AssignedVariable.Address = varInfo.Value.Address;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Depth-first flattening that appends items in tree order. A leaf is a non-device item with a
    /// PdoModel, and anything else is descended into. Items that are not EtherCATIOMappingItem are
    /// skipped together with their children.
    /// </summary>
    public override void FindAllIOMappingItem( ref List<IIOMappingItem> allPdoItems, ObservableCollection<IIOMappingItem> ItemList ) {
      foreach ( var pdoItem in ItemList ) {
        if ( pdoItem is EtherCATIOMappingItem ecatItem ) {
          if ( ecatItem.IsDevice == false && ecatItem.PdoModel != null ) {
            allPdoItems.Add( ecatItem );
          } else {
            FindAllIOMappingItem( ref allPdoItems, pdoItem.SubIOMapItemList );
          }
        }
      }
    }

    /// <summary>
    /// Handles only UPDATE actions. The matching device's station address and name are pushed into
    /// each leaf's PdoModel, so later names built by ApplyAllVariable use the new address.
    /// </summary>
    private void EventManager_OnDeviceInfoChanged( IEnumerable<DeviceInfoChangedArgs> obj ) {
      foreach ( DeviceInfoChangedArgs item in obj ) {
        if ( item.DeviceInfoChangedAction == DeviceInfoChangeAction.UPDATE ) {
          foreach ( IIOMappingItem item1 in this.DeviceIOMapItemList ) {
            if ( item1.IsDevice ) {
              if ( item1.DeviceID == item.Id.ToString() ) {
                // The "Name [Slave Address: n]" layout must keep its '[' and ':', because
                // ReloadDisplayName splits on them.
                string slaveMode = item.DeviceName + " [" + UIFrameworkManager.LanguageManager.GetString( "NWC_Canopen_WorkMode_Slave" ) +
                    $" {UIFrameworkManager.LanguageManager.GetString( "CMS_MonitorTable_Address" )}: {item.StationAddress}]";
                List<IIOMappingItem> pdoItems = new List<IIOMappingItem> ();
                this.FindAllIOMappingItem( ref pdoItems, item1.SubIOMapItemList );
                foreach ( IIOMappingItem item2 in pdoItems ) {
                  if ( item2 is EtherCATIOMappingItem pdoItem ) {
                    pdoItem.PdoModel.StationAddress = item.StationAddress;
                    pdoItem.PdoModel.DeviceName = item.DeviceName;
                  }
                }

                item1.SetDescription( slaveMode );
              }
            }
          }
        }
      }
    }

    private void PdoEvent_OnPdoEntriesChanged( IEnumerable<PdoEntriesChangedArgs> pdoItems ) {
      foreach ( PdoEntriesChangedArgs arg in pdoItems ) {
        PdoEntriesChangedType eventType = arg.ChangedType;
        // Insert and RenameEntries are accepted but change nothing.
        switch ( eventType ) {
          case PdoEntriesChangedType.AddEntries:
            this.OnPdoEntriesAdded( arg );
            break;
          case PdoEntriesChangedType.RemoveEntries: {
              foreach ( PdoEntriesChangedArgs.PdoEntryInformation item in arg.PdoEntryInformations ) {
                // Find IO mapping item
                IIOMappingItem pdoItem = this.FindIOMappingItemByPdoIndex( arg.Device.Id, arg.Pdo.Index, item.Index, item.Subindex, this.DeviceIOMapItemList );

                // The variable is cleared before the node is pruned, so the assignment is released
                // while the item is still reachable.
                if ( pdoItem != null ) {
                  // Remove tag variable
                  this.IOMapItemRemoveVariable( pdoItem, IOMappingType.EtherCAT );
                  FindAndRemoveRootItem( pdoItem );
                }
              }
            }
            break;

          case PdoEntriesChangedType.ReplacePdoAllEntries:
            this.OnPdoAllEntriesReplaced( arg );
            break;

          case PdoEntriesChangedType.Insert: {
            }
            break;

          case PdoEntriesChangedType.RenameEntries: {
            }
            break;
        }

      }
    }

    /// <summary>
    /// 在 <see cref="PdoEntriesChangedType.ReplacePdoAllEntries"/> 時，先將原本 <see cref="EtherCATIOMappingItem"/>
    /// 有而新的 <see cref="PdoEntriesChangedArgs.PdoEntryInformations"/> 沒有的刪掉，剩下的 <see cref="PdoEntriesChangedArgs.PdoEntryInformations"/>
    /// 有新增的一律加到最後面，重排序到正確的位置。
    /// </summary>
    /// <param name="arg"></param>
    private void OnPdoAllEntriesReplaced( PdoEntriesChangedArgs arg ) {
      // 查詢這個 pdo 在 IO mapping item 裡對應到的 device
      var deviceMapItem = this.DeviceIOMapItemList
        .FirstOrDefault( x => x.IsDevice && x.DeviceID == arg.Device.Id.ToString() );

      // 看看這個 pdo 在 IO mapping 裡有沒有上一次的 entries 資訊
      var oldMapItems = GetIoMappingItemsByPdoIndex( deviceMapItem, arg.Pdo.Index );

      // With an empty entry list every old leaf of this PDO is removed and nothing is added.
      if ( !arg.PdoEntryInformations.Any() ) {
        // 如果沒有 pdo entries，代表原本的到現在的都要刪除
        oldMapItems.ForEach( needToRemovePdoEntryItem => {
          this.IOMapItemRemoveVariable( needToRemovePdoEntryItem, IOMappingType.EtherCAT );
          FindAndRemoveRootItem( needToRemovePdoEntryItem ) ;
        } );
        return;
      }

      // 正常情況
      var newEntries = arg.PdoEntryInformations;

      // Removal and renaming run first. Removed items stay in oldMapItems, but they match no new
      // entry, so AddNewIoMappingItems still adds only entries that are truly new.
      RemoveOrUpdateExistingIoMappingItems( arg, oldMapItems, newEntries );
      // Reassigned because a device node is created when none existed and a supported entry is
      // new. The result stays null when neither holds.
      deviceMapItem = AddNewIoMappingItems( arg, deviceMapItem, oldMapItems, newEntries );

      // 只處理可以被支援的型態
      newEntries = newEntries
        .Where( entry => !string.IsNullOrWhiteSpace( PlcEtherCAT.EtherCATTagTypeTransfer( entry.Datatype ) ) );

      // 重排列 entries
      if ( deviceMapItem != null ) {
        // Receives only supported entries, since unsupported ones never got a node.
        ReorderPdoEntries( arg, deviceMapItem, newEntries );
      }
    }

    /// <summary>
    /// A device node left with no children is pruned instead of reordered.
    /// </summary>
    private void ReorderPdoEntries( PdoEntriesChangedArgs arg, IIOMappingItem deviceIoMappingItem,
                                    IEnumerable<PdoEntriesChangedArgs.PdoEntryInformation> newEntries ) {
      if ( !deviceIoMappingItem.SubIOMapItemList.Any() ) {
        FindAndRemoveRootItem( deviceIoMappingItem );
        return;
      }

      var iIOMappingItems = new List<IIOMappingItem>();
      this.FindAllIOMappingItem( ref iIOMappingItems, deviceIoMappingItem.SubIOMapItemList );

      var ecatEntries = iIOMappingItems.OfType<EtherCATIOMappingItem>().Where( ecatItem =>
        ecatItem.IsDevice == false && ecatItem.PdoModel != null && ecatItem.PdoModel.PdoIndex == arg.Pdo.Index ).ToList();

      // Each entry in new order is moved to the slot of the last sibling belonging to this PDO, so
      // the block ends up in the new order. For example, [A,B,C] with new order C,A,B: C stays
      // put, A moves to give [B,C,A], and B moves to give [C,A,B].
      foreach ( var entry in newEntries ) {
        var foundItem = ecatEntries.FirstOrDefault( item =>
          entry.Index == item.PdoModel.EntryIndex && entry.Subindex == item.PdoModel.EntrySubindex );
        // Intersect keeps the order of the sibling list, so LastOrDefault is the last of this
        // PDO's items in their current order.
        var lastItem = foundItem?.ParentIOMappingItem.SubIOMapItemList.Intersect( ecatEntries ).LastOrDefault();

        if ( foundItem != null && lastItem != null ) {
          int currentIndex = foundItem.ParentIOMappingItem.SubIOMapItemList.IndexOf( foundItem );
          if ( currentIndex != -1 ) {
            int newIndex = foundItem.ParentIOMappingItem.SubIOMapItemList.IndexOf( lastItem );
            if ( newIndex != -1 && newIndex != currentIndex ) {
              foundItem.ParentIOMappingItem.SubIOMapItemList.Move( currentIndex, newIndex );
            }
          }
        }
      }
    }

    /// <summary>
    /// 如果 entryName 改變了，直接給改。
    /// 如果 index 或 subindex 對不到，代表這個 entry 被刪除了，直接給刪。
    /// </summary>
    private void RemoveOrUpdateExistingIoMappingItems( PdoEntriesChangedArgs arg, List<EtherCATIOMappingItem> oldMapItems,
                                                      IEnumerable<PdoEntriesChangedArgs.PdoEntryInformation> newEntries ) {
      // Splits old leaves by whether a new entry has the same index and subindex: [false] holds
      // the ones that disappeared, and [true] holds the ones that remain.
      var lookup = oldMapItems.ToLookup( entry => newEntries.Any( x => x.Index == entry.PdoModel.EntryIndex && x.Subindex == entry.PdoModel.EntrySubindex ) );

      // 找不到對應的 index 和 subindex，只有在舊資料中的，代表被刪掉了
      foreach ( var removedItem in lookup[false] ) {
        // Looks the node up again from the tree root, matching on device ID at every level.
        var pdoItem = this.FindIOMappingItemByPdoIndex( arg.Device.Id, arg.Pdo.Index,
          removedItem.PdoModel.EntryIndex, removedItem.PdoModel.EntrySubindex, this.DeviceIOMapItemList );

        if ( pdoItem != null ) {
          // Remove tag variable
          this.IOMapItemRemoveVariable( pdoItem, IOMappingType.EtherCAT );
          FindAndRemoveRootItem( pdoItem );
        }
      }

      // 其餘將名稱不同的更新到新的名稱
      foreach ( var mapItemToUpdate in lookup[true] ) {
        // Only the entry name is refreshed. Index, subindex and the variable assignment are left
        // as they are.
        var newPdoEntry = newEntries.FirstOrDefault( entry =>
          entry.Index == mapItemToUpdate.PdoModel.EntryIndex && entry.Subindex == mapItemToUpdate.PdoModel.EntrySubindex );

        if ( newPdoEntry != null ) {
          if ( mapItemToUpdate.PdoModel.PdoEntryName != newPdoEntry.Name ) {
            mapItemToUpdate.SetEntryName( newPdoEntry.Name );
          }
        }
      }
    }

    /// <summary>
    /// Removes the item, or, when it is its parent's only child, removes the parent instead,
    /// recursing upward so no empty group or device node remains. For example, a device holding one
    /// group with one entry loses the whole device node.
    /// </summary>
    private void FindAndRemoveRootItem( IIOMappingItem item ) {
      var parent = item.ParentIOMappingItem;
      if ( parent != null ) {
        if ( parent.SubIOMapItemList.Count == 1 ) {
          FindAndRemoveRootItem( parent );
        } else {
          parent.SubIOMapItemList.Remove(item);
        }
      } else {
        this.DeviceIOMapItemList.Remove(item);
      }
    }

    private IIOMappingItem AddNewIoMappingItems( PdoEntriesChangedArgs arg, IIOMappingItem deviceIoMappingItem,
                                                  List<EtherCATIOMappingItem> oldMapItems, IEnumerable<PdoEntriesChangedArgs.PdoEntryInformation> newEntries ) {
      // 新增不存在的
      // 篩選出新的 pdo entries
      IEnumerable<PdoEntriesChangedArgs.PdoEntryInformation> newItems = newEntries.Where( entry =>
        !oldMapItems.Any( items =>
          !items.IsDevice && entry.Index == items.PdoModel.EntryIndex && entry.Subindex == items.PdoModel.EntrySubindex ) ).ToList();

      // 檢驗新的 pdo entries 是否為支援的類型
      var lookup = newItems.ToLookup( entry => string.IsNullOrWhiteSpace( PlcEtherCAT.EtherCATTagTypeTransfer( entry.Datatype ) ) );

      // 篩選出不支援的類型，印出錯誤訊息通知使用者
      foreach ( var notSupportedEntry in lookup[true] ) {
        // Index is written as four hex digits and subindex as three. For example, index 4096 and
        // subindex 1 give "[0x1000:001]".
        string error = "\"[0x" + notSupportedEntry.Index.ToString( "X4" ) + ":" + notSupportedEntry.Subindex.ToString( "X3" ) +
            "] " + arg.Pdo.Name + " " + notSupportedEntry.Name + "\" ";
        error += UIFrameworkManager.LanguageManager.GetString( "CMS_BASICDESIGNER_DEBUG_MONITOR_DATA_TYPE" ) + " " +
            UIFrameworkManager.LanguageManager.GetString( "CMS_SystemErrorInfo_NotSupport" );
        string deviceName = this._resource.Device.Name;
        this._ioMapMessage.AddErrorListItem( ErrorListItemType.Error, error, deviceName, IOMappingType.EtherCAT );
      }

      // 篩選出支援的類型，開始加入視覺化列表中
      newItems = lookup[false];
      if ( newItems.Any() ) {
        // 創造 device item
        if ( deviceIoMappingItem == null ) {
          // The device node takes its label and model from the first supported new entry, in the
          // same label layout that ReloadDisplayName parses.
          deviceIoMappingItem = new EtherCATIOMappingItem(
            $"{arg.Device.DeviceName} [{UIFrameworkManager.LanguageManager.GetString( "NWC_Canopen_WorkMode_Slave" )}" +
            $" {UIFrameworkManager.LanguageManager.GetString( "CMS_MonitorTable_Address" )}: {arg.Device.StationAddress}]",
            arg.ConvertToPdoEntryChangedArgs( newItems.First() ) );
          this.DeviceIOMapItemList.Add( deviceIoMappingItem );
        }

        // 依序加到視覺化列表中
        foreach ( var pdoEntry in newItems.Select(x=> arg.ConvertToPdoEntryChangedArgs(x))) {
          var childItem = new EtherCATIOMappingItem( deviceIoMappingItem, pdoEntry );
          childItem.AssignedVarWorkSheet = GlobalVariableSheetList.First();
        }
      }

      return deviceIoMappingItem;
    }

    /// <summary>
    /// A null device node yields an empty list, so callers can treat "no device yet" the same as
    /// "no old entries".
    /// </summary>
    private List<EtherCATIOMappingItem> GetIoMappingItemsByPdoIndex( IIOMappingItem deviceIoMappingItem, ulong pdoIndex ) {
      var pdoMapItems = new List<EtherCATIOMappingItem>();
      if ( deviceIoMappingItem != null ) {
        var oldMapList = new List<IIOMappingItem>();
        this.FindAllIOMappingItem( ref oldMapList, deviceIoMappingItem.SubIOMapItemList );

        pdoMapItems = oldMapList.OfType<EtherCATIOMappingItem>()
          .Where( ecatItem => ecatItem.IsDevice == false && ecatItem.PdoModel != null && ecatItem.PdoModel.PdoIndex == pdoIndex ).ToList();
      }

      return pdoMapItems;
    }

    private void OnPdoEntriesAdded( PdoEntriesChangedArgs arg ) {
      // Entries with Index 0 are skipped. Nothing here checks for duplicates, so an entry that
      // already has a leaf gets a second one.
      foreach ( var item in arg.PdoEntryInformations.Where( x => x.Index != 0 ) ) {
        if ( string.IsNullOrWhiteSpace( PlcEtherCAT.EtherCATTagTypeTransfer( item.Datatype ) ) ) {
          string error = "\"[0x" + item.Index.ToString( "X4" ) + ":" + item.Subindex.ToString( "X3" ) + "] " +
              arg.Pdo.Name + " " + item.Name + "\" ";
          error += UIFrameworkManager.LanguageManager.GetString( "CMS_BASICDESIGNER_DEBUG_MONITOR_DATA_TYPE" ) + " " +
              UIFrameworkManager.LanguageManager.GetString( "CMS_SystemErrorInfo_NotSupport" );
          string deviceName = this._resource.Device.Name;
          this._ioMapMessage.AddErrorListItem( ErrorListItemType.Error, error, deviceName, IOMappingType.EtherCAT );
          continue;
        }

        // Looked up per entry, so the device node created for the first supported entry is reused
        // for the rest.
        IIOMappingItem deviceIoMappingItem = this.DeviceIOMapItemList
          .FirstOrDefault( x => x.IsDevice && x.DeviceID == arg.Device.Id.ToString() );

        if ( deviceIoMappingItem == null ) {
          deviceIoMappingItem = new EtherCATIOMappingItem(
            $"{arg.Device.DeviceName} [{UIFrameworkManager.LanguageManager.GetString( "NWC_Canopen_WorkMode_Slave" )}" +
            $" {UIFrameworkManager.LanguageManager.GetString( "CMS_MonitorTable_Address" )}: {arg.Device.StationAddress}]", arg.ConvertToPdoEntryChangedArgs( item ) );
          this.DeviceIOMapItemList.Add( deviceIoMappingItem );
        }

        EtherCATIOMappingItem childItem = new EtherCATIOMappingItem( deviceIoMappingItem, arg.ConvertToPdoEntryChangedArgs( item ) );
        childItem.AssignedVarWorkSheet = GlobalVariableSheetList.First();
      }
    }

    /// <summary>
    /// Depth-first search that descends only into items whose DeviceID equals id.ToString(). It
    /// returns the first leaf matching PDO index, entry index and subindex, or null.
    /// </summary>
    private IIOMappingItem FindIOMappingItemByPdoIndex( Guid id, ulong pdoIndex, ulong entryIndex, uint entrySubindex,
        ObservableCollection<IIOMappingItem> itemList ) {
      foreach ( EtherCATIOMappingItem item in itemList.OfType<EtherCATIOMappingItem>() ) {
        if ( item.DeviceID == id.ToString() ) {
          if ( item is EtherCATIOMappingItem pdoItem ) {
            if ( pdoItem.IsDevice == false && pdoItem.PdoModel != null &&
                    pdoItem.PdoModel.PdoIndex == pdoIndex && pdoItem.PdoModel.EntryIndex == entryIndex &&
                    pdoItem.PdoModel.EntrySubindex == entrySubindex ) {
              return item;
            }

            var result = FindIOMappingItemByPdoIndex( id, pdoIndex, entryIndex, entrySubindex, item.SubIOMapItemList );
            if ( result != null ) {
              return result;
            }
          }
        }
      }

      return null;
    }

    protected override void OnLanguageChanged( object sender, EventArgs e ) {
      base.OnLanguageChanged( sender, e );

      this.ReloadDisplayName();
    }

    protected override void ReloadDisplayName() {
      // Dispatcher.Invoke runs the update synchronously on the UI thread, because the view and the
      // bound descriptions belong to it.
      Application.Current.Dispatcher.Invoke( () => {
        if ( this.EtherCATIOMappingView != null ) {
          if ( this.EtherCATIOMappingView.DataContext is IOMappingViewModel ethercatIoMappingViewModel ) {
            ethercatIoMappingViewModel.DisplayName = this._resource.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString( NODE_NAME );
          }
        }

        foreach ( IIOMappingItem deviceItem in this.DeviceIOMapItemList ) {
          if ( deviceItem.IsDevice ) {
            string description = deviceItem.Description;
            // Keeps the text before the first '[' and the text after the first ':' up to the next
            // ':', and swaps in the translated words. For example, "Drive [Slave Address: 1001]"
            // keeps "Drive " and " 1001]". A description with no ':' makes Split(':')[1] throw
            // IndexOutOfRangeException, and a device name containing '[' or ':' is cut at that
            // character.
            string newDescription = description.Split( '[' )[0] + "[" + UIFrameworkManager.LanguageManager.GetString( "NWC_Canopen_WorkMode_Slave" ) +
                " " + UIFrameworkManager.LanguageManager.GetString( "CMS_MonitorTable_Address" ) + ":" + description.Split( ':' )[1];
            deviceItem.SetDescription( newDescription );
          }
        }
      } );
    }

    private void OpenEtherCATIOMappingView() {
      // The loading indicator covers view creation, title refresh and docking. It is stopped only
      // if these steps do not throw.
      UIFrameworkManager.LoadingDecoratorManager.Start();

      this.ReloadDisplayName();
      UIFrameworkManager.LayoutManager.AddDocumentPanel( this.EtherCATIOMappingView, true );

      UIFrameworkManager.LoadingDecoratorManager.Stop();
    }

    /// <summary>
    /// Unhooks and drops both the view and its view model, so reopening creates a new pair bound to
    /// this manager.
    /// </summary>
    private void IoMappingViewModel_Closed( object sender, EventArgs e ) {
      _ioMappingViewModel.Closed -= IoMappingViewModel_Closed;
      _etherCATIOMappingView = null;
      _ioMappingViewModel = null;
    }

    public override void Dispose() {
      // Adapter events are unsubscribed before the view is closed, so no PDO or device change
      // reaches this manager during teardown.
      this.MonitorAdaptor = null;
      if ( _ioMappingViewModel != null ) {
        _ioMappingViewModel.Closed -= IoMappingViewModel_Closed;
        _ioMappingViewModel = null;
      }

      if ( this._plcEtherCAT.IEtherCATAdapter != null ) {
        this._plcEtherCAT.IEtherCATAdapter.EventManager.OnPdoEntriesChanged -= PdoEvent_OnPdoEntriesChanged;
        this._plcEtherCAT.IEtherCATAdapter.EventManager.OnDeviceInfoChanged -= EventManager_OnDeviceInfoChanged;
      }

      if ( this.EtherCATIOMappingView != null ) {
        if ( this.EtherCATIOMappingView.DataContext is IOMappingViewModel ethercatIoMappingViewModel ) {
          ethercatIoMappingViewModel.Close();
        }
      }

      base.Dispose();
    }
  }
}
