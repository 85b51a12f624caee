/*
 * Acts as the root of the motion-control function. It owns an axis-setting part and an ECAM part,
 * both built from one motion resource, and hangs them under a motion tree node. Servo-device and
 * hardware-axis calls are forwarded to the axis part, and compile data is forwarded to ECAM. Save
 * writes a MotionControl root element that each part fills, then encrypts it into one file; Load
 * decrypts that file and hands each part its own child element. Construction tolerates a failing
 * part by logging it and leaving its field null. Calls that reach a part without ?. require that
 * part to exist.
 */
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Quamevik.Function.EtherCAT.Utility;
using PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting;
using PelreLin.DranoVel.Quamevik.Function.Motion.Ecam;
using PelreLin.DranoVel.Quamevik.Function.Motion.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Motion
{
    public class QuamevikMotionManager : QuamevikNodeBase, IContextMenu, IEdit
    {
        /// <summary>
        /// When the field is null, each read returns a new, unattached QuamevikAxisSetting that is
        /// not stored. Repeated reads then give different objects.
        /// </summary>
        public QuamevikAxisSetting QuamevikAxisSetting
        {
            get
            {
                if (quamevikAxisSetting == null)
                    return new QuamevikAxisSetting(motionResource);
                return quamevikAxisSetting;
            }
        }
        /// <summary>
        /// Behaves the same way as QuamevikAxisSetting: a null field yields a new, unstored
        /// QuamevikECAM on every read.
        /// </summary>
        public QuamevikECAM QuamevikECAM{
            get
            {
                if (quamevikECAM == null)
                    return new QuamevikECAM(motionResource);
                return quamevikECAM;
            }
        }

        public const string MotionProductCode = "000A000006000000";

        /// <summary>
        /// Appended to the path in Save and Load, so callers pass the path without an extension.
        /// </summary>
        private const string FILE_NAME_EXTENSION = ".motii";

        public const string NODE_NAME = "MotionControl";

        private QuamevikAxisSetting quamevikAxisSetting;

        private QuamevikECAM quamevikECAM;

        private QuamevikMotionTreeNodeManager motionTreeNodeManager;

        private DeviceInfoObject deviceInfoObject;

        private IQuamevikMotionResource motionResource;

        private ITreeNodeItem motionNode;

        public bool IsEnable { get; private set; } = true;


        public QuamevikMotionManager(IQuamevikMotionResource quamevikMotionResource, DeviceInfoObject deviceInfoObject) : base(quamevikMotionResource)
        {
            this.motionResource = quamevikMotionResource;
            this.deviceInfoObject = deviceInfoObject;
            this.motionTreeNodeManager = new QuamevikMotionTreeNodeManager();
            this.InitialMotionFunctions();
        }

        /// <summary>
        /// Each part is built in its own try block, so a throw from one does not stop the other.
        /// The method returns false if either part failed, but the constructor ignores that result.
        /// </summary>
        private bool InitialMotionFunctions()
        {
            bool result = true;


            try
            {
                this.quamevikAxisSetting = new QuamevikAxisSetting(motionResource);
            }
            catch (Exception exception)
            {
                LogService.Error("QuamevikAxisSetting Initial Error.", exception);
                result = false;
            }
            try
            {
                this.quamevikECAM = new QuamevikECAM(motionResource);
            }
            catch (Exception exception)
            {
                LogService.Error("QuamevikECAM Initial Error.", exception);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The motion node must exist before the parts append their nodes beneath it. The menu is
        /// attached before the children are added.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.motionNode = this.motionTreeNodeManager.AppendMotionNode(sourceNode);
            this.motionNode.ContextMenuViewModel = new CornerNodeMenuVM(this);

            this.quamevikAxisSetting?.AppendTreeNode(this.motionNode);
            this.quamevikECAM?.AppendTreeNode(this.motionNode);
        }

        public void SetServoeDeviceIoMapping(PelreLin.Component.Motion.Axis.Model.ExternalDevice.IServoDevice device)
        {
            this.quamevikAxisSetting?.SetServoeDeviceIoMapping(device);
        }  

        public void UpdateHWAxes(System.Collections.ObjectModel.ObservableCollection<PelreLin.DranoVel.Motion.Definition.IAxis> axes)
        {
            this.quamevikAxisSetting?.UpdateHWAxes(axes);
        }

        public void RemoveServoeDeviceIoMapping(string IdentifierName)
        {
            this.quamevikAxisSetting?.RemoveServoeDeviceIoMapping(IdentifierName);
        }

        public bool ReplaceServoeDeviceIoMapping(string oldName, PelreLin.Component.Motion.Axis.Model.ExternalDevice.EtherCATServoDevice newDevice)
        {
            // Unlike the neighbouring forwarders, this call has no ?., so it requires the axis
            // part to have been created.
            return this.quamevikAxisSetting.ReplaceServoeDeviceIoMapping(oldName, newDevice);
        }

        public void UpdateServoeDeviceIoMapping()
        {
            this.quamevikAxisSetting.UpdateServoeDeviceIoMapping();
        }

        public void SetCompileData()
        {
            this.quamevikECAM?.SetCompileTablesData();
        }

        /// <summary>
        /// The root element is added to the document before the parts write into it. Because each
        /// part appends to that same element, its children end up in the encrypted output.
        /// </summary>
        public void Save(string path)
        {
            XDocument doc = new XDocument(
            new XDeclaration("1.0", "utf-8", "yes"));

            XElement element = new XElement(NODE_NAME);
            doc.Add(element);
            
            this.quamevikAxisSetting?.Save(element);
            this.quamevikECAM?.Save(element);

            CryptionService.EncryptXml(doc, path + FILE_NAME_EXTENSION, (string)null);
        }

        public void Load(string path)
        {

            try
            {
                XElement element = null;
                // The file path uses the same extension as Save.
                element = CryptionService.DecryptXml(path + FILE_NAME_EXTENSION, (Func<string>)null).Root;

                // Element returns null when a child is missing, and that null is passed on to the
                // part's Load. If the axis load succeeds and the ECAM load throws, the axis data
                // stays loaded.
                this.quamevikAxisSetting?.Load(element.Element("PelreLin_Component_Axis"));
                this.quamevikECAM?.Load(element.Element("ECAM"));
            }
            catch (Exception)
            {
            }
        }

        public Corner.Device GetMotionDevice()
        {
            return this.quamevikAxisSetting.GetMotionDevice();
        }

        #region IContextMenu

        /// <summary>
        /// Every IContextMenu action below is empty and every Can method returns false. They are
        /// virtual so a derived class can supply real behavior.
        /// </summary>
        public virtual void Add()
        {
        }

        public virtual void Copy()
        {
        }

        public virtual void Cut()
        {
        }

        public virtual void Delete()
        {
        }

        public virtual void Export()
        {
        }

        public virtual void Import()
        {
        }

        public virtual void Paste()
        {
        }

        public virtual void Redo()
        {
        }

        public virtual void ShowProperty()
        {
        }

        public virtual void Undo()
        {
        }

        public virtual bool CanAdd()
        {
            return false;
        }

        public virtual bool CanCopy()
        {
            return false;
        }

        public virtual bool CanCut()
        {
            return false;
        }

        public virtual bool CanDelete()
        {
            return false;
        }

        public virtual bool CanExport()
        {
            return false;
        }

        public virtual bool CanImport()
        {
            return false;
        }

        public virtual bool CanPaste()
        {
            return false;
        }

        public virtual bool CanRedo()
        {
            return false;
        }

        public virtual bool CanShowProperty()
        {
            return false;
        }

        public virtual bool CanUndo()
        {
            return false;
        }

        #endregion

        #region IEdit

        /// <summary>
        /// Sets the flag first, then enables the tree node, ECAM and the axis part in that order.
        /// Both parts must be non-null here.
        /// </summary>
        public virtual void Enable()
        {
            this.IsEnable = true;
            this.motionTreeNodeManager.EnableMotionNode();
            this.quamevikECAM.Enable();
            this.quamevikAxisSetting.Enable();
        }

        public virtual bool CanEnable()
        {
            // IsEnable starts true, so at first only Disable is offered. Each call to Enable or
            // Disable flips which one is offered.
            return !this.IsEnable;
        }

        public virtual void Disable()
        {
            // Mirrors Enable in the same order, clearing the flag first.
            this.IsEnable = false;
            this.motionTreeNodeManager.DisableMotionNode();
            this.quamevikECAM.Disable();
            this.quamevikAxisSetting.Disable();
        }

        public virtual bool CanDisable()
        {
            return this.IsEnable;
        }

        #endregion

        /// <summary>
        /// Each member is null-checked and then set to null, so a second Dispose skips them.
        /// Afterwards the QuamevikAxisSetting and QuamevikECAM properties return new instances,
        /// because their fields are null.
        /// </summary>
        public override void Dispose()
        {
            this.quamevikAxisSetting?.Dispose();
            this.quamevikAxisSetting = null;
            this.quamevikECAM?.Dispose();
            this.quamevikECAM = null;
            this.motionTreeNodeManager?.Dispose();
            this.motionTreeNodeManager = null;
            base.Dispose();
        }
    }
}
