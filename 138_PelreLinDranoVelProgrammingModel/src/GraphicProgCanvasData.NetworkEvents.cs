using System;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The networks' callbacks that the editor host answers: handed on to the graphic event object.
    /// </summary>
    public partial class GraphicProgCanvasData
    {
        public void OnContentChangedHandler()
        {
            eventObject?.OnContentChangedHandler();
        }

        public void OnUpdateActiveEditorHandler(long networkID, NetworkCanvasData.ActiveEditorParameter parameters)
        {
            eventObject?.OnUpdateActiveEditorHandler(networkID, parameters);
        }

        public bool OnFocusActiveEditorHandler(IFindReplaceInfo info, long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, int selectIndex, int selectLength)
        {
            return eventObject.OnFocusActiveEditorHandler(info, networkID, objID, objType, selectIndex, selectLength);
        }

        public void OnUpdateActiveCmntEditorHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, string text, string referenceName, Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment, List<BaseType> acceptVarTypeList, List<string> acceptAddressList, string secondaryCmtAddress, bool isUserTrigger = false)
        {
            eventObject?.OnUpdateActiveCmntEditorHandler(networkID, objID, objType, text, referenceName, edtArea, textVAlignment, textHAlignment, acceptVarTypeList, acceptAddressList, secondaryCmtAddress, isUserTrigger);
        }

        public void OnUpdateActiveShapeHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, Rect hightlightArea, string referenceName, bool isReadOnly=false, int condition = 0)
        {
            eventObject?.OnUpdateActiveShapeHandler(networkID, objID, objType, hightlightArea, referenceName, isReadOnly, condition);
        }

        public void OnUpdateActiveAreaShapeHandler(long networkID, Rect area)
        {
            eventObject?.OnUpdateActiveAreaShapeHandler(networkID, area);
        }

        public bool OnBlockIntersectWithAreaSelectionHandler(Rect blockArea)
        {
            return eventObject.OnBlockIntersectWithAreaSelectionHandler(blockArea);
        }

        public void OnHitActiveAreaSelectionActionHandler()
        {
            eventObject?.OnHitActiveAreaSelectionActionHandler();
        }

        public bool IsActiveAreaSelectionHandler()
        {
            return eventObject.IsActiveAreaSelectionHandler();
        }

        public void OnUpdateActiveLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, GraphicDefition.HIT_TYPE hitType, Rect hightlightArea)
        {
            eventObject?.OnUpdateActiveLineHandler(networkID, objID, objType, hitType, hightlightArea);
        }

        public void OnUpdateActiveDefaultLineHandler(long networkID, long objID, GraphicDefition.OBJECT_TYPE objType, GraphicDefition.HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true)
        {
            eventObject?.OnUpdateActiveDefaultLineHandler(networkID, objID, objType, hitType, hightlightArea, isVisible);
        }

        public void OnLostActiveLineFocusHandler()
        {
            eventObject?.OnLostActiveLineFocusHandler();
        }

        public void OnDeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly = false)
        {
            eventObject?.OnDeleteNetworkBranchHandler(networkID, blockID, isRemoveCloseBranchOnly);
        }

        public void OnDeleteNetworkBranchChildBlocksHandler(long networkID, long blockID)
        {
            eventObject?.OnDeleteNetworkBranchChildBlocksHandler(networkID, blockID);
        }

        public void OnEditNetworkBlockHandler(long networkID, long blockID)
        {
            eventObject?.OnEditNetworkBlockHandler(networkID, blockID);
        }

        public void OnDeleteNetworkBlockHandler(long networkID, long blockID)
        {
            eventObject?.OnDeleteNetworkBlockHandler(networkID, blockID);
        }

        public void OnScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos, double width, double height)
        {
            eventObject?.OnScrollToNetworkHandler(networkIndex, horizentalPos, verticalPos, width, height);
        }

        public bool OnIsFbDefHandler()
        {
            return eventObject.OnIsFbDefHandler();
        }

        public void OnDragDropInsertFBHandler(string FBName, GraphicDefition.HIT_TYPE hitType, long targetBlockID)
        {
            eventObject?.OnDragDropInsertFBHandler(FBName, hitType, targetBlockID);
        }

        public bool IsMethodExistHandler(object guid)
        {
            return eventObject.IsMethodExistHandler(guid);
        }

        public void OnDragDropInsertMethodHandler(object guid, GraphicDefition.HIT_TYPE hitType, long targetBlockID)
        {
            eventObject?.OnDragDropInsertMethodHandler(guid, hitType, targetBlockID);
        }

        public void OnDragDropInsertLibraryFBHandler(object pouItem, GraphicDefition.HIT_TYPE hitType, long targetBlockID)
        {
            eventObject?.OnDragDropInsertLibraryFBHandler(pouItem, hitType, targetBlockID);
        }

        public void OnDragDropInsertCommandHandler(string CommandName, GraphicDefition.HIT_TYPE hitType, long targetBlockID)
        {
            eventObject?.OnDragDropInsertCommandHandler(CommandName, hitType, targetBlockID);
        }

        public void OnDragDropInsertInstructionHandler(PelreLin.DranoVel.UIFramework.Modules.ToolBox.ToolBoxItem item, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType, long targetBlockID)
        {
            eventObject?.OnDragDropInsertInstructionHandler(item, hitType, targetBlockID);
        }

        public object OnGetDragDropLibraryDataHandler(DragEventArgs e)
        {
            return eventObject.OnGetDragDropLibraryDataHandler(e);
        }

        public void OnHitOnArrowHandler(bool isHit, long networkID)
        {
            eventObject?.OnHitOnArrowHandler(isHit);
        }

        public bool OnIsAllowHitOnRectArrowHandler(DragEventArgs e)
        {
            return eventObject.OnIsAllowHitOnRectArrowHandler(e);
        }

        public bool OnIsAllowHitOnDirectionArrowHandler(DragEventArgs e)
        {
            return eventObject.OnIsAllowHitOnDirectionArrowHandler(e);
        }

        public bool OnIsDragDropLibraryDataHandler(DragEventArgs e)
        {
            return eventObject.OnIsDragDropLibraryDataHandler(e);
        }

        public string OnGetDragDropLibraryDataFormatHandler()
        {
            return eventObject.OnGetDragDropLibraryDataFormatHandler();
        }

        public bool OnIsSameDeviceHandler(Dictionary<string, object> dragInfos)
        {
            return eventObject.OnIsSameDeviceHandler(dragInfos);
        }

        public void OnHitObjectActionHandler(long networkID, long objID, GraphicDefition.HIT_TYPE hitType, GraphicDefition.OBJECT_TYPE objType, int condition = 0, string symbolName = "")
        {
            eventObject?.OnHitObjectActionHandler(networkID, objID, hitType, objType, condition, symbolName);
        }

        public void OnStartVerticalLineHandler(object sender, MouseButtonEventArgs e)
        {
            eventObject?.OnStartVerticalLineHandler(sender, e);
        }

        public void OnStopVerticalLineHandler(object sender, EventArgs e)
        {
            eventObject?.OnStopVerticalLineHandler(sender, e);
        }

        public void OnHitObjectNotificationHandler(bool IsAddNetwork = false, double clickX = 0, double clickY = 0)
        {
            eventObject?.OnHitObjectNotificationHandler(IsAddNetwork, clickX, clickY);
        }

        public void OnKeyinInstructionHandler(long objID, GraphicDefition.HIT_TYPE hitType, KeyEventArgs e)
        {
            eventObject?.OnKeyinInstructionHandler(objID, hitType, e);
        }

        public void OnShowAllowedDraggingArrowHandler(long currObjID, GraphicDefition.OBJECT_TYPE srcObjType)
        {
            eventObject?.OnShowAllowedDraggingArrowHandler(currObjID, srcObjType);
        }

        public void OnHideAllDraggingArrowHandler(object sender, EventArgs e, bool isDraggingLeave = false)
        {
            eventObject?.OnHideAllDraggingArrowHandler(sender, e, isDraggingLeave);
        }

        public Guid OnGetCheckIDHandler()
        {
            return eventObject.OnGetCheckIDHandler();
        }

        public bool OnTryGetLogicCommandParametersByNameHandler(string name, ref List<BlockParameter> parameter)
        {
            return eventObject.OnTryGetLogicCommandParametersByNameHandler(name, ref parameter);
        }

        public bool OnTryGetFbPouByNameHandler(string FBname)
        {
            return eventObject.OnTryGetFbPouByNameHandler(FBname);
        }

        public PelreLin.DranoVel.Tag.Variable OnTryGetFbPouPinByNameHandler(string FBname, string pinName)
        {
            return eventObject.OnTryGetFbPouPinByNameHandler(FBname, pinName);
        }

        public bool OnTryGetFunctionPouByNameHandler(string Fcname)
        {
            return eventObject.OnTryGetFunctionPouByNameHandler(Fcname);
        }

        public PelreLin.DranoVel.Tag.Variable OnTryGetFunctionPouPinByNameHandler(string Fcname, string pinName)
        {
            return eventObject.OnTryGetFunctionPouPinByNameHandler(Fcname, pinName);
        }

        public bool OnTryGetFbMethodParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsReplace)
        {
            return eventObject.OnTryGetFbMethodParametersByNameHandler(name, ref inputs, ref outputs, out IsReplace);
        }

        public bool OnIsFunctionBlockHandler()
        {
            return eventObject.OnIsFunctionBlockHandler();
        }

        public bool OnIsFunctionBlockInstanceExistHandler(string name, ref bool isFBinstanceExist)
        {
            return eventObject.OnIsFunctionBlockInstanceExistHandler(name, ref isFBinstanceExist);
        }

        public bool OnIsValidUserKeyinVarAddressHandler(string addressString)
        {
            return eventObject.OnIsValidUserKeyinVarAddressHandler(addressString);
        }

        public bool OnIsMonitorableAddressHandler(string addressString)
        {
            return eventObject.OnIsMonitorableAddressHandler(addressString);
        }

        public MONITOR_TYPE_MODE OnGetMonitorTypeModeHandler()
        {
            return eventObject.OnGetMonitorTypeModeHandler();
        }

        public bool OnIsMonitorableTypeHandler(BaseType type)
        {
            return eventObject.OnIsMonitorableTypeHandler(type);
        }

        public void OnSyncActiveInlineEditorValueToTextHandler(object sender, EventArgs e)
        {
            eventObject?.OnSyncActiveInlineEditorValueToTextHandler(sender, e);
        }

        public void OnSyncActiveEditorValueToTextHandler(object sender, EventArgs e)
        {
            eventObject?.OnSyncActiveEditorValueToTextHandler(sender, e);
        }

        public bool OnTryGetVarSubCmtInLocalAndGlobalHandler(string varName, out string subCmt, bool isAllSubCmt = false)
        {
            return eventObject.OnTryGetVarSubCmtInLocalAndGlobalHandler(varName, out subCmt, isAllSubCmt);
        }

        public bool OnIsTransitionHandler()
        {
            return eventObject.OnIsTransitionHandler();
        }

        public bool OnGetActiveShapeBlockIDHandler(ref long networkID, ref long blockID)
        {
            return eventObject.OnGetActiveShapeBlockIDHandler(ref networkID, ref blockID);
        }

        public bool OnTryGetFbPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsLibraryItem, string LibraryInfo)
        {
            return eventObject.OnTryGetFbPouParametersByNameHandler(name, ref inputs, ref outputs, out IsLibraryItem, LibraryInfo);
        }

        public bool OnTryGetFunctionPouParametersByNameHandler(string name, ref List<BlockParameter> inputs, ref List<BlockParameter> outputs, out bool IsLibraryItem)
        {
            return eventObject.OnTryGetFunctionPouParametersByNameHandler(name, ref inputs, ref outputs, out IsLibraryItem);
        }

        public void DontScroll(bool bDontScroll)
        {
            eventObject?.DontScrollHandler(bDontScroll);
        }

        public void OnSelectNetworkHandler(GraphicDefition.IObject obj, bool canSelectNetworkContinuously = true, bool isUserOperation = false)
        {
            eventObject?.NetworkOperations(obj, canSelectNetworkContinuously, isUserOperation);
        }

        public void OnMoveToFoundNetworkHandler(GraphicDefition.IObject obj)
        {
            eventObject?.MoveToFoundNetwork(obj);
        }

        public void OnSendInvalidInputNotificationHandler(string detailMessage = "")
        {
            eventObject?.OnInvalidInputNotificationHandler(detailMessage);
        }

        public bool OnTryGetFbPouNameHandler(string input, out string fbName)
        {
            fbName = string.Empty;
            return eventObject != null && eventObject.OnTryGetFbPouNameHandler(input, out fbName);
        }

        public bool OnTryGetFunctionPouNameHandler(string input, out string functionName)
        {
            functionName = string.Empty;
            return eventObject != null && eventObject.OnTryGetFunctionPouNameHandler(input, out functionName);
        }

        public bool OnGetViewportHorizontalInfoHandler(ref double viewContentHorizontalOffset, ref double viewportWidth, ref double zoomValue)
        {
            return eventObject != null && eventObject.OnGetViewportHorizontalInfoHandler(ref viewContentHorizontalOffset, ref viewportWidth, ref zoomValue);
        }

        /// <summary>
        /// Selects the network and brings it into view.
        /// </summary>
        public void OnFocusOnNetwork(NetworkCanvasData network)
        {
            if (network == null)
                return;
            SelectNetworkByUUID(network.ID);
            eventObject?.MoveToFoundNetwork(network.BackgroundItems[0]);
        }

        public bool IsValidNetworkIndex(int networkIndex)
        {
            return networkIndex >= 0 && networkIndex < this.networks.Count;
        }

        public bool IsNetworkEnabled(long networkID)
        {
            return (FindNetworkByUUID(networkID) as NetworkCanvasData)?.Enabled ?? false;
        }

        public void EnableNetwork(long networkID)
        {
            SetNetworkEnabled(networkID, true);
        }

        public void DisableNetwork(long networkID)
        {
            SetNetworkEnabled(networkID, false);
        }

        private void SetNetworkEnabled(long networkID, bool isEnabled)
        {
            NetworkCanvasData network = FindNetworkByUUID(networkID) as NetworkCanvasData;
            if (network == null || network.Enabled == isEnabled)
                return;
            network.Enabled = isEnabled;
            OnContentModifiedByOperation();
        }

        public event SelectNetworkObjectHandler OnSelectNetworkObjectEvent;

        public void OnSelectNetworkObject(long objID)
        {
            OnSelectNetworkObjectEvent?.Invoke(objID);
        }

        public Rect OnGetDisplayAreaHandler()
        {
            return eventObject.OnGetDisplayAreaHandler();
        }

        public long OnCopySelectedBlockHandler()
        {
            return eventObject.CopySelectedBlock();
        }

        public void OnCutSelectedBlockHandler(long cutNetworkID = 0, long cutBlockID = 0, bool isRefreshFocus = true)
        {
            eventObject?.CutSelectedBlock(cutNetworkID, cutBlockID, isRefreshFocus);
        }

        public long OnPasteSelectedBlockHandler(ref bool isSuccess, long srcNetworkID, long destNetworkID = 0, long destBlockID = 0, GraphicDefition.HIT_TYPE hitType = GraphicDefition.HIT_TYPE.REGION_NONE)
        {
            return eventObject.PasteSelectedBlock(ref isSuccess, srcNetworkID, destNetworkID, destBlockID, hitType);
        }

        public void OnFocusOnNetworkHandler(long srcNetworkID, long destNetworkID)
        {
            FocusOnNetworkUseUndoRedo(srcNetworkID, destNetworkID);
        }

        public bool OnFocusOnBlockHandler(long destNetworkID, long blockID, bool isUpdateFocusOnly = false)
        {
            return OnFocusOnBlock(FindNetworkByUUID(destNetworkID) as NetworkCanvasData, blockID, isUpdateFocusOnly) != null;
        }

        public bool OnFocusOnBlockUseUndoRedoHandler(long srcNetworkID, long srcBlockID, long destNetworkID, long destBlockID, bool isUpdateFocusOnly = false)
        {
            return FocusOnBlockUseUndoRedo(srcNetworkID, srcBlockID, destNetworkID, destBlockID, isUpdateFocusOnly);
        }

        public long OnGetNetworkCount()
        {
            return networks.Count;
        }

        public bool IsOutLinkBlockHandler(GraphicDefition.OBJECT_TYPE objType)
        {
            return Rules.IsOutLinkBlock(objType);
        }

        public bool IsValidBlockInsertion(NetworkCanvasData network, BlockBase currBlock, GraphicDefition.HIT_TYPE currObjHitType, GraphicDefition.OBJECT_TYPE instObjType, bool isInBranch = false)
        {
            return network.IsValidBlockInsertion(currBlock, currObjHitType, instObjType, Rules);
        }

        public bool IsValidNetworkTailInsertion(GraphicDefition.HIT_TYPE tailObjHitType, GraphicDefition.OBJECT_TYPE instObjType)
        {
            List<GraphicDefition.OBJECT_TYPE> allowed;
            return Rules.AllowInsertionRules.TryGetValue(tailObjHitType, out allowed) && allowed.Contains(instObjType);
        }
    }
}
