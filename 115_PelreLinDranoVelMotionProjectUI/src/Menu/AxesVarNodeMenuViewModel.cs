/*
 * Builds the right-click menu for an axes variable worksheet node and keeps its entries in step
 * with that worksheet. The constructor stores the node, device info, project, reader, worksheet
 * and supported-type list. It then adds three mutually exclusive axis-type items, an Enable Axis
 * toggle and shared framework commands, and ticks the starting type. A tick glyph marks the chosen
 * type or the used state: picking a type writes it to the worksheet, and the worksheet's
 * PropertyChanged events redraw the ticks. Changes to the supported-type list enable or disable
 * the type items, and GetCommandHandler maps shared commands to the clipboard, delete, check,
 * compile and property actions here. The can-execute checks defined here all return false when the
 * device's CanNotEdit flag is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Project.BaseReader;
using PelreLin.DranoVel.Motion.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Motion.Project.UI.Menu
{
    /// <summary>
    /// 右键菜单用到的command, 需要减少耦合性, 所以使用这种方式.
    /// </summary>
    public class AxesVarNodeMenuViewModel : ContextMenuViewModel, IDisposable
    {
        /// <summary>
        /// Finalizer only drops the references held in fields; event handlers are detached in
        /// Dispose, not here.
        /// </summary>
        ~AxesVarNodeMenuViewModel()
        {
            this.node = null;
            this.deviceInfoObject = null;
            this.projectFileReader = null;
            this.motionProject = null;
            this.axisVarWorkSheet = null;
            this.check_RealAxis = null;
            this.check_VirtualAxis = null;
            this.check_Encoder = null;
        }
        /// <summary>
        /// Detaches the support-list handler, so afterwards the three type items' IsEnabled no
        /// longer follows additions to or removals from that collection.
        /// </summary>
        public void Dispose()
        {
            this.axesTypeSupportList.CollectionChanged -= this.AxesTypeSupportList_CollectionChanged;
        }
        private void AxesTypeSupportList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps each type item's IsEnabled in step with the supported-type list. Example:
            // adding VirtualAxis enables Virtual Axis, and removing RealAxis disables Real Axis.
            // Replace and Move leave all three items as they are, and Reset disables all three
            // without looking at what the list holds afterwards.
            switch(e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        // The collection is typed ObservableCollection<AxesType>, so each new item
                        // unboxes to AxesType; values other than the three handled ones are
                        // skipped.
                        if((AxesType)item == AxesType.VirtualAxis)
                        {
                            check_VirtualAxis.IsEnabled = true;
                        }
                        else if((AxesType)item == AxesType.RealAxis)
                        {
                            check_RealAxis.IsEnabled = true;
                        }
                        else if((AxesType)item == AxesType.REAL_ENCODER)
                        {
                            check_Encoder.IsEnabled = true;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        if ((AxesType)item == AxesType.VirtualAxis)
                        {
                            check_VirtualAxis.IsEnabled = false;
                        }
                        else if ((AxesType)item == AxesType.RealAxis)
                        {
                            check_RealAxis.IsEnabled = false;
                        }
                        else if ((AxesType)item == AxesType.REAL_ENCODER)
                        {
                            check_Encoder.IsEnabled = false;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        check_VirtualAxis.IsEnabled = false;
                        check_RealAxis.IsEnabled = false;
                        check_Encoder.IsEnabled = false;
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Raised by the Property command's handler built in GetCommandHandler, passing
        /// node.VarWorkSheetData; nothing happens when no subscriber is attached.
        /// </summary>
        public event System.Action<AxesVarWorkSheet> Properties;

        /// <summary>
        /// The worksheet passed here drives the type and Enable Axis items, while copy, delete and
        /// properties act on node.VarWorkSheetData instead.
        /// </summary>
        public AxesVarNodeMenuViewModel(AxesVarWorkSheetTreeNode node, DeviceInfoObject deviceInfoObject, MotionProject motionProject, MotionProjectFileReader projectFileReader, AxesVarWorkSheet axisVarWorkSheet, ObservableCollection<AxesType> axesTypeSupportList)
        {
            this.node = node;
            // Routes the node's own copy and paste hooks into this view model, so they share the
            // clipboard format and edit checks with the menu commands.
            this.node.CanPaste = this.CanPaste;
            this.node.PasteAction = this.PasteOperation;
            this.node.CopyAction = this.CopyOperation;
            this.deviceInfoObject = deviceInfoObject;
            this.motionProject = motionProject;
            this.projectFileReader = projectFileReader;
            this.axisVarWorkSheet = axisVarWorkSheet;
            this.axesTypeSupportList = axesTypeSupportList;
            // The handler dereferences the three type items, which are created just below in this
            // constructor.
            this.axesTypeSupportList.CollectionChanged += this.AxesTypeSupportList_CollectionChanged;

            // Each type item's command is enabled only when its type is in the support list, a
            // worksheet is set and the device is editable (see CanCheckAxisType).
            this.check_VirtualAxis = new CommandViewModel("Virtual Axis", DelegateCommandFactory.Create(this.OnCheckVirtualAxis, this.CanCheckVirtualAxis))
            {
                Key = "MOT_VirtualAxis",
            };
            ContextMenuCommands.Add(check_VirtualAxis);

            this.check_RealAxis = new CommandViewModel("Real Axis", DelegateCommandFactory.Create(this.OnCheckRealAxis, this.CanCheckRealAxis))
            {
                Key = "MOT_RealAxis",
            };
            ContextMenuCommands.Add(check_RealAxis);

            this.check_Encoder = new CommandViewModel("Real Encoder", DelegateCommandFactory.Create(this.OnCheckEncoder, this.CanCheckEncoder))
            {
                Key = "MOT_RealEncoder",
            };
            ContextMenuCommands.Add(check_Encoder);
            // All three type items must exist before this call, because each OnCheck method
            // touches every item's glyph. A saved type the device supports is kept; otherwise the
            // first supported type wins in the order RealAxis, Virtual, Encoder, and that type is
            // also written into the worksheet's AxesType. With
            // an empty support list nothing is ticked and the worksheet is left as it is.
            if (axesTypeSupportList.Contains(this.axisVarWorkSheet.AxesType))
                this.RefreshAxisTypeCheckState(this.axisVarWorkSheet);
            else
                this.RefreshAxisTypeCheckState(axesTypeSupportList);
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            // Toggles between Used and NotUsed; the starting glyph is a tick for any state other
            // than NotUsed.
            ICommand cmd = DelegateCommandFactory.Create(this.OnToggleAxisUsingState, this.CanSupportAxisUsing);
            this.enableAxis = new CommandViewModel("Enable Axis", cmd)

            {
                Key = "MOT_EnableAxis",
                Glyph = axisVarWorkSheet.AxisUsingState == AxisUsingState.NotUsed ? null : new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico")),

           };
            ContextMenuCommands.Add(enableAxis);
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            // Shared framework commands; GetCommandHandler supplies handlers for Cut, Copy, Paste,
            // Delete, Check, Compile and Property, and returns null for the others added in this
            // block.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));

            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));

            // Export CSV is enabled whenever the device is editable.
            ICommand exportCsvCommand = DelegateCommandFactory.Create(this.ExportCsv, this.CanEdit);
            CommandViewModel export = new CommandViewModel("Export CSV", exportCsvCommand)
            {
                Key = "PRG_ExportCsv",
                Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Export.ico")),
                IsEnabled = true
            };

            ContextMenuCommands.Add(export);
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });

            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CheckCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CompileCommand)));
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UploadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DownloadCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OnlineCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(OfflineCommand)));
            ContextMenuCommands.Add(new CommandViewModel { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));

            // Subscribed after the initial type selection above, so the AxesType written during
            // construction does not come back through AxisVarWorkSheet_PropertyChanged.
            axisVarWorkSheet.PropertyChanged += AxisVarWorkSheet_PropertyChanged;
        }
        /// <summary>
        /// Radio-style selection: puts the tick on Real Axis, clears the other two glyphs and
        /// stores RealAxis in the worksheet.
        /// </summary>
        protected void OnCheckRealAxis()
        {
            if(check_RealAxis != null)
            {
                this.check_RealAxis.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico"));
                // If the worksheet raises PropertyChanged for this assignment, the handler routes
                // back through RefreshAxisTypeCheckState to this method with the same type.
                this.axisVarWorkSheet.AxesType = AxesType.RealAxis;
            }
            if (this.check_VirtualAxis != null)
            {
                this.check_VirtualAxis.Glyph = null;
            }
            if(this.check_Encoder != null)
            {
                this.check_Encoder.Glyph = null;
            }
        }

        /// <summary>
        /// Same pattern as OnCheckRealAxis, with the tick and the stored type set to VirtualAxis.
        /// </summary>
        protected void OnCheckVirtualAxis()
        {
            if(this.check_RealAxis != null)
            {
                this.check_RealAxis.Glyph = null;
            }
            if(this.check_VirtualAxis != null)
            {
                this.check_VirtualAxis.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico"));
                this.axisVarWorkSheet.AxesType = AxesType.VirtualAxis;
            }
            if(this.check_Encoder!= null)
            {
                this.check_Encoder.Glyph = null;
            }
        }

        /// <summary>
        /// Same pattern as OnCheckRealAxis, with the tick and the stored type set to REAL_ENCODER.
        /// </summary>
        protected void OnCheckEncoder()
        {
            if(this.check_RealAxis != null)
            {
                this.check_RealAxis.Glyph = null;
            }
            if(this.check_VirtualAxis != null)
            {
                this.check_VirtualAxis.Glyph = null;
            }
            if(this.check_Encoder != null)
            {
                this.check_Encoder.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico"));
                this.axisVarWorkSheet.AxesType = AxesType.REAL_ENCODER;
            }
        }

        /// <summary>
        /// Flips Used to NotUsed and back, updating the glyph and the worksheet together. Any other
        /// AxisUsingState value is left unchanged along with its glyph, and nothing happens if
        /// enableAxis is null.
        /// </summary>
        protected void OnToggleAxisUsingState()
        {
            if (this.enableAxis != null)
            {
                if (this.axisVarWorkSheet.AxisUsingState == AxisUsingState.Used)
                {
                    this.enableAxis.Glyph = null;
                    this.axisVarWorkSheet.AxisUsingState = AxisUsingState.NotUsed;
                }
                else if (this.axisVarWorkSheet.AxisUsingState == AxisUsingState.NotUsed)
                {
                    this.enableAxis.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico"));
                    this.axisVarWorkSheet.AxisUsingState = AxisUsingState.Used;
                }
            }
        }

        /// <summary>
        /// Maps a shared command to a handler for this node. The clipboard and delete commands get
        /// delegate handlers with their can-execute checks, Check and Compile reuse the device's
        /// operations, and Property raises Properties when the device is editable. Any other
        /// command yields null.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = null;

            if (command is CutCommand)
            {
                commandHandler = new DelegateCommandHandler(this.CutOperation, this.CanCut);
            }
            else if (command is PasteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.PasteOperation, this.CanPaste);
            }
            else if (command is CopyCommand)
            {
                commandHandler = new DelegateCommandHandler(this.CopyOperation, this.CanCopy);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new DelegateCommandHandler(this.DeleteOperation, this.CanDelete);
            }
            else if (command is CheckCommand)
            {
                // Check and Compile are handled by the device's operation holder, not by this
                // node.
                commandHandler = this.deviceInfoObject.DeviceOperationHolder.CheckOperation;
            }
            else if (command is CompileCommand)
            {
                commandHandler = this.deviceInfoObject.DeviceOperationHolder.CompileOperation;
            }
            else if (command is PropertyCommand)
            {
                commandHandler = new DelegateCommandHandler(() =>
                {
                    Properties?.Invoke(node.VarWorkSheetData);
                }, () => { return !deviceInfoObject.CanNotEdit; });
            }
            return commandHandler;
        }

        /// <summary>
        /// Picks the first supported type in the order RealAxis, VirtualAxis, REAL_ENCODER. It
        /// reads the field rather than the parameter; the constructor passes the same collection it
        /// stores there. Example: a support list of {REAL_ENCODER, VirtualAxis} selects
        /// VirtualAxis.
        /// </summary>
        private void RefreshAxisTypeCheckState(ObservableCollection<AxesType> axesTypeSupportList)
        {
            if (this.axesTypeSupportList.Any(type => type == AxesType.RealAxis))
            {
                this.OnCheckRealAxis();
            }
            else if (this.axesTypeSupportList.Any(type => type == AxesType.VirtualAxis))
            {
                this.OnCheckVirtualAxis();
            }
            else if (this.axesTypeSupportList.Any(type => type == AxesType.REAL_ENCODER))
            {
                this.OnCheckEncoder();
            }
        }

        /// <summary>
        /// Ticks the item matching the worksheet's stored type; any other AxesType value leaves
        /// every glyph as it is.
        /// </summary>
        private void RefreshAxisTypeCheckState(AxesVarWorkSheet axisVarWorkSheet)
        {
            if (axisVarWorkSheet.AxesType == AxesType.RealAxis)
            {
                this.OnCheckRealAxis();
            }
            else if (axisVarWorkSheet.AxesType == AxesType.VirtualAxis)
            {
                this.OnCheckVirtualAxis();
            }
            else if (axisVarWorkSheet.AxesType == AxesType.REAL_ENCODER)
            {
                this.OnCheckEncoder();
            }
        }
        /// <summary>
        /// Mirrors AxisUsingState onto the Enable Axis glyph: a tick for Used, none for NotUsed,
        /// and no change for any other value.
        /// </summary>
        private void RefreshAxisUsingCheckState(AxesVarWorkSheet axisVarWorkSheet)
        {
            if (this.enableAxis != null)
            {
                if (axisVarWorkSheet.AxisUsingState == AxisUsingState.Used)
                {
                    this.enableAxis.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tick.ico"));
                }
                else if (axisVarWorkSheet.AxisUsingState == AxisUsingState.NotUsed)
                {
                    this.enableAxis.Glyph = null;
                }
            }
        }
        /// <summary>
        /// Redraws the ticks when AxesType or AxisUsingState changes on the worksheet, whether it
        /// was set through this menu or elsewhere; other properties are ignored.
        /// </summary>
        private void AxisVarWorkSheet_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            AxesVarWorkSheet v = sender as AxesVarWorkSheet;
            if (e.PropertyName == nameof(AxesVarWorkSheet.AxesType))
            {
                this.RefreshAxisTypeCheckState(v);
            }
            else if (e.PropertyName == nameof(AxesVarWorkSheet.AxisUsingState))
            {
                this.RefreshAxisUsingCheckState(v);
            }
        }
        /// <summary>
        /// Shows a save dialog limited to .csv files and reads the chosen path when the user
        /// confirms with OK.
        /// </summary>
        private void ExportCsv()
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Export files (*.csv)|*.CSV";
            System.Windows.Forms.DialogResult result = saveFileDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                string exportPath = saveFileDialog.FileName;
            }
        }

        #region 右键菜单命令
        /// <summary>
        /// Copy needs an editable device and the node's EnableCopy flag.
        /// </summary>
        private bool CanCopy()
        {
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableCopy;
        }

        /// <summary>
        /// While a text editor is active, copy acts on that editor's text; otherwise the whole
        /// worksheet is serialized.
        /// </summary>
        private void CopyOperation()
        {
            //ActiveEditor != null - Text-based editors (e.g., TextBox)
            if (this.node?.ActiveEditor != null)
            {
                (this.node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Copy();
            }
            else
            {
                // The wrapper root lets PasteOperation walk its child elements and hand each one
                // to the project reader.
                XElement workSheet = new XElement("AxesVarWorkSheet");
                this.node.VarWorkSheetData.AppendXml(workSheet);
                // Stored under the custom clipboard format AxesVarWorkSheet, which CanPaste and
                // PasteOperation look for.
                System.Windows.Clipboard.SetData("AxesVarWorkSheet", workSheet.ToString());
            }
        }

        /// <summary>
        /// Returns true when the device is editable and either the clipboard holds the
        /// AxesVarWorkSheet format or a text editor is active, in which case the paste goes to that
        /// editor.
        /// </summary>
        private bool CanPaste()
        {
            if (!this.deviceInfoObject.CanNotEdit)
            {
                if (System.Windows.Clipboard.ContainsData("AxesVarWorkSheet"))
                {
                    return true;
                }
                else
                {
                    return this.node?.ActiveEditor != null;
                }
            }
            return false;
        }


        /// <summary>
        /// Shared gate for the three type items: a worksheet must be set and the device must be
        /// editable.
        /// </summary>
        protected bool CanCheckAxisType()
        {
            if(axisVarWorkSheet == null) return false;
            if (this.deviceInfoObject.CanNotEdit) return false;
            return true;
        }
        /// <summary>
        /// Enabled only if VirtualAxis is in the support list and CanCheckAxisType passes; the two
        /// checks below differ only in the type they look for.
        /// </summary>
        protected bool CanCheckVirtualAxis()
        {
            if (!this.axesTypeSupportList.Any(type => type == AxesType.VirtualAxis)) return false;
            if (!CanCheckAxisType()) return false;
            return true;
        }

        protected bool CanCheckRealAxis()
        {
            if (!this.axesTypeSupportList.Any(type => type == AxesType.RealAxis)) return false;
            if (!CanCheckAxisType()) return false;
            return true;
        }

        protected bool CanCheckEncoder()
        {
            if (!this.axesTypeSupportList.Any(type => type == AxesType.REAL_ENCODER)) return false;
            if (!CanCheckAxisType()) return false;
            return true;
        }

        private bool CanEdit()
        {
            return !this.deviceInfoObject.CanNotEdit;
        }

        /// <summary>
        /// Same gate as CanCheckAxisType, used by the Enable Axis toggle, which needs no
        /// support-list entry.
        /// </summary>
        private bool CanSupportAxisUsing()
        {
            if (this.axisVarWorkSheet == null) return false;
            if (this.deviceInfoObject.CanNotEdit) return false;
            return true;
        }

        /// <summary>
        /// Mirrors CopyOperation: an active text editor takes a text paste, otherwise the worksheet
        /// XML on the clipboard is handed to the project reader.
        /// </summary>
        private void PasteOperation()
        {
            //ActiveEditor != null - Text-based editors (e.g., TextBox)
            if (this.node?.ActiveEditor != null)
            {
                (this.node.ActiveEditor as DevExpress.Xpf.Editors.TextEditBase).Paste();
            }
            else
            {
                if (System.Windows.Clipboard.ContainsData("AxesVarWorkSheet"))
                {
                    // The clipboard string is the one CopyOperation writes, so its root is the
                    // AxesVarWorkSheet wrapper; the reader is called once per child element, with
                    // motionProject.
                    var root = XDocument.Parse(System.Windows.Clipboard.GetData("AxesVarWorkSheet").ToString()).Root;
                    foreach (XElement item in root.Elements())
                    {
                        this.projectFileReader.AxesVarWorkSheetPasteOperation(motionProject, item);
                    }
                }
            }
        }

        /// <summary>
        /// Cut needs an editable device and the node's EnableCut flag.
        /// </summary>
        private bool CanCut()
        {
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableCut;
        }

        /// <summary>
        /// Copies first, then asks before deleting; if the user answers No, the clipboard already
        /// holds the worksheet but the worksheet stays in the project.
        /// </summary>
        private void CutOperation()
        {
            this.CopyOperation();
            this.DeleteOperation();
        }

        private bool CanDelete()
        {
            return !this.deviceInfoObject.CanNotEdit && this.node.EnableDelete;
        }

        /// <summary>
        /// Removes the node's worksheet from the project's list only after the user answers Yes in
        /// the localized confirmation box.
        /// </summary>
        private void DeleteOperation()
        {
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_DELETE_SELECTED_ITEM_QUESTION"),
            UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"),
            string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Info)
            == MessageBoxResult.Yes)
            {
                this.motionProject.AxesVarManager.AxesVarWorkSheetList.Remove(this.node.VarWorkSheetData);
            }
        }
        #endregion

        /// <summary>
        /// Supplies the CanNotEdit flag read by every can-execute check here, and the device's
        /// check and compile operations.
        /// </summary>
        private DeviceInfoObject deviceInfoObject;
        private MotionProjectFileReader projectFileReader;
        private MotionProject motionProject;
        private AxesVarWorkSheet axisVarWorkSheet;
        /// <summary>
        /// Tree node whose VarWorkSheetData is the target of copy, delete and properties, and whose
        /// ActiveEditor decides whether copy and paste act on text.
        /// </summary>
        private AxesVarWorkSheetTreeNode node;
        /// <summary>
        /// Device-supported axis types; changes to it arrive through
        /// AxesTypeSupportList_CollectionChanged and toggle the type items' IsEnabled.
        /// </summary>
        private ObservableCollection<AxesType> axesTypeSupportList;

        #region 第二部分,提供给XAML直接绑定使用的对象
        /// <summary>
        /// Menu items for the three axis types; the item carrying the tick glyph is the selected
        /// type.
        /// </summary>
        private ICommandModel check_RealAxis;
        private ICommandModel check_VirtualAxis;
        private ICommandModel check_Encoder;
        /// <summary>
        /// Enable Axis item; its tick glyph reflects whether AxisUsingState is Used.
        /// </summary>
        private ICommandModel enableAxis;
        #endregion
    }
}
