/*
 * Builds the right-click menu for one item on an SFC canvas, switching between an editing command
 * set and an online command set according to the canvas mode. The constructor builds both sets
 * once, keeps them in fields, and fills the menu from one of them. A subscription to the canvas's
 * property changes then refills the menu whenever the online, monitor or read-only flags change.
 * Entries are either shared commands fetched by type from the framework command manager, whose
 * handlers GetCommandHandler creates against the canvas, or local delegate commands that forward
 * to the canvas or to the item view model. OnDispose removes the subscription and disposes the
 * owner objects that the on and off entries are bound to.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor.CommandHandler;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Context menu for a single SFC item; the item's type decides which editing entries appear,
    /// while the canvas decides which set is shown and runs most actions.
    /// </summary>
    public class SFCDiagramItemContextMenuViewModelBase : ContextMenuViewModel
    {        
        #region protected attribute
        /// <summary>
        /// SFC程序編輯器模型
        /// </summary>
        protected ISFCCanvasViewModelBase canvasViewModel;

        /// <summary>
        /// SFC程序編輯器模型
        /// </summary>
        protected SFCItemViewModelBase SFCitem;
        #endregion //protected attribute

        #region private attribute
        /// <summary>
        /// Disposed and cleared in OnDispose when set; the shown code never assigns it.
        /// </summary>
        private SFCBarVisible editowner = null;

        /// <summary>
        /// Disposed and cleared in OnDispose when set; the shown code never assigns it.
        /// </summary>
        private SFCBarVisible forceOwner = null;

        /// <summary>
        /// Owner object for the "Set On" entry, created once in CreateOnOffCommands and disposed in
        /// OnDispose.
        /// </summary>
        private SFCBarVisible onOwner = null;

        /// <summary>
        /// Owner object for the "Set Off" entry, created once in CreateOnOffCommands and disposed
        /// in OnDispose.
        /// </summary>
        private SFCBarVisible offOwner = null;
        #endregion //private

        #region private attribute
        /// <summary>
        /// Built once in the constructor and reused by ReloadCommand, so the same entry instances
        /// are added back each time the mode changes.
        /// </summary>
        private IEnumerable<ICommandModel> OnlineCommands;

        /// <summary>
        /// Built once in the constructor according to the item type, then reused by ReloadCommand
        /// like OnlineCommands.
        /// </summary>
        private IEnumerable<ICommandModel> EditCommands;
        #endregion //private

        #region constructor
        /// <summary>
        /// Both arguments are used without a null check, so passing null for either throws here.
        /// </summary>
        public SFCDiagramItemContextMenuViewModelBase(ISFCCanvasViewModelBase canvasViewModel, SFCItemViewModelBase sfcitem)
        {
            //訂閱上下文數據通知事件
            this.canvasViewModel = canvasViewModel;
            // Subscribing here means the canvas keeps this menu alive until OnDispose
            // unsubscribes.
            this.canvasViewModel.PropertyChanged += CanvasViewModel_PropertyChanged;
            SFCitem = sfcitem;
            
            // The online set is built whatever the current mode is, so a later switch to online
            // mode needs no rebuild.
            OnlineCommands = OnlineModeCommands();

            // A Step gets its step-specific entries in front of the common editing list.
            // Transition, InitialStep and Jump get the common editing list only. Any other type
            // gets only cut, copy, paste, delete and a separator.
            switch (SFCitem.SFCItemType)
            {
                case ItemType.Step:
                    EditCommands = GetEditCommands(CreateStepEditCommands());
                    break;
                case ItemType.Transition:
                case ItemType.InitialStep:
                case ItemType.Jump:
                    EditCommands = GetEditCommands();
                    break;
                default:
                    EditCommands = CreateBaseOperationCommands();
                    break;
            }

            IEnumerable<ICommandModel> commands = null;
            // The first fill checks only IsOnlineMode. ReloadCommand is stricter, so an online
            // canvas that is not monitoring starts with the online set but is emptied after the
            // next flag change.
            if (canvasViewModel.IsOnlineMode)
            {
                commands = OnlineCommands;
            }
            else
            {
                commands = EditCommands;
            }
            foreach (var command in commands)
            {
                this.ContextMenuCommands.Add(command);
            }
        }
        #endregion //constructor

        #region event handler
        /// <summary>
        /// 上下文數據通知事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanvasViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The three names are matched as literal strings; a renamed property on the canvas
            // would stop refreshing the menu without any compile error.
            if (e.PropertyName == "IsOnlineMode" || e.PropertyName == "IsMonitorMode" || e.PropertyName == "IsReadOnlyWithNoMonitorable")
            {
                ReloadCommand();
            }
        }
        #endregion //event handler

        #region public method override
        /// <summary>
        /// 取得命令結果
        /// </summary>
        /// <remarks>新增各命令的結果項目</remarks>
        /// <param name="command"></param>
        /// <returns></returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Handlers supplied by the base class take priority over the type checks below.
            var commandHandler = base.GetCommandHandler(command);
            if (commandHandler != null)
                return commandHandler;
            // Cut, copy, paste and delete get no handler from this class, although
            // CreateBaseOperationCommands puts them in the menu.
            if (command is CutCommand || command is CopyCommand || command is PasteCommand || command is DeleteCommand)
                return null;
            // Each branch below builds a new handler bound to the canvas, one handler type per
            // shared command type fetched in CreateEditItemCommands, CreateForceSettingCommands
            // and CreateTriggerCommands.
            if (command is InsertStepAboveCommand)
                return new InsertStepAboveCommandHandler(canvasViewModel);
            if (command is InsertStepUnderCommand)
                return new InsertStepUnderCommandHandler(canvasViewModel);
            if (command is InsertStepLeftCommand)
                return new InsertStepLeftCommandHandler(canvasViewModel);
            if (command is InsertStepRightCommand)
                return new InsertStepRightCommandHandler(canvasViewModel);
            if (command is InsertStepLeftStimuCommand)
                return new InsertStepLeftStimuCommandHandler(canvasViewModel);
            if (command is InsertStepRightStimuCommand)
                return new InsertStepRightStimuCommandHandler(canvasViewModel);
            if (command is InsertTransitionLeftCommand)
                return new InsertTransitionLeftCommandHandler(canvasViewModel);
            if (command is InsertTransitionRightCommand)
                return new InsertTransitionRightCommandHandler(canvasViewModel);
            if (command is InsertTransitionLeftStepCommand)
                return new InsertTransitionLeftStepCommandHandler(canvasViewModel);
            if (command is InsertTransitionRightStepCommand)
                return new InsertTransitionRightStepCommandHandler(canvasViewModel);
            if (command is ForceOnCommand)
                return new ForceOnCommandHandler(canvasViewModel);
            if (command is ForceOffCommand)
                return new ForceOffCommandHandler(canvasViewModel);
            if (command is ReleaseForceLockCommand)
                return new ReleaseForceLockCommandHandler(canvasViewModel);
            if (command is ReleaseAllForceLockCommand)
                return new ReleaseAllForceLockCommandHandler(canvasViewModel);
            if (command is RisingTriggerRegisterCommand)
                return new RisingTriggerRegisterCommandHandler(canvasViewModel);
            if (command is FallingTriggerRegisterCommand)
                return new FallingTriggerRegisterCommandHandler(canvasViewModel);


            // Reached only when no type matched, and commandHandler is null at this point, so
            // unknown commands get no handler.
            return commandHandler;
        }
        #endregion //public method override       

        #region private method
        /// <summary>
        /// 重新載入命令
        /// </summary>
        private void ReloadCommand()
        {
            // The menu is emptied before the checks, so a state that matches neither branch leaves
            // it empty. For example, online with monitor mode off shows nothing.
            ContextMenuCommands.Clear();
            // Online entries need all three flags: online mode, monitor mode, and not
            // read-only-without-monitoring.
            if (this.canvasViewModel.IsOnlineMode && this.canvasViewModel.IsMonitorMode && !this.canvasViewModel.IsReadOnlyWithNoMonitorable)
            {
                foreach (var command in OnlineCommands)
                {
                    ContextMenuCommands.Add(command);
                }
            }
            else if (!canvasViewModel.IsOnlineMode)
            {
                foreach (var command in EditCommands)
                {
                    ContextMenuCommands.Add(command);
                }
            }
        }

        /// <summary>
        /// 編輯模式的命令
        /// </summary>
        /// <param name="firstCommands"></param>
        /// <returns></returns>
        private IEnumerable<ICommandModel> GetEditCommands(IEnumerable<ICommandModel> firstCommands = null)
        {            
            // Order of the result is the optional leading entries, then cut/copy/paste/delete,
            // then the edit-item and bookmark submenus with select-all, then cross-reference and
            // monitor entries.
            List<ICommandModel> commands = new List<ICommandModel>();
            // Null is the default and adds no leading entries; Transition, InitialStep and Jump
            // use this path.
            if (firstCommands != null)
            {
                commands.AddRange(firstCommands);
            }
            
            //add base operation
            commands.AddRange(CreateBaseOperationCommands());

            //add custom command
            commands.AddRange(CreateEditCommands());
                
            //add additional command
            if (SFCitem is StepViewModel ||
                SFCitem is TransitionViewModel || 
                SFCitem is JumpViewModel)
            {
                commands.AddRange(CreateCrossRefCommands());
                commands.AddRange(CreateAddToMonitorTableCommands());
            }

            return commands;
        }
        
        //創建基本拷貝帖貼命令
        private IEnumerable<ICommandModel> CreateBaseOperationCommands()
        {
            // Each call creates a new separator, while the four commands come from the shared
            // command manager.
            CommandViewModel commonSeparator = new CommandViewModel { IsSeparator = true };
            ICommandModel cutCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand));
            ICommandModel copyCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));
            ICommandModel pasteCommand = UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand));
            ICommandModel deletecommand = UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand));
            // The trailing separator divides these entries from whatever GetEditCommands adds
            // next.
            return new[] { cutCommand, copyCommand, pasteCommand, deletecommand, commonSeparator };
        }
                
        //創建編輯命令
        private IEnumerable<ICommandModel> CreateEditCommands()
        {
            // The insert commands become children of a single "Edit item" submenu entry.
            var editItemCmds = CreateEditItemCommands();

            var cmdEditItem = new CommandViewModel("Edit item", editItemCmds)
            {
                Key = "PRG_EDIT_ITEM"
            };

            var commonSeparator = new CommandViewModel { IsSeparator = true };

            // The four bookmark commands become children of a "Bookmark" submenu entry with an
            // icon.
            var bookmarkCmds = CreateBookMarkCommands();

            var cmdBookmark = new CommandViewModel("Bookmark", bookmarkCmds)
            {
                Key = "BOP_Bookmark",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tab.ico"))
            };

            var commonSeparator1 = new CommandViewModel { IsSeparator = true };

            ICommandModel cmdSelectAll = UIFrameworkManager.CommandManager.GetCommand(typeof(SelectAllCommand));
            

            // Two separate separator instances are used, one after each submenu.
            return new[] { cmdEditItem, commonSeparator, cmdBookmark, commonSeparator1, cmdSelectAll};
        }

        /// <summary>
        /// Commands are fetched in step-then-transition order, but the returned list sets the menu
        /// order, which mixes them: above, under, transition right, transition left, step right,
        /// step left, and so on.
        /// </summary>
        private List<ICommandModel> CreateEditItemCommands()
        {
            //step
            ICommandModel cmdInsertStepAbove = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepAboveCommand));
            ICommandModel cmdInsertStepUnder = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepUnderCommand));
            ICommandModel cmdInsertStepLeft = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepLeftCommand));
            ICommandModel cmdInsertStepRight = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepRightCommand));
            ICommandModel cmdInsertStepLeftStimu = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepLeftStimuCommand));
            ICommandModel cmdInsertStepRightStimu = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertStepRightStimuCommand));
            //transition
            ICommandModel cmdInsertTransitionLeft = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertTransitionLeftCommand));
            ICommandModel cmdInsertTransitionRight = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertTransitionRightCommand));
            ICommandModel cmdInsertTransitionLeftStep = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertTransitionLeftStepCommand));
            ICommandModel cmdInsertTransitionRightStep = UIFrameworkManager.CommandManager.GetCommand(typeof(InsertTransitionRightStepCommand));
            return new List<ICommandModel>() {           
                 cmdInsertStepAbove,
                 cmdInsertStepUnder,                
                 cmdInsertTransitionRight,
                 cmdInsertTransitionLeft,
                 cmdInsertStepRight, 
                 cmdInsertStepLeft,
                 cmdInsertStepRightStimu, 
                 cmdInsertStepLeftStimu,
                 cmdInsertTransitionRightStep, 
                 cmdInsertTransitionLeftStep
            };
        }

        //創建書簽命令
        private List<ICommandModel> CreateBookMarkCommands()
        {
            // Toggle, previous, next and clear-all bookmark commands are all shared commands
            // fetched by type.
            ICommandModel cmdToggleBookmark = UIFrameworkManager.CommandManager.GetCommand(typeof(BookmarkToggleCommand));
            ICommandModel cmdPrevBookmark = UIFrameworkManager.CommandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            ICommandModel cmdNextBookmark = UIFrameworkManager.CommandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            ICommandModel cmdClearBookmarks = UIFrameworkManager.CommandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
            

            return new List<ICommandModel>()
            {
                cmdToggleBookmark,
                cmdPrevBookmark,
                cmdNextBookmark,
                cmdClearBookmarks,               
               
            };
        }
        
        #region step command  
        /// <summary>
        /// Unlike the shared commands, these three entries are local delegate commands that call
        /// the canvas directly, each with a canvas check as its can-execute test.
        /// </summary>
        private IEnumerable<ICommandModel> CreateStepEditCommands()
        {
            CommandViewModel commonSeparator = new CommandViewModel { IsSeparator = true };

            // Enabled only when CanSetInital reports that the canvas's selected item passes
            // CheckSelectItemIsInitalStep.
            var cmdSetInital = new CommandViewModel("Set Initial", DelegateCommandFactory.Create(() =>
            {
                canvasViewModel.OnSetInitalStep();
            }, CanSetInital))
            {
                Key = "PRG_SET_INIT_STEP"
            };

            // Enabled only when the canvas reports a step as the selected item.
            CommandViewModel cmdAddAction = new CommandViewModel("New Action", DelegateCommandFactory.Create(() =>
            {
                canvasViewModel.OnAddNewAction();
            }, CanAddAction))
            {
                Key = "PRG_Addaction"
            }; //SFC站點動作      

            // Uses the same step check as "New Action", and also sets IsEnabled to true
            // explicitly.
            CommandViewModel cmdSetAction = new CommandViewModel("Action Settings", DelegateCommandFactory.Create(() =>
            {
                canvasViewModel.ShowActionEditorView();
            }, CanSetAction))
            {
                Key = "PRG_ActionSetting",
                IsEnabled = true
            }; //SFC站點動作


            // Menu order differs from creation order: New Action, Action Settings, Set Initial,
            // then a separator.
            return new[] { cmdAddAction, cmdSetAction, cmdSetInital, commonSeparator };
        }

        #region GOTO
        /// <summary>
        /// Each GOTO helper pair forwards to the item view model, which decides both the action and
        /// whether it is allowed; CreateCrossRefCommands wraps them as delegate commands.
        /// </summary>
        private void GoToVariableTableExecute()
        {
            SFCitem.OnGoToVariableTable();

        }

        /// <summary>
        /// Can-execute for the variable-table jump; the item view model decides.
        /// </summary>
        private bool CanGoToVariableTableExecute()
        {
            return SFCitem.CanGoToVariableTable();
        }

        /// <summary>
        /// Can-execute for the register-usage jump.
        /// </summary>
        private bool CanGoToRegisterUsageExecute()
        {
            return SFCitem.CanGoToRegisterUsageExecute();
        }

        /// <summary>
        /// Opens the item's register through the item view model.
        /// </summary>
        private void GoToRegisterUsageExecute()
        {
            SFCitem.OnGoToDeviceRegister();
        }

        /// <summary>
        /// Runs the item's reference search through the item view model.
        /// </summary>
        private void FindAllReferenceExecute()
        {
            SFCitem.OnFindAllReference();
        }

        /// <summary>
        /// Can-execute for the reference search.
        /// </summary>
        private bool CanFindAllReferenceExecute()
        {
            return SFCitem.CanFindAllReference();
        }
        #endregion //goto

        #endregion //step command
        
        #region online command
        /// <summary>
        ///創建on/off命令 
        /// </summary>
        /// <returns></returns>
        IEnumerable<ICommandModel> OnlineModeCommands()
        {
            // Order is set on, set off and a separator, then the force submenu, then rising and
            // falling trigger entries and a separator.
            List<ICommandModel> commandlist = new List<ICommandModel>();
            commandlist.AddRange(CreateOnOffCommands());

            // The force submenu header is an empty string; the key is its only identifier here.
            var cmdForceLockSetting = new CommandViewModel(string.Empty, CreateForceSettingCommands())
            {
                Key = "PRG_ForceLockSetting"
            };
            commandlist.Add(cmdForceLockSetting);

            commandlist.AddRange(CreateTriggerCommands());

            return commandlist;
        }

        /// <summary>
        /// The on and off entries are bound to SFCBarVisible owners that take the canvas's online
        /// flag and its CheckIsOnlineMode as arguments.
        /// </summary>
        private IEnumerable<ICommandModel> CreateOnOffCommands()
        {
            var commonSeparator = new CommandViewModel { IsSeparator = true };
            // Lazy creation keeps one owner per menu even if this method runs more than once;
            // OnDispose disposes it.
            if (onOwner == null)
                onOwner = new SFCBarVisible(canvasViewModel, "Set On", this.canvasViewModel.IsOnlineMode, canvasViewModel.CheckIsOnlineMode)
                {
                    Key = "PRG_SET_ON"
                };

            // Set On and Set Off share CanSetOnOrOff, so both are disabled together.
            var cmdSetOn = new CommandViewModel(onOwner, DelegateCommandFactory.Create(() =>
            {
                this.canvasViewModel.SetOn();
            }, CanSetOnOrOff))
            {
                // Alt with the plus key; the third argument is display text, and its leading
                // spaces push the shortcut label to the right in the menu.
                KeyGesture = new KeyGesture(System.Windows.Input.Key.OemPlus, ModifierKeys.Alt, "               Alt++")
            };

            // Same lazy rule as onOwner.
            if (offOwner == null)
                offOwner = new SFCBarVisible(canvasViewModel, "Set Off", this.canvasViewModel.IsOnlineMode, canvasViewModel.CheckIsOnlineMode)
                {
                    Key = "PRG_SET_OFF"
                };
            var cmdSetOff = new CommandViewModel(offOwner, DelegateCommandFactory.Create(() =>
            {
                this.canvasViewModel.SetOff();
            }, CanSetOnOrOff))
            {
                // Alt with the minus key, with the same padded display text.
                KeyGesture = new KeyGesture(System.Windows.Input.Key.OemMinus, ModifierKeys.Alt, "               Alt+-")
            };

            return new[] { cmdSetOn, cmdSetOff, commonSeparator};
        }
        
        /// <summary>
        /// All four force commands are shared commands; their handlers come from GetCommandHandler.
        /// </summary>
        private List<ICommandModel> CreateForceSettingCommands()
        {
            ICommandModel cmdForceOn = UIFrameworkManager.CommandManager.GetCommand(typeof(ForceOnCommand));
            ICommandModel cmdForceOff = UIFrameworkManager.CommandManager.GetCommand(typeof(ForceOffCommand));
            ICommandModel cmdReleaseForce = UIFrameworkManager.CommandManager.GetCommand(typeof(ReleaseForceLockCommand));
            ICommandModel cmdReleaseAllForce = UIFrameworkManager.CommandManager.GetCommand(typeof(ReleaseAllForceLockCommand));
            var commonSeparator = new CommandViewModel { IsSeparator = true };

            // The trailing separator stays inside the submenu after the release-all entry.
            return new List<ICommandModel>() {cmdForceOn,cmdForceOff,cmdReleaseForce,cmdReleaseAllForce,commonSeparator};   
        }
        
        /// <summary>
        /// 創建觸發器命始
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ICommandModel> CreateTriggerCommands()
        {
            // Rising and falling trigger registration are matched to handlers in
            // GetCommandHandler.
            ICommandModel cmdRisingTriggerRegister = UIFrameworkManager.CommandManager.GetCommand(typeof(RisingTriggerRegisterCommand));
            ICommandModel cmdFallingTriggerRegister = UIFrameworkManager.CommandManager.GetCommand(typeof(FallingTriggerRegisterCommand));
            var commonSeparator = new CommandViewModel { IsSeparator = true };

            return new List<ICommandModel>() { cmdRisingTriggerRegister, cmdFallingTriggerRegister, commonSeparator };
        }
        #endregion //online command


        #region cross ref
        /// <summary>
        /// Local delegate commands wrapping the GOTO helpers, so enabling follows the item view
        /// model's can-execute answers.
        /// </summary>
        private IEnumerable<ICommandModel> CreateCrossRefCommands()
        {
            var commonSeparator = new CommandViewModel { IsSeparator = true };

            ICommand cmdGoToVariableTable = DelegateCommandFactory.Create(GoToVariableTableExecute, CanGoToVariableTableExecute);
            // IsEnabled is forced true on each entry; whether the action can run is still decided
            // by the delegate's can-execute function.
            CommandViewModel gotoVaraibleTableCmd = new CommandViewModel("GoToVariableTable", cmdGoToVariableTable)
            {
                Key = "PRG_GoToVariableTable",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };

            ICommand cmdGoToRegisterUsage = DelegateCommandFactory.Create(GoToRegisterUsageExecute, CanGoToRegisterUsageExecute);
            // Uses the same icon resource as the variable-table entry.
            CommandViewModel gotoRegisterCmd = new CommandViewModel("GoToRegisterUsage", cmdGoToRegisterUsage)
            {
                Key = "PRG_GoToRegisterUsage",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };

            ICommand cmdFindAllReference = DelegateCommandFactory.Create(FindAllReferenceExecute, CanFindAllReferenceExecute);
            CommandViewModel findRefCmd = new CommandViewModel("FindAllReference", cmdFindAllReference)
            {
                Key = "PRG_FindReference",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CrossReference.ico")),
                IsEnabled = true
            };

            // The separator comes first here, splitting these entries from the select-all entry
            // that GetEditCommands placed before them.
            return new []{ commonSeparator, gotoVaraibleTableCmd, gotoRegisterCmd, findRefCmd };
        }

        #endregion

        #region add to monitor table
        
        /// <summary>
        /// 创建添加变量(监控列表3.0中实际没有变量监控表)命令
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ICommandModel> CreateAddToMonitorTableCommands()
        {
            // Same pattern as the cross-reference entries: delegate commands forwarding to the
            // item view model, with a leading separator.
            var commonSeparator = new CommandViewModel { IsSeparator = true };

            ICommand cmdVar2MonitorTable = DelegateCommandFactory.Create(AddVarToMonitorTableExecute, CanAddVarToMonitorTableExecute);
            CommandViewModel addWatchToMonitorTableCmd = new CommandViewModel("Add To Monitor Table", cmdVar2MonitorTable)
            {
                Key = "PRG_AddWatchToMonitorTable",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Monitor/CMS_MonitorTable.ico")),
                IsEnabled = true
            };

            ICommand cmdVar2Oscilloscope = DelegateCommandFactory.Create(AddVarToDataTracerExecute, CanAddVarToDataTracerExecute);
            // Calls the data-tracer methods of the item view model.
            CommandViewModel addWatchToDataTracerCmd = new CommandViewModel("Add To Data Tracer", cmdVar2Oscilloscope)
            {
                Key = "PRG_AddWatchToOscilloscopse",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico")),
                IsEnabled = true
            };

            ICommand cmdVar2DataLogger = DelegateCommandFactory.Create(AddVarToDataLoggerExecute, CanAddVarToDataLoggerExecute);
            // Shares its icon resource with the data-tracer entry.
            CommandViewModel addWatchToDataLoggerCmd = new CommandViewModel("Add To Data Logger", cmdVar2DataLogger)
            {
                Key = "PRG_AddWatchToDataLogger",
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico")),
                IsEnabled = true
            };

            // Appended right after the cross-reference entries for Step, Transition and Jump view
            // models only.
            return new [] { commonSeparator, addWatchToMonitorTableCmd, addWatchToDataTracerCmd, addWatchToDataLoggerCmd};
        }

        /// <summary>
        /// Each Execute/CanExecute pair below forwards to the item view model with no checks of its
        /// own.
        /// </summary>
        private void AddVarToMonitorTableExecute()
        {
            SFCitem.OnAddVarToMonitorTable();
        }

        /// <summary>
        /// Can-execute for "Add To Monitor Table".
        /// </summary>
        private bool CanAddVarToMonitorTableExecute()
        {
            return SFCitem.CanAddVarToMonitorTable();
        }

        private void AddVarToDataTracerExecute()
        {
            SFCitem.OnAddVarToDataTracer();
        }
        /// <summary>
        /// 检查是否能添加数据追踪器变量状态
        /// </summary>
        /// <returns></returns>
        private bool CanAddVarToDataTracerExecute()
        {
            // Can-execute for "Add To Data Tracer".
            return SFCitem.CanAddVarToDataTracer();
        }
        
        private void AddVarToDataLoggerExecute()
        {
            SFCitem.OnAddVarToDataLogger();
        }
        /// <summary>
        /// Can-execute for "Add To Data Logger".
        /// </summary>
        private bool CanAddVarToDataLoggerExecute()
        {
            return SFCitem.CanAddVarToDataLogger();
        }
        #endregion //add to monitor table

        #region bool CanExecute
        /// <summary>
        /// The can-execute tests below ask the canvas about its current selection, not about the
        /// item this menu was built for.
        /// </summary>
        private bool CanSetInital()
        {
            return this.canvasViewModel.CheckSelectItemIsInitalStep();
        }

        private bool CanAddAction()
        {
            return this.canvasViewModel.CheckSelectItemIsStep();
        }

        /// <summary>
        /// Same test as CanAddAction, so "New Action" and "Action Settings" are enabled together.
        /// </summary>
        private bool CanSetAction()
        {
            return this.canvasViewModel.CheckSelectItemIsStep();
        }

        private bool CanSetOnOrOff()
        {
            // A selected transition always disables set on and off, even when CheckCanSetAddress
            // would allow it.
            if (canvasViewModel.SelectItemVM is TransitionViewModel)
                return false;

            return canvasViewModel.CheckCanSetAddress();
        }

        #endregion //bool Can Execute
        #endregion //private method

        #region public method override
        protected override void OnDispose()
        {
            // Unsubscribe first, before canvasViewModel is cleared, so a later property change
            // does not reach a handler that would read the null field.
            this.canvasViewModel.PropertyChanged -= this.CanvasViewModel_PropertyChanged;
            this.canvasViewModel = null;
            this.SFCitem = null;
            // Each owner is disposed only if it was created, then all four references are cleared
            // before base cleanup runs.
            if (editowner != null)
                editowner.Dispose();

            if (forceOwner != null)
                forceOwner.Dispose();

            if (onOwner != null)
                onOwner.Dispose();

            if (offOwner != null)
                offOwner.Dispose();

            editowner = null;
            forceOwner = null;
            onOwner = null;
            offOwner = null;
            base.OnDispose();
        }
        #endregion //public method
    }
}
