using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.InitialValue
{
    /// <summary>
    /// struct類型的初始值
    /// </summary>
    public class StructValue : BaseInitialValue
    {
        private List<StructMemberValue> structValue = new List<StructMemberValue>();

        #region Instance

        /// <summary>
        /// Initializes a new instance of the <see cref="StructValue"/> class.
        /// </summary>
        public StructValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructValue"/> class
        /// </summary>
        /// <param name="copy">class copy</param>
        public StructValue(StructValue copy)
        {
            foreach (var value in copy.structValue)
            {
                this.structValue.Add(value.DeepCopy());
            }
        }

        #endregion

        /// <summary>
        /// Gets <see cref="structValue"/>.
        /// </summary>
        public List<StructMemberValue> StructValueList
        {
            get
            {
                return this.structValue;
            }
        }

        /// <summary>
        /// 加入MemberVariable的初始值
        /// </summary>
        /// <param name="memberValue">Struct Member Value</param>
        public void AddStructMemberValue(StructMemberValue memberValue)
        {
            this.structValue.Add(memberValue);
        }

        /// <summary>
        /// 表示此ST Object的字串
        /// </summary>
        /// <returns>String value</returns>
        public override string ToString()
        {
            // Renders IEC struct text, for example members a=1 and b=2 give "(a := 1, b := 2)".
            int nullInitialMemberCount = 0;
            string structInitialString = string.Empty;
            structInitialString += "(";
            foreach (StructMemberValue memberValue in this.structValue)
            {
                // A member with an empty rendering opens a nested "(" that is closed after the
                // last member.
                if (string.IsNullOrEmpty(memberValue.MemberValue.ToString()))
                {
                    structInitialString += memberValue.Member + " := (";
                    nullInitialMemberCount++;
                }
                else if (this.structValue.Last() == memberValue)
                {
                    structInitialString += memberValue.Member + " := " + memberValue.MemberValue.ToString() + ")";
                    if (nullInitialMemberCount > 0)
                    {
                        for (int i = 0; i < nullInitialMemberCount; i++)
                        {
                            structInitialString += ")";
                        }
                    }
                }
                else
                {
                    structInitialString += memberValue.Member + " := " + memberValue.MemberValue.ToString() + ", ";
                }
            }
           
            // With no members, or an empty last member, the closing parentheses are added here.
            if (this.structValue.Count == 0 || string.IsNullOrEmpty(this.structValue.Last().MemberValue.ToString()))
            {
                structInitialString += new string(')', nullInitialMemberCount + 1);
            }

            return structInitialString;
        }

        /// <summary>
        /// 轉換成XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void AppendXml(XElement source)
        {
            XElement structValueElement = new XElement(PLCopenXMLTag.StructValue);

            foreach (StructMemberValue memberValue in this.structValue)
            {
                // StructMemberValue.AppendXml adds the member's value element directly.
                memberValue.AppendXml(structValueElement);
            }

            source.Add(structValueElement);
        }

        /// <summary>
        /// 解析來自XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// 複製一個新的物件
        /// </summary>
        /// <returns>複製新的物件參考</returns>
        public override BaseInitialValue DeepCopy()
        {
            return new StructValue(this);
        }
    }
}
