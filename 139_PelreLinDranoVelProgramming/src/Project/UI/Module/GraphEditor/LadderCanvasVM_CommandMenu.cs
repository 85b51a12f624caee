/*
 * Builds the context-menu entries that the ladder canvas view model shows for the shape, line or
 * block under the cursor, and holds the vertical-line delete path. Each Append method wraps an
 * action in a command from DelegateCommandFactory, puts it in a CommandViewModel with a resource
 * Key (and, for most, an icon) and adds it to the collection passed in. The null-conditional adds
 * mean a null collection is skipped without error. Commands capture the network and object IDs at
 * build time, so a click later acts on the shape that was active when the menu was built.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Module.General;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM
    {
        #region QuickMenu

        /// <summary>
        /// Returns true only when the active shape is a contact or coil, the editor is offline or
        /// in online edit, the view is not read-only and the FB-instance check returns false. If
        /// OnIsFBInstanceEvent has no subscriber, the null-conditional yields null, null == false
        /// is false, and no menu is built. Online editors are hidden for any contact or coil hit,
        /// even when the mode check then fails.
        /// </summary>
        public bool HitQuickMenu()
        {
            bool isAppended = false;
            OBJECT_TYPE objectType = ActiveShape.ObjectType;
            if (objectType == OBJECT_TYPE.CONTACT || objectType == OBJECT_TYPE.COIL)
            {
                HideActiveOnlineEditors();
                if ((OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_OFFLINE || OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT)
                    && !IsReadOnlyMode()
                    && OnIsFBInstanceEvent?.Invoke() == false)
                {
                    // The IDs are copied into locals so the command closures keep these values
                    // even if ActiveShape later moves to another shape.
                    long networkID = ActiveShape.NetworkID;
                    long objID = ActiveShape.ID;
                    // Runs before either append method, so the contact or coil items are added
                    // after whatever this call does to the menu.
                    OnClearContextMenu();
                    if (objectType == OBJECT_TYPE.CONTACT)
                    {
                        // The operationsContextMenu field is passed by ref, and the append methods
                        // add to it through the parameter.
                        isAppended = AppendContactOperationMenu(networkID, objID, ref operationsContextMenu);
                    }
                    else if (objectType == OBJECT_TYPE.COIL)
                    {
                        isAppended = AppendCoilOperationMenu(networkID, objID, ref operationsContextMenu);
                    }
                }
            }
            return isAppended;
        }

        #endregion QuickMenu

        #region ContactOperation

        /// <summary>
        /// Adds six contact variants in a fixed order: normally open, normally closed, positive,
        /// negative, inverse-positive and inverse-negative transition sensing. It returns true
        /// whether or not the collection is null, so HitQuickMenu reports success once it reaches
        /// this call.
        /// </summary>
        private bool AppendContactOperationMenu(long networkID, long objID, ref ObservableCollection<ICommandModel> operationsContextMenu)
        {
            //Normal
            var normalOpenCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactNormalOpened(networkID, objID);
            });
            var commandModelNormOpen = new CommandViewModel("ContactPositive", normalOpenCommand)
            {
                Key = "PRG_ContactNO",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNO.ico", UriKind.Absolute)),
                IsEnabled = true
            };

            var normalClosedCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactNormalClosed(networkID, objID);
            });
            var commandModelNormClosed = new CommandViewModel("ContactPositive", normalClosedCommand)
            {
                Key = "PRG_ContactNC",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNC.ico", UriKind.Absolute)),
                IsEnabled = true
            };

            // The normal-open and normal-closed items are always enabled and added first, before
            // the transition items' enabled state is decided.
            operationsContextMenu?.Add(commandModelNormOpen);
            operationsContextMenu?.Add(commandModelNormClosed);

            //PositiveTransitionSensing
            var positiveTransitionSensingCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactPositiveTransitionSensing(networkID, objID);
            });
            var cmdModelPositiveTransSensing = new CommandViewModel("ContactPositive", positiveTransitionSensingCommand)
            {
                Key = "PRG_ContactPositiveTransition",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactPositiveTransition_new.png", UriKind.Absolute)),
                IsEnabled = true
            };

            //NegativeTransitionSensing
            var negativeTransitionSensingCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactNegativeTransitionSensing(networkID, objID);
            });
            var cmdModelNegativeTransSensing = new CommandViewModel("ContactPositive", negativeTransitionSensingCommand)
            {
                Key = "PRG_ContactNegativeTransition",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactNegativeTransition_new.png", UriKind.Absolute)),
                IsEnabled = true
            };

            //IsInversePositiveContact
            var inversePositiveCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactInversePositiveTransitionSensing(networkID, objID);
            });
            var cmdModelInversePos = new CommandViewModel("ContactInversePositive", inversePositiveCommand)
            {
                Key = "PRG_ContactInversePositiveTransition",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInversePositiveTransition_new.png", UriKind.Absolute)),
                IsEnabled = true
            };

            //IsInverseNegtiveContact
            var inverseNegativeCommand = DelegateCommandFactory.Create(() =>
            {
                OnContactInverseNegativeTransitionSensing(networkID, objID);
            });
            var cmdModelInverseNeg = new CommandViewModel("ContactInversePositive", inverseNegativeCommand)
            {
                Key = "PRG_ContactInverseNegativeTransition",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContactInverseNegativeTransition_new.png", UriKind.Absolute)),
                IsEnabled = true
            };

            // This flag tells the tool check below whether the function-block rule has already
            // disabled the transition items, so that check cannot turn the inverse items back on.
            bool isTransitionDisabled = false;
            // Example: inside a function-block handler on a STANDARD or COMPACT firmware platform,
            // all four transition items are disabled and the tool check is skipped. On any other
            // platform, or outside a function block, positive and negative stay enabled.
            if (OnIsFunctionBlockHandler())
            {
                // GetFwPlatform is called twice with the same product type and series, once for
                // each platform compared.
                if (DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.STANDARD
                    || DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries) == DeviceOption.E_FW_PLATFORM.COMPACT)
                {
                    cmdModelPositiveTransSensing.IsEnabled = false;
                    cmdModelNegativeTransSensing.IsEnabled = false;
                    cmdModelInversePos.IsEnabled = false;
                    cmdModelInverseNeg.IsEnabled = false;
                    isTransitionDisabled = true;
                }
            }

            // When the function-block rule did not apply, only the inverse items depend on whether
            // the INVERTED_NEG_POS tool exists: enabled if it does, disabled if not. The plain
            // positive and negative transition items keep their initial enabled state.
            if (!isTransitionDisabled)
            {
                if (OnIsToolExisted(LDToolPattern.INVERTED_NEG_POS))
                {
                    cmdModelInversePos.IsEnabled = true;
                    cmdModelInverseNeg.IsEnabled = true;
                }
                else if (!OnIsToolExisted(LDToolPattern.INVERTED_NEG_POS))
                {
                    cmdModelInversePos.IsEnabled = false;
                    cmdModelInverseNeg.IsEnabled = false;
                }
            }

            // All four transition items are added even when disabled, so the menu layout stays the
            // same and they show as greyed out.
            operationsContextMenu?.Add(cmdModelPositiveTransSensing);
            operationsContextMenu?.Add(cmdModelNegativeTransSensing);
            operationsContextMenu?.Add(cmdModelInversePos);
            operationsContextMenu?.Add(cmdModelInverseNeg);

            return true;
        }

        #endregion ContactOperation

        #region CoilOperation

        /// <summary>
        /// Adds the output, set and reset coil items and returns true. The one exception is a
        /// transition handler whose coil is read-only: then it returns false before anything is
        /// added, so HitQuickMenu reports that no menu was appended.
        /// </summary>
        private bool AppendCoilOperationMenu(long networkID, long objID, ref ObservableCollection<ICommandModel> operationsContextMenu)
        {
            //Check Read only in Transition
            if (OnIsTransitionHandler())
            {
                // The coil is found by walking the canvas data from network UUID to block UUID to
                // the block's COIL part. The read-only test needs the model object, not the canvas
                // shape.
                var findNetwork = GraphicCanvasData.FindNetworkByUUID(networkID) as NetworkCanvasData;
                var findBlock = findNetwork.FindBlockByUUID(objID) as BlockCanvasData;
                var findObj = findBlock.FindBlockPart(OBJECT_TYPE.COIL) as ObjCoil;
                // Comparing with == true treats a missing coil (findObj null) as not read-only, so
                // the menu is still built.
                if (findObj?.IsReadOnly == true)
                {
                    return false;
                }
            }

            //Normal
            var commandCoilOutput = DelegateCommandFactory.Create(() =>
            {
                OnCoilOutput(networkID, objID);
            });
            var cmdModelCoilOutput = new CommandViewModel("CoilOuput", commandCoilOutput)
            {
                Key = "PRG_CoilOutput",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CoilOutput.ico", UriKind.Absolute)),
                IsEnabled = true
            };

            var commandCoilReset = DelegateCommandFactory.Create(() =>
            {
                OnCoilReset(networkID, objID);
            });
            var cmdModelCoilReset = new CommandViewModel("CoilReset", commandCoilReset)
            {
                Key = "PRG_CoilReset",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CoilReset.ico", UriKind.Absolute)),
                IsEnabled = true
            };

            var commandCoilSet = DelegateCommandFactory.Create(() =>
            {
                OnCoilSet(networkID, objID);
            });
            var cmdModelCoilSet = new CommandViewModel("CoilSet", commandCoilSet)
            {
                Key = "PRG_CoilSet",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CoilSet.ico", UriKind.Absolute)),
                IsEnabled = true
            };

            // The items are added in the order output, set, reset, which differs from the order
            // they are built in above.
            operationsContextMenu?.Add(cmdModelCoilOutput);
            operationsContextMenu?.Add(cmdModelCoilSet);
            operationsContextMenu?.Add(cmdModelCoilReset);

            return true;
        }

        #endregion CoilOperation

        #region VerticalLine

        /// <summary>
        /// True only while the active line highlight is visible and its hit type is VERTICAL. A
        /// hidden highlight left with a vertical hit type does not count.
        /// </summary>
        public bool IsOnActiveVerticalLineMode()
        {
            if (ActiveLine.Visibility == Visibility.Visible && ActiveLine.HitType == HIT_TYPE.VERTICAL)
                return true;
            return false;
        }

        /// <summary>
        /// Deletes the vertical line under the active line highlight, rebuilding its bounds from
        /// the highlight's position and size.
        /// </summary>
        public void DeleteVerticalLine()
        {
            DeleteVerticalLine(ActiveLine.NetworkID, ActiveLine.ID, HIT_TYPE.VERTICAL,
                new Rect(ActiveLine.X, ActiveLine.Y, ActiveLine.Width, ActiveLine.Height));
        }

        /// <summary>
        /// The network's XML is fetched before the delete and passed to the undo/redo-aware delete
        /// along with the bounds.
        /// </summary>
        private void DeleteVerticalLine(long networkID, long branchBlockID, HIT_TYPE hitType, Rect rect)
        {
            XElement element = OnGetNetworkXMLHandler(networkID);
            GraphicCanvasData.DeleteVerticalLineUseUndoRedo(networkID, branchBlockID, rect, element);
        }

        #endregion VerticalLine

        #region help
        /// <summary>
        /// A separator is added before the help item, so the help entry always appears in its own
        /// group at the end of what has been appended so far.
        /// </summary>
        private void AppendHelpOperationMenu(ObservableCollection<ICommandModel> operationsMenu)
        {
            var command = DelegateCommandFactory.Create(() =>
            {
                PopupHelp();
            });
            var cmdModel = new CommandViewModel("Help", command)
            {
                Key = "BOP_InstructionMamual",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_InstructionMamual.ico", UriKind.Absolute)),
                KeyGesture = new KeyGesture(Key.F1),
                IsEnabled = true,
            };
            // A CommandViewModel made with the parameterless constructor and IsSeparator set acts
            // only as a divider, with no command attached.
            var separator = new CommandViewModel()
            {
                IsSeparator = true
            };
            operationsMenu?.Add(separator);
            operationsMenu?.Add(cmdModel);
        }
        #endregion
        #region ALL Symbol

        /// <summary>
        /// Builds an "auto generate symbols" parent item with two children: generate with default
        /// names, and generate with a prefix the user enters. Both children take the
        /// CanGenVariablesExecute value for this network and block, which is computed here when the
        /// menu is built.
        /// </summary>
        private void AppendAutoGenSymbolsMenu(ObservableCollection<ICommandModel> operationsMenu, long networkID, long blockID, bool IsSelectArea)
        {
            var cmdGenVariablesByDefaultName = DelegateCommandFactory.Create(() =>
            {
                GenVariablesByDefaultNameAction(networkID, blockID, IsSelectArea);
            }, CanGenVariablesExecute(networkID, blockID));
            CommandViewModel cmdModelGenVariablesByDefaultName = new CommandViewModel("GenVarByDefaultName", cmdGenVariablesByDefaultName)
            {
                Key = "BOP_GENERATE_BY_DEFAULT",
                IsEnabled = true
            };

            var cmdGenVariablesByPrefix = DelegateCommandFactory.Create(() =>
            {
                GenVariablesByPrefixAction(networkID, blockID);
            }, CanGenVariablesExecute(networkID, blockID));
            CommandViewModel cmdModelGenVariablesByPrefix = new CommandViewModel("GenVarByPrefix", cmdGenVariablesByPrefix)
            {
                Key = "BOP_INPUT_WORDS_BY_PREFIX",
                IsEnabled = true
            };

            // The children go into a plain list given to the parent's constructor, so they appear
            // as a submenu rather than as top-level entries.
            List<ICommandModel> branchMenu = new List<ICommandModel> { cmdModelGenVariablesByDefaultName, cmdModelGenVariablesByPrefix };
            CommandViewModel cmdModelAutoGenSymbols = new CommandViewModel("AutoGenSymbols", branchMenu)
            {
                Key = "PRG_AUTO_GENERATE_SYMBOLS",
                IsEnabled = true
            };

            operationsMenu?.Add(cmdModelAutoGenSymbols);
        }

        /// <summary>
        /// The default-name path is the prefix path with an empty prefix, and it passes
        /// IsSelectArea through unchanged.
        /// </summary>
        private void GenVariablesByDefaultNameAction(long networkID, long blockID, bool IsSelectArea)
        {
            GenVariablesByPrefixHandler(string.Empty, networkID, blockID, IsSelectArea);
        }

        /// <summary>
        /// The prefix path opens a dialog first. Generation only happens if the user confirms it
        /// there.
        /// </summary>
        private void GenVariablesByPrefixAction(long networkID, long blockID)
        {
            OnPopupVariablePrefixView(networkID, blockID);
        }

        /// <summary>
        /// Shows the prefix dialog modally, centred on the main window. The view model gets the
        /// name checker and keyword manager while the dialog is open, and both references are
        /// cleared again on OK or Cancel.
        /// </summary>
        public void OnPopupVariablePrefixView(long networkID, long blockID)
        {
            PrefixView prefixView = new PrefixView();

            PopupWindowView popupView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_INPUT_WORDS_BY_PREFIX"),
                Content = prefixView,
                SizeToContent = SizeToContent.WidthAndHeight,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowIcon = false,
                ResizeMode = ResizeMode.NoResize,
            };

            // The view model is taken from the view's DataContext after the view is created, so
            // the dialog uses the instance the view made.
            var vm = prefixView.DataContext as PrefixViewModel;
            vm.VarNameChecker = VarNameChecker;
            vm.KeyWordManager = KeyWordManager;

            // Two OK handlers are subscribed in order. With a standard multicast event, the first
            // clears the references and closes the dialog, and the second then runs generation
            // with the entered prefix.
            vm.OkClick += (s) =>
            {
                vm.VarNameChecker = null;
                vm.KeyWordManager = null;
                popupView.Close();
            };

            vm.OkClick += (s) =>
            {
                // The prefix path always passes false for IsSelectArea, unlike the default-name
                // path, which forwards the caller's value.
                GenVariablesByPrefixHandler(s, networkID, blockID, false);
            };

            // Cancel clears the same references and closes the dialog without generating anything.
            vm.CancelClick += (e, s) =>
            {
                vm.VarNameChecker = null;
                vm.KeyWordManager = null;
                popupView.Close();
            };

            // DataContext is set back to the same view model taken from it above. ShowDialog then
            // blocks until one of the handlers closes the popup.
            prefixView.DataContext = vm;
            popupView.ShowDialog();
        }

        /// <summary>
        /// Forwards the check to OnCheckAutoGenSymbolEvent and returns its Variable. Returns null
        /// when nothing is subscribed.
        /// </summary>
        public Variable OnCheckAutoGenSymbolHandler(string blockName, string prefixStr,
            List<BaseType> types,
            bool isFBBlock)
        {
            if (OnCheckAutoGenSymbolEvent != null)
            {
                return OnCheckAutoGenSymbolEvent?.Invoke(blockName, prefixStr, types, isFBBlock);
            }
            return null;
        }

        /// <summary>
        /// Forwards the variable names to OnCheckUnGenSymbolsEvent and returns its count. Returns 0
        /// when nothing is subscribed, so callers cannot tell "no handler" from a real zero.
        /// </summary>
        public int OnCheckUnGenSymbolsHandler(List<string> varNames)
        {
            if (OnCheckUnGenSymbolsEvent != null)
            {
                return OnCheckUnGenSymbolsEvent(varNames);
            }
            return 0;
        }

        /// <summary>
        /// Both generation paths end here. The work is handed to UndoableActionManager as an
        /// AutoGenVariablesUndoableAction built over GraphicCanvasData, with the prefix and area
        /// flag.
        /// </summary>
        private void GenVariablesByPrefixHandler(string prefix, long networkID, long blockID, bool IsSelectArea)
        {
            UndoableActionManager.RecordAction(
                     new AutoGenVariablesUndoableAction(GraphicCanvasData, networkID, blockID, prefix, IsSelectArea));
        }

        #endregion

        #region OperationBrowserMenu

        /// <summary>
        /// programBrowseDef is tested as bit flags. Bit 1 or 16 shows "go to definition" and bit 2
        /// or 32 shows "go to instance", but each item is enabled only by its lower bit. Example:
        /// 16 shows a disabled definition item, 17 shows an enabled one, and 0 adds nothing.
        /// </summary>
        private void AppendBrowseOperationMenu(ObservableCollection<ICommandModel> operationsMenu, HIT_TYPE hitType, string blockName, int programBrowseDef)
        {
            bool bGoToDefinition = (programBrowseDef & 1) != 0;
            bool bGoToDefinition2 = (programBrowseDef & 16) != 0;
            // The non-short-circuit | on two bools gives the same result as || here, because both
            // operands are already computed.
            if (bGoToDefinition | bGoToDefinition2)
            {
                // The FB trace-in handler is the default. Only BLOCK_FC switches to the function
                // trace-in, so every other hit type traces as a function block.
                Action<string> TraceIntoAction = OnTraceIntoFBHandler;
                if (hitType == HIT_TYPE.BLOCK_FB)
                {
                    TraceIntoAction = OnTraceIntoFBHandler;
                }
                else if (hitType == HIT_TYPE.BLOCK_FC)
                {
                    TraceIntoAction = OnTraceIntoFnHandler;
                }
                
                var cmdGoToDefinition = DelegateCommandFactory.Create(() =>
                {
                    TraceIntoAction(blockName);
                });
                var cmdModelGoToDefinition = new CommandViewModel("GoToDefinition", cmdGoToDefinition)
                {
                    Key = "PRG_GoToDefinition",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_GoToDefinition.ico", UriKind.Absolute)),
                    IsEnabled = bGoToDefinition
                };

                operationsMenu?.Add(cmdModelGoToDefinition);
            }

            bool bGoToInstance = (programBrowseDef & 2) != 0;
            bool bGoToInstance2 = (programBrowseDef & 32) != 0;
            if (bGoToInstance | bGoToInstance2)
            {
                var cmdGetToInstance = DelegateCommandFactory.Create(() =>
                {
                    OnTraceIntoFBinstanceHandler(blockName);
                });
                var cmdModelSearchRegister = new CommandViewModel("GoToInstance", cmdGetToInstance)
                {
                    Key = "PRG_GoToInstance",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FunctionBlock.ico", UriKind.Absolute)),
                    IsEnabled = bGoToInstance
                };

                operationsMenu?.Add(cmdModelSearchRegister);
            }
        }

        #endregion OperationBrowserMenu

        #region AdvPaste

        /// <summary>
        /// Adds paste-right, paste-left and paste-bottom items. Right and left paste the group
        /// selection horizontally, and bottom pastes it vertically.
        /// </summary>
        private void AppendAdvPasteOperationMenu(ObservableCollection<ICommandModel> operationsMenu)
        {
            var cmdAdvPasteRight = DelegateCommandFactory.Create(() =>
            {
                PasteGroupSelectionToHorizontalDirection(INSERT_DIRECTION.IDIR_RIGHT);
            });
            // The enabled states come from CanPasteRight, CanPasteLeft and CanPasteDown, evaluated
            // once when the menu is built. A change in the clipboard or selection afterwards is
            // not reflected until the menu is rebuilt.
            var cmdModelAdvPasteRight = new CommandViewModel("PasteRight", cmdAdvPasteRight)
            {
                Key = "BOP_Paste_Right",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste_Right.ico", UriKind.Absolute)),
                IsEnabled = CanPasteRight()
            };

            var cmdAdvPasteLeft = DelegateCommandFactory.Create(() =>
            {
                PasteGroupSelectionToHorizontalDirection(INSERT_DIRECTION.IDIR_LEFT);
            });
            var cmdModelAdvPasteLeft = new CommandViewModel("PasteLeft", cmdAdvPasteLeft)
            {
                Key = "BOP_Paste_Left",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste_Left.ico", UriKind.Absolute)),
                IsEnabled = CanPasteLeft()
            };

            var cmdAdvPasteBottom = DelegateCommandFactory.Create(() =>
            {
                PasteGroupSelectionToVerticalDirection(INSERT_DIRECTION.BOTTOM);
            });
            var cmdModelAdvPasteBottom = new CommandViewModel("PasteBottom", cmdAdvPasteBottom)
            {
                Key = "BOP_Paste_Bottom",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste_Bottom.ico", UriKind.Absolute)),
                IsEnabled = CanPasteDown()
            };

            operationsMenu?.Add(cmdModelAdvPasteRight);
            operationsMenu?.Add(cmdModelAdvPasteLeft);
            operationsMenu?.Add(cmdModelAdvPasteBottom);
        }

        #endregion AdvPaste

        #region GoVarTable
        /// <summary>
        /// Adds nothing for a null or empty symbol name, so callers can pass one without checking
        /// it first.
        /// </summary>
        private void AppendGoToVariableTableOperationMenu(ObservableCollection<ICommandModel> operationsMenu, string symbolName, bool isEnable = true)
        {
            if (!string.IsNullOrEmpty(symbolName))
            {
                // Only the root variable name is kept: the text before the first '.' or '['.
                // Example: "Motor.Speed[2]" gives "Motor" and "arr[3]" gives "arr". Split always
                // returns at least one element, so varName is never null here.
                var varName = symbolName.Split(new char[] { '.', '[' }).FirstOrDefault();
                // Unlike the paste items, can-execute is a lambda, so CanGoToVariableTableExecute
                // is checked again each time the command is queried, while IsEnabled holds the
                // caller's fixed flag.
                var cmdGoToVariableTable = DelegateCommandFactory.Create(() =>
                {
                    GoToVariableTableExecute(varName);
                }, () =>
                {
                    return CanGoToVariableTableExecute(varName);
                });
                var cmdModelGoToVariableTable = new CommandViewModel("GoToVariableTable", cmdGoToVariableTable)
                {
                    Key = "PRG_GoToVariableTable",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_GoToVariableTable.ico", UriKind.Absolute)),
                    IsEnabled = isEnable
                };

                operationsMenu?.Add(cmdModelGoToVariableTable);
            }
        }
        /// <summary>
        /// Adds a register-usage item for a non-empty symbol. The enabled state starts from the
        /// caller's flag and, when that is true, is narrowed to whether the symbol resolves for the
        /// current POU.
        /// </summary>
        private void AppendGoToRegisterUsageOperationMenu(ObservableCollection<ICommandModel> operationsMenu, string symbolName, bool isEnable = true)
        {
            if (!string.IsNullOrEmpty(symbolName))
            {
                // The closure captures the symbolName variable, not its current value. Because
                // symbolName is reassigned below, a click sends the resolved address rather than
                // the original text.
                var cmdGoToRegisterUsage = DelegateCommandFactory.Create(() =>
                {
                    GoToRegisterUsageExecute(symbolName);
                }, true);

                if (isEnable)
                {
                    bool isSymbol = false;
                    
                    // The lookup runs only when the item could be enabled. isSymbol reports
                    // whether the name resolved, and the returned string replaces symbolName.
                    symbolName = ProjectEventObject.TryGetRegisterUsageAddress(ProjectEventObject.POU.Name, symbolName, ref isSymbol);
                    isEnable = isSymbol;
                }

                // When the caller passed isEnable false, no lookup happens: the item stays
                // disabled and the command keeps the original name.
                CommandViewModel cmdModelGoToRegisterUsage = new CommandViewModel("GoToRegisterUsage", cmdGoToRegisterUsage)
                {
                    Key = "PRG_GoToRegisterUsage",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_GoToVariableTable.ico", UriKind.Absolute)),
                    IsEnabled = isEnable
                };

                operationsMenu?.Add(cmdModelGoToRegisterUsage);
            }
        }
        #endregion

    }
}
