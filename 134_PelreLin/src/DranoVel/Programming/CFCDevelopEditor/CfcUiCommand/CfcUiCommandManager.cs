/*
 * Builds and owns the CFC editor's toolbar and popup menu items, all created from the one view
 * model passed to the constructor. The constructor fills toolBarMenuList with bookmark, debug and
 * online-edit buttons, then fills popupMenuList in order and marks the items that start a group.
 * Bookmark and debug buttons are read through the MenuBookmark and MenuDebug sub-menus, so those
 * must exist before the buttons are added. RefreshMenuItem asks every item in both lists to update
 * its status, and Dispose disposes the items and empties both lists.
 */
using Obledex.GraphicEngine.CFC.UIMenuItem;
using System;
using System.Linq;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class CfcUiCommandManager : IDisposable
    {
        internal CfcUiCommandManager(CFCEditViewModel cfcViewModel)
        {
            vModel = cfcViewModel;

            //書籤
            MenuBookmark = new MenuBookmark(vModel);
            // These properties read through MenuBookmark, which is why it is created first.
            // Without it they would return null, and null entries would reach the list.
            toolBarMenuList.Add(BtnToggleBookmark);
            toolBarMenuList.Add(BtnBookmarkPreviousInDoc);
            toolBarMenuList.Add(BtnBookmarkNextInDoc);
            toolBarMenuList.Add(BtnClearAllBookmarksInDoc);

            //Debug
            MenuDebug = new MenuDebug(vModel);
            // The eight debug buttons likewise come from MenuDebug and depend on it being created
            // on the line above.
            toolBarMenuList.Add(BtnStartDebugMode);
            toolBarMenuList.Add(BtnSetOrResetBreakPoint);
            toolBarMenuList.Add(BtnClearAllBreakPoint);
            toolBarMenuList.Add(BtnNextBreakpoint);
            toolBarMenuList.Add(BtnStepOver);
            toolBarMenuList.Add(BtnTraceInto);
            toolBarMenuList.Add(BtnContinueRun);
            toolBarMenuList.Add(BtnStopContinueRun);

            // Online-Edit
            BtnStartOnlineEdit = new ButtonStartOnlineEdit(vModel);
            BtnOnlineEditDownload = new ButtonOnlineEditDownload(vModel);
            toolBarMenuList.Add(BtnStartOnlineEdit);
            toolBarMenuList.Add(BtnOnlineEditDownload);


            // Fourteen items have been added by now, so the first toolbar item, the
            // toggle-bookmark button, starts a group.
            if( toolBarMenuList.Count > 0)
            {
                toolBarMenuList.FirstOrDefault().BeginAGroup = true;
            }

            //GoTo
            BtnGoToDefinition = new ButtonGoToDefinition(vModel);
            BtnGoToInstance = new ButtonGoToInstance(vModel);
            BtnOpenHelp = new ButtonOpenApiHelp(vModel);

            // 開啟 API 嚮導
            BtnInstructionWizard = new ButtonInstructionWizard(vModel);
            // High speed counter config
            BtnHighSpeedCounter = new ButtonHighSpeedCounter(vModel);

            // Auto add variables
            MenuAutoAddVars = new MenuAutoAddVariables(vModel);

            // set online display format
            MenuOnlineDisplayFormat = new MenuOnlineDisplayFormat(vModel);


            // set online device lock
            MenuForceLockSetting = new MenuOnlineForceLockSetting(vModel);

            //Online ForceOn, ForceOff
            BtnSetBitDeviceOn = new ButtonOnlineSetBitDeviceOn(vModel);
            BtnSetBitDeviceOff = new ButtonOnlineSetBitDeviceOff(vModel);
            BtnRisingTrigger = new ButtonOnlineBitDeviceRisingTrigger(vModel);
            BtnFallingTrigger = new ButtonOnlineBitDeviceFallingTrigger(vModel);

            ////監看變數表
            BtnGoToVariableTable = new ButtonGoToVariableTable(vModel);

            BtnGoToRegisterUsage = new ButtonGoToRegisterUsage(vModel);
            BtnFindAllReference = new ButtonFindAllReference(vModel);
            BtnAddVarToMonitorTable = new ButtonAddVarToMonitorTable(vModel);
            BtnAddVarToDataTracer = new ButtonAddVarToDataTracer(vModel);
            BtnAddVarToToDataLogger = new ButtonAddVarToDataLogger(vModel);

            // SetBeginGroup is applied to MenuBookmark, BtnSetBitDeviceOn, BtnGoToVariableTable
            // and MenuAutoAddVars, each just before it is added, which splits the popup list into
            // four groups.
            SetBeginGroup(MenuBookmark);
            popupMenuList.Add(MenuBookmark);

            SetBeginGroup(BtnSetBitDeviceOn);
            popupMenuList.Add(BtnSetBitDeviceOn);
            popupMenuList.Add(BtnSetBitDeviceOff);

            popupMenuList.Add(MenuOnlineDisplayFormat);
            // The popup list holds the MenuDebug and MenuBookmark sub-menus themselves rather than
            // their buttons, and it holds no online-edit button.
            popupMenuList.Add(MenuDebug);
            popupMenuList.Add(MenuForceLockSetting);
            popupMenuList.Add(BtnRisingTrigger);
            popupMenuList.Add(BtnFallingTrigger);

            //僅作分隔線用
            SetBeginGroup(BtnGoToVariableTable);

            popupMenuList.Add(BtnGoToVariableTable);

            popupMenuList.Add(BtnGoToRegisterUsage);
            popupMenuList.Add(BtnGoToDefinition);
            popupMenuList.Add(BtnFindAllReference);
            popupMenuList.Add(BtnGoToInstance);
            popupMenuList.Add(BtnOpenHelp);
            popupMenuList.Add(BtnInstructionWizard);

            popupMenuList.Add(BtnAddVarToMonitorTable);
            popupMenuList.Add(BtnAddVarToDataTracer);
            popupMenuList.Add(BtnAddVarToToDataLogger);
            SetBeginGroup(MenuAutoAddVars);
            popupMenuList.Add(MenuAutoAddVars);

            popupMenuList.Add(BtnHighSpeedCounter);

            // The first popup item is MenuBookmark, already marked above, so this only repeats
            // that setting.
            if(popupMenuList.Count > 0)
            {
                popupMenuList.FirstOrDefault().BeginAGroup = true;
            }
        }


        /// <summary>
        /// Only entries that are TMenuItem are disposed; the cast skips any others. Clearing both
        /// lists makes a later Dispose or RefreshMenuItem do nothing.
        /// </summary>
        public void Dispose()
        {
            foreach(var menuItem in toolBarMenuList)
            {
                (menuItem as TMenuItem)?.Dispose();
            }

            toolBarMenuList.Clear();

            foreach (var menuItem in popupMenuList)
            {
                (menuItem as TMenuItem)?.Dispose();
            }

            popupMenuList.Clear();
        }

        internal void RefreshMenuItem()
        {
            // Popup items update before toolbar items. Every entry must be a TMenuItem, because
            // the cast result is used without a null check.
            foreach (var item in popupMenuList)
            {
                (item as TMenuItem).UpdateItemStatus();
            }

            foreach (var item in toolBarMenuList)
            {
                (item as TMenuItem).UpdateItemStatus();
            }
        }

        private void SetBeginGroup(IMenuItem menuItem)
        {
            menuItem.BeginAGroup = true;
        }

        internal IEnumerable<IMenuItem> ToolBarMenuList => toolBarMenuList;
        /// <summary>
        /// Debug buttons are forwarded from MenuDebug and are null when it is null. They are added
        /// directly only to the toolbar list.
        /// </summary>
        internal IMenuItem BtnStartDebugMode => MenuDebug?.BtnStartDebugMode;
        internal IMenuItem BtnSetOrResetBreakPoint => MenuDebug?.BtnSetOrResetBreakPoint;
        internal IMenuItem BtnClearAllBreakPoint => MenuDebug?.BtnClearAllBreakPoint;
        internal IMenuItem BtnNextBreakpoint => MenuDebug?.BtnNextBreakpoint;
        internal IMenuItem BtnStepOver => MenuDebug?.BtnStepOver;
        internal IMenuItem BtnTraceInto => MenuDebug?.BtnTraceInto;
        internal IMenuItem BtnContinueRun => MenuDebug?.BtnContinueRun;
        internal IMenuItem BtnStopContinueRun => MenuDebug?.BtnStopContinueRun;
        /// <summary>
        /// The online-edit buttons are created in the constructor and appear only in the toolbar
        /// list.
        /// </summary>
        internal IMenuItem BtnStartOnlineEdit { get; }
        internal IMenuItem BtnOnlineEditDownload { get; }

        internal IEnumerable<IMenuItem> PopupMenuList => popupMenuList;
        internal IMenuItem BtnGoToDefinition { get; }
        internal IMenuItem BtnGoToInstance { get; }
        internal IMenuItem BtnOpenHelp { get; }
        internal IMenuItem BtnInstructionWizard { get; }
        internal IMenuItem BtnHighSpeedCounter { get; }
        /// <summary>
        /// Bookmark buttons are forwarded from MenuBookmark the same way as the debug ones.
        /// </summary>
        internal IMenuItem BtnToggleBookmark => MenuBookmark?.BtnToggleBookmark;
        internal IMenuItem BtnBookmarkPreviousInDoc => MenuBookmark?.BtnBookmarkPreviousInDoc;
        internal IMenuItem BtnBookmarkNextInDoc => MenuBookmark?.BtnBookmarkNextInDoc;
        internal IMenuItem BtnClearAllBookmarksInDoc => MenuBookmark?.BtnClearAllBookmarksInDoc;
        internal IMenuItem BtnSetBitDeviceOn { get; }
        internal IMenuItem BtnSetBitDeviceOff { get; }
        internal IMenuItem BtnRisingTrigger { get; }
        internal IMenuItem BtnFallingTrigger { get; }
        internal IMenuItem BtnGoToVariableTable { get; }

        internal IMenuItem BtnGoToRegisterUsage { get; }
        internal IMenuItem BtnFindAllReference { get; }
        internal IMenuItem BtnAddVarToMonitorTable { get; }
        internal IMenuItem BtnAddVarToDataTracer { get; }
        internal IMenuItem BtnAddVarToToDataLogger { get; }

        /// <summary>
        /// Concrete sub-menus whose buttons the forwarding properties above expose.
        /// </summary>
        private MenuBookmark MenuBookmark { get; }
        private MenuDebug MenuDebug { get; }
        internal IMenuItem MenuAutoAddVars { get; }
        internal IMenuItem MenuOnlineDisplayFormat  { get; }
        internal IMenuItem MenuForceLockSetting { get; }

        //菜單列中有些項目固定會顯示的
        private readonly List<IMenuItem> popupMenuList = new List<IMenuItem>();
        /// <summary>
        /// Toolbar counterpart of popupMenuList. Both lists hold the same IMenuItem objects that
        /// the properties above expose.
        /// </summary>
        private readonly List<IMenuItem> toolBarMenuList = new List<IMenuItem>();
        /// <summary>
        /// Shared view model passed to every item created in the constructor.
        /// </summary>
        private CFCEditViewModel vModel;
    }
}
