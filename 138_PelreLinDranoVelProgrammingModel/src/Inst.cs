using PelreLin.DranoVel.Programming.Utility;

namespace PelreLin.DranoVel.Programming.Model
{
    public class Inst : Part
    {
        /// <summary>
        /// 指令名称
        /// </summary>
        public string name;

        /// <summary>
        /// 参数
        /// </summary>
        public string varstr;

        /// <summary>
        /// 语句类型
        /// </summary>
        public int instType;

        /// <summary>
        /// 标记是否显示 EN ENO 端口
        /// </summary>
        public bool bShowEnEno;

        /// <summary>
        /// 标记是否有 EN ENO 端口
        /// </summary>
        public bool bHaveEnEno;

        /// <summary>
        /// 语句入口指标
        /// </summary>
        public int linkInIndex;
        ///<summary>
        ///语句出口指标
        /// </summary>
        public int linkOutIndex;

        bool bVarClicked = false;
        bool bNameClicked = false;

        public Inst() : base()
        {
        }


        public Inst CopyInst()
        {
            Inst newInst = null;
            return newInst;
        }
    };
}
