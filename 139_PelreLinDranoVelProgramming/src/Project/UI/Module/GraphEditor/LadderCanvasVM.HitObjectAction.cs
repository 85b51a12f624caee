using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceOption;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Visibility = System.Windows.Visibility;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM
    {
        /// <summary>
        /// Hit Object Event Handler
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="objID"></param>
        /// <param name="hitType"></param>
        /// <param name="excludingObjType">The object type will be excluded from creating the context menu.</param>
        public void OnHitObjectActionHandler(long networkID, long objID, HIT_TYPE hitType, OBJECT_TYPE excludingObjType, int condition = 0, string symbolName = "")
        {
            // The popup placement event is raised before any of the checks below, so it fires even
            // when one of the early returns leaves the menu without new items.
            this.OnPopupContextMenuEvent?.Invoke(PlacementMode.Bottom);
            HideActiveOnlineEditors();
            // objType keeps the enum name of the passed type as a string (for example
            // "OTYPE_PASTE_DUMMY"). It is set before the early returns, so it always reflects the
            // latest hit.
            this.objType = excludingObjType.ToString();
            // This return comes before the Clear call below, so for a paste dummy the collection
            // keeps whatever the previous hit left in it.
            if (excludingObjType == OBJECT_TYPE.OTYPE_PASTE_DUMMY)
                return;
            // The following additions mostly use ?. as well, so a null collection turns them into
            // silent no-ops instead of exceptions.
            this.operationsContextMenu?.Clear();
            // A hit on a transition output with no active focus line shown ends here, after the
            // clear, and leaves an empty menu.
            if(IsOnTransitionOutput() && !IsShowActiveFocusLine())
                return;
            BlockCanvasData bvm = null;
            // This value is captured once. It later suppresses the force and trigger items and the
            // mode-specific gating below.
            bool isFbDefinition = OnIsFbDefHandler();
            bool isPOUIsReadOnly = false;
            // Both lookups are by UUID and either one may find nothing. In that case bvm, and so
            // senderObj, stay null, and every later use of them is guarded or falls back to
            // another lookup.
            var currentNetWorkVM = this.GraphicCanvasData?.FindNetworkByUUID(networkID);
            bvm = (currentNetWorkVM as NetworkCanvasData)?.FindBlockByUUID(objID) as BlockCanvasData;

            // senderObj is the block's shape part (contact, coil and so on). It feeds the
            // read-only check, the force and trigger address checks, the state commands and the
            // jump-related check.
            IObject senderObj = bvm?.FindBlockShapePart();
            // The flag is true only when the shape part is a coil whose IsReadOnly is true. A
            // contact, any other object or a null sender all give false.
            isPOUIsReadOnly = ( senderObj?.ObjectType == OBJECT_TYPE.OTYPE_COIL && (senderObj as ObjCoil)?.IsReadOnly == true);
            // Structural editing commands are offered only in these two modes. OPC UA and preview
            // online get their own sections further down.
            if((this.OnlineMode == ProgrammingDef.ONLINE_MODE.F2FCOMMUNICATION)
            || (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT))
            {
                if(!IsReadOnlyMode())
                {
                    // If no handler is attached, Invoke yields null, and null == false is false.
                    // So the editing commands are added only when a handler exists and reports
                    // that the POU is not an FB instance.
                    if(this.OnIsFBInstanceEvent?.Invoke() == false)
                    {
                        switch(hitType)
                        {
                            // Cell menu order: optional Jump, Enable/Disable networks,
                            // expand/collapse all, optional Label, optional inline ST, separator,
                            // basic operations, separator, bookmarks.
                            case HIT_TYPE.HIT_CELL:
                                GraphicCanvasData?.FindNetworkByUUID(networkID);
                                // Jump and Label share the same gate: the insert-jump tool must
                                // exist and the editor must not be on a transition.
                                if (OnIsToolExisted(LDToolPattern.GP153_INSERT_JUMP)
                                 && !OnIsTransitionHandler())
                                {
                                    // DelegateCommandFactory.Create only wraps the lambda.
                                    // InsertJump runs later, when the user chooses the menu item.
                                    ICommand jump = DelegateCommandFactory.Create(() =>
                                    {
                                        // jump
                                        InsertJump("");
                                    });
                                    // The first argument is the command's name and Key is the
                                    // localized caption. Glyph loads the icon through a pack URI
                                    // from the assembly's resources.
                                    CommandViewModel cmdJump = new CommandViewModel("InsertJump", jump, null)
                                    {
                                        Key = Resources_SR.PRG_Jump,
                                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Jump.ico")),
                                        IsEnabled = true
                                    };
                                    this.operationsContextMenu?.Add(cmdJump);
                                }

                                ICommand toggleEnDis = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnEnableDisableNetwork();
                                });
                                // This entry is added for every cell hit that reaches here, with
                                // no tool check. Its gesture Ctrl+Shift+E is attached for display
                                // in the menu.
                                CommandViewModel cmd2 = new CommandViewModel("EnableDisableNetworks", toggleEnDis,
                                    null)
                                {
                                    Key = Resources_SR.PRG_EnableDisableNetworks,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_LineComment.ico")),
                                    IsEnabled = true,
                                    KeyGesture = new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift)
                                };
                                this.operationsContextMenu?.Add(cmd2);

                                // Adds the expand/collapse-all entries between the network toggle
                                // and the Label item, so their position in the cell menu depends
                                // on this call order.
                                AddExpandCollapseAllNetworksInContextMenu();

                                if (OnIsToolExisted(LDToolPattern.GP153_INSERT_JUMP)
                                && !OnIsTransitionHandler())
                                {
                                    ICommand label = DelegateCommandFactory.Create(() =>
                                    {
                                        // label
                                        OnToolbarLabel();
                                    });
                                    CommandViewModel cmd = new CommandViewModel("Insert Label", label, null)
                                    {
                                        Key = Resources_SR.PRG_Label,
                                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Label.ico")),
                                        IsEnabled = true,
                                        KeyGesture = LadderEditorKeyGesture.AddLabel
                                    };
                                    this.operationsContextMenu?.Add(cmd);
                                }

                                // Inline ST has its own tool gate but shares the same
                                // not-on-transition condition as Jump and Label.
                                if (OnIsToolExisted(LDToolPattern.GP153_INSERT_INLINE_ST)
                                && !OnIsTransitionHandler())
                                {
                                    // insert inline st
                                    ICommand inlineST = DelegateCommandFactory.Create(() =>
                                    {
                                        // The handler receives HIT_CELL explicitly because this
                                        // entry is reached only from a cell hit.
                                        this.OnToolbarInlineST(HIT_TYPE.HIT_CELL);
                                    });
                                    CommandViewModel cmdInlineST = new CommandViewModel("Insert Inline ST", inlineST, null)
                                    {
                                        Key = Resources_SR.PRG_InsertST,
                                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertST.ico")),
                                        IsEnabled = true,
                                        KeyGesture = LadderEditorKeyGesture.InsertInlineSTOption
                                    };
                                    this.operationsContextMenu?.Add(cmdInlineST);
                                }

                                // The separators bracket the basic operations so that the bookmark
                                // items form their own group at the bottom of the cell menu.
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                                AppendBasicOperationMenu(this.operationsContextMenu);
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                                AppendBookmarkMenu(this.operationsContextMenu);
                                break;

                            case HIT_TYPE.HIT_CONTACT:
                                // The collection is passed by ref, so the helper may replace the
                                // operationsContextMenu reference itself. The following lines then
                                // add to whatever collection it leaves behind.
                                AppendContactOperationMenu(networkID, objID, ref operationsContextMenu);
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                                AppendBasicOperationMenu(this.operationsContextMenu);
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                                // parallel contact under
                                ICommand contactParallelUnder = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnContactParallelUnder();
                                });
                                // Both parallel-contact commands are built first and then added in
                                // under-then-above order at the end of this case.
                                CommandViewModel cmdUnder = new CommandViewModel("ContactUnder", contactParallelUnder, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelContactUnder,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelContactUnder.ico")),
                                    IsEnabled = true
                                };
                                // parallel contact above
                                ICommand contactParallelAbove = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnContactParallelAbove();
                                });
                                CommandViewModel cmdAbove = new CommandViewModel("ContactAbove", contactParallelAbove, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelContactAbove,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelContactAbove.ico")),
                                    IsEnabled = true
                                };
                                this.operationsContextMenu?.Add(cmdUnder);
                                this.operationsContextMenu?.Add(cmdAbove);
                                break;

                            case HIT_TYPE.HIT_CONNECTION:
                            {
                                AppendBasicOperationMenu(this.operationsContextMenu);
                                AppendAutoGenSymbolsMenu(this.operationsContextMenu, ActiveAreaSelectionShape.NetworkID, 0, true);
                                break;
                            }
                            case HIT_TYPE.HIT_COIL:
                                // A false result ends the whole handler. Every later section
                                // (online items, variable items, browse) is skipped, while the
                                // coil items already added remain in the menu.
                                if (!AppendCoilOperationMenu(networkID, objID, ref operationsContextMenu))
                                    return;
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                                AppendBasicOperationMenu(this.operationsContextMenu);
                                this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });

                                // parallel coil under
                                ICommand coilParallelUnder = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnCoilParallelUnder();
                                });
                                // As with contacts, the under and above coil commands are added
                                // after the separator that follows the basic operations.
                                CommandViewModel cmdCoilUnder = new CommandViewModel("CoilUnder", coilParallelUnder, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelCoilUnder,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelCoilUnder.ico")),
                                    IsEnabled = true
                                };

                                // parallel coil above
                                ICommand coilParallelAbove = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnCoilParallelAbove();
                                });
                                CommandViewModel cmdCoilAbove = new CommandViewModel("CoilAbove", coilParallelAbove, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelCoilAbove,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelCoilAbove.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdCoilUnder);
                                this.operationsContextMenu?.Add(cmdCoilAbove);
                                break;

                            // The normal-trigger menu order: positive, negative and NOT
                            // transition; separator; basic operations; separator; parallel trigger
                            // under and above.
                            case HIT_TYPE.HIT_NORMAL_TRIGGER: // Normal transition
                                // Normally Trigger input
                                ICommand normallyTriggerInput = DelegateCommandFactory.Create(() =>
                                {
                                    // The lambda captures networkID and objID, so the transition
                                    // change applies to the object that was hit even if the
                                    // selection changes before the item is chosen.
                                    OnPositiveTransition(networkID, objID);
                                });
                                CommandViewModel cmdNormallyTransitionPositive = new CommandViewModel("PositiveTransition",
                                    normallyTriggerInput, null)
                                {
                                    Key = Resources_SR.PRG_TriggerNormallyTransitionPositive,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionPositive.ico")),
                                    IsEnabled = true
                                };

                                // Normally Trigger input
                                ICommand normallyTriggerOutput = DelegateCommandFactory.Create(() =>
                                {
                                    OnNegativeTransition(networkID, objID);
                                });

                                CommandViewModel cmdNormallyTransitionNegative = new CommandViewModel("NegativeTransition",
                                    normallyTriggerOutput, null)
                                {
                                    Key = Resources_SR.PRG_TriggerNormallyTransitionNegative,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNormallyTransitionNegative.ico")),
                                    IsEnabled = true
                                };

                                // When the ED_FB_TRANSITION tool exists, the positive and negative
                                // items still appear but are disabled. The NOT transition item
                                // below stays enabled in either case.
                                if (OnIsToolExisted(LDToolPattern.ED_FB_TRANSITION))
                                {
                                    cmdNormallyTransitionPositive.IsEnabled = false;
                                    cmdNormallyTransitionNegative.IsEnabled = false;
                                }

                                ICommand notNormallyTrigger = DelegateCommandFactory.Create(() =>
                                {
                                    OnNotTransition(networkID, objID);
                                });
                                CommandViewModel cmdNotNormallyTransition = new CommandViewModel("NotTransition",
                                    notNormallyTrigger, null)
                                {
                                    Key = Resources_SR.PRG_TriggerNotTransition,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNotTransition.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdNormallyTransitionPositive);
                                this.operationsContextMenu?.Add(cmdNormallyTransitionNegative);
                                this.operationsContextMenu?.Add(cmdNotNormallyTransition);
                                CommandViewModel separatorNormallyTrigger = new CommandViewModel() { IsSeparator = true };
                                this.operationsContextMenu?.Add(separatorNormallyTrigger);

                                AppendBasicOperationMenu(this.operationsContextMenu);
                                CommandViewModel separatorTransition = new CommandViewModel() { IsSeparator = true };
                                this.operationsContextMenu?.Add(separatorTransition);
                                // parallel trigger under
                                ICommand triggerParallelUnder = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnTriggerParallelUnder();
                                });
                                CommandViewModel cmdTriggerUnder = new CommandViewModel("TriggerUnder", triggerParallelUnder,
                                    null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelTriggerUnder,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelTriggerUnder.ico")),
                                    IsEnabled = true
                                };

                                // parallel trigger above
                                ICommand triggerParallelAbove = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnTriggerParallelAbove();
                                });
                                CommandViewModel cmdTriggerAbove = new CommandViewModel("TriggerAbove", triggerParallelAbove,
                                    null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelTriggerAbove,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelTriggerAbove.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdTriggerUnder);
                                this.operationsContextMenu?.Add(cmdTriggerAbove);
                                break;

                            // FB transition mirrors the normal-trigger case with FB-specific
                            // captions, icons and parallel handlers. Its positive and negative
                            // items call the same transition handlers with the captured IDs.
                            case HIT_TYPE.HIT_FB_TRANSITION: // FB transition
                                // Normally Trigger input
                                ICommand fbTriggerInput = DelegateCommandFactory.Create(() =>
                                {
                                    OnPositiveTransition(networkID, objID);
                                });
                                CommandViewModel cmdFbTransitionPositive = new CommandViewModel("FbPositiveTransition", fbTriggerInput, null)
                                {
                                    Key = Resources_SR.PRG_FBTriggerNormallyTransitionPositive,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FBTriggerNormallyTransitionPositive.ico")),
                                    IsEnabled = true
                                };

                                // Normally Trigger input
                                ICommand fbTriggerOutput = DelegateCommandFactory.Create(() =>
                                {
                                    OnNegativeTransition(networkID, objID);
                                });

                                CommandViewModel cmdFbTransitionNegative = new CommandViewModel("FbNegativeTransition",
                                    fbTriggerOutput, null)
                                {
                                    Key = Resources_SR.PRG_FBTriggerNormallyTransitionNegative,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FBTriggerNormallyTransitionNegative.ico")),
                                    IsEnabled = true
                                };

                                // The same tool check as for normal triggers disables only the
                                // positive and negative FB transition items.
                                if(OnIsToolExisted(LDToolPattern.ED_FB_TRANSITION))
                                {
                                    cmdFbTransitionPositive.IsEnabled = false;
                                    cmdFbTransitionNegative.IsEnabled = false;
                                }

                                ICommand notFbTrigger = DelegateCommandFactory.Create(() =>
                                {
                                    OnNotTransition(networkID, objID);
                                });
                                // The NOT item reuses the name and caption of the normal-trigger
                                // NOT item, so the two menus show an identical entry here.
                                CommandViewModel cmdNotFbTransition = new CommandViewModel("NotTransition",
                                    notFbTrigger, null)
                                {
                                    Key = Resources_SR.PRG_TriggerNotTransition,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TriggerNotTransition.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdFbTransitionPositive);
                                this.operationsContextMenu?.Add(cmdFbTransitionNegative);
                                this.operationsContextMenu?.Add(cmdNotFbTransition);
                                CommandViewModel separatorFbTrigger = new CommandViewModel() { IsSeparator = true };
                                this.operationsContextMenu?.Add(separatorFbTrigger);

                                AppendBasicOperationMenu(this.operationsContextMenu);
                                CommandViewModel separatorFbTransition = new CommandViewModel() { IsSeparator = true };
                                this.operationsContextMenu?.Add(separatorFbTransition);
                                // parallel fb trigger under
                                ICommand triggerFbParallelUnder = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnTriggerFbParallelUnder();
                                });
                                CommandViewModel cmdTriggerFbUnder = new CommandViewModel("TriggerUnder", triggerFbParallelUnder, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelFBTriggerUnder,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelFBTriggerUnder.ico")),
                                    IsEnabled = true
                                };

                                // parallel fb trigger above
                                ICommand triggerFbParallelAbove = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnTriggerFbParallelAbove();
                                });
                                CommandViewModel cmdTriggerFbAbove = new CommandViewModel("TriggerAbove", triggerFbParallelAbove, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelFBTriggerAbove,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelFBTriggerAbove.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdTriggerFbUnder);
                                this.operationsContextMenu?.Add(cmdTriggerFbAbove);
                                break;

                            // A jump object gets only the basic operations and the parallel jump
                            // insert commands; unlike contacts and coils, no object-specific
                            // helper is called first.
                            case HIT_TYPE.HIT_JUMP_OBJECT: // Jump Transition
                                AppendBasicOperationMenu(this.operationsContextMenu);
                                CommandViewModel separatorJumpTransition = new CommandViewModel() { IsSeparator = true };
                                this.operationsContextMenu?.Add(separatorJumpTransition);
                                // parallel jump under
                                ICommand triggerJumpParallelUnder = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnJumpParallelUnder();
                                });
                                CommandViewModel cmdJumpUnder = new CommandViewModel("JumpUnder", triggerJumpParallelUnder, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelJumpUnder,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelJumpUnder.ico")),
                                    IsEnabled = true
                                };

                                // parallel jump above
                                ICommand triggerJumpParallelAbove = DelegateCommandFactory.Create(() =>
                                {
                                    this.OnJumpParallelAbove();
                                });
                                CommandViewModel cmdJumpAbove = new CommandViewModel("JumpAbove", triggerJumpParallelAbove, null)
                                {
                                    Key = Resources_SR.PRG_InsertParallelJumpAbove,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_InsertParallelJumpAbove.ico")),
                                    IsEnabled = true
                                };

                                this.operationsContextMenu?.Add(cmdJumpUnder);
                                this.operationsContextMenu?.Add(cmdJumpAbove);
                                break;

                            // Block-like hits share one menu: an optional high-speed counter
                            // entry, basic operations, and an EN/ENO toggle when allowed.
                            case HIT_TYPE.HIT_LOCAL_VAR_NO_COMMENT:
                            case HIT_TYPE.HIT_FBD_PARA_NO_COMMENT:
                            case HIT_TYPE.HIT_BLOCK:
                            case HIT_TYPE.HIT_FBD_CONNPOINT:
                            case HIT_TYPE.HIT_SFC_JUMP_OUT:
                                bvm = null;
                                // A missing network ends the handler here. Because this switch is
                                // the first to add items after the clear, the menu stays empty.
                                if (currentNetWorkVM == null)
                                {
                                    return;
                                }
                                bvm = ((currentNetWorkVM as NetworkCanvasData)?.FindBlockByUUID(objID)) as BlockCanvasData;
                                // Only the first ObjBlockNameEditor part is checked. A block with
                                // no name editor gives a null or empty list and skips the counter
                                // entry.
                                List<ObjBlockNameEditor> namewidgets = bvm?.BlockParts.OfType<ObjBlockNameEditor>().ToList();
                                if (namewidgets?.Count > 0 && namewidgets[0].Text == "DCNT")
                                {
                                    ICommand hpc = DelegateCommandFactory.Create(() =>
                                    {
                                        this.OnOpenHighSpeedCounter();
                                    });
                                    // Unlike the other entries, Key here is a literal string
                                    // instead of a Resources_SR property.
                                    CommandViewModel cmdHpc = new CommandViewModel("HighSpeedCounter", hpc, null)
                                    {
                                        Key = "HPC_UI_TitleName",
                                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_HighSpeed counter_32x32.ico")),
                                        IsEnabled = true
                                    };
                                    this.operationsContextMenu?.Add(cmdHpc);
                                }

                                AppendBasicOperationMenu(this.operationsContextMenu);

                                // Both the toolbox EN/ENO tool and IsAllowBlockEnEnoToggled(bvm)
                                // must hold. The separator is added only when the toggle entry is.
                                if (OnIsToolExisted(LDToolPattern.GP166_TOOLBOX_EN_ENO) && IsAllowBlockEnEnoToggled(bvm))
                                {
                                    CommandViewModel separatorBlockEnEno = new CommandViewModel() { IsSeparator = true };
                                    this.operationsContextMenu?.Add(separatorBlockEnEno);
                                    ICommand blockEnEno = DelegateCommandFactory.Create(() =>
                                    {
                                        this.OnToggleEnEno(networkID, objID);
                                    });
                                    // Both branches bind the same toggle command. Only the caption
                                    // and icon differ: the Disabled resources are used when EN/ENO
                                    // is currently enabled, and the Enabled ones otherwise,
                                    // including when bvm is null.
                                    if (bvm?.IsEnEnoEnabled() == true)
                                    {
                                        CommandViewModel cmdBlockEnEno = new CommandViewModel("toggleEnEno", blockEnEno, null)
                                        {
                                            Key = Resources_SR.PRG_Block_EnEno_Disabled,
                                            Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Block_EnEno_Disabled.ico")),
                                            IsEnabled = true
                                        };
                                        this.operationsContextMenu?.Add(cmdBlockEnEno);
                                    }
                                    else
                                    {
                                        CommandViewModel cmdBlockEnEno = new CommandViewModel("toggleEnEno", blockEnEno, null)
                                        {
                                            Key = Resources_SR.PRG_Block_EnEno_Enabled,
                                            Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_Block_EnEno_Enabled.ico")),
                                            IsEnabled = true
                                        };
                                        this.operationsContextMenu?.Add(cmdBlockEnEno);
                                    }
                                }
                                break;

                            case HIT_TYPE.HIT_VERTICAL_LINE:
                                ICommand deleteVerticalLine = DelegateCommandFactory.Create(() =>
                                {
                                    // An empty Rect is passed together with the hit type, so the
                                    // deletion is identified by networkID and objID.
                                    DeleteVerticalLine(networkID, objID, hitType, new System.Windows.Rect());
                                });
                                CommandViewModel cmdVerticalLine = new CommandViewModel("Delete", deleteVerticalLine, null)
                                {
                                    Key = Resources_SR.BOP_DELETE,
                                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Delete.ico")),
                                    IsEnabled = true
                                };
                                this.operationsContextMenu?.Add(cmdVerticalLine);
                                break;

                            default:
                                break;
                        }
                    }
                }

                // Online edit additionally offers force-lock and trigger settings for contacts,
                // coils and FB transitions, after the editing commands above.
                if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT)
                {
                    switch (hitType)
                    {
                        case HIT_TYPE.HIT_CONTACT:
                        case HIT_TYPE.HIT_COIL:
                        case HIT_TYPE.HIT_FB_TRANSITION:
                            // FB definitions and read-only coils get no force or trigger items,
                            // although the editing commands added earlier remain.
                            if (isFbDefinition || isPOUIsReadOnly)
                                break;

                            // The separator is added only when earlier items exist, so an
                            // otherwise empty menu does not start with a separator.
                            if (operationsContextMenu?.Count > 0)
                            {
                                operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                            }

                            // The force-lock entry needs the tool, a sender and the address check
                            // event returning true. With no handler, ?? false treats the address
                            // as not forceable.
                            if (OnIsToolExisted(LDToolPattern.GP16E_FORCE_LOCK_SETTING) &&
                                senderObj != null &&
                                (OnCanAddressBeForceOnAndOffEvent?.Invoke((senderObj as ObjOnlineObjBase).Address) ?? false))
                            {
                                operationsContextMenu?.Add(GetForceLockSettingContextMenu(senderObj, false));
                            }

                            // The trigger entries have no tool gate. When the address check
                            // passes, a positive entry is added and then a negative one.
                            if (senderObj != null &&
                                (OnCanAddressBeTriggerEvent?.Invoke((senderObj as ObjOnlineObjBase).Address) ?? false))
                            {
                                operationsContextMenu?.Add(GetTriggerContextMenu(senderObj, TRIGGER_SETTING.POSITIVE));
                                operationsContextMenu?.Add(GetTriggerContextMenu(senderObj, TRIGGER_SETTING.NEGATIVE));
                            }
                            break;
                        case HIT_TYPE.HIT_CELL:
                            // In online edit the cell gets the expand/collapse entries here,
                            // whatever the read-only and FB-instance checks above decided.
                            AddExpandCollapseAllNetworksInContextMenu();
                            break;
                        default:
                            break;
                    }
                }
            }
            // OPC UA and preview online add monitoring items rather than editing commands: boolean
            // state for coils and contacts, debug, and force and trigger settings.
            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.OPC_UA || this.OnlineMode == ProgrammingDef.ONLINE_MODE.PREVIEW_ONLINE)
            {
                if ((hitType == HIT_TYPE.HIT_COIL)
                    ||
                    (hitType == HIT_TYPE.HIT_CONTACT)
                    )
                {
                    ICommand stateOn = DelegateCommandFactory.Create(() =>
                        {
                            // senderObj is captured by the closure and handed to the event as is,
                            // even when the block lookup found nothing and it is null.
                            OnBooleanStateChangedEvent?.Invoke(senderObj, true);
                        }
                    );

                    // The third KeyGesture argument is the display text shown for Alt with the
                    // plus key. The Off item below uses Alt with the minus key in the same way.
                    CommandViewModel cmdStateOn = new CommandViewModel("StateOn", stateOn, null)
                    {
                        Key = Resources_SR.PRG_SET_ON,
                        IsEnabled = true,
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        KeyGesture = new KeyGesture(Key.OemPlus, ModifierKeys.Alt, "               Alt++")
                    };
                    operationsContextMenu?.Add(cmdStateOn);

                    ICommand stateOff = DelegateCommandFactory.Create(() =>
                        {
                            OnBooleanStateChangedEvent?.Invoke(senderObj, false);
                        }
                    );

                    CommandViewModel cmdStateOff = new CommandViewModel("StateOff", stateOff, null)
                    {
                        Key = Resources_SR.PRG_SET_OFF,
                        IsEnabled = true,
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        KeyGesture = new KeyGesture(Key.OemMinus, ModifierKeys.Alt, "               Alt+-")
                    };
                    operationsContextMenu?.Add(cmdStateOff);
                }

                switch (hitType)
                {
                    case HIT_TYPE.HIT_CONTACT:
                    case HIT_TYPE.HIT_LOCAL_VAR_NO_COMMENT:
                    case HIT_TYPE.HIT_FBD_PARA_NO_COMMENT:
                    case HIT_TYPE.HIT_BLOCK:
                    case HIT_TYPE.HIT_FBD_CONNPOINT:
                    case HIT_TYPE.HIT_SFC_JUMP_OUT:
                    case HIT_TYPE.HIT_COIL:
                    case HIT_TYPE.HIT_JUMP_OBJECT:
                    case HIT_TYPE.HIT_NORMAL_TRIGGER:
                    case HIT_TYPE.HIT_FB_TRANSITION:
                        // The firmware platform is derived from the device's product type and
                        // series. The debug entry is offered for every platform except UNKNOWN and
                        // MC_TB.
                        DeviceOption.E_FW_PLATFORM fwPlatform = DeviceOption.GetFwPlatform(this.DeviceInfoObject.ProductType, this.DeviceInfoObject.ProductSeries);
                        if ((fwPlatform != DeviceOption.E_FW_PLATFORM.UNKNOWN) && 
                            (fwPlatform != DeviceOption.E_FW_PLATFORM.MC_TB))
                        {
                            // The last argument is true only in preview online, so the debug menu
                            // can tell preview from OPC UA.
                            operationsContextMenu?.Add(GetDebugContextMenu(networkID, objID, this.OnlineMode == ProgrammingDef.ONLINE_MODE.PREVIEW_ONLINE));
                        }
                        break;
                    case HIT_TYPE.HIT_CELL:
                        AddExpandCollapseAllNetworksInContextMenu();
                        break;
                }

                switch (hitType)
                {
                    case HIT_TYPE.HIT_COIL:
                    case HIT_TYPE.HIT_CONTACT:
                    case HIT_TYPE.HIT_FB_TRANSITION:
                        // These checks repeat the online-edit ones inline: sender present, not an
                        // FB definition, not a read-only coil, tool present and address forceable.
                        // No leading separator is added in this mode.
                        if(senderObj != null && 
                            !isFbDefinition && 
                            isPOUIsReadOnly == false && 
                            OnIsToolExisted(LDToolPattern.GP16E_FORCE_LOCK_SETTING) &&
                            (OnCanAddressBeForceOnAndOffEvent?.Invoke((senderObj as ObjOnlineObjBase).Address) ?? false))
                        {
                            operationsContextMenu?.Add(GetForceLockSettingContextMenu(senderObj, false));
                        }

                        // The trigger items follow the force-lock item under the same sender,
                        // definition and read-only conditions, but without the tool check.
                        if (senderObj != null &&
                            !isFbDefinition &&
                            isPOUIsReadOnly == false && 
                            (OnCanAddressBeTriggerEvent?.Invoke((senderObj as ObjOnlineObjBase).Address) ?? false))
                        {
                            operationsContextMenu?.Add(GetTriggerContextMenu(senderObj, TRIGGER_SETTING.POSITIVE));
                            operationsContextMenu?.Add(GetTriggerContextMenu(senderObj, TRIGGER_SETTING.NEGATIVE));
                        }
                        break;
                    default:
                        break;
                }
            }
            // This section runs in every online mode, including those not handled above, and adds
            // items that navigate from the hit symbol.
            switch(hitType)
            {
                case HIT_TYPE.HIT_CONTACT:
                case HIT_TYPE.HIT_COLUMN_OUT_LINE:
                case HIT_TYPE.HIT_BLOCK_FAKE:
                case HIT_TYPE.HIT_COIL:
                case HIT_TYPE.HIT_FBD_RETURN:
                case HIT_TYPE.HIT_JUMP_OBJECT:
                case HIT_TYPE.HIT_NORMAL_TRIGGER:
                case HIT_TYPE.HIT_FBD_ASSIGN:
                case HIT_TYPE.HIT_FB_TRANSITION:
                    // Only the text before the first dot is used as the variable name, so
                    // "Timer1.Q" gives "Timer1". An empty symbolName splits into one empty string,
                    // so blockName is "".
                    string blockName = symbolName.Split('.').FirstOrDefault();
                    // A non-null result means the name exists as a local or global variable. That
                    // flag is passed to the variable-table, reference and monitor-table items.
                    var globalVariable = OnTryGetVarInLocalAndGlobalHandler(blockName);
                    // add to variable table
                    AppendGoToVariableTableOperationMenu(this.operationsContextMenu, blockName, globalVariable != null);
                    // Find Register
                    // Check is jump related block
                    bool isCalledByJumpRelatedAPI = Utilities.CheckBlockIsJumpRelatedAPI(senderObj) ? false : true;
                    // Register usage receives the full symbolName, member part included, whereas
                    // the variable-table and reference items use only blockName.
                    AppendGoToRegisterUsageOperationMenu(this.operationsContextMenu, symbolName
                        , isCalledByJumpRelatedAPI
                    );

                    // Find and replace all reference
                    AppendFindAllReferenceOperationMenu(this.operationsContextMenu, blockName, globalVariable != null);

                    // Add variable to monitor table
                    AppendAddVarToMonitorTableOperationMenu(this.operationsContextMenu, symbolName, globalVariable != null);

                    // Help is appended last, so it ends the variable-related group for these hit
                    // types.
                    AppendHelpOperationMenu(this.operationsContextMenu);
                    break;
                case HIT_TYPE.HIT_LOCAL_VAR_NO_COMMENT:
                case HIT_TYPE.HIT_FBD_PARA_NO_COMMENT:
                    // Variables and parameters without comments get only a separator followed by
                    // help, with none of the navigation items.
                    this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                    AppendHelpOperationMenu(this.operationsContextMenu);
                    break;
                default:
                    break;
            }
            // add Browse
            if((this.OnlineMode == ProgrammingDef.ONLINE_MODE.F2FCOMMUNICATION) || (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT))
            {
                switch(hitType)
                {
                    case HIT_TYPE.HIT_BLOCK:
                    case HIT_TYPE.HIT_FBD_CONNPOINT:
                        {
                            if(bvm == null)
                            {
                                // The fallback looks the block up through the canvas data
                                // directly, for cases where the earlier network-based lookup left
                                // bvm null.
                                bvm = this.GraphicCanvasData?.FindBlockByUUID(networkID, objID) as BlockCanvasData;
                            }
                            string blkName = string.Empty;
                            int status = 0;
                            if(bvm != null)
                            {
                                blkName = bvm.BlockName();
                                bool isRTC = false;
                                // isRTC comes back through the out parameter. RT_EXISTED is used
                                // only when the block exists and isRTC is true; every other
                                // combination, including a missing block, gives DEVICE_EXISTED.
                                bool isBlkExisted = this.OnTryGetFbPouAttrByNameHandler(blkName, out isRTC);
                                if (isRTC && isBlkExisted)
                                {
                                    status = (int)UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_RT_EXISTED;
                                }
                                else
                                {
                                    status = (int)UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_DEVICE_EXISTED;
                                }
                            }
                            // If bvm is still null, browse is added with an empty block name and
                            // status 0.
                            this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                            AppendBrowseOperationMenu(this.operationsContextMenu, hitType, blkName, status);
                        }
                        break;
                    default:
                        break;
                }

                if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.F2FCOMMUNICATION)
                {
                    switch (hitType)
                    {
                        case HIT_TYPE.HIT_LOCAL_VAR_NO_COMMENT:
                        case HIT_TYPE.HIT_FBD_PARA_NO_COMMENT:
                        case HIT_TYPE.HIT_BLOCK:
                        case HIT_TYPE.HIT_FBD_CONNPOINT:
                            {
                                if(bvm == null)
                                {
                                    bvm = this.GraphicCanvasData?.FindBlockByUUID(networkID, objID) as BlockCanvasData;
                                }
                                this.AppendAutoGenSymbolsMenu(this.operationsContextMenu, networkID, objID, false);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            // add Ladder Online / FBD Instance in new UI and in FBD select block can show
            else if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.OPC_UA || this.OnlineMode == ProgrammingDef.ONLINE_MODE.PREVIEW_ONLINE)
            {
                switch (hitType)
                {
                    case HIT_TYPE.HIT_BLOCK:
                    case HIT_TYPE.HIT_FBD_CONNPOINT:
                        {
                            // Here the separator is added before the block lookup, so it appears
                            // even when bvm stays null and browse gets an empty name and status 0.
                            this.operationsContextMenu?.Add(new CommandViewModel() { IsSeparator = true });
                            if (bvm == null)
                            {
                                bvm = this.GraphicCanvasData?.FindBlockByUUID(networkID, objID) as BlockCanvasData;
                            }
                            string blkName = string.Empty;
                            int status = 0;
                            if (bvm != null)
                            {
                                blkName = bvm.BlockName();
                                bool isRTC = false;
                                bool isBlkExisted = this.OnTryGetFbPouAttrByNameHandler(blkName, out isRTC);
                                if (isRTC && isBlkExisted)
                                {
                                    // An existing RT block gets both RT_EXISTED and
                                    // INCLUDE_RT_UPLOAD_DOWNLOAD combined with a bitwise OR.
                                    status = (int)(UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_RT_EXISTED | UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_INCLUDE_RT_UPLOAD_DOWNLOAD);
                                }
                                else
                                {
                                    // An instance counts only if the block declares one and either
                                    // the FB-instance event returns true or the POU type is
                                    // FUNCTION_BLOCK. A missing handler counts as false.
                                    var isBlockInstanceExisted = bvm.IsInstanceDecalreExist && ((this.OnIsFBInstanceEvent?.Invoke() ?? false)
                                        || (this.OnGetPOUTypeEvent != null && this.OnGetPOUTypeEvent.Invoke() == PouType.FUNCTION_BLOCK));
                                    // Otherwise DEVICE_EXISTED is always set, combined with
                                    // HAS_INSTANCE when an instance exists and with
                                    // INCLUDE_RT_UPLOAD_DOWNLOAD when it does not.
                                    status = (int)UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_DEVICE_EXISTED |
                                            (isBlockInstanceExisted ? (int)UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_HAS_INSTANCE :
                                                (int)UPLOAD_DOWNLOAD_POU_STATUS.FUNCTION_BLOCK_INCLUDE_RT_UPLOAD_DOWNLOAD);
                                }
                            }
                            AppendBrowseOperationMenu(this.operationsContextMenu, hitType, blkName, status);
                        }
                        break;
                    default:
                        break;
                }

                // Most object hits in these modes, and the cell, end the menu with a separator and
                // the instruction wizard command.
                switch (hitType)
                {
                    case HIT_TYPE.HIT_CELL:
                    case HIT_TYPE.HIT_CONTACT:
                    case HIT_TYPE.HIT_LOCAL_VAR_NO_COMMENT:
                    case HIT_TYPE.HIT_FBD_PARA_NO_COMMENT:
                    case HIT_TYPE.HIT_BLOCK:
                    case HIT_TYPE.HIT_FBD_CONNPOINT:
                    case HIT_TYPE.HIT_COIL:
                    case HIT_TYPE.HIT_JUMP_OBJECT:
                    case HIT_TYPE.HIT_NORMAL_TRIGGER:
                    case HIT_TYPE.HIT_FB_TRANSITION:
                        {
                            this.operationsContextMenu.Add(new CommandViewModel() { IsSeparator = true });
                            // The command comes from the ICommandManager resolved through the
                            // Caliburn.Micro IoC container, looked up by the
                            // InstructionWizardCommand type.
                            this.operationsContextMenu.Add(Caliburn.Micro.IoC.Get<ICommandManager>()
                                .GetCommand(typeof(InstructionWizardCommand)));
                        }
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
