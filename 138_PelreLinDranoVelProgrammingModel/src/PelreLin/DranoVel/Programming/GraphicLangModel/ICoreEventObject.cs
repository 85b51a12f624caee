/*
 * Declares a contract of handler methods and holds no state of its own. Network members name their
 * target by a long network ID and, for a single element, a long object or block ID, qualified by
 * OBJECT_TYPE and HIT_TYPE values. Rect arguments carry areas, and WPF DragEventArgs and
 * KeyEventArgs are passed through as they are. Lookups use a Try shape: a bool result comes back
 * while ref or out parameters carry the data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.Model;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.GraphicLangModel
{
    /// <summary>
    /// No inheritance is declared between this interface and IGraphicEventObject, and several
    /// same-named members differ in parameters or defaults, so code written against one cannot call
    /// the other.
    /// </summary>
    public interface ICoreEventObject
    {
        //Network Editors
        void OnUpdateActiveCmntEditorHandler(long networkID, long objID, OBJECT_TYPE objType, string text, string referenceName, Rect edtArea, VerticalAlignment textVAlignment, HorizontalAlignment textHAlignment, List<BaseType> acceptVarTypeList, List<string> acceptAddressList, bool isUserTrigger);  
        void OnUpdateActiveShapeHandler(long networkID, long objID, OBJECT_TYPE objType, Rect hightlightArea, string referenceName, bool isReadOnly = false);
        /// <summary>
        /// Both IDs are ref, so the caller must initialise them before the call and the
        /// implementation may write a network and block ID back.
        /// </summary>
        bool OnGetActiveShapeBlockIDHandler(ref long networkID, ref long blockID);
        void OnUpdateActiveAreaShapeHandler(long networkID, Rect area);
        void OnUpdateActiveLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, Rect hightlightArea);
        /// <summary>
        /// isVisible defaults to true, so a call through this interface that omits it passes true.
        /// </summary>
        void OnUpdateActiveDefaultLineHandler(long networkID, long objID, OBJECT_TYPE objType, HIT_TYPE hitType, Rect hightlightArea, bool isVisible = true);

        void OnLostActiveLineFocusHandler();
        /// <summary>
        /// isRemoveCloseBranchOnly defaults to false here, while the IGraphicEventObject version
        /// has no default and must be given explicitly.
        /// </summary>
        void OnDeleteNetworkBranchHandler(long networkID, long blockID, bool isRemoveCloseBranchOnly = false);
        void OnDeleteNetworkBranchChildBlocksHandler(long networkID, long blockID);
        void OnEditNetworkBlockHandler(long networkID, long blockID);

        void OnDeleteNetworkBlockHandler(long networkID, long blockID);

        void OnSelectNetworkHandler(IObject obj);
        /// <summary>
        /// The network is chosen by int index, not by the long ID used elsewhere, and the two
        /// positions are doubles.
        /// </summary>
        void OnScrollToNetworkHandler(int networkIndex, double horizentalPos, double verticalPos);

        //Out Anchor Network Selected , Log View/Filter View , clck item goto network
        void OnMoveToFoundNetworkHandler(IObject obj);
        bool OnIsDragDropLibraryDataHandler(DragEventArgs e);
        void OnHitOnArrowHandler(bool isHit);
     
        /// <summary>
        /// Returns object, so callers must cast the result to the type they expect.
        /// </summary>
        object OnGetDragDropLibraryDataHandler(DragEventArgs e);

        //Instruction Parameters Drag Drop
        void OnDragDropInsertInstructionHandler(ToolBoxItem item, HIT_TYPE hitType, long targetBlockID);
        /// <summary>
        /// targetBlockID has no default here, unlike the IGraphicEventObject overloads where it
        /// defaults to 0.
        /// </summary>
        void OnDragDropInsertCommandHandler(string CommandName, HIT_TYPE hitType, long targetBlockID);
        void OnDragDropInsertLibraryFBHandler(object pouItem, HIT_TYPE hitType, long targetBlockID);
        void OnDragDropInsertFBHandler(string FBName, HIT_TYPE hitType, long targetBlockID);       

        void OnHitObjectActionHandler(long networkID, long objID, HIT_TYPE hitType, OBJECT_TYPE objType);
        void OnHitObjectNotificationHandler(bool IsAddNetwork = false);
        void OnKeyinInstructionHandler(long objID, HIT_TYPE hitType, KeyEventArgs e);

        void OnShowAllowedDraggingArrowHandler(long currObjID, OBJECT_TYPE srcObjType);
        void OnHideAllDraggingArrowHandler(object sender, EventArgs e);

        void OnCopySelectedBlockHandler();
        /// <summary>
        /// Defaults bind at compile time from this declaration, so an omitted argument becomes 0, 0
        /// and true when called through ICoreEventObject.
        /// </summary>
        void OnCutSelectedBlockHandler(long cutNetworkID = 0, long cutBlockID = 0,bool isRefreshFocus = true);
        /// <summary>
        /// default(HIT_TYPE) is the enum's zero value, whichever member that is.
        /// </summary>
        void OnPasteSelectedBlockHandler(long destNetworkID = 0, long destBlockID = 0, HIT_TYPE hitType = default(HIT_TYPE));
        
        void OnSendInvalidInputNotificationHandler();
         
        //Instruction Parameters
        bool OnTryGetLogicCommandParametersByNameHandler(string name, ref List<Model.BlockParameter>  parameter);
    
        //Function Block Parameters
        bool OnTryGetFbPouByNameHandler(string FBname);
        /// <summary>
        /// Returns a Variable instead of a bool with an out value, so there is no separate success
        /// flag.
        /// </summary>
        Variable OnTryGetFbPouPinByNameHandler(string FBname, string pinName);
        bool OnTryGetFunctionPouByNameHandler(string Fcname);
        Variable OnTryGetFunctionPouPinByNameHandler(string Fcname, string pinName);

        /// <summary>
        /// Every implementation must assign IsReplace before returning, as C# requires for out
        /// parameters; inputs and outputs are ref, so the caller's list references may be replaced.
        /// </summary>
        bool OnTryGetFbPouParametersByNameHandler(string name,  ref List<Model.BlockParameter> inputs,
            ref List<Model.BlockParameter> outputs, out bool IsReplace);
        bool OnTryGetFbMethodParametersByNameHandler(string name,  ref List<Model.BlockParameter> inputs,
                                                       ref List<Model.BlockParameter> outputs, out bool IsReplace);
        bool OnTryGetFunctionPouParametersByNameHandler(string name,  ref List<Model.BlockParameter> inputs,
                                                       ref List<Model.BlockParameter> outputs, out bool IsReplace);

        //Properties View Extension
        bool OnIsFunctionBlockHandler();
        bool OnIsTransitionHandler();

        //Symbol Table View Extension
        bool OnIsValidUserKeyinVarAddressHandler(string addressString);
        /// <summary>
        /// Shares the string-address input shape of OnIsValidUserKeyinVarAddressHandler but has its
        /// own bool answer.
        /// </summary>
        bool OnIsMonitorableAddressHandler(string addressString);
    }
}
