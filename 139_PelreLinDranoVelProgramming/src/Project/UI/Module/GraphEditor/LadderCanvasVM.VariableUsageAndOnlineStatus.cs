/*
 * Part of the ladder canvas view model. It gathers display formats for a data type, checks whether
 * selected blocks can have variables generated, and validates pasting to the right of a block. It
 * also builds context menu commands, keeps variable and function block usages in sync, and
 * recomputes function block pin indexes when a POU's variable list changes. UpdateOnlineStatus
 * stores the mode, routes to SetOffline or SetOnline, and redraws. Several handler events are
 * declared here, each paired with a property that counts its subscribers.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using PelreLin.DranoVel.Communication.MonitorAdaptor;
    using PelreLin.DranoVel.Programming.LadderEditor;
    using PelreLin.DranoVel.Programming.Model;
    using PelreLin.DranoVel.Programming.GraphicLangModel;
    using PelreLin.DranoVel.Programming.Project.Type;
    using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
    using PelreLin.DranoVel.Programming.UI.Utility.Module;
    using PelreLin.DranoVel.Programming.Utility.Conversion;
    using PelreLin.DranoVel.Tag;
    using PelreLin.DranoVel.Tag.Type;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using DevExpress.Diagram.Core;
    using ICSharpCode.AvalonEdit.Document;

    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Final Display Formats
        /// </summary>
        /// <param name="supportDisplayFormats">The support display formats.</param>
        /// <param name="finalDisplayFormats">The final display formats.</param>
        private static void AddFinalDisplayFormats(List<DisplayFormat> supportDisplayFormats, List<DisplayFormat> finalDisplayFormats)
        {
            // Merges the supported formats into the final list and skips any format already there.
            // Existing entries keep their position and new ones are appended in the order given.
            // For example, final [A] merged with supported [B, A, C] becomes [A, B, C].
            foreach (var format in supportDisplayFormats)
            {
                if (!finalDisplayFormats.Contains(format))
                {
                    finalDisplayFormats.Add(format);
                }
            }
        }

        /// <summary>
        /// Tries the add final display formats.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="finalDisplayFormats">The final display formats.</param>
        /// <returns></returns>
        private static bool TryAddFinalDisplayFormats(BaseType dataType, List<DisplayFormat> finalDisplayFormats)
        {
            // Tries the type as an elementary type first. If that lookup fails and the type is an
            // array, it retries with the elementary type of the array's base type, so an array
            // contributes the formats of its elements. Returns false and leaves the list untouched
            // when neither lookup succeeds.
            var result = false;
            List<DisplayFormat> supportFormatList;
            result = DisplayFormatConverter.TryGetDisplayFormatSupportList(dataType as ElementaryType, out supportFormatList, DisplayScope.NoneDebugLevel);

            if (result)
            {
                AddFinalDisplayFormats(supportFormatList, finalDisplayFormats);
            }
            else if (dataType is ArrayType)
            {
                result = DisplayFormatConverter.TryGetDisplayFormatSupportList(PelreLin.DIAStudio.Tag.Type.TypePattern.GetElementaryType((dataType as ArrayType).BaseType), out supportFormatList, DisplayScope.NoneDebugLevel);
                if (result)
                {
                    AddFinalDisplayFormats(supportFormatList, finalDisplayFormats);
                }
            }

            return result;
        }

        /// <summary>
        /// Determines whether this instance [can generate variables execute].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can generate variables execute]; otherwise, <c>false</c>.
        /// </returns>
        private bool CanGenVariablesExecute(long networkID, long blockID)
        {
            // Returns true as soon as any input or output parameter editor of any collected block
            // has a non-empty accepted type list. When no blocks are collected, or no editor
            // accepts a type, the result is false.
            foreach (var blockObject in this.GetGenVariablesBlocks(networkID, blockID))
            {
                // The cast assumes every collected block is a BlockCanvasData; any other type
                // throws InvalidCastException here.
                var blockBase = (BlockCanvasData)blockObject;
                var parameterVariableEditors = blockBase.BlockParts.Where(obj => obj is ObjBlockInVarEditor || obj is ObjBlockOutVarEditor);
                if (parameterVariableEditors != null)
                {
                    foreach (var varEditorObject in parameterVariableEditors)
                    {
                        // Only ObjBlockInVarEditor and ObjBlockOutVarEditor parts reach this
                        // point, and the cast assumes both derive from ObjectSymbolBase.
                        var varEditor = (ObjectSymbolBase)varEditorObject;
                        var acceptVarTypeList = varEditor.AcceptVarTypeList;
                        if (acceptVarTypeList != null && acceptVarTypeList.Count > 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private List<ObjectBase> GetGenVariablesBlocks(long networkID, long blockID)
        {
            // A blockID of 0 means the network's selected area, and any other ID means one block.
            // An unknown network or block ID, or a network with no selected area, yields an empty
            // list.
            List<ObjectBase> blocks = new List<ObjectBase>();

            // Get blocks
            if (blockID == 0) // Multi selected net area
            {
                NetworkCanvasData networkData = this.GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData;
                if (networkData != null && networkData.SelectedAreaBlocks != null)
                {
                    foreach (var block in networkData.SelectedAreaBlocks)
                    {
                        this.UpdateBlocksByBlockType(blocks, block);
                    }
                }
            }
            else
            {
                BlockCanvasData blockData = this.GraphicCanvasData.FindBlockByUUID(networkID, blockID) as BlockCanvasData;
                if (blockData != null)
                {
                    blocks.Add(blockData);
                }
            }

            return blocks;
        }

        private void UpdateBlocksByBlockType(List<ObjectBase> blocks, ObjectBase block)
        {
            // Branch and continuous blocks are expanded into their contained blocks through
            // GetBlockBases. Other BlockBase objects are added as they are, and anything else is
            // ignored. The container test comes first, so a container that is also a BlockBase is
            // expanded rather than added whole.
            if (block is BlockBranchData || block is BlockContinuousData)
            {
                blocks.AddRange(this.GetBlockBases(block));
            }
            else if (block is BlockBase)
            {
                blocks.Add(block);
            }
        }

        private CommandViewModel GetNetworkContinuousPasteCommandVM()
        {
            // Each call builds a new command and loads a new glyph from the pack resource. The
            // returned item is always enabled, and the command itself does the paste.
            ICommand command = (ICommand)DelegateCommandFactory.Create(() =>
            {
                this.NetworkContinuousPaste();
            });

            return new CommandViewModel("Network Continuous Paste", command, null)
            {
                Key = "PRG_NetworkContinuousPaste_Title",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_NetworkContinuousPaste.png")),
                IsEnabled = true,
            };
        }

        /// <summary>
        /// Returns false for a null target. A block nested inside a parent is replaced by its
        /// outermost ancestor, because the right-side search looks the block up in the network's
        /// Blocks list by position.
        /// </summary>
        private bool CheckIsOutlinkBlockExistedOnTargetRightSide(NetworkCanvasData networkCanvasData, ObjectBase targetBlock)
        {
            bool isExisted = false;
            if (targetBlock != null)
            {
                List<ObjectBase> rightSideBlocks = null;

                // A target that is not a BlockBase has no parent here and is searched for as it
                // is.
                BlockBase parent = (targetBlock as BlockBase)?.Parent;

                if (parent == null)
                {
                    rightSideBlocks = GetRightSideBlocksForValidatingPasteRight(networkCanvasData, targetBlock);
                }
                else
                {
                    BlockBase rootParentBlock = GetRootParentBlock(parent);
                    rightSideBlocks = GetRightSideBlocksForValidatingPasteRight(networkCanvasData, rootParentBlock);
                }

                isExisted = GraphicCanvasData.IsOutlinkBlockExisted(rightSideBlocks);
            }

            return isExisted;
        }

        /// <summary>
        /// Follows Parent links recursively until one is null. For example, if C.Parent is B and
        /// B.Parent is A with no parent, then C gives A. A null input returns null.
        /// </summary>
        private static BlockBase GetRootParentBlock(BlockBase targetBlock)
        {
            if (targetBlock != null)
            {
                BlockBase parent = targetBlock.Parent;
                if (parent == null)
                {
                    return targetBlock;
                }
                else
                {
                    return GetRootParentBlock(parent);
                }
            }

            return targetBlock;
        }

        private static List<ObjectBase> GetRightSideBlocksForValidatingPasteRight(NetworkCanvasData networkData, ObjectBase targetBlock)
        {
            // Returns an empty list for a null target. Otherwise it returns every block after the
            // target in the network's Blocks order.
            List<ObjectBase> result = new List<ObjectBase>();
            if (targetBlock != null)
            {
                List<ObjectBase> blocks = networkData.Blocks;
                // For blocks [A, B, C] with target B, the index is 1, so Skip(2) returns [C]. If
                // the target is not in the list, IndexOf gives -1 and Skip(0) returns all blocks.
                int blockIndex = blocks.IndexOf(targetBlock);
                result.AddRange(blocks.Skip(blockIndex + 1));
            }

            return result;
        }

        private void AddExpandCollapseAllNetworksInContextMenu()
        {
            // Adds three items: expand all networks (Alt+E), collapse all networks (Alt+Shift+E)
            // and collapse all disabled networks (Ctrl+Alt+E). If the context menu collection is
            // null, nothing is added, but the commands and images are still built.
            ICommand command1 = (ICommand)DelegateCommandFactory.Create(() =>
            {
                this.OnExpandAllNetworks();
            });
            CommandViewModel parent1 = new CommandViewModel("ExpandAllNetworks", command1, null)
            {
                Key = "PRG_ExpandAllNetworks",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ExpandAllFoldings.ico")),
                IsEnabled = true,
                KeyGesture = new KeyGesture(Key.E, ModifierKeys.Alt)
            };
            this.operationsContextMenu?.Add(parent1);

            ICommand command2 = (ICommand)DelegateCommandFactory.Create(() =>
            {
                this.OnCollapseAllNetworks();
            });
            CommandViewModel parent2 = new CommandViewModel("CollapseAllNetworks", command2, null)
            {
                Key = "PRG_CollapseAllNetworks",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CollapseAllFoldings.ico")),
                IsEnabled = true,
                KeyGesture = new KeyGesture(Key.E, ModifierKeys.Alt | ModifierKeys.Shift)
            };
            this.operationsContextMenu?.Add(parent2);

            ICommand command3 = (ICommand)DelegateCommandFactory.Create(() =>
            {
                this.OnCollapseAllDisableNetworks();
            });
            // Uses the same glyph as collapse all networks; only the key gesture and the command
            // differ.
            CommandViewModel parent3 = new CommandViewModel("CollapseAllDisableNetworks", command3, null)
            {
                Key = "PRG_CollapseAllDisableNetworks",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CollapseAllFoldings.ico")),
                IsEnabled = true,
                KeyGesture = new KeyGesture(Key.E, ModifierKeys.Alt | ModifierKeys.Control)
            };
            this.operationsContextMenu?.Add(parent3);
        }

        public int InitialSyncVariableUsage(VarWorkSheet varCollectionWorkSheet)
        {
            // Sums the usage counts returned by the canvas data for every variable in the
            // worksheet. An empty worksheet gives 0.
            int result = 0;
            foreach (var variable in varCollectionWorkSheet.VariableWorkSheet)
            {
                result += this.GraphicCanvasData.InitialSyncVariableUsage(variable);
            }

            return result;
        }

        public int RefreshVariableUsage(Variable variable, string propertyName)
        {
            // Refresh all text editor
            int count = this.GraphicCanvasData.RefreshVariableUsage(variable, propertyName);

            // Content is marked as modified only when at least one usage was refreshed, so a
            // refresh with no matches leaves the modified state alone.
            if (count > 0)
            {
                this.OnContentModifiedByOperationHandler();
            }

            return count;
        }

        /// <summary>
        /// Called when [sync variable].
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <returns></returns>
        private bool OnSyncVariable(ObjCommonEditor editor)
        {
            // Returns true only when a variable was found and bound to the editor. The editor text
            // is synced back either way.
            bool result = false;

            // When the subscribed validator accepts the text as a user-typed address, the text is
            // upper-cased before the lookup. With no subscriber, the text is looked up as typed.
            if (this.OnIsValidUserKeyinVarAddressEvent?.Invoke(editor.Text) ?? false)
            {
                editor.Text = editor.Text.ToUpper();
            }

            Variable newVarInstance = this.OnTryGetVarInLocalAndGlobalHandler(editor.Text);
            // The cast assumes the editor is an ObjSymbolEditor; any other editor gives null and
            // throws here.
            if (newVarInstance != null)
            {
                // Unsubscribing from the previous variable before subscribing to the new one stops
                // notifications from a variable that is no longer bound. It also stops a second
                // subscription when the same variable is bound again.
                if ((editor as ObjSymbolEditor).VarInstance != null)
                {
                    ((editor as ObjSymbolEditor).VarInstance as NotifyPropertyChanged).PropertyChanged -= this.VarInstance_PropertyChanged;
                }

                (editor as ObjSymbolEditor).VarInstance = newVarInstance;
                ((editor as ObjSymbolEditor).VarInstance as NotifyPropertyChanged).PropertyChanged += this.VarInstance_PropertyChanged;
                (editor as ObjSymbolEditor).VarID = newVarInstance.GlobalId.GuidToLong();
                result = true;
            }

            // The editor value is synced to text whether or not a variable was found.
            this.SyncActiveEditorValueToText(editor, true, true);

            return result;
        }

        public int RefreshFBusage(string FBname, bool IsSetValue)
        {
            // The out string is not used; only the library-item test matters. Library items are
            // skipped entirely and report 0.
            string voidStr = string.Empty;
            if (this.ProjectEventObject.IsLibraryItem(out voidStr, false))
            {
                return 0;
            }

            var blocks = this.GraphicCanvasData.FindAllBlocksByFBname(FBname);
            // For each matching block, the delete event is raised before the update event for the
            // same main and block IDs, if each has subscribers. Content is marked as modified once
            // per block.
            foreach (var block in blocks)
            {
                if(OnDeleteNetworkBlockEvent != null)
                {
                    OnDeleteNetworkBlockEvent(block.MainID, block.BlockID);
                } 

                if (OnUpdateNetworkFbFnBlockEvent != null)
                {
                    this.OnUpdateNetworkFbFnBlockEvent(block.MainID, block.BlockID, FBname, block.BlockInfo, IsSetValue, true);
                }

                this.OnContentModifiedByOperationHandler();
            }

            // Focus is refreshed only when at least one block matched. It is queued on the UI
            // dispatcher at Normal priority, so it runs after the current work finishes rather
            // than inline.
            if (blocks.Count != 0)
            {
                // Refresh Canvas Focus State
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    this.RefreshFocusElements(0, true);
                }));
            }

            return blocks.Count;
        }

        public int RefreshInvalidBlocks(string FBname)
        {
           // Delegates to the canvas data and returns its count.
           return this.GraphicCanvasData.RefreshInvalidBlocks(FBname);
        }

        public void UndateFunctionBlockPinDefine(string pouName, PouManager pouManager, object sender, NotifyCollectionChangedEventArgs e)
        {
            //current state changes is add
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                // Only Add and Remove actions are handled; other collection changes are ignored.
                // For an add, the variable must belong to this POU by its current worksheet name
                // and be VAR_INPUT, VAR_OUTPUT or VAR_IN_OUT. The flag is true for the
                // input/output group and false for in-out. For example, adding c OUT at the end of
                // [a IN, b IN_OUT, c OUT] gives pin index 1, because only a is counted before c in
                // the input/output group.
                foreach (var item in e.NewItems)
                {
                    Variable variable = (Variable)item;
                    if (pouName == variable.VarWorkSheetName)
                    {
                        if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT || variable.VariableClass == VarScope.VAR_IN_OUT)
                        {
                            bool isInOrOutScope = variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT ? true : false;

                            //update
                            pouManager.UpdateFunctionBlockPinData(pouName, isInOrOutScope, e.Action, getPinIndex(variable, null, sender as ObservableCollection<Variable>));
                        }
                    }
                }
            }

            //update
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                // Removed variables are matched by their old worksheet name rather than the
                // current one. The sender must be an ObservableCollection of Variable, because its
                // Count is read without a null check.
                foreach (var item in e.OldItems)
                {
                    Variable variable = (Variable)item;
                    if(pouName == variable.OldVarWorkSheetName)
                    {
                        if (variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT || variable.VariableClass == VarScope.VAR_IN_OUT)
                        {
                            bool isInOrOutScope = variable.VariableClass == VarScope.VAR_INPUT || variable.VariableClass == VarScope.VAR_OUTPUT ? true : false;

                            //lastVariable for find the index
                            Variable lastVariable = null;

                            // When the collection is empty after the removal, the pin index is 0.
                            if ((sender as ObservableCollection<Variable>).Count == 0)
                            {
                                 pouManager.UpdateFunctionBlockPinData(pouName, isInOrOutScope, e.Action, 0);
                            }
                            else
                            {
                                // When the removed item was at the end, OldStartingIndex is past
                                // the new Count, and no stop point is used, so the whole group is
                                // counted. Example: [a IN, b OUT, c IN] with c removed at
                                // index 2 leaves Count 2, so lastVariable is null and the loop counts
                                // a and b, giving 2.
                                lastVariable = e.OldStartingIndex >= (sender as ObservableCollection<Variable>).Count ? null :
                                (sender as ObservableCollection<Variable>).ElementAt(e.OldStartingIndex);

                                // For a removal from the middle, lastVariable is the element now
                                // at the removed position, and counting stops there. For example,
                                // removing b at index 1 from [a IN, b OUT, c IN] leaves [a, c]
                                // with lastVariable c. The loop counts a and stops at c, giving 1,
                                // which was b's pin position.
                                pouManager.UpdateFunctionBlockPinData(pouName, isInOrOutScope, e.Action, getPinIndex(variable, lastVariable, sender as ObservableCollection<Variable>));
                            }
                        }
                    }
                }
            }
        }

        private int getPinIndex(Variable focusVariable, Variable lastVariable, ObservableCollection<Variable> pinList)
        {
            // Counts the items in the same scope group as the focus variable that come before
            // whichever is met first: lastVariable or the focus variable. Items in the other group
            // are skipped. A null list gives 0.
            int index = 0;
            if(pinList != null)
            {
                foreach (var item in pinList)
                {
                    // This stop check runs before the group test, so lastVariable ends the count
                    // even when it is in the other group.
                    if (lastVariable != null && item == lastVariable)
                    {
                        break;
                    }

                    //check which source is VarIn or VarOut
                    if (check_varScope_type(focusVariable.VariableClass, item.VariableClass))
                    {
                        //break condition
                        if (item == focusVariable)
                        {
                            break;
                        }
                        index++;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// VAR_INPUT and VAR_OUTPUT form one group. Any other source scope matches only VAR_IN_OUT.
        /// For example, OUTPUT compared with INPUT gives true, while IN_OUT compared with OUTPUT
        /// gives false.
        /// </summary>
        private bool check_varScope_type(VarScope source, VarScope compare)
        {
            if(source == VarScope.VAR_INPUT || source == VarScope.VAR_OUTPUT)
            {
                if(compare == VarScope.VAR_INPUT || compare == VarScope.VAR_OUTPUT)
                {
                    return true;
                }
                return false;
            }
            else
            {
                if(compare == VarScope.VAR_IN_OUT)
                {
                    return true;
                }
                return false;
            }
        }

        #region IGraphicLangAddressUsages
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList => this.GraphicCanvasData.AllRegisterUsageList;
        public void RefreshAddressComments(Rect displayArea)
        {
            // Each item in the network list is cast to NetworkCanvasData and used without a null
            // check.
            foreach (var item in this.GraphicCanvasData.networks)
            {
                NetworkCanvasData network = item as NetworkCanvasData;
                // Only networks with non-negative position and size are considered. WPF's Rect
                // constructor throws on a negative width or height, and networks that fail the
                // check are skipped.
                if (network.X >= 0 && network.Y >= 0 && network.Width >= 0 && network.Height >= 0)
                {
                    Rect networkArea = new Rect(network.X, network.Y, network.Width, network.Height);
                    // Comments are refreshed only for networks that overlap the display area, and
                    // each network receives the same display area.
                    if (displayArea.IntersectsWith(networkArea))
                    {
                        network.RefreshAddressComments(displayArea);
                    }
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Each event below is paired with a count property that returns the number of attached
        /// handlers from GetInvocationList, or 0 when none are attached. For example, two
        /// subscriptions give 2.
        /// </summary>
        public event IsUpdatingMonitorListHandler OnIsUpdatingMonitorListEvent;
        public int IsUpdatingMonitorListEventCount
        {
            get
            {
                if (this.OnIsUpdatingMonitorListEvent != null)
                    return this.OnIsUpdatingMonitorListEvent.GetInvocationList().Length;

                return 0;
            }
        }

        public event IsUpdatedMonitorListHandler OnIsUpdatedMonitorListEvent;
        public int IsUpdatedMonitorListEventCount
        {
            get
            {
                if (this.OnIsUpdatedMonitorListEvent != null)
                    return this.OnIsUpdatedMonitorListEvent.GetInvocationList().Length;

                return 0;
            }
        }

        public event IsOnlineHandler OnIsDeviceDisplayOctEvent;
        public int IsDeviceDisplayOctEventCount
        {
            get
            {
                if(this.OnIsDeviceDisplayOctEvent == null)
                {
                    return 0;
                }
                return OnIsDeviceDisplayOctEvent.GetInvocationList().Length;
            }
        }
        public event IsOnlineHandler OnIsOnlineEvent;
        public int IsOnlineEventCount
        {
            get
            {
                if (this.OnIsOnlineEvent == null)
                {
                    return 0;
                }
                return OnIsOnlineEvent.GetInvocationList().Length;
            }
        }
        public event BooleanStateEditingHandler OnBooleanStateEditingEvent;
        public int BooleanStateEditingEventCount
        {
            get
            {
                if (this.OnBooleanStateEditingEvent == null)
                {
                    return 0;
                }
                return OnBooleanStateEditingEvent.GetInvocationList().Length;
            }
        }
        public event BooleanStateChangedHandler OnBooleanStateChangedEvent;
        public int BooleanStateChangedEventCount
        {
            get
            {
                if (this.OnBooleanStateChangedEvent == null)
                {
                    return 0;
                }
                return OnBooleanStateChangedEvent.GetInvocationList().Length;
            }
        }
        public event CancelBooleanSettingHandler OnCancelBooleanSettingEvent;
        public int CancelBooleanSettingEventCount
        {
            get
            {
                if (this.OnCancelBooleanSettingEvent == null)
                {
                    return 0;
                }
                return OnCancelBooleanSettingEvent.GetInvocationList().Length;
            }
        }
        public event ValueChangedHandler OnValueChangedEvent;
        public int ValueChangedEventCount
        {
            get
            {
                if (this.OnValueChangedEvent == null)
                {
                    return 0;
                }
                return OnValueChangedEvent.GetInvocationList().Length;
            }
        }
        public event CancelValueSettingHandler OnCancelValueSettingEvent;
        public int CancelValueSettingEventCount
        {
            get
            {
                if (this.OnCancelValueSettingEvent == null)
                {
                    return 0;
                }
                return OnCancelValueSettingEvent.GetInvocationList().Length;
            }
        }
        public event ValueEditingHandler OnValueEditingEvent;
        public int ValueEditingEventCount
        {
            get
            {
                if (this.OnValueEditingEvent == null)
                {
                    return 0;
                }
                return OnValueEditingEvent.GetInvocationList().Length;
            }
        }
        public event TraceIntoFBInstancebyPathHandler OnTraceIntoFBInstancebyPathEvent;
        public int TraceIntoFBInstancebyPathEventCount
        {
            get
            {
                if (this.OnTraceIntoFBInstancebyPathEvent == null)
                {
                    return 0;
                }
                return OnTraceIntoFBInstancebyPathEvent.GetInvocationList().Length;
            }
        }
        public event TraceIntoFBHandler OnTraceIntoFBEvent;
        public int TraceIntoFBEventCount
        {
            get
            {
                if (this.OnTraceIntoFBEvent == null)
                {
                    return 0;
                }
                return OnTraceIntoFBEvent.GetInvocationList().Length;
            }
        }
        public event TraceIntoFnHandler OnTraceIntoFnEvent;
        public int TraceIntoFnEventCount
        {
            get
            {
                if (this.OnTraceIntoFnEvent == null)
                {
                    return 0;
                }
                return OnTraceIntoFnEvent.GetInvocationList().Length;
            }
        }
        public event GetPOUTypeHandler OnGetPOUTypeEvent;
        public int GetPOUTypeCount
        {
            get
            {
                if (this.OnGetPOUTypeEvent != null)
                    return this.OnGetPOUTypeEvent.GetInvocationList().Length;

                return 0;
            }
        }
        public event IsFBInstanceHandler OnIsFBInstanceEvent;
        public int IsFBInstanceCount
        {
            get
            {
                if (this.OnIsFBInstanceEvent != null)
                    return this.OnIsFBInstanceEvent.GetInvocationList().Length;

                return 0;
            }
        }
        public DebugAdaptor DebugAdaptor { get; set; }
        public event Func<bool> OnIsOnlineEditTargetEvent;
        public int IsOnlineEditTargetEventCount
        {
            get
            {
                if (this.OnIsOnlineEditTargetEvent == null)
                {
                    return 0;
                }
                return OnIsOnlineEditTargetEvent.GetInvocationList().Length;
            }
        }

        public event TryGetPlcStatesHandler OnTryGetPlcStatesEvent;
        public int TryGetPlcStatesEventCount
        {
            get
            {
                if (this.OnTryGetPlcStatesEvent == null)
                {
                    return 0;
                }
                return OnTryGetPlcStatesEvent.GetInvocationList().Length;
            }
        }
        #endregion

        #region Method
        private void SetOffline()
        {
            // Restores editing bindings, makes every network editable, clears all breakpoints and
            // refreshes focus. Keyboard focus moves to the canvas last, after the focus refreshes.
            this.BindingEditingMode();

            // All blocks set to normal color, all blocks are editable
            this.GraphicCanvasData.EnableAllNetworksEditable();

            // Clear all BP
            this.GraphicCanvasData.ClearAllBreakPoints();

            this.RefreshFocusBlock();
            this.RefreshFocusLine(true);
            this.OnFocusOnNetwork();

            Keyboard.Focus(this);
        }

        private void SetOnline(ProgrammingDef.ONLINE_MODE onlineMode)
        {
            // With no subscriber, the FB-instance check counts as false. Read-only mode or an FB
            // instance unbinds editing and disables every network; otherwise editing stays bound
            // and networks stay editable.
            if (this.IsReadOnlyMode() || (this.OnIsFBInstanceEvent?.Invoke() ?? false))
            {
                this.UnBindingEditingMode();

                this.GraphicCanvasData.DisableAllNetworksEditable();
            }
            else
            {
                this.BindingEditingMode();

                // All blocks set to normal color, all blocks are editable
                this.GraphicCanvasData.EnableAllNetworksEditable();
            }

            // Online edit clears all breakpoints, and system pause refreshes the focus block,
            // focus line and network focus. The other online modes do nothing further here.
            if (onlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT)
            {
                // Clear all BP
                this.GraphicCanvasData.ClearAllBreakPoints();
            }
            else if (onlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SYSTEM_PAUSE)
            {
                this.RefreshFocusBlock();
                this.RefreshFocusLine(true);
                this.OnFocusOnNetwork();
            }
        }

        public void UpdateOnlineStatus(ProgrammingDef.ONLINE_MODE onlineMode, bool isViewLoaded = false)
        {
            // The mode is stored before branching. Modes outside the listed offline and online
            // values only update the stored mode. Offline passes isViewLoaded to UpdateCanvas,
            // while every online mode passes false.
            this.OnlineMode = onlineMode;
            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_OFFLINE)
            {
                this.SetOffline();
                this.UpdateCanvas(isViewLoaded);
            }
            else if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.YONLINE_EDIT ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SYSTEM_PAUSE ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SIMULATION)
            {
                this.SetOnline(this.OnlineMode);
                this.UpdateCanvas(false);
            }

            // Online Edit and Online Simulation Need Sync and hide editors
            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.YONLINE_EDIT ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SIMULATION)
            {
                // System pause is not in this list, so its editors stay as they are. For the
                // listed modes, a visible active editor has its value synced to text before all
                // active editors are hidden.
                if (this.OnGetActiveEditorHandler().Visibility == Visibility.Visible)
                {
                    this.SyncActiveEditorValueToText(this.OnGetActiveEditorHandler(), false, false);
                }
                this.HideActiveEditors();
            }
        }

        /// <summary>
        /// refresh monitor column size
        /// </summary>
        public void RefreshMonitorColumnsSize()
        {
            // Recomputes the block column sizes of every network from the current canvas data
            // through the layout calculator.
            GraphicLayoutCalculator().RefreshNetworkBlocksColumnsSize(this.GraphicCanvasData);
        }
        #endregion
    }
}
