/*
 * Connects the ladder editor to a running device for debugging and live monitoring: breakpoint
 * requests go through the device's debug adaptor and are then drawn or cleared on the ladder
 * canvas, and device state changes are folded into one online mode that is pushed to the canvas
 * and editor view models. Monitoring runs as a cycle: a register list is built from the addresses
 * visible on the canvas and sent to the monitor adaptor, and returned values are written back onto
 * canvas objects along with force-lock icons. Calls from communication threads are marshalled onto
 * the WPF dispatcher before they touch the view. The isUIUpdating flag is raised while a monitor
 * list or value refresh is in progress and lowered afterwards. The canvas view model is reached
 * through LadderEditorView's DataContext, then LadderCanvasView, then its DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.Programming.UI.Utility;

using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Localization;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderViewModel : DeviceDocumentPanelViewModel,
                                IToolBoxFunction,
                                IShowToolBox,
                                PelreLin.DranoVel.Programming.Library.LibraryManager.ILibraryFunction,
                                IDisposable,
                                IPouEditor,
                                IVarEditor,
                                VariableTable.IPreCheck,
                                UIFramework.Commands.ICommandRerouter,
                                IBookmarkBase,
                                IFindReplace,
                                IBatchReplaceRegister,
                                IFindAllReference,
                                Communication.MonitorAdaptor.IObserver,
                                ISetRegisterable,
                                IDebugable,
                                IGraphicLangAddressUsages,
                                IApiToolBoxFunction
    {
        #region Debug Function

        /// <summary>
        /// Acts only when the location belongs to this editor, meaning its source name matches
        /// either the POU name or the function block name and its member name matches. Only Set and
        /// Clear change the canvas, by adding or removing the breakpoint marker. Hit, Ready and
        /// Jump are accepted but change nothing.
        /// </summary>
        public void JumpToBreakPoint(Utility.Debug.ProgramLocation location, BreakPointStatus status)
        {
            if ((location != null && this.POUName.Equals(location.SourceName) && this.MemberName.Equals(location.MemberName)) ||
                (this.FBName.Equals(location.SourceName) && this.MemberName.Equals(location.MemberName)))
            {
                switch (status)
                {
                    case BreakPointStatus.Hit:
                    case BreakPointStatus.Ready:
                    case BreakPointStatus.Jump:
                        break;
                    case BreakPointStatus.Set:
                        ((((this.LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM)?.ShowBreakPoint(location);
                        break;
                    case BreakPointStatus.Clear:
                        ((((this.LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM)?.LadderCanvasView as LadderCanvasView)?.DataContext as LadderCanvasVM)?.HideBreakPoint(location);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Removes every breakpoint marker from the canvas without any request to the device;
        /// ReceiveClearAllBreakPointsResult calls it once the device has answered.
        /// </summary>
        public void ClearAllBreakPoint()
        {
            ((((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).HideAllBreakPoints();
        }

        /// <summary>
        /// Fills in the location's owner before sending it. A POU name without a dot, such as
        /// "Main", gives one part and is used directly, while a dotted name such as "Main.fb1"
        /// gives two parts, so the function block name is used instead. The marker is drawn only
        /// when a device exists and its debug adaptor accepts the breakpoint. The result is true in
        /// every case.
        /// </summary>
        public bool OnSetBreakPointHandler(Utility.Debug.ProgramLocation location)
        {
            if (POUName.Split('.').Length == 1) location.SourceName = POUName;
            else location.SourceName = FBName;
            location.MemberName = this.MemberName;
            if (DeviceInfoObject != null
                && this.DeviceInfoObject.DebugAdaptor.SetBreakPoint(location))
            {
                JumpToBreakPoint(location, BreakPointStatus.Set);
            }
            return true;
        }

        /// <summary>
        /// Mirrors OnSetBreakPointHandler: it names the owner the same way and removes the marker
        /// only when the debug adaptor accepts the unset. It also returns true in every case.
        /// </summary>
        public bool OnUnsetBreakPointHandler(Utility.Debug.ProgramLocation location)
        {
            if (POUName.Split('.').Length == 1) location.SourceName = POUName;
            else location.SourceName = FBName;
            location.MemberName = this.MemberName;
            if (DeviceInfoObject != null
                && this.DeviceInfoObject.DebugAdaptor.UnsetBreakPoint(location))
            {
                JumpToBreakPoint(location, BreakPointStatus.Clear);
            }
            return true;
        }

        public void ReceiveStartDebugResult(Communication.CommProcessMgr.ResultStatus status)
        {
        }

        public void ReceiveStopDebugResult(Communication.CommProcessMgr.ResultStatus status)
        {
        }

        public void ReceiveAddBreakPointResult(Utility.Debug.ProgramLocation location, Communication.CommProcessMgr.ResultStatus status)
        {
        }

        public void ReceiveDeleteBreakPointResult(Utility.Debug.ProgramLocation location, Communication.CommProcessMgr.ResultStatus status)
        {
        }

        public void ReceiveClearAllBreakPointsResult(Communication.CommProcessMgr.ResultStatus status)
        {
            // The result arrives from the communication side, so the canvas update is run
            // synchronously on the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
           delegate
           {
               ClearAllBreakPoint();
           }));
        }

        public void ReceiveStartContinueRunResult(Communication.CommProcessMgr.ResultStatus status)
        {
            // Switches the editor's stop-continue-run command on, through the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                EnableStopContinueRunStatus();
            }));
        }

        public void ReceiveStopContinueRunResult(Communication.CommProcessMgr.ResultStatus status)
        {
            // Switches the stop-continue-run command off, through the UI dispatcher.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                DisableStopContinueRunStatus();
            }));
        }

        private void EnableStopContinueRunStatus()
        {
            ((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).EnableStopContinueRunStatus(true);
        }

        private void DisableStopContinueRunStatus()
        {
            ((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).EnableStopContinueRunStatus(false);
        }

        /// <summary>
        /// Reuses one prevDebugLocation instance, creating it on first use, and overwrites all
        /// three of its fields on every call.
        /// </summary>
        private void RecordProgrammingLocation(string pouName, int mainLocation, Guid subLocation)
        {
            if (prevDebugLocation == null)
            {
                prevDebugLocation = new Utility.Debug.ProgramLocation();
            }
            prevDebugLocation.SourceName = pouName;
            prevDebugLocation.MainLocation = mainLocation;
            prevDebugLocation.SubLocation = subLocation;
        }

        /// <summary>
        /// next step
        /// </summary>
        public void ReceiveGoToPositionReadyResult(Utility.Debug.ProgramLocation location)
        {
            // Tells the canvas to move to the next debug point; the null-conditional operator
            // applies only to the last step, so the view and editor view model must already exist.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                                       new Action(
                    delegate
                    {
                        ((((this.LadderEditorView as FrameworkElement).DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM)?.ToNexPoint();
                    }));
        }

        /// <summary>
        /// Scans every breakpoint without stopping early and reports a hit when any breakpoint has
        /// the same sub-location as the given location and the canvas's last debug operation was
        /// Next. An empty collection gives false.
        /// </summary>
        private bool CheckBreakPointisHit(Utility.Debug.ProgramLocation location, LadderEditorVMDebugFunction LdDebugFunction, LadderCanvasVM vmCanvas)
        {
            bool isHit = false;
            foreach (var breakpoint in LdDebugFunction.BreakPointCollection.SourceItems)
            {
                if (breakpoint.ProgramLocation.SubLocation == location.SubLocation && vmCanvas.LastDebugOperation == Communication.MonitorAdaptor.DebugAdaptor.DEBUG_OPERATION.Next) isHit = true;
            }
            return isHit;
        }

        private void RisingTriggerExecute(string register)
        {
            // Sends a rising-edge trigger for the register to the controller; with no device
            // attached nothing is sent.
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeControllerRegisterRisingTrigger(register);
        }

        private void FallingTriggerExecute(string register)
        {
            DeviceInfoObject?.MonitorAdaptor.CommunicationProcessMgr.ExeControllerRegisterFallingTrigger(register);
        }

        #endregion

        #region Monitor Function

        /// <summary>
        /// Works out the flags and then the online mode, and pushes both to the canvas and editor
        /// view models. In library mode the editor counts as online, without debug or online edit.
        /// The mode is chosen in order: offline, or read-only when the device cannot be edited;
        /// read-only when online but not monitorable, unless the POU is a function block; plain
        /// online; debug; online edit. So a device that is both in debug and online edit gives
        /// MODE_DEBUG. Breakpoints are reloaded on every call, and the result is the new IsOnline
        /// value.
        /// </summary>
        public bool UpdateOnlineStatus(bool isViewLoaded = false)
        {
            if (this.IsLibraryMode)
            {
                this.IsOnline = true;
                this.IsDebugMode = false;
                this.IsOnlineEditMode = false;
            }
            else
            {
                this.IsOnline = (deviceInfoObject != null && deviceInfoObject.IsOnline);
                this.IsDebugMode = (deviceInfoObject != null && deviceInfoObject.IsDebugMode);
                this.IsOnlineEditMode = (deviceInfoObject != null && deviceInfoObject.IsOnlineEditMode);
            }

            IsRun = (deviceInfoObject != null && deviceInfoObject.IsRun);

            if (!IsOnline)
            {
                if (deviceInfoObject != null && deviceInfoObject.CanNotEdit) { OnlineMode = ProgrammingDef.ONLINE_MODE.ROODONLY; }
                else OnlineMode = ProgrammingDef.ONLINE_MODE.MODE_OFFLINE;
            }
            else if (IsOnline && IsReadyOnlyWithNoMonitorable() && this.POUType != PouType.FUNCTION_BLOCK) { OnlineMode = ProgrammingDef.ONLINE_MODE.ROODONLY; }
            else if (IsOnline && !IsDebugMode && !IsOnlineEditMode) { OnlineMode = ProgrammingDef.ONLINE_MODE.ONLINE; }
            else if (IsOnline && IsDebugMode) { OnlineMode = ProgrammingDef.ONLINE_MODE.MODE_DEBUG; }
            else if (IsOnline && IsOnlineEditMode) { OnlineMode = ProgrammingDef.ONLINE_MODE.ONLINEEDIT; }

            // Each step is null-conditional, so the status update is skipped quietly when the view
            // or its data contexts are not built yet.
            LadderEditorVM ldEditVM = (this.LadderEditorView as FrameworkElement)?.DataContext as LadderEditorVM;
            LadderCanvasView GdCanvasView = ldEditVM?.LadderCanvasView as LadderCanvasView;
            LadderCanvasVM GdVM = GdCanvasView?.DataContext as LadderCanvasVM;

            // Canvas editing is allowed only in online edit mode, only for the target POU of
            // online edit, and never for a function block instance.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT && IsFbInstance) { GdVM?.SetOnlineEditable(false); }
            else GdVM?.SetOnlineEditable(((OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT) && IsOnlineEditTarget()));
            GdVM?.UpdateOnlineStatus(OnlineMode, isViewLoaded);
            ldEditVM?.UpdateOnlineStatus(OnlineMode, IsRun);

            // The monitor list and column widths are refreshed only in plain online mode, because
            // only there are values shown.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE)
            {
                GdCanvasView?.RefreshMonitorListHandler();
                GdVM?.RefreshMonitorColumnsSize();
            }
            ReloadBreakPoint();

            return this.IsOnline;
        }

        /// <summary>
        /// True when online and either the read-only callback returns false for this POU or the
        /// device cannot be monitored. It is also true for a function block that is not an
        /// instance, which has no values of its own. A missing callback gives null, which does not
        /// count as false.
        /// </summary>
        private bool IsReadyOnlyWithNoMonitorable()
        {
            bool isReadyOnlyWithNoMonitorable = false;
            if (IsOnline && (GetIsReadOnlyWithMonitorable?.Invoke(POUName) == false
                || deviceInfoObject != null && !deviceInfoObject.IsMonitorable)) //readOnly and notMonitor
            {
                isReadyOnlyWithNoMonitorable = true;
            }
            else if (IsOnline && POUType == PouType.FUNCTION_BLOCK && !IsFbInstance) { isReadyOnlyWithNoMonitorable = true; }
            return isReadyOnlyWithNoMonitorable;
        }

        /// <summary>
        /// Handles only the seven device properties that can change the online state. Every one of
        /// them except OnlineEditTarget recomputes the online status on the UI thread.
        /// </summary>
        private void DeviceInfoObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DeviceInfoObject == null)
                return;
            if (e.PropertyName != "IsMonitorable"
                && e.PropertyName != "IsOnline"
                && e.PropertyName != "OnlineEditTarget"
                && e.PropertyName != "IsDebugMode"
                && e.PropertyName != "IsOnlineEditMode"
                && e.PropertyName != "IsRun"
                && e.PropertyName != "CanNotEdit")
            {
                return;
            }

            Console.WriteLine("DeviceInfoObject_PropertyChanged: {0}", e.PropertyName);

            if (e.PropertyName != "OnlineEditTarget")
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(
                   delegate
                   {
                       UpdateOnlineStatus();
                   }));
            }

            // A change of online, debug or online edit mode also raises IsOnline. When the device
            // is then online, entering or leaving online edit clears the online edit undo and redo
            // history, and a new monitor register list is sent unless the POU is read-only with no
            // monitoring.
            if (e.PropertyName == "IsOnline" || e.PropertyName == "IsDebugMode" || e.PropertyName == "IsOnlineEditMode")
            {
                RaisePropertyChanged("IsOnline");
                if (deviceInfoObject != null && deviceInfoObject.IsOnline == true)
                {
                    if (e.PropertyName == "IsOnlineEditMode")
                    {
                        OnlineEditUnRedoClear();
                    }

                    if (!IsReadyOnlyWithNoMonitorable())
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(
                   delegate
                   {
                       UpdateNextRoundMonitorRegisters();
                   }));
                    }
                }
            }
        }

        /// <summary>
        /// In plain online mode it rebuilds the first monitor list on the canvas and sends the
        /// register list. In debug mode it asks the debug adaptor to reload the breakpoints. The
        /// other modes do nothing.
        /// </summary>
        public virtual void GoOnline()
        {

            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE)
            {
                (((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).RefreshFirstMonitorListHandler();
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
               new Action(
                   delegate
                   {
                       UpdateNextRoundMonitorRegisters();
                   }));
            }
            else if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_DEBUG)
            {
                DeviceInfoObject?.DebugAdaptor.ReloadBreakPoints();
            }
        }

        /// <summary>
        /// Builds the register list to send to the device from MonitorDeviceList, asking the canvas
        /// to refresh the visible device list first when that list is null. Plain addresses are
        /// upper-cased and added once.
        /// </summary>
        private List<string> GetMonitorDeviceList()
        {
            List<string> list = new List<string>();
            if (this.MonitorDeviceList == null)
            {
                ((((this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM).OnUpdateVisibleDeviceListHandler();
            }

            foreach (var address in MonitorDeviceList)
            {
                string tgAddress = address.Key.ToUpper();
                // String values take several consecutive registers. The longest string length is
                // halved and rounded up, so a length of 5 gives 3 registers. If the parsed address
                // has Location "D" and Length "100", the registers added are D100, D101 and D102.
                // An address that fails format validation adds nothing.
                var stringList = address.Value.OfType<ObjOnlineValue>().Where(x => x.StringTypeLength > 0).ToList();
                if (stringList.Any())
                {
                    var maxLen = 0;
                    foreach (var d in stringList)
                    {
                        if (maxLen < d.StringTypeLength) maxLen = d.StringTypeLength;
                    }
                    if (maxLen > 0 && this.AddressManager.ValidateAddressFormat(tgAddress, out var ad))
                    {
                        int len = maxLen / 2;
                        if (maxLen % 2 > 0) len++;
                        for (int i = 0; i < len; i++)
                        {
                            string addr = ad.Location + (int.Parse(ad.Length) + i).ToString();
                            list.Add(addr);
                        }
                    }
                }
                else
                    list.Add(tgAddress);
            }
            return list;
        }

        /// <summary>
        /// isUIUpdating stays raised while both dispatcher calls run; Invoke waits for each one, so
        /// the flag is lowered only after the values are written and the next list has been sent.
        /// </summary>
        private void UpdateMonitorValue()
        {
            isUIUpdating = true;

            if (!IsReadyOnlyWithNoMonitorable())
            {
                // Values from the last round are written to the canvas first, then the next
                // round's register list is sent, both at Input priority.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input,
               new Action(
                   delegate
                   {
                       UpdateRegistersValue();
                   }));
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Input,
               new Action(
                   delegate
                   {
                       UpdateNextRoundMonitorRegisters(); //update register for get next monitor register list
                   }));
            }
            isUIUpdating = false;

        }

        public void AddToMonitor()
        {
            UpdateNextRoundMonitorRegisters(); //update register for get next monitor register list
            isUIUpdating = false;
        }

        /// <summary>
        /// Takes a copy of the device's force table once per pass. For every monitored address and
        /// each canvas object bound to it, it writes the value and sets the force icon. An empty
        /// value skips the icon for that object.
        /// </summary>
        private void UpdateRegistersValue()
        {
            if (deviceInfoObject == null)
                return;
            LadderEditorVM ldEditVM = (this.LadderEditorView as UserControl)?.DataContext as LadderEditorVM;
            LadderCanvasVM lgc = ((ldEditVM).LadderCanvasView as LadderCanvasView).DataContext as LadderCanvasVM;
            string monitorValue = string.Empty;
            var vEditor = lgc.ActiveValueEditor;

            if (deviceInfoObject != null && deviceInfoObject.MonitorAdaptor != null)
            {
                var forceList = new Dictionary<string, bool>(deviceInfoObject?.MonitorAdaptor.GetForceTable());
                foreach (var reg in MonitorDeviceList)
                {
                    foreach (var obj in reg.Value)
                    {
                        monitorValue = UpdateAddressValueByObject(lgc, obj, reg.Key, ldEditVM.DecimalPlace);
                        if (monitorValue == "") continue;
                        UpdateForceIconByObject(lgc, reg.Key, forceList);
                        // The open value editor shows the live value only when its setting area
                        // has exactly the same rectangle as the object's bounds.
                        if (vEditor.Visibility == Visibility.Visible && obj is IBoundary b && Rect.Equals(new Rect(b.X, b.Y, b.Width, b.Height), vEditor.SettingArea))
                        {
                            vEditor.SyncMonitorValueTitle(monitorValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the next register list only when monitoring is allowed for this POU and a monitor
        /// adaptor exists.
        /// </summary>
        private void UpdateNextRoundMonitorRegisters()
        {
            if (deviceInfoObject == null)
                return;
            if (!IsReadyOnlyWithNoMonitorable() && deviceInfoObject != null && deviceInfoObject.MonitorAdaptor!=null) //when F8 go on line, readOnly is null
            {
                var list = GetMonitorDeviceList();
                // An empty list is replaced by "M1", so the adaptor never receives an empty
                // register list.
                if (list.Count == 0) list.Add("M1"); //find bug QA2019080058 , if list.Count = 0, set "M1" be the first monitor register.

                deviceInfoObject?.MonitorAdaptor.SendResgiterList(list);
            }
        }


        /// <summary>
        /// Maps the first accepted type to the display size of the same name, by comparing names.
        /// BOOL gives BOOL, while a type not named Default, BOOL, WORD, DWORD or LWORD, or an empty
        /// or null list, gives Default.
        /// </summary>
        private DisplayBit GetDisplayBit(List<BaseType> acceptVarTypes)
        {
            DisplayBit tmpBit = DisplayBit.Default;
            if (acceptVarTypes != null && acceptVarTypes.Count > 0)
            {
                string type = acceptVarTypes[0].ToString();
                if (type == DisplayBit.Default.ToString())
                    tmpBit = DisplayBit.Default;
                else if (type == DisplayBit.BOOL.ToString())
                    tmpBit = DisplayBit.BOOL;
                else if (type == DisplayBit.WORD.ToString())
                    tmpBit = DisplayBit.WORD;
                else if (type == DisplayBit.DWORD.ToString())
                    tmpBit = DisplayBit.DWORD;
                else if (type == DisplayBit.LWORD.ToString())
                    tmpBit = DisplayBit.LWORD;
            }
            return tmpBit;
        }

        /// <summary>
        /// Reads one address's value in the object's display format and size and writes it onto the
        /// canvas object; the caller treats an empty result as no value.
        /// </summary>
        private string UpdateAddressValueByObject(LadderCanvasVM vm, IObject obj, string address, int DecimalPlace)
        {
            ObjOnlineObjBase value = obj as ObjOnlineObjBase;
            int stringLength = 0;
            if (value is ObjOnlineValue)
                stringLength = (value as ObjOnlineValue).StringTypeLength;
            //CT target value use d unit
            Utility.Conversion.DisplayFormat DispFormat = value.DispFormat == Utility.Conversion.DisplayFormat.Undefined?
                                                 value.DefaultDispFormat: value.DispFormat;
            // Whether the default size is used depends on the display format being Undefined, not
            // on the size, so an object with a format set keeps its own size, even when that size
            // is Default.
            Utility.Conversion.DisplayBit DispBit = value.DispFormat == Utility.Conversion.DisplayFormat.Undefined ?
                                                 value.DefaultDispSize : value.DispSize;
            if (obj.ObjectType != OBJECT_TYPE.WAVEFORM &&
                obj.ObjectType != OBJECT_TYPE.STRING_OUT &&
                DispFormat != Utility.Conversion.DisplayFormat.Bool &&
                DispBit == Utility.Conversion.DisplayBit.Default)
            {
                // A Default size is then inferred from the address for non-boolean numeric
                // objects: addresses starting with T or C are read as WORD and those starting with
                // HC as DWORD. Waveform and string output objects keep Default.
                if (address.StartsWith("T") || address.StartsWith("C"))
                    DispBit = Utility.Conversion.DisplayBit.WORD;
                else if (address.StartsWith("HC"))
                    DispBit = Utility.Conversion.DisplayBit.DWORD;
            }

            string monitorValue = string.Empty;

            monitorValue = deviceInfoObject?.MonitorAdaptor.GetRegisterValue(address.ToUpper(), DispFormat, DispBit, DecimalPlace, stringLength, isIecDecimalPlace);

            Check_Tpointer_is_TimeEnd(obj, address, DecimalPlace);

            // ASCII values are written even when empty, so an empty string still replaces the old
            // text; other formats are written only when a value came back.
            if (DispFormat == Utility.Conversion.DisplayFormat.ASCII || monitorValue != "")
            {
                vm.GraphicCanvasModel().UpdateAddressValueByObject(obj, monitorValue);
            }
            return monitorValue;
        }

        /// <summary>
        /// For timer and counter addresses, reads the contact bit as a boolean and sets TimeEnd on
        /// an online value object. A DX, DY or ST prefix loses its first letter first, so "ST5" is
        /// read as "T5". Other objects and addresses are left unchanged.
        /// </summary>
        private void Check_Tpointer_is_TimeEnd(IObject obj, string address, int DecimalPlace)
        {
            if (Programming.Model.Utilities.IsTimerCounter(address))
            {
                if (address.StartsWith("DX") || address.StartsWith("DY") || address.StartsWith("ST"))
                    address = address.Remove(0, 1);
                if (deviceInfoObject?.MonitorAdaptor.GetRegisterValue(
                    address.ToUpper(),
                    Utility.Conversion.DisplayFormat.Bool,
                    Utility.Conversion.DisplayBit.Default,
                    DecimalPlace,
                    this.isIecDecimalPlace) == TypePattern.BOOL_STATE_TRUE)
                {
                    if (obj is ObjOnlineValue)
                        (obj as ObjOnlineValue).TimeEnd = true;
                }
                else
                {
                    if (obj is ObjOnlineValue)
                        (obj as ObjOnlineValue).TimeEnd = false;
                }
            }
        }

        /// <summary>
        /// Looks the address up in the force table and shows a locked or unlocked icon for it.
        /// </summary>
        private void UpdateForceIconByObject(LadderCanvasVM vm, string address, Dictionary<string, bool> forceList)
        {
            string key = address;
            // The table's keys use the decimal form with no D or S prefix. X and Y style addresses
            // are converted from octal when needed, and a DX, DY or ST prefix then loses its first
            // letter. The canvas is still updated with the original address.
            if (key.StartsWith("DX") || key.StartsWith("DY") || key.StartsWith("X") || key.StartsWith("Y"))
            {
                key = AddressManager.ConvertRegisterOctToDecimalIfNeed(key);
            }

            if (key.StartsWith("DX") || key.StartsWith("DY") || key.StartsWith("ST"))
            {
                key = key.Remove(0, 1);
            }

            if (forceList.ContainsKey(key))
                vm.GraphicCanvasModel().UpdateLockingBooleanRegisters(address);
            else
                vm.GraphicCanvasModel().UpdateUnlockingBooleanRegisters(address);
        }
        
        #endregion

        #region event handle
        /// <summary>
        /// Raises isUIUpdating while the canvas rebuilds its monitor list;
        /// OnIsUpdatedMonitorListHandler lowers it. Both handlers always return true.
        /// </summary>
        private bool OnIsUpdatingMonitorListHandle()
        {
            isUIUpdating = true;
            return true;
        }

        private bool OnIsUpdatedMonitorListHandler()
        {
            isUIUpdating = false;
            return true;
        }

        /// <summary>
        /// Returns false with no device; otherwise the device option decides, from product type and
        /// series, whether addresses are shown in octal.
        /// </summary>
        private bool OnIsDeviceDisplayOctHandler()
        {
            var result = false;
            if (DeviceInfoObject != null)
            {
                result = DeviceOption.IsDeviceDisplayOct(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries);
            }
            return result;
        }

        /// <summary>
        /// Online counts for canvas actions only when a device is online and the mode is not
        /// read-only.
        /// </summary>
        private bool OnIsOnlineHandler()
        {
            var isOnline = ((deviceInfoObject != null) && deviceInfoObject.IsOnline && OnlineMode != ProgrammingDef.ONLINE_MODE.ROODONLY);
            return isOnline;
        }

        /// <summary>
        /// Opens the set-register pane with a BOOL model whose value is "True" or "False"; no value
        /// is written to the device here.
        /// </summary>
        private void OnBooleanStateEditingHandler(object sender, bool state)
        {
            ObjBooleanSetting valueSetting = sender as ObjBooleanSetting;
            string value = state ? "True" : "False";
            ISetRegisterModel m = new SetRegisterModel(DisplayBit.Default, DisplayFormat.Undefined, DisplayFormat.Undefined,
                value, valueSetting.Address, valueSetting.TagName, new ElementaryType(ElementaryDataType.BOOL));
            SetRegisterPaneEvent?.Invoke(m);
        }

        /// <summary>
        /// Writes the new state right away with no prefix format. A boolean setting is folded up
        /// and writes to its own address. When the sender's rendering object is an online value,
        /// that address is written as well; otherwise the change is handed to the contact handler.
        /// bool.ToString gives "True" or "False".
        /// </summary>
        private void OnBooleanStateChangedHandler(object sender, bool state)
        {
            ObjBooleanSetting valueSetting = sender as ObjBooleanSetting;
            if (valueSetting != null)
                valueSetting.FoldingInSetting();

            if (valueSetting != null)
                deviceInfoObject?.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(valueSetting?.Address, state.ToString(), DisplayFormat.Undefined, DisplayBit.Default, 0, 0, false);

            ObjOnlineValue value = (sender as ShapeOnlineObjBase)?.RenderingObj as ObjOnlineValue;
            if (value != null)
            {
                deviceInfoObject?.WriteRegAdaptor.TrySetRegisterValue_WithPrefix(value?.Address, state.ToString(), DisplayFormat.Undefined, DisplayBit.Default, 0, 0, false);
            }
            else
            {
                OnBoolStatusChangeAtContact(state);
            }

        }

        /// <summary>
        /// Opens the set-register pane with the setting's display size, format, default format,
        /// address, tag name and data type, leaving the write to the pane.
        /// </summary>
        private void OnValueEditingHandler(object sender, string value)
        {
            ObjValueSetting valueSetting = sender as ObjValueSetting;
            ISetRegisterModel m = new SetRegisterModel(valueSetting.DispSize, valueSetting.DispFormat, valueSetting.DefaultDispFormat,
                value.ToString(), valueSetting.Address, valueSetting.TagName, valueSetting.DataType);
            SetRegisterPaneEvent?.Invoke(m);
        }
        
        #endregion
    }

}
