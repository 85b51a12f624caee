/*
 * Holds the description of one API input or output parameter as settable values and lists;
 * ProgrammingApi keeps these in its input and output lists. The only derived value is
 * CanUseDecoration, which depends on the shift address list.
 */
using PelreLin.DranoVel.Tag.Type;

#region Using

using System;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;

#endregion

namespace PelreLin.DranoVel.Programming.Library.Api
{
    /// <summary>
    /// API函式的輸入及輸出參數
    /// </summary>
    public class ApiParameter
    {
        #region Member

        /// <summary>
        /// API輸入輸出參數名稱
        /// </summary>
        private string name;

        /// <summary>
        /// 說明
        /// </summary>
        private string comment;

        /// <summary>
        /// 可使用之IECType。
        /// ANY16需用到
        /// </summary>
        private BaseType iecAnyType;

        /// <summary>
        /// 接受Const宣告
        /// </summary>
        private bool allowConst;

        /// <summary>
        /// These lists start empty rather than null. The getters return the lists themselves, so
        /// callers fill them in place, and the setters replace them whole.
        /// </summary>
        private List<BaseType> acceptVarTypeList = new List<BaseType>();
        private List<string> acceptAddressList = new List<string>();
        private List<string> shiftAddressList = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public ApiParameter()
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
        /// True only when at least one shift address is listed. ShiftAddressList must not be set to
        /// null, since Count is read on it here.
        /// </summary>
        public bool CanUseDecoration
        {
            get
            {
                return this.shiftAddressList.Count != 0;

            }

        }
        public List<string> AcceptAddressList
        {
            get { return acceptAddressList; }
            set { acceptAddressList = value; }
        }

        public List<string> ShiftAddressList
        {
            get { return shiftAddressList; }
            set { shiftAddressList = value; }
        }

        public List<BaseType> AcceptVarTypeList
        {
            get { return acceptVarTypeList; }
            set { acceptVarTypeList = value; }
        }


        /// <summary>
        /// 說明
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// ANY類型
        /// </summary>
        public BaseType IecAnyType
        {
            get { return iecAnyType; }
            set { iecAnyType = value; }
        }

        /// <summary>
        /// 可使用Const
        /// </summary>
        public bool AllowConst
        {
            get { return allowConst; }
            set { allowConst = value; }
        }
        #endregion

        #region Method

        /// <summary>
        /// 驗證此Operand之address是否合法
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public Boolean IsValidAddress(String address)
        {
            //目前不做檢查。
            return true;
        }

        /// <summary>
        /// 驗證此Operand接受的Type是否合法
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public Boolean IsValidType(BaseType type)
        {
            //目前不做檢查。
            return true;
        }

        #endregion
    }
}
