/*
 * Declares the delegate types used to pass requests between the graphic ladder editor and its
 * host. These cover inserting instructions and methods at a hit location, bookmark updates, editor
 * and online mode queries, register forcing and triggers, toolbox generation, and instruction and
 * compare command lookups. Some delegates only notify and return void. Others are queries that
 * return a bool, a mode, a type or a Rect. The lookup delegates pass their results back through
 * ref and out parameters instead of return values.
 */
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The target block is identified by a long ID together with a HIT_TYPE that tells the handler
    /// where the drop or insertion landed relative to that block.
    /// </summary>
    public delegate void InsertLogicCommandHandler(string instructionName, HIT_TYPE hitType, long targetBlockID);

    public delegate void DragDropInsertMethodHandler(Method method, HIT_TYPE hitType, long targetBlockID);

    public delegate void DeleteNetworkContentHandler(long ID);
    
    /// <summary>
    /// Receives a map from bookmark Guid to its new sort index, so a handler can renumber many
    /// bookmarks in one call.
    /// </summary>
    public delegate void BookmarksUpdateSortIndexHandler(Dictionary<Guid, int> bookIndexInfos);
    
    public delegate void LDViewUpdatedHandler(LadderViewModel vm);
    
    public delegate void ToggleBookmarkHandler(long networkID, int networkIndex);

    public delegate void DisableBookmarkHandler(long networkID, int networkIndex);

    public delegate void SetEditorModeHandler(bool IsEditorMode);

    public delegate void LockBooleanRegisterHandler(string address, bool state);
    
    public delegate void ToolbarCommandHandler(string command);
    
    public delegate void FallingTriggerRegisterHandler(string register);
    
    public delegate void RisingTriggerRegisterHandler(string register);

    public delegate void PopupInstructionHelpHandler(string APIName);
    
    public delegate void CanvasEditingNotificationHandler();

    public delegate bool IsFirstViewLoadedHandler();

    public delegate bool IsUpdatingMonitorListHandler();

    public delegate bool IsUpdatedMonitorListHandler();

    public delegate bool IsDebugContinueRunEnabledHandler();

    public delegate object GetDeviceIDHandler();

    public delegate bool IsMethodExistHandler(object guid);

    public delegate bool IsFBInstanceHandler();

    public delegate void ThemeChangedHandler(string theme);

    public delegate bool AddInstructionHandler(string output);

    /// <summary>
    /// block is an out parameter, so every handler must assign it before returning. The other
    /// arguments are ref, so a handler can read the caller's values and overwrite them, including
    /// the instruction text and the parsed string array.
    /// </summary>
    public delegate void GetInstructionInfoHandler(ref string instruction,
                                                   ref INSTRUCTION_TYPE type,
                                                   out BlockInfo block,
                                                   ref bool isOrBlock,
                                                   ref string instanceName,
                                                   ref string[] parseString);

    /// <summary>
    /// For the given pin index, a handler fills types with one list of allowed BaseType values per
    /// entry and sets objType. The bool result reports whether the instruction and pin were
    /// recognized.
    /// </summary>
    public delegate bool GetInstructionPinTypesHandler(string instruction,
                                                       int pinIdx,
                                                       ref List<List<BaseType>> types,
                                                       ref OBJECT_TYPE objType);

    public delegate Rect GetScrollDisplayAreaHandler();

    public delegate bool IsAddSymbolHandlingHandler();

    public delegate PouType GetPOUTypeHandler();

    public delegate ProgrammingDef.ONLINE_MODE GetOnlineModeHandler();

    public delegate void AppendCommForegroundItemsHandler();

    public delegate void RemoveCommForegroundItemsHandler();

    public delegate PRG_EDIT_MODE GetProgrammingEditModeHandler();

    /// <summary>
    /// A handler builds a toolbox item and is given the key-down and double-click handlers to
    /// attach to its tool items.
    /// </summary>
    public delegate Programming.Library.ToolboxManager.ProgrammingToolboxItem GraphicLangGenerateContactTypeLogicOperationListHandler(System.EventHandler<Programming.Library.ToolboxManager.ToolItemEventArgs> keyDownMethod,
                                                                                                                    System.EventHandler<Programming.Library.ToolboxManager.ToolItemEventArgs> doubleClickMethod);

    /// <summary>
    /// Starts from raw instruction text. The handler writes back the resolved instruction name
    /// together with the input count, pin names, per-pin allowed types and the OR-block flag.
    /// </summary>
    public delegate bool GraphicLangTryGetCompareCommandByInstructionHandler(string instruct,
                                                                            ref string instructionName,
                                                                            ref int inputAmount,
                                                                            ref List<String> pinsName,
                                                                            ref List<List<BaseType>> inputTypes,
                                                                            ref bool isOrBlock);

    /// <summary>
    /// Starts from an already known instruction name and fills the same pin details as the variant
    /// above, without resolving the name.
    /// </summary>
    public delegate bool GraphicLangTryGetCompareCommandByNameHandler(string instructionName,
                                                                        ref int inputAmount,
                                                                        ref List<String> pinsName,
                                                                        ref List<List<BaseType>> inputTypes,
                                                                        ref bool isOrBlock);

    public delegate bool GraphicLangIsFBCompareCommandHandler(string instructionName);

    public delegate bool GraphicLangIsProgramCompareCommandHandler(string instructionName);

    public delegate string GraphicLangTryGetCompareInstructionByInstructionNameHandler(string instructionName);
}
