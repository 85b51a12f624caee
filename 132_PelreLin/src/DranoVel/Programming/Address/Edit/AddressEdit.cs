/*
 * Holds one PLC address's editable value as text and keeps it in step with its undo history, its
 * AddressEditLight and its UI binding. ActualValue is the stored value: a write that changes it
 * goes through its setter, which either records a SetActualValueUndoableAction or writes the
 * field, then raises ProjectModified and property notifications. EditValue is the displayed value:
 * in 32-bit mode, word-sized addresses show this edit and NextEdit merged into one 32-bit number,
 * and writes to it are split back across both. Instances are chained through NextEdit and placed
 * into rows by AddressEditCollection, which sets AddressEditLight, NextEdit and UndoActionManager
 * for these paths.
 */
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Xml.Linq;
using System.Windows;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Address.Edit
{
    /// <summary>
    /// Every Edit contain <see cref="AddressName"/> <see cref="AddressInfo"/> and <see cref="ActualValue"/>
    /// <see cref="AddressName"/> is the Edit's instance name, such as X0,X1,Y10,Y20...
    ///<see cref="ActualValue"/> is the Edit's value
    /// </summary>
    public class AddressEdit : ViewModelBase, IDisposable
    {
        #region 數據

        /// <summary>
        /// This Edit's instance name, such as X0,X1,Y10,Y20...
        /// </summary>
        private string addressName;

        /// <summary>
        /// The original edit value in memory
        /// </summary>
        private string actualValue;

        /// <summary>
        /// Display mode, set only by SwitchEditBit; in EditValue it decides whether W and XW
        /// addresses are shown as a merged 32-bit value or as their own value.
        /// </summary>
        private EditDisplayBit currentBitSize;
        private bool disposed;
        #endregion 數據

        /// <summary>
        /// Required by <see cref="Programming.Address.Edit.AddressEditStatusAgent"/> to get Project modified notification
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Set by AddressEditCollection to "Column" plus the address number mod 10 for real edits,
        /// or plus the slot index for "Unused" placeholders.
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// Next Edit instance for parsing LocE format, nullable
        /// </summary>
        public AddressEdit NextEdit { get; set; }

        /// <summary>
        /// 該Edit對應的<see cref="Edit.AddressEditLight"/>
        /// </summary>
        public AddressEditLight AddressEditLight { get; set; }

        /// <summary>
        /// The row that holds this edit
        /// </summary>
        public AddressEditRow BelongingRow { get; set; }

        /// <summary>
        /// True if the address in Comment Edit View 's editbox is available
        /// </summary>
        public bool CanBeUse { get; private set; }

        /// <summary>
        /// Reflect to UI interface
        /// </summary>
        public string AddressName
        {
            get { return addressName; }
            set { addressName = value; }
        }

        /// <summary>
        /// SizeUnit for encodeing or decoding
        /// </summary>
        public SizeUnit SizeUnit { get; set; }

        /// <summary>
        /// Address's common data, it's belong to a group defined by PLC's Market
        /// </summary>
        public AddressInfo AddressInfo { get; set; }

        /// <summary>
        /// For UI Comment Edit View displayed on datagrid by a converter <see cref="EditValueConverter"/>
        /// </summary>
        public string EditValue
        {
            // Only a 32-bit display of a W or XW address is merged with NextEdit; every other
            // combination, including a null AddressInfo, shows the stored value unchanged.
            get
            {
                if (currentBitSize == EditDisplayBit.Bit32)
                {
                    if (this.AddressInfo?.SizeUnit == SizeUnit.W || this.AddressInfo?.SizeUnit == SizeUnit.XW)
                    {
                        return CombineEditTo32Bit();
                    }
                    else
                    {
                        return actualValue;
                    }
                }
                else
                {
                    return actualValue;
                }
            }
            set
            {
                // A null write is ignored in every branch, so neither the value nor any
                // notification changes; W or XW addresses in 32-bit mode go through ParseEditValue
                // so the number is split across this edit and NextEdit.
                if (currentBitSize == EditDisplayBit.Bit32)
                {
                    if (this.AddressInfo?.SizeUnit == SizeUnit.W || this.AddressInfo?.SizeUnit == SizeUnit.XW)
                    {
                        if (value == null)
                        {
                            return;
                        }
                        ParseEditValue(value);
                    }
                    else
                    {
                        if (value == null)
                        {
                            return;
                        }
                        ActualValue = value;
                    }
                }
                else
                {
                    if (value == null)
                    {
                        return;
                    }
                    ActualValue = value;
                }
                // Raised after any non-null write, even when ActualValue's setter found the value
                // unchanged, so bound views re-read it.
                base.RaisePropertyChanged("ActualValue");
            }
        }

        /// <summary>
        /// For UI binding and XML serialization
        /// </summary>
        public string ActualValue
        {
            get
            {
                return actualValue;
            }
            set
            {
                // Null is stored as "0", so actualValue is never null after a write through this
                // setter.
                var tempValue = value is null ? "0" : value;

                // An unchanged value skips undo, ProjectModified and the ActualValue notification;
                // only EditValue is raised below.
                if (actualValue != tempValue)
                {
                    // While an undo manager is present and idle, the change becomes a
                    // SetActualValueUndoableAction and the field is not written here; the field is
                    // written on the else path, taken when no manager is set or when an action is
                    // running, such as that action's ExecuteCore or UnExecuteCore setting
                    // ActualValue again.
                    if(UndoActionManager != null && !UndoActionManager.ActionIsExecuting)
                    {
                        UndoActionManager.RecordAction(new SetActualValueUndoableAction(this, tempValue));
                    }
                    else
                    {
                        actualValue = tempValue;
                    }                    

                    // The args start their call stack with this address's name, and
                    // AddressEditCollection and AddressEditManager pass them on unchanged; this
                    // runs on both the recorded and the direct path.
                    ProjectModifiedEventArgs projectModifiedEventArgs = new ProjectModifiedEventArgs(false);
                    projectModifiedEventArgs.AddIntoCallStack(AddressName);
                    this.ProjectModified?.Invoke(this, projectModifiedEventArgs);
                    base.RaisePropertyChanged("ActualValue");
                }
                base.RaisePropertyChanged("EditValue");
            }
        }

        public UndoableActionManager UndoActionManager { get; set; }

        /// <summary>
        /// With true the edit starts at "0", is usable and mirrors its value changes into
        /// AddressEditLight; with false it is an "Unused" placeholder that pads a row and has no
        /// such mirroring.
        /// </summary>
        public AddressEdit(bool initialContentOrNot)
        {
            if (initialContentOrNot)
            {
                actualValue = "0";
                CanBeUse = true;
                this.PropertyChanged += EditPropertyChanged;
            }
            else
            {
                actualValue = "Unused";
                CanBeUse = false;
            }
        }
        /// <summary>
        /// Builds the 32-bit display value by encoding this edit's and NextEdit's values as byte
        /// arrays, keeping the first two bytes of each, and decoding those four bytes as one signed
        /// 32-bit number. Without NextEdit the second half comes from "0". When addressName is null
        /// but NextEdit is set, the result is "0".
        /// </summary>
        private string CombineEditTo32Bit()
        {
            if (addressName != null && NextEdit != null)
            {
                System.Byte[] firstPartBytes;
                System.Byte[] secondPartBytes;
                BitSize currentBitSizeEnum;

                // The display enum is mapped to BitSize by member name; the getter calls this only
                // in Bit32 mode, so both halves are encoded as 32-bit values before their first
                // two bytes are kept.
                Enum.TryParse(currentBitSize.ToString(), out currentBitSizeEnum);
                Conversion.TrySingedDecimalToByteArray(this.ActualValue, currentBitSizeEnum, out firstPartBytes);
                Conversion.TrySingedDecimalToByteArray(this.NextEdit.ActualValue, currentBitSizeEnum, out secondPartBytes);

                String OutVal;
                Conversion.TryByteArrayToSingedDecimal(new[] { firstPartBytes[0], firstPartBytes[1], secondPartBytes[0], secondPartBytes[1] }, BitSize.Bit32, out OutVal);

                return OutVal;
            }
            else if (NextEdit == null)
            {
                System.Byte[] firstPartBytes;
                System.Byte[] secondPartBytes;
                BitSize currentBitSizeEnum;

                Enum.TryParse(currentBitSize.ToString(), out currentBitSizeEnum);
                Conversion.TrySingedDecimalToByteArray(this.ActualValue, currentBitSizeEnum, out firstPartBytes);
                Conversion.TrySingedDecimalToByteArray("0", currentBitSizeEnum, out secondPartBytes);

                String OutVal;
                Conversion.TryByteArrayToSingedDecimal(new[] { firstPartBytes[0], firstPartBytes[1], secondPartBytes[0], secondPartBytes[1] }, BitSize.Bit32, out OutVal);

                return OutVal;
            }
            else
            {
                return "0";
            }
        }
        /// <summary>
        /// Subscribed to this edit's own PropertyChanged by the usable-edit constructor; copies
        /// each new ActualValue into AddressEditLight, which is what AddressEditCollection writes
        /// to XML.
        /// </summary>
        private void EditPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActualValue")
            {
                if (this.AddressEditLight != null)
                {
                    this.AddressEditLight.ActualValue = this.ActualValue;
                }                
            }
        }
        /// <summary>
        /// In Bit32 mode with a NextEdit, the text is encoded as a signed 32-bit number; bytes 2–3
        /// are decoded as a 16-bit value into NextEdit, then bytes 0–1 into this edit, each through
        /// ActualValue so both get undo and change events. Text that fails to encode leaves both
        /// edits unchanged. Without NextEdit the text is stored as is.
        /// </summary>
        private void ParseEditValue(string editValue)
        {
            switch (currentBitSize)
            {
                case EditDisplayBit.Bit16:
                    this.ActualValue = editValue;
                    break;

                case EditDisplayBit.Bit32:
                    if (NextEdit != null)
                    {
                        System.Byte[] bytearray;
                        if (Conversion.TrySingedDecimalToByteArray(editValue, BitSize.Bit32, out bytearray))
                        {
                            var SecondPart = new[] { bytearray[2], bytearray[3] };
                            var FirstPart = new[] { bytearray[0], bytearray[1] };
                            String OutVal;
                            Conversion.TryByteArrayToSingedDecimal(SecondPart, BitSize.Bit16, out OutVal);
                            NextEdit.ActualValue = OutVal;
                            Conversion.TryByteArrayToSingedDecimal(FirstPart, BitSize.Bit16, out OutVal);
                            this.ActualValue = OutVal;
                        }
                    }
                    else
                    {
                        this.ActualValue = editValue;
                    }
                    break;
            }
        }
        /// <summary>
        /// Stores the new mode and raises EditValue so a bound grid re-reads the value through the
        /// merged or the plain path.
        /// </summary>
        public void SwitchEditBit(EditDisplayBit bitSize)
        {
            this.currentBitSize = bitSize;
            base.RaisePropertyChanged("EditValue");
        }
        /// <summary>
        /// Goes through ActualValue, so a reset is undoable and raises ProjectModified when the
        /// value was not already "0"; an empty value is left as is.
        /// </summary>
        public void ResetValue()
        {
            if (!String.IsNullOrEmpty(this.actualValue))
            {
                this.ActualValue = "0";
            }
        }
        /// <summary>
        /// AddressEditCollection attaches this to NextEdit's PropertyChanged, so a change in the
        /// following address refreshes this edit's EditValue, whose 32-bit form includes that
        /// address.
        /// </summary>
        public void NextEditPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActualValue")
            {
                base.RaisePropertyChanged("EditValue");
            }
        }

        /// <summary>
        /// Serialize AddressName as attribute to child element 
        /// if <see cref="ActualValue"/> is not null or empty or not wheather zero then append XML string else not append
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // Only values other than empty and "0" are written, so a fresh edit adds nothing; the
            // element carries the name and the stored value, not the merged one.
            if (!String.IsNullOrEmpty(this.ActualValue) && ActualValue != "0")
            {
                XElement element = new XElement("Address");
                element.Add(new XAttribute("Name", this.addressName));
                element.Add(new XAttribute("EditValue", this.actualValue));
                source.Add(element);
            }
        }

        /// <summary>
        /// Parse xml to <see cref="AddressEdit"/>
        /// </summary>
        /// <param name="source"></param>
        public void ParseXml(XElement source)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls do nothing; only an explicit Dispose detaches the handlers on this edit
        /// and on NextEdit and drops the references to info, light, next edit and row, while the
        /// finalizer path just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.PropertyChanged -= EditPropertyChanged;
                if (this.NextEdit != null)
                {
                    this.NextEdit.PropertyChanged -= NextEditPropertyChanged;
                }
                
                this.AddressInfo = null;
                this.AddressEditLight = null;
                this.NextEdit = null;
                this.BelongingRow = null;
            }
            disposed = true;
        }

        ~AddressEdit()
        {
            this.Dispose(false);
        }
    }
}
