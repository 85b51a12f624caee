/*
 * A tree node for one device that keeps the node's editable name and the device name in step,
 * validates renames, and implements copy, cut, paste and delete through the clipboard. Copy writes
 * a DeviceInfo XML element with product identifiers and the device's clone under the "Device"
 * clipboard format. Paste parses that text back and hands the element to RunPaste subscribers,
 * while Cut copies and then removes the node only if the copy succeeded. Every removal first
 * passes the device to DeleteDeviceNode subscribers and then calls base.Delete.
 */
#region using

using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework;

#endregion

namespace PelreLin.DranoVel.Product.Modules.TreeNodes
{
    public class DeviceTreeNode : TreeNodeItem
    {
        #region Constructors

        public const string ERROR_TITLE_NAME = "[DeviceTreeNode]";

        /// <summary>
        /// The device must not be null, because its ID and Name are read for the base constructor;
        /// the DataChanged subscription made here is removed in OnDispose.
        /// </summary>
        public DeviceTreeNode(IDevice device, string iconSource = null, ContextMenuViewModel contextMenuViewModel = null, FrameworkElement toolTip = null) :
            base(device.ID, device.Name, null, contextMenuViewModel, toolTip)
        {
            this.device = device;
            //information changed 
            this.device.DataChanged += Device_DataChanged;
            //device icon
            Glyph = string.IsNullOrEmpty(iconSource) ? null :new BitmapImage(new System.Uri(iconSource, UriKind.RelativeOrAbsolute));
            EnableDelete = true;
            EnableCopy = true;
            EnableCut = true;
            isShowDeleteMessage = true;
            isDelete = false;
            enablePaste = true;

            // Device must be assigned before this line, since the setter reads
            // Device.IsDeviceNameBeenChecked. No validator can be subscribed yet, so this first
            // assignment is not validated.
            EditName = device.Name;
            IsEnableRename = true;
        }

        #endregion

        #region Events

        #endregion

        #region Fields

        private IDevice device;
        public IDevice Device => this.device;

        private bool isCut;
        private bool isCopySucceeded;
        private bool isShowDeleteMessage;
        private bool isDelete;
        private bool enablePaste;

        #endregion


        #region Properties

        public override string EditName
        {
            get => GetProperty(() => EditName);
            set
            {
                // Validation runs only when the device name is not yet marked as checked, a
                // validator is subscribed and the value differs. A 17-character name gets the
                // length message; otherwise the validator's text decides, with null or whitespace
                // meaning the name is accepted.
                string validationErrorMessage = null;
                //设备名称没有被验证过，且设备名称的验证方法不空
                if (!Device.IsDeviceNameBeenChecked && CheckInvalidDeviceNameInProject != null && 
                    EditName != value )
                {
                    if (value != null && value.Length > 16)
                    {
                        validationErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_DEV_RENAME_LIMIT");
                    }
                    else
                    {
                        validationErrorMessage = CheckInvalidDeviceNameInProject.Invoke(value);
                    }
                }

                // A rejected name shows a warning and returns, leaving EditName, the device name
                // and DisplayName unchanged.
                if (!string.IsNullOrWhiteSpace(validationErrorMessage))
                {
                    MessageBoxService.Show(validationErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                    return;
                }

                SetProperty(() => EditName, value, OnEditNameChanged);

                RaisePropertyChanged(() => DisplayName);
            }
        }

        public event Action<IDevice> DeleteDeviceNode;
        public event EventHandler RunPaste;

        /// <summary>
        /// Invoking an event of a value-returning delegate type calls every subscriber and yields
        /// only the last one's return value.
        /// </summary>
        public event Func<string, string> CheckInvalidDeviceNameInProject;

        #endregion

        #region Methods

        /// <summary>
        /// Clipboard access can throw while another process holds the clipboard. With the default
        /// retry of 1 there are at most two attempts, after which null is returned instead of an
        /// exception.
        /// </summary>
        private IDataObject TryGetClipboardDataObject(int retry = 1)
        {
            IDataObject dataObject = null;
            try
            {
                dataObject = Clipboard.GetDataObject();//这里可能报错，内存不足，重复获取数据
            }
            catch (Exception)
            {
                if (retry > 0)
                {
                    dataObject = TryGetClipboardDataObject(retry: retry - 1);//重复运行函数，如果重复次数不足，数据继续为空，而不是抛出异常
                }
            }
            return dataObject;
        }

        /// <summary>
        /// Paste is offered only when enablePaste is set and either the clipboard holds the
        /// "Device" format or the active editor is a text editor. The clipboard is read on each
        /// evaluation.
        /// </summary>
        public override bool EnablePaste
        {
            get
            {
                try
                {
                    var dataObject = TryGetClipboardDataObject();
                    if (null != dataObject &&
                        dataObject.GetDataPresent("Device") && enablePaste)
                    {
                        return true;
                    }

                    if (ActiveEditor is TextEditBase && enablePaste)
                    {
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// After disposal the device field is null, so later Delete or Cut calls only log "Device
        /// is null".
        /// </summary>
        protected override void OnDispose()
        {
            if (device != null)
            {
                this.device.DataChanged -= Device_DataChanged;
                this.device = null;
            }

            base.OnDispose();
        }

        protected void OnEditNameChanged()
        {
            if (device != null)
            {
                device.Name = EditName;
            }
        }

        /// <summary>
        /// Delete runs only if isDelete is already true, and only the end of a completed Delete
        /// sets it. isShowMessage then decides, for that one call, whether the dialog answer
        /// counts.
        /// </summary>
        public void Delete(bool isShowMessage)
        {
            if (isDelete)
            {
                isShowDeleteMessage = isShowMessage;
                Delete();
            }
            else
            {
                isDelete = false;
            }
        }

        public override void Delete()
        {
            try
            {
                if (Device != null)
                {
                    string str = string.Format(
                        UIFrameworkManager.LanguageManager.GetString("BOP_MESSAGEBOX_COMFIRM_DELETED"),
                        DisplayName);
                    string strCaption = UIFrameworkManager.LanguageManager.GetString("BOP_DELETE");
                    MessageBoxResult dr = MessageBoxResult.Cancel;
                    // The dialog is shown on every call; its answer is ignored when
                    // isShowDeleteMessage is false.
                    dr = MessageBoxService.Show(str, strCaption, "",
                                  MessageBoxButton.YesNo,
                                  MessageBoxImage.Question);


                    if (!isShowDeleteMessage || dr == MessageBoxResult.Yes)
                    {
                        // Subscribers receive the device before base.Delete removes the node. The
                        // flag is then reset, so suppressed confirmation applies to this one call
                        // only.
                        DeleteDeviceNode?.Invoke(Device);

                        base.Delete();
                        isShowDeleteMessage = true;
                        isDelete = true;
                    }
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Device is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
            // Runs after every call, including a No answer or a caught exception.
            GC.Collect();
        }

        public override void Copy()
        {
            try
            {
                
                // Reset first so Cut reads the result of this attempt alone.
                isCopySucceeded = false;
                XElement deviceXElement = AppendDeviceXml();
                if (deviceXElement != null)
                {
                    // The clipboard text is the DeviceInfo element with the device's Clone result
                    // added as its content.
                    deviceXElement.Add(Device.Clone());
                    DataObject data = new DataObject();
                    // Stored as a string under the "Device" format that EnablePaste checks and
                    // Paste reads back.
                    data.SetData("Device", deviceXElement.ToString(SaveOptions.None));
                    Clipboard.SetDataObject(data);
                    isCopySucceeded = true;
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "deviceXElement is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        public override void Paste()
        {
            try
            {
                // Without "Device" data this is null, and the paste falls back to the active text
                // editor, if any.
                var dataObject = Clipboard.GetDataObject().GetData("Device");
                if (null != dataObject)
                {
                    XElement deviceXElement = XElement.Parse(dataObject.ToString());
                    RunPaste?.Invoke(deviceXElement, null);
                }
                else if (ActiveEditor is TextEditBase)
                {
                    (ActiveEditor as TextEditBase).Paste();
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }
        }

        public override void Cut()
        {
            try
            {
                if (Device != null)
                {
                    // Set before Copy so the DeviceInfo element carries isCut as true.
                    isCut = true;
                    Copy();
                    // The device is copied before it is removed; if Copy fails the node is kept.
                    if (!isCopySucceeded)
                    {
                        return;
                    }
                    DeleteDeviceNode?.Invoke(Device);
                    base.Delete();
                }
                else
                {
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Device is null");
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

        }



        #region ExtendMethods

        /// <summary>
        /// Always returns a DeviceInfo element. With a null Device or description, or an exception
        /// such as a null attribute value, the element comes back with no attributes or only those
        /// added before the failure.
        /// </summary>
        private XElement AppendDeviceXml()
        {
            XElement deviceInfo = new XElement("DeviceInfo");
            //profile 会出现空异常，导致复制功能一直有问题。
            try
            {
                if (Device != null && Device.DeviceDescription != null)
                {
                    // A full result is a DeviceInfo element with Name, ProductClass, ProductCode,
                    // CurrentVersion and isCut attributes, where isCut is false unless Cut ran on
                    // this node.
                    deviceInfo.Add(new XAttribute("Name", Device.Name));
                    deviceInfo.Add(new XAttribute("ProductClass", Device.DeviceDescription.Product.ProdClassCode));
                    deviceInfo.Add(new XAttribute("ProductCode", Device.DeviceDescription.Product.ProdCode));
                    deviceInfo.Add(new XAttribute("CurrentVersion", Device.DeviceDescription.CurrentVersion));
                    deviceInfo.Add(new XAttribute("isCut", isCut));
                }
                else
                {
                    if (Device == null)
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Device is null");
                    }
                    else
                    {
                        WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "Device.DeviceDescription is null");
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "", ex);
            }

            return deviceInfo;
        }

        public void SetEnableDelete(bool enableDelete)
        {
            EnableDelete = enableDelete;
        }

        public void SetEnableCopy(bool enableCopy)
        {
            EnableCopy = enableCopy;
        }

        public void SetEnableCut(bool enableCut)
        {
            EnableCut = enableCut;
        }

        public void SetEnablePaste(bool enablePaste)
        {
            // Only the private flag read by EnablePaste changes; the other setters write base
            // properties.
            this.enablePaste = enablePaste;
        }

        /// <summary>
        /// The XML is built before removal because it reads Device. Device and newDeviceInfo are
        /// used without null checks, and the node is removed the same way as in Cut.
        /// </summary>
        public XElement AppendNewProdTypeDevXmlAndRemoveOldNode(DeviceModel newDeviceInfo)
        {
            //product type changed
            XElement newProdTypeDevInfo = new XElement("NewProdTypeDevInfo");
            newProdTypeDevInfo.Add(new XAttribute("Name", Device.Name));
            newProdTypeDevInfo.Add(new XAttribute("ProductClassCode", newDeviceInfo.ProdClassCode));
            newProdTypeDevInfo.Add(new XAttribute("ProductCode", newDeviceInfo.ProdCode));
            newProdTypeDevInfo.Add(new XAttribute("LatestVersion", newDeviceInfo.LatestVer));
            newProdTypeDevInfo.Add(new XAttribute("ProductType", newDeviceInfo.ProdType));

            XElement cloneSpecificData = Device.CloneSpecificData();
            newProdTypeDevInfo.Add(cloneSpecificData);

            DeleteDeviceNode?.Invoke(Device);
            base.Delete();
            return newProdTypeDevInfo;
        }

        #endregion

        #region EventHandlers

        private void Device_DataChanged(object Device, DeviceEventArgs args)
        {
            if(args.Message == "Name")
            {
                // Reads the field rather than the sender and goes through the validating setter;
                // an equal value skips validation.
                EditName = device.Name;
            }
        }

        /// <summary>
        /// Frame 1 of the stack is the immediate caller. A failure in Copy with ownTitle
        /// "[DeviceTreeNode]" therefore logs "[DeviceTreeNode]DeviceTreeNode/Copy " plus the
        /// message. Nothing is logged when needWriteToLogFile is false.
        /// </summary>
        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            System.Reflection.MethodBase mMethod = new System.Diagnostics.StackTrace().GetFrame(1).GetMethod();
            string errorTitle = ownTitle + mMethod.ReflectedType.Name + @"/" + mMethod.Name + " " + otherMessage;

            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(errorTitle);
                }
                return;
            }

            if (needWriteToLogFile)
            {
                LogService.Error(errorTitle, ex);
            }
        }

        #endregion

        #endregion
    }
}
