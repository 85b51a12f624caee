using System;
using System.Collections.Generic;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// ISFCCanvasViewModelBase
    /// </summary>
    public interface ISFCCanvasViewModelBase : ISFCCommonEvent, IDisplayModel, IKeyword, System.ComponentModel.INotifyPropertyChanged,
       ICommandRerouter, PelreLin.DranoVel.UIFramework.Modules.SearchResults.IFindReplace,
       ISFCCanvasViewModelUndoRedoMethod, ISFCCanvasViewModelCommandMethod, ISFCCanvasViewModelBookMarkMethod, ISFCCanvasViewModelMonitor, ISFCLanguageChange
    {
        /// <summary>
        /// Zoom變更
        /// </summary>
        event EventHandler<ZoomChangedEventArgs> UpdateZoomChangedEvent;

        /// <summary>
        /// 檢查符號表名稱
        /// </summary>
        event SFCCheckSymboNamelHandler CheckSymbolNameEvent;

        /// <summary>
        /// 檢查物件名稱是否有效事件
        /// </summary>
        event EventHandler<SFCItemNameValidEventArgs> IsValidInputNameEvent;

        /// <summary>
        /// Valid name is address event
        /// </summary>
        event Action<AddressValidEventArgs> IsValidObjectNameIsAddressEvent;

        /// <summary>
        /// Get address and type by variable name event
        /// </summary>
        event Action<GetAddressAndTypeEventArgs> TryGetAddressAndTypeByVarNameEvent;

        /// <summary>
        /// 增加新的Action事件
        /// <para>
        /// Add new action event
        /// </para>
        /// </summary>
        event Action<AddActionEventArgs> AddNewActionEvent;

        /// <summary>
        /// 元件開啟時觸發事件
        /// <para>
        /// Occurs When Active the project components
        /// </para>
        /// </summary>
        event Action ActivateEvent;
        /// <summary>
        /// 檢查是否繼續顯示Address
        /// </summary>
        event Action<CheckIsShowAddressByNameEventArgs> CheckIsShowAddressByNameEvent;

        /// <summary>
        /// 檢查是否可以使用Address
        /// </summary>
        event Action<CheckCanUseAddressEventArgs> IsVaildAddressCanUseEvent;

        /// <summary>
        /// 裝置是否相同
        /// </summary>
        event Func<object, bool> CheckDeviceIsSameEvent;

        #region Delegate Event

        #region Go to
        /// <summary>
        /// On go to variable table
        /// </summary>
        event Action<string> OnGoToVariableTableEvent;

        /// <summary>
        /// Can go to variable table
        /// </summary>
        event Func<string, bool> CanGoToVariableTableEvent;
        /// <summary>
        /// On find all reference 
        /// </summary>
        event Action<string> OnFindAllReferenceEvent;

        /// <summary>
        /// Can find all reference 
        /// </summary>
        event Func<string, bool> CanFindAllReferenceEvent;

        /// <summary>
        /// On add var to monitor table
        /// </summary>
        event Action<string> OnAddVarToMonitorTableEvent;

        /// <summary>
        /// Can add var to monitor table
        /// </summary>
        event Func<string, bool> CanAddVarToMonitorTableEvent;

        /// <summary>
        /// On add var to dataTracer
        /// </summary>
        event Action<string> OnAddVarToDataTracerEvent;

        /// <summary>
        /// Can add var to dataTracer
        /// </summary>
        event Func<string, bool> CanAddVarToDataTracerEvent;

        /// <summary>
        /// On add var to dataLogger
        /// </summary>
        event Action<string> OnAddVarToDataLoggerEvent;

        /// <summary>
        /// Can add var to dataLogger
        /// </summary>
        event Func<string, bool> CanAddVarToDataLoggerEvent;

        /// <summary>
        /// On go to device register
        /// </summary>
        event Action<string> OnGoToDeviceRegisterEvent;

        /// <summary>
        /// Can go to register usage
        /// </summary>
        event Func<string, bool> CanGoToRegisterUsageEvent;
        #endregion

        #region Get Pou
        /// <summary>
        /// 取得POU事件
        /// </summary>
        event Func<Type.POU> GetPouEvent;
        #endregion

        #endregion

        #region Property

        /// <summary>
        /// IsShowGrid
        /// </summary>
        bool IsShowGrid { get; set; }

        /// <summary>
        ///  IsShowRulers
        /// </summary>
        bool IsShowRulers { get; set; }

        /// <summary>
        ///  IsShowPageBreaks
        /// </summary>
        bool IsShowPageBreaks { get; set; }

        /// <summary>
        ///Intelligent prompt -IntelliSense decision
        /// </summary>
        PelreLin.DranoVel.IntelliSense.CustomControl.IntelliSenseListBox IntelliSenseListBox { get; set; }

        /// <summary>
        /// 相依的程式庫POU，目前元件的POU
        /// </summary>
        DranoVel.Programming.Project.Type.POU Pou { get; set; }

        /// <summary>
        /// 是否OnlineMode檢查，避免初始化時第一個Step的狀態是錯的
        /// </summary>
        bool NoNeedInitalStep { get; set; }

        /// <summary>
        /// SFC新顏色
        /// </summary>
        SFCDisplayColor DisplayColor { get; set; }

        /// <summary>
        /// IsReplaceChange
        /// </summary>
        bool IsReplaceChange { get; set; }

        /// <summary>
        /// 被選取項目的ViewModel
        /// </summary>
        SFCItemViewModelBase SelectItemVM { get; set; }

        /// <summary>
        /// 元件關閉的動作
        /// </summary>
        bool IsClosed { get; set; }

        /// <summary>
        /// 動作取得
        /// </summary>
        List<DranoVel.Programming.Project.GraphObject.Element.ActionQualifier> SFCActionQualifiers { get; set; }
        #endregion
        /// <summary>
        ///元件
        /// </summary>
        void InitWorkSheet();


        /// <summary>
        /// 增加Step Item
        /// </summary>
        /// <param name="position"></param>
        void AddStep(PointData position);

        /// <summary>
        /// 增加ExecuteStep Item
        /// </summary>
        /// <param name="position"></param>
        void AddTransition(PointData position);

        /// <summary>
        /// 增加JumpStep Item
        /// </summary>
        /// <param name="position"></param>
        void AddJumpStep(PointData position);

        /// <summary>
        /// 增加Stop Item
        /// </summary>
        /// <param name="Position"></param>
        void AddStop(PointData Position);

        /// <summary>
        /// ADD視覺標記
        /// </summary>
        /// <param name="position"></param>
        void AddComment(PointData position);

        /// <summary>
        /// Zoom Change
        /// </summary>
        /// <param name="zoom"></param>
        void ZoomChange(double zoom);

        #region 右鍵功能相關
        /// <summary>
        /// 檢查已選取項目屬於step 初始step step
        /// </summary>
        /// <returns>return true or false</returns>
        bool CheckSelectItemIsStep();

        /// <summary>
        /// 檢查已選取項目是否為Initial Step
        /// </summary>
        /// <returns>if initial step return true</returns>
        bool CheckSelectItemIsInitalStep();

        /// <summary>
        /// 檢查是否Online Mode
        /// </summary>
        /// <returns>bool</returns>
        bool CheckIsOnlineMode();

        /// <summary>
        /// 檢查是否Online Mode
        /// </summary>
        /// <returns>bool</returns>
        bool CheckIsNotOnlineMode();
        #endregion

        /// <summary>
        /// 崇疊變更
        /// </summary>
        void FoldChange(bool state);

        /// <summary>
        /// 將新動作函式做Fire
        /// </summary>
        void OnAddNewAction();

        /// <summary>
        /// 設定Inital Step
        /// </summary>
        void OnSetInitalStep();

        /// <summary>
        /// Selects every canvas item; callers must check CanSelectAll first.
        /// </summary>
        void SelectAll();
        /// <summary>
        /// Guard for SelectAll, used by SelectAllCommandHandler.Update.
        /// </summary>
        bool CanSelectAll();
        /// <summary>
        /// Opens the action editor view.
        /// </summary>
        void ShowActionEditorView();

        /// <summary>
        /// Brings the item identified by contentId into focus.
        /// </summary>
        void OnGoToSelectItem(object contentId);

        /// <summary>
        /// Handler for an item's GetNewSymbolNameEvent.
        /// </summary>
        void Item_GetNewSymbolName(object sender, SFCGetNewSymbolNameEventArgs e);

        /// <summary>
        /// 顯示改成ADDRESS
        /// </summary>
        /// <param name="state"></param>
        void ShowAddressMode(bool state);

        /// <summary>
        /// 顯示改成VARAIBLE
        /// </summary>
        /// <param name="state"></param>
        void ShowVariableMode(bool state);

        /// <summary>
        /// 元件關閉
        /// </summary>
        void Closed();

        /// <summary>
        /// 清除Item
        /// </summary>
        void ClearSelectItem();

        #region SFC圖在目前項目操作後新增項目
        /// <summary>
        /// Each Add method below is paired with a Can method taking the same position; the command
        /// handlers pass null for both.
        /// </summary>
        void AddStepAbove(PointData position);
        /// <summary>
        /// The command handlers call this with null, the same position that AddStepAbove gets.
        /// </summary>
        bool CanAddStepAbove(PointData position);

        /// <summary>
        /// Pair with CanAddStepUnder; the command handlers pass null to both.
        /// </summary>
        void AddStepUnder(PointData position);
        bool CanAddStepUnder(PointData position);

        /// <summary>
        /// Pair with CanAddStepLeft; the command handlers pass null to both.
        /// </summary>
        void AddStepLeft(PointData position);
        bool CanAddStepLeft(PointData position);

        /// <summary>
        /// Pair with CanAddStepRight; the command handlers pass null to both.
        /// </summary>
        void AddStepRight(PointData position);
        bool CanAddStepRight(PointData position);

        /// <summary>
        /// Pair with CanAddStepLeftStimu; the command handlers pass null to both.
        /// </summary>
        void AddStepLeftStimu(PointData position);
        bool CanAddStepLeftStimu(PointData position);

        /// <summary>
        /// Pair with CanAddStepRightStimu; the command handlers pass null to both.
        /// </summary>
        void AddStepRightStimu(PointData position);
        bool CanAddStepRightStimu(PointData position);

        /// <summary>
        /// Pair with CanAddTransitionLeft; the command handlers pass null to both.
        /// </summary>
        void AddTransitionLeft(PointData position);
        bool CanAddTransitionLeft(PointData position);

        /// <summary>
        /// Pair with CanAddTransitionRight; the command handlers pass null to both.
        /// </summary>
        void AddTransitionRight(PointData position);
        bool CanAddTransitionRight(PointData position);

        /// <summary>
        /// Pair with CanAddTransitionLeftStep; the command handlers pass null to both.
        /// </summary>
        void AddTransitionLeftStep(PointData position);
        bool CanAddTransitionLeftStep(PointData position);

        /// <summary>
        /// Pair with CanAddTransitionRightStep; the command handlers pass null to both.
        /// </summary>
        void AddTransitionRightStep(PointData position);
        bool CanAddTransitionRightStep(PointData position);

        #endregion
        /// <summary>
        /// 確認是否為可編輯狀態
        /// </summary>
        /// <returns></returns>
        bool CheckCanSetAddress();

        /// <summary>
        /// 檢查是否可以使用編輯功能
        /// </summary>
        /// <returns></returns>
        bool CanEditor();

        /// <summary>
        /// 是否有任意狀態Step item
        /// </summary>
        /// <returns></returns>
        bool HasStepItem();

        /// <summary>
        /// 變更平移狀態
        /// </summary>
        /// <param name="state"></param>
        void ActivePanTool(bool state);

        /// <summary>
        /// Prints the canvas from the given source and returns the result as a bool.
        /// </summary>
        bool Print(object source);
    }
}
