namespace PelreLin.DranoVel.Programming.Utility.SyntaxToken
{
    using System.Collections.Generic;

    /// <summary>
    /// 函式資訊Token。
    /// </summary>
    public class StFuncInfo
    {
        /// <summary>
        /// 函式名稱Token。
        /// </summary>
        private StToken main;

        /// <summary>
        /// 函式參數形式Token清單。
        /// </summary>
        private List<StToken> parameterList;

        /// <summary>
        /// Initializes a new instance of the <see cref="StFuncInfo"/> class.
        /// </summary>
        /// <param name="main">函式名稱Token。</param>
        /// <param name="parameterList">函式參數形式Token清單。</param>
        public StFuncInfo(StToken main, List<StToken> parameterList)
        {
            // Both values are stored as given, so ParameterList returns the caller's own list
            // object and may be null.
            this.main = main;
            this.parameterList = parameterList;
        }

        /// <summary>
        /// 取得函式名稱Token。
        /// </summary>
        public StToken Main
        {
            get
            {
                return this.main;
            }
        }

        /// <summary>
        /// 取得函式參數形式Token清單。
        /// </summary>
        public List<StToken> ParameterList
        {
            get
            {
                return this.parameterList;
            }
        }
    }
}
