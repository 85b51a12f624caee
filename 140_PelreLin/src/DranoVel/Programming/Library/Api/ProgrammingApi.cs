using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Library.Api
{
    /// <summary>
    /// API
    /// </summary>
    public class ProgrammingApi
    {
        #region Members

        /// <summary>
        /// Api編號，目前供XMLReader填入時使用
        /// </summary>
        private int number;

        /// <summary>
        /// 編譯後 API 編號
        /// </summary>
        private int compilerApiNumber;


        /// <summary>
        /// API名稱
        /// </summary>
        private string name;

        /// <summary>
        /// 類型
        /// </summary>
        private string type;

        /// <summary>
        /// KeyValue for manual
        /// </summary>
        private string manualKey;

        /// <summary>
        /// API Il Code
        /// </summary>
        private string ilCode;

        /// <summary>
        /// 此為Pulse表示符。如true時，在ST語法，只接受"True"
        /// </summary>
        private Boolean pulse;

        /// <summary>
        /// API回傳值
        /// </summary>
        private ApiParameter returnVariable;

        /// <summary>
        /// API說明
        /// </summary>
        private string comment;

        /// <summary>
        /// 無條件執行
        /// </summary>
        private bool enEno;


        /// <summary>
        /// 內函數且不受元件條件限制
        /// </summary>
        private bool alwaysCanExecute;

        /// <summary>
        /// 元件類型
        /// </summary>
        private string deviceType;

        /// <summary>
        /// 輸入變數清單
        /// </summary>
        private List<ApiParameter> inputVariableList = new List<ApiParameter>();

        /// <summary>
        /// 輸出變數清單
        /// </summary>
        private List<ApiParameter> outputVariableList = new List<ApiParameter>();

        private bool isIecStandard;

        private bool varinAppend;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgrammingApi()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// API名稱
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }

        }

        /// <summary>
        /// FB lr FC
        /// </summary>
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// API Number
        /// </summary>
        public int Number
        {
            get { return number; }
            set { number = value; }
        }


        /// <summary>
        /// 編譯後 API 編號
        /// </summary>
        public int CompilerApiNumber
        {
            get { return this.compilerApiNumber; }
            set { this.compilerApiNumber = value; }
        }
        /// <summary>
        /// KeyValue for manual
        /// </summary>
        public string ManualKey
        {
            get { return manualKey; }
            set { manualKey = value; }
        }

        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public string IlCode
        {
            get { return ilCode; }
            set { ilCode = value; }
        }

        /// <summary>
        /// API說明
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Pulse
        /// </summary>
        public Boolean Pulse
        {
            get { return pulse; }
            set { pulse = value; }
        }

        public bool EnEno
        {
            get { return enEno; }
            set { enEno = value; }
        }

        public bool AlwaysCanExecute
        {
            get { return alwaysCanExecute; }
            set { alwaysCanExecute = value; }
        }

        /// <summary>
        /// 輸入變數清單
        /// </summary>
        public List<ApiParameter> InputVariableList
        {
            get { return inputVariableList; }
            set { inputVariableList = value; }
        }

        /// <summary>
        /// 輸出變數清單
        /// </summary>
        public List<ApiParameter> OutputVariableList
        {
            get { return outputVariableList; }
            set { outputVariableList = value; }
        }

        /// <summary>
        /// API 回傳值
        /// </summary>
        public ApiParameter ReturnVariable
        {
            get { return returnVariable; }
            set { returnVariable = value; }
        }

        /// <summary>
        /// 屬性是否轉換過
        /// </summary>
        public bool IsIecStandard
        {
            get { return isIecStandard; }
            set { isIecStandard = value; }
        }
        /// <summary>
        /// varin變數個數
        /// </summary>
        public bool VarinAppend{
            get { return varinAppend; }
            set { varinAppend = value; }
        }

        #endregion
    }
}
