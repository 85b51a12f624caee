/*
 * Holds four register-unit lists, split into read or write and local or remote, and turns the
 * first unit of a requested data type into address text. Each *FirstReg method searches one list
 * with Find and passes the hit to GetRegister. GetRegister picks one of three forms: a dot form, a
 * hexadecimal standard Modbus form or a device-name form. IsStandardRegister decides the middle
 * case through StandardRegisterTable.GetStandardModbusRegType. Clone copies all four lists through
 * DeepClone, which rebuilds each RegisterUnit by reflection over its writable properties.
 */
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Type = PelreLin.DranoVel.Product.DDF.Parser.Type;

namespace PelreLin.DIAStudio.Configuration.DataExchangeTable
{
    [Serializable]
    public class RegisterTables : ICloneable
    {
        /// <summary>
        /// Gets or sets the readLocalRegTableList.
        /// </summary>
        /// <value>The readLocalRegTableList.</value>
        private List<RegisterUnit> readLocalRegTableList;
        /// <summary>
        /// The getter returns the stored list itself, so a caller that adds or removes entries
        /// changes this table. The setter replaces the reference; a null list makes
        /// ReadLocalFirstReg throw, because that lookup has no null check.
        /// </summary>
        public List<RegisterUnit> ReadLocalRegTableList
        {
            get { return this.readLocalRegTableList; }
            set { this.readLocalRegTableList = value; }
        }

        /// <summary>
        /// Gets or sets the writeLocalRegTableList.
        /// </summary>
        /// <value>The writeLocalRegTableList.</value>
        private List<RegisterUnit> writeLocalRegTableList;
        public List<RegisterUnit> WriteLocalRegTableList
        {
            get { return this.writeLocalRegTableList; }
            set { this.writeLocalRegTableList = value; }
        }

        /// <summary>
        /// Gets or sets the readRemoteRegTableList.
        /// </summary>
        /// <value>The readRemoteRegTableList.</value>
        private List<RegisterUnit> readRemoteRegTableList;
        /// <summary>
        /// May be null: ReadRemoteFirstReg uses a null-conditional Find, so a null list yields null
        /// instead of an exception. WriteRemoteRegTableList below is handled the same way.
        /// </summary>
        public List<RegisterUnit> ReadRemoteRegTableList
        {
            get { return this.readRemoteRegTableList; }
            set { this.readRemoteRegTableList = value; }
        }

        /// <summary>
        /// Gets or sets the writeRemoteRegTableList.
        /// </summary>
        /// <value>The writeRemoteRegTableList.</value>
        private List<RegisterUnit> writeRemoteRegTableList;
        public List<RegisterUnit> WriteRemoteRegTableList
        {
            get { return this.writeRemoteRegTableList; }
            set { this.writeRemoteRegTableList = value; }
        }

        #region ICloneable 成员

        /// <summary>
        /// Builds a new instance and fills its four backing fields directly from DeepClone, so the
        /// copy owns new lists and new RegisterUnit objects. Adding to or removing from a copied
        /// list leaves the source untouched.
        /// </summary>
        public object Clone()
        {
            RegisterTables obj = new RegisterTables();

            // DeepClone returns null for null input, so a list that was never set stays null in
            // the copy.
            obj.readLocalRegTableList = this.DeepClone(this.readLocalRegTableList) as List<RegisterUnit>;
            obj.writeLocalRegTableList = this.DeepClone(this.writeLocalRegTableList) as List<RegisterUnit>;

            obj.readRemoteRegTableList = this.DeepClone(this.readRemoteRegTableList) as List<RegisterUnit>;
            obj.writeRemoteRegTableList = this.DeepClone(this.writeRemoteRegTableList) as List<RegisterUnit>;

            return obj;
        }

        /// <summary>
        /// Returns a copy only when opSource is exactly a List&lt;RegisterUnit&gt;. Null or any
        /// other object gives null. Exceptions from reflection or element construction are rethrown
        /// unchanged to the caller.
        /// </summary>
        public object DeepClone(object opSource)
        {
            object resultObj = null;
            //DeepCopy() 核心代碼區
            try
            {
                if (opSource == null) return null;

                //RegisterTable型別，這是兩個List，兩個list裡的每一個atom是regUnit
                if (opSource.GetType().Equals(typeof(List<RegisterUnit>)))
                {
                    List<RegisterUnit> sourceList = opSource as List<RegisterUnit>;
                    List<RegisterUnit> destinationList = new List<RegisterUnit>();

                    //複製Atom，atom是RegUnit
                    foreach (Object atom in sourceList)
                    {
                        Object newAtom = null;
                        // A null element throws here, and the exception propagates out of Clone.
                        System.Type eleType = atom.GetType();                        
                        //複製Atom，atom是RegUnit
                        newAtom = Activator.CreateInstance(eleType); //實體化
                        //複製RegUnit裡的所有變數
                        foreach (PropertyInfo pi in eleType.GetProperties(BindingFlags.Instance
                            | BindingFlags.NonPublic | BindingFlags.Public))
                        {
                            // Only properties with a setter are copied. Read-only properties, and
                            // any state not exposed as a property, keep whatever the constructor
                            // set.
                            if (pi.CanWrite)//可寫
                            {                                
                                // Value types, enums and strings can be assigned directly, because
                                // the copy cannot affect the source: value types are copied on
                                // assignment and strings are immutable.
                                if (pi.PropertyType.IsValueType || pi.PropertyType.IsEnum || pi.PropertyType.Equals(typeof(string)))
                                {//直接複製
                                    pi.SetValue(newAtom, pi.GetValue(atom, null), null);//（instance,值,參數陣列）
                                }
                                else
                                {
                                    object subAtom = pi.GetValue(atom, null);
                                    if (subAtom == null)
                                    {
                                        pi.SetValue(newAtom, null, null);
                                    }
                                    else if (pi.PropertyType.Equals(typeof(RegisterUnit.DotRangeInfo)))
                                    {
                                        // DotRangeInfo gets a fresh object holding the same
                                        // LowerBound and UpperBound, so editing the bounds on a
                                        // clone does not change the source unit.
                                        RegisterUnit.DotRangeInfo dotRange = pi.GetValue(atom, null) as RegisterUnit.DotRangeInfo;

                                        RegisterUnit.DotRangeInfo newDotRangeInfo = new RegisterUnit.DotRangeInfo();
                                        newDotRangeInfo.LowerBound = dotRange.LowerBound;
                                        newDotRangeInfo.UpperBound = dotRange.UpperBound;

                                        pi.SetValue(newAtom, newDotRangeInfo, null);
                                    }
                                    else//繼續複製
                                    {
                                        // Any other reference-typed property is assigned the same
                                        // object, so source and clone share it.
                                        pi.SetValue(newAtom, subAtom, null);
                                    }
                                }
                            }
                        }//個別變數複製完成
                        destinationList.Add(newAtom as RegisterUnit);
                    }//Atom複製完成
                    resultObj = destinationList;
                }//RegisterTable複製完成
            }
            catch (Exception err)
            {
                throw err;
            }

            return resultObj;
        }

        /// <summary>
        /// 拿到該RegTable裡第一個該類型的暫存器位址，回傳要改的
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public string ReadLocalFirstReg(Type dataType)
        {
            // Find returns the first unit whose Type matches, so list order decides the result.
            // For example, in the AH common read list built by StandardRegisterTable, the first
            // BIT unit is the X bit unit. No offset value is passed, so the address comes from
            // DeviceStart.
            RegisterUnit getReg = readLocalRegTableList.Find(regTable => regTable.Type == dataType);
            if (getReg != null)
            {
                return GetRegister(getReg);
            }
            return null;
        }

        public string WriteLocalFirstReg(Type dataType)
        {
            RegisterUnit getReg = writeLocalRegTableList.Find(regTable => regTable.Type == dataType);
            if (getReg != null)
            {
                return GetRegister(getReg);
            }
            return null;
        }

        /// <summary>
        /// The optional value is forwarded to GetRegister. It affects the result only for units
        /// that are neither dot-capable nor standard Modbus names.
        /// </summary>
        public string ReadRemoteFirstReg(Type dataType, string value=null)
        {
            RegisterUnit getReg = readRemoteRegTableList?.Find(regTable => regTable.Type == dataType);
            if (getReg != null)
            {
                return GetRegister(getReg, value);
            }
            return null;
        }

        public string WriteRemoteFirstReg(Type dataType, string value=null)
        {
            RegisterUnit getReg = writeRemoteRegTableList?.Find(regTable => regTable.Type == dataType);
            if (getReg != null)
            {
                return GetRegister(getReg,value);
            }
            return null;
        }

        /// <summary>
        /// 輸入暫存器格子，輸出該暫存器實際位址
        /// </summary>
        /// <param name="reg">輸入暫存器格子</param>
        /// <param name="value">暫存器格式Dec(調整表格偏移量)</param>
        /// <returns></returns>
        public string GetRegister(RegisterUnit reg, string value=null)
        {
            // The branches are checked in a fixed order: CanDot first, then a standard register
            // name, then everything else. A standard unit with CanDot set therefore gets the dot
            // form, and value is ignored in the first two branches.
            StringBuilder registerAddress = new StringBuilder();
            
            if (reg.CanDot)//可dot的話輸出是 0.00的形式
            {
              // The address joins DeviceStart and the lower dot bound with a period. For example,
              // DeviceStart 100 and LowerBound 0 give "100.0" before GetDeviceNameWithAddress is
              // applied.
              registerAddress.Append(reg.DeviceStart.ToString()).Append(".").Append(reg.DotRange.LowerBound.ToString());
             
              return RegisterUnit.GetDeviceNameWithAddress(reg, registerAddress.ToString());
            }
            else if(IsStandardRegister(reg.DeviceName))//Modbus_Standard Model
            {
                if (reg.InputBase == InputBase.HEXADECIMAL)
                {
                    // {0:X} writes DeviceStart as uppercase hex with no prefix or device name. For
                    // example, 255 gives "FF".
                    registerAddress.Append(string.Format("{0:X}", reg.DeviceStart));
                    return registerAddress.ToString();
                }
            }
            else
            {
                if (value != null)//if AHXX有offset
                {
                    // The caller's value replaces DeviceStart as the address text and is used as
                    // given.
                    registerAddress.Append(value);
                    return RegisterUnit.GetDeviceNameWithAddress(reg, registerAddress.ToString());
                }
                else//if not have offset
                {
                    registerAddress.Append(reg.DeviceStart.ToString());
                    return RegisterUnit.GetDeviceNameWithAddress(reg, registerAddress.ToString());
                }
            }
            // Reached only by a standard register whose InputBase is not HEXADECIMAL. Nothing has
            // been appended then, so an empty string is returned.
            return registerAddress.ToString();
        }

        //判斷是不是標準的暫存器Type ex:StandardModbus.MODBUS_Register_Hex
        public bool IsStandardRegister( string regName)
        {
            // True only when regName equals a StandardModbus member name exactly and that member
            // is not INVAILD. A null name gives false, because GetStandardModbusRegType returns
            // INVAILD for null.
            bool isStandardRegister = false;
            //判斷是不是標準的暫存器Type
            if (StandardRegisterTable.GetStandardModbusRegType(regName) != StandardModbus.INVAILD)
            {
                isStandardRegister = true;
            }
            return isStandardRegister;
        }
        #endregion
    }
}
