/*
 * Holds the boolean flags that tell an EIP data exchange table view which columns, sections and
 * settings to show, enable or lock, and can copy them with Clone. Each flag is read and written
 * through the ViewModelBase GetProperty and SetProperty helpers rather than a backing field, so no
 * fields are declared here. Clone creates a fresh instance of the runtime type and passes every
 * writable value-type, enum or string property through the new instance's setter, so the copy can
 * be changed without touching the original.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
    /// <summary>
    /// Implements ICloneable so one flag set can be copied and adjusted for another view. The
    /// public parameterless constructor is required because Clone creates the instance through
    /// Activator.
    /// </summary>
    public class EIPTableViewFactory : ViewModelBase, ICloneable
    {
        /// <summary>
        /// 設定是否顯示介面
        /// </summary>
        public EIPTableViewFactory()
        {
        }

        /// <summary>
        /// Every flag below follows the same pattern: a bool with no initial value set here, whose
        /// setter is also the only path Clone uses to copy it.
        /// </summary>
        public bool IsDisplayConnectionMode
        {
            get { return GetProperty(() => IsDisplayConnectionMode); }
            set { SetProperty(() => IsDisplayConnectionMode, value); }
        }

        public bool IsDisplayedWithTag
        {
            get { return GetProperty(() => IsDisplayedWithTag); }
            set { SetProperty(() => IsDisplayedWithTag, value); }
        }

        public bool IsDisplayedWithNoTag
        {
            get { return GetProperty(() => IsDisplayedWithNoTag); }
            set { SetProperty(() => IsDisplayedWithNoTag, value); }
        }

        public bool IsDisplayedWithDDFDevice
        {
            get { return GetProperty(() => IsDisplayedWithDDFDevice); }
            set { SetProperty(() => IsDisplayedWithDDFDevice, value); }
        }

        public bool IsTagUsable
        {
            get { return GetProperty(() => IsTagUsable); }
            set { SetProperty(() => IsTagUsable, value); }
        }

        /// <summary>
        /// Input, output and configure instances each have a pair of flags, one for Display and a
        /// separate one for Enable, so they can be set independently.
        /// </summary>
        public bool IsDisplayInputInstance
        {
            get { return GetProperty(() => IsDisplayInputInstance); }
            set { SetProperty(() => IsDisplayInputInstance, value); }
        }

        public bool IsEnableInputInstance
        {
            get { return GetProperty(() => IsEnableInputInstance); }
            set { SetProperty(() => IsEnableInputInstance, value); }
        }

        public bool IsDisplayOutputInstance
        {
            get { return GetProperty(() => IsDisplayOutputInstance); }
            set { SetProperty(() => IsDisplayOutputInstance, value); }
        }

        public bool IsEnableOutputInstance
        {
            get { return GetProperty(() => IsEnableOutputInstance); }
            set { SetProperty(() => IsEnableOutputInstance, value); }
        }

        public bool IsDisplayConfigureInstance
        {
            get { return GetProperty(() => IsDisplayConfigureInstance); }
            set { SetProperty(() => IsDisplayConfigureInstance, value); }
        }

        public bool IsEnableConfigureInstance
        {
            get { return GetProperty(() => IsEnableConfigureInstance); }
            set { SetProperty(() => IsEnableConfigureInstance, value); }
        }

        public bool IsDisplayPortSegementEnable
        {
            get { return GetProperty(() => IsDisplayPortSegementEnable); }
            set { SetProperty(() => IsDisplayPortSegementEnable, value); }
        }

        public bool IsDisplayPortNumber
        {
            get { return GetProperty(() => IsDisplayPortNumber); }
            set { SetProperty(() => IsDisplayPortNumber, value); }
        }

        public bool IsDisplayLinkAddress
        {
            get { return GetProperty(() => IsDisplayLinkAddress); }
            set { SetProperty(() => IsDisplayLinkAddress, value); }
        }

        public bool IsDisplayConnectionPathParameter
        {
            get { return GetProperty(() => IsDisplayConnectionPathParameter); }
            set { SetProperty(() => IsDisplayConnectionPathParameter, value); }
        }

        public bool IsDisplayTriggerMode
        {
            get { return GetProperty(() => IsDisplayTriggerMode); }
            set { SetProperty(() => IsDisplayTriggerMode, value); }
        }

        public bool IsDisplayTransportType
        {
            get { return GetProperty(() => IsDisplayTransportType); }
            set { SetProperty(() => IsDisplayTransportType, value); }
        }

        public bool IsDisplayConfigure
        {
            get { return GetProperty(() => IsDisplayConfigure); }
            set { SetProperty(() => IsDisplayConfigure, value); }
        }

        public bool IsDisplayConfigureSetting
        {
            get { return GetProperty(() => IsDisplayConfigureSetting); }
            set { SetProperty(() => IsDisplayConfigureSetting, value); }
        }

        public bool IsDisplayedCfgName
        {
            get { return GetProperty(() => IsDisplayedCfgName); }
            set { SetProperty(() => IsDisplayedCfgName, value); }
        }

        public bool IsDisplayedCfgDataType
        {
            get { return GetProperty(() => IsDisplayedCfgDataType); }
            set { SetProperty(() => IsDisplayedCfgDataType, value); }
        }

        public bool IsReadLengthReadOnly
        {
            get { return GetProperty(() => IsReadLengthReadOnly); }
            set { SetProperty(() => IsReadLengthReadOnly, value); }
        }

        public bool IsWriteLengthReadOnly
        {
            get { return GetProperty(() => IsWriteLengthReadOnly); }
            set { SetProperty(() => IsWriteLengthReadOnly, value); }
        }

        public bool IsDisplayTransferFormat
        {
            get { return GetProperty(() => IsDisplayTransferFormat); }
            set { SetProperty(() => IsDisplayTransferFormat, value); }
        }

        public bool IsDisplayReadRemoteTableView
        {
            get { return GetProperty(() => IsDisplayReadRemoteTableView); }
            set { SetProperty(() => IsDisplayReadRemoteTableView, value); }
        }

        public bool IsDisplayReadRemoteSettingView
        {
            get { return GetProperty(() => IsDisplayReadRemoteSettingView); }
            set { SetProperty(() => IsDisplayReadRemoteSettingView, value); }
        }

        public bool IsDisplayWriteRemoteTableView
        {
            get { return GetProperty(() => IsDisplayWriteRemoteTableView); }
            set { SetProperty(() => IsDisplayWriteRemoteTableView, value); }
        }

        public bool IsDisplayWriteRemoteSettingView
        {
            get { return GetProperty(() => IsDisplayWriteRemoteSettingView); }
            set { SetProperty(() => IsDisplayWriteRemoteSettingView, value); }
        }

        /// <summary>
        /// Returns a new object whose writable value-type, enum and string properties match this
        /// one; a property of any other type keeps the new instance's default. Exceptions are
        /// caught and discarded, so the result is null when the instance can't be created, and may
        /// be only partly filled when a later property fails.
        /// </summary>
        public object Clone()
        {
            object clonedObj = null;
            try
            {
                // GetType gives the runtime type, so a derived class is cloned as itself and must
                // also have a public parameterless constructor.
                Type sourceObjType = this.GetType();
                //將來源物件的類別，建立出一個新的實體給新物件.
                clonedObj = Activator.CreateInstance(sourceObjType);

                // NonPublic is included so that writable non-public properties are copied too;
                // inherited public properties also appear in this list.
                System.Reflection.PropertyInfo[] pis = sourceObjType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                foreach (System.Reflection.PropertyInfo pi in pis)
                {
                    // Get-only properties can't be assigned on the clone and are skipped.
                    if (!pi.CanWrite)
                    {
                        continue;
                    }
                    else
                    {
                        // Value types and enums copy by value and strings are immutable, so this
                        // branch leaves no shared mutable state between the two objects; IsEnum is
                        // already covered by IsValueType.
                        if (pi.PropertyType.IsValueType || pi.PropertyType.IsEnum || pi.PropertyType.Equals(typeof(System.String)))
                        {
                            if (pi.PropertyType.Equals(typeof(System.String)))
                            {
                                String str = pi.GetValue(this, null) as String;
                                // A null string is not written, so the clone keeps its own
                                // default.
                                if (str != null)
                                {
                                    string strNew = System.String.Copy(str);
                                    pi.SetValue(clonedObj, strNew, null);
                                }
                            }
                            else
                            {
                                // Covers every bool flag above: the boxed value read from this
                                // instance goes back through the clone's setter.
                                pi.SetValue(clonedObj, pi.GetValue(this, null), null);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Callers get an object and must cast it, checking for null first, since a failed
            // clone returns null instead of throwing.
            return clonedObj;
        }
    }
}
