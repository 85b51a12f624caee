/*
 * Plain data holders that describe a CFC block and its pins: a CfcBlockInfo carries names,
 * comments, EN/ENO support flags and pin-editing options, plus an ordered list of CfcPinInfo
 * entries. Each CfcPinInfo carries a formal parameter, an expression, a direction and the data
 * types the pin accepts. Callers fill the blocks with AddPinInfo and fill the pins with
 * AddPinTypes.
 */
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;

namespace SolsaVel.Programming.CFC.Command
{
    public class CfcBlockInfo
    {
        #region Private Fields
        /// <summary>
        /// Pins are kept in the order AddPinInfo receives them, with no check for duplicates or
        /// null.
        /// </summary>
        private List<CfcPinInfo> pinlist = new List<CfcPinInfo>();
        #endregion Private Fields

        public string BlockName { get; set; } = string.Empty;
        public string InstanceName { get; set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        public string InstanceComment { get; set; } = string.Empty;

        public CfcBlockInfo()
        {
        }

        public bool CanEnSetVisible { get; set; }
        public bool IsCreateShownEn { get; set; }
        public bool IsSupportEn { get; set; }
        public bool IsSupportEno { get; set; }
        public CanInpinEditInfo CanEditInPin { get; set; }
        public bool IsAutoAddVars { get; set; }
        public VariableExpressionDefaultFormat VarExpDefaultFormat { get; set; }

        /// <summary>
        /// Exposes the live list rather than a snapshot, so enumerating it shows pins added later,
        /// and adding a pin during enumeration makes List's enumerator throw.
        /// </summary>
        public IEnumerable<CfcPinInfo> PinInfoList
        {
            get
            {
                return pinlist;
            }
        }

        public void AddPinInfo(CfcPinInfo pin)
        {
            pinlist.Add(pin);
        }
    }

    public class CfcPinInfo
    {
        #region Private Fields
        private List<BaseType> pinDataTypeList = new List<BaseType>();
        #endregion Private Fields

        public string FormalParameter {get;set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        public string Expression { get; set; } = string.Empty;
        public CfcPinInfo()
        {
        }

        /// <summary>
        /// Values are explicit; NotDefine (0) is what a new CfcPinInfo's PinAttr holds until it is
        /// assigned.
        /// </summary>
        public enum PinAttribute
        { 
            NotDefine =0,
            Input = 1,
            Inout = 2,
            Output = 3
        }
        public PinAttribute PinAttr { get; set; }

        public IEnumerable<BaseType> PinDataTypeList
        {
            get
            {
                return pinDataTypeList;
            }
        }

        public bool IsNegate { get; set; }
        public bool IsLabelPin { get; set; }

        /// <summary>
        /// Appends to the existing types and keeps duplicates; List.AddRange throws
        /// ArgumentNullException if types is null.
        /// </summary>
        public void AddPinTypes(IEnumerable<BaseType> types)
        {
            pinDataTypeList.AddRange(types);
        }
    }
}
