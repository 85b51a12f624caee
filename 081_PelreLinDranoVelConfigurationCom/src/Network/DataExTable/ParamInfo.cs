using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    /// <summary>
    /// 古老的物件結構
    /// </summary>
    [Serializable()]
    public class ParamInfo : ICloneable
    {
        /// <summary>
        /// 項目名稱
        /// </summary>
        public string Name;
        /// <summary>
        /// Number of the parameter in the description file (ParamN)
        /// </summary>
        public int Id;
        /// <summary>
        /// 數值所占Bit數
        /// </summary>
        public uint BitSize;
        /// <summary>
        /// 預設值
        /// </summary>
        public int DValue;
        /// <summary>
        /// 最小值
        /// </summary>
        public string Min;
        /// <summary>
        /// 最大值
        /// </summary>
        public string Max;
        /// <summary>
        /// 是否為清單
        /// </summary>
        public bool IsCombo;
        /// <summary>
        /// 目前數值
        /// </summary>
        public int CurrValue;
        /// <summary>
        /// 是否唯讀
        /// </summary>
        public bool ReadOnly;
        /// <summary>
        /// 清單文字
        /// </summary>
        public Dictionary<ushort, string> ValueArray;
        /// <summary>
        /// IClone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // This is true for ParamInfo itself because of its [Serializable] attribute. A
            // subclass without the attribute gets null from Clone.
            if (this.GetType().IsSerializable)
            {
                // This is a shallow copy. Value fields and the immutable strings are safe to
                // share, but the dictionary would be shared with the original.
                ParamInfo copy = (ParamInfo)this.MemberwiseClone();
                if (this.ValueArray != null)
                {
                    // The dictionary is copied so that edits to the clone's list do not change the
                    // original. A null ValueArray stays null in the copy.
                    copy.ValueArray = new Dictionary<ushort, string>(this.ValueArray);
                }
                return copy;
            }
            else
            {
                return null;
            }
        }
    }
}
