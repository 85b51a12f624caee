/*
 * Abstract base for every element of a converted ladder or FBD network. It holds identity (name,
 * type, local id, GUID), the variable text, parent and current block references, display text and
 * conversion status, and declares the operations each element kind must supply. Name, Comment and
 * Title are decoded from XML entities on every assignment. DataToString and GetCloumnCount provide
 * defaults that subclasses override, and CheckVariable holds the shared rename rule that the
 * subclasses' VarChange methods apply to their own text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Windows;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public abstract class IspConvertData
    {
        private string name;
        private string type;
        private int localID;
        private string variable;
        /// <summary>
        /// This value is exposed both as this public field and through ParentBlock, and the two
        /// always hold the same value.
        /// </summary>
        public object parentBlock;
        private object currentBlock;

        private string[] connectionPointIn;
        private string comment;
        private string title;

        private string globalId;
        private bool isFirstBranch;
        private bool active;

        /// <summary>
        /// 是否Mps Object儲存用
        /// </summary>
        private bool isMpsObj;

        public double Width
        {
            get;
            set;
        }
        public double Height
        {
            get;
            set;
        }
        public string Name
        {
            get { return name; }
            // Decoding happens on each assignment, so assigning '&amp;lt;' stores '&lt;', and
            // assigning that stored value again stores '<'.
            set { name = UnescapeXml(value); }
        }
        /// <summary>
        /// -1：尚未定義
        /// </summary>
        private double y = -1;
        /// <summary>
        /// Subclasses that declare their own Y hide this one, so a value set through a
        /// subclass-typed reference is not seen through an IspConvertData reference, which still
        /// reads -1.
        /// </summary>
        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public int LocalID
        {
            get
            {
                return localID;
            }
            set
            {
                localID = value;
            }
        }

        public string Variable
        {
            get
            {
                return variable;
            }
            set
            {
                variable = value;
            }
        }

        public object ParentBlock
        {
            get
            {
                return parentBlock;
            }
            set
            {
                parentBlock = value;
            }
        }
        public object CurrentBlock
        {
            get
            {
                return currentBlock;
            }
            set
            {
                currentBlock = value;
            }
        }
        public string[] ConnectionPointIn
        {
            get
            {
                return connectionPointIn;
            }
            set
            {
                connectionPointIn = value;
            }
        }
        public string Comment
        {
            get { return comment; }
            set { comment = UnescapeXml(value); }
        }

        public string Title
        {
            get { return title; }
            set { title = UnescapeXml(value); }
        }

        public string ConvertedStatus { get; set; }
        public string LastValue { get; set; }
        public string ConvertedErrorCode { get; set; }
        public string ConvertedRefColumnMsg { get; set; }
        public string ConvertedUnSupportedAPIName { get; set; }
        public string GlobalID
        {
            get { return globalId; }
            set { globalId = value; }
        }

        public bool IsFirstBranch
        {
            get { return isFirstBranch; }
            set { isFirstBranch = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public bool IsMpsObj
        {
            get { return isMpsObj; }
            set { isMpsObj = value; }
        }

        /// <summary>
        /// Every ResetClearFlag implementation shown sets this to false, and BranchData also clears
        /// it in each of its cells.
        /// </summary>
        public bool IsCreate { get; set; }

        public bool IsOutLink { get; set; }

        public abstract object[] GetParameters();

        public abstract string GetDataType();

        public abstract void OutPutXml(ref int longId, out ILDObject[] Output, Dictionary<string, int> apiNumberList);

        /// <summary>
        /// The default text is the runtime class name; contacts, coils, networks and others
        /// override it with their own code.
        /// </summary>
        public override string ToString()
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// The element as one '♋'-joined string, in the layout that LDWorkSheet.ParserNetworkData
        /// reads back: data type, ToString code, variable and GUID (contacts and coils).
        /// </summary>
        public virtual string DataToString()
        {
            return string.Join("♋", GetDataType(), ToString(), Variable, GlobalID);
        }

        /// <summary>
        /// The number of ladder columns the element takes.
        /// </summary>
        public virtual int GetCloumnCount(ProgrammingStructureLoader loader)
        {
            // The default is a single column; BranchData reports its ColumnCount instead.
            return 1;
        }

        public string UnescapeXml(string s)
        {
            string unxml = s;
            if (!String.IsNullOrEmpty(unxml))
            {
                // &amp; is decoded after the other entities so that one pass turns '&amp;lt;' into
                // '&lt;' rather than '<'. Null and empty input come back unchanged.
                unxml = unxml.Replace("&apos;", "'");
                unxml = unxml.Replace("&quot;", "\"");
                unxml = unxml.Replace("&gt;", ">");
                unxml = unxml.Replace("&lt;", "<");
                unxml = unxml.Replace("&amp;", "&");
            }
            return unxml;
        }

        public abstract void ResetClearFlag();

        /// <summary>
        /// ES於PLC刪除(取代)變數時執行的事件
        /// </summary>
        public abstract void VarChange(BaseType dataType, string OldVar, string NewVar);

        public abstract List<string> GetUsageVariables();

        /// <summary>
        /// ES於PLC刪除(取代)變數時，檢查與執行變數變更轉換
        /// </summary>
        public virtual bool CheckVariable(BaseType dataType, string Text, string oldName, string newName, out string NewText)
        {
            bool checkFlag = false;

            // Null text is treated as empty only for the substring checks below; Text itself stays
            // null.
            string checkText = (Text == null) ? string.Empty : Text;

            // An exact match replaces the whole text, so 'a' with old name 'a' and new name 'b'
            // gives 'b'.
            if (Text == oldName)
            {
                Text = Text.Replace(oldName, newName);
                checkFlag = true;
            }
            else if (dataType is ArrayType && checkText.Contains("[") && checkText.Contains("]"))
            {
                // For an array type the text is split on '[' and any piece equal to oldName is
                // swapped. Later pieces still carry ']' and the index, so normally only the base
                // name matches. For example, 'arr[3]' renamed from arr to tab splits into 'arr'
                // and '3]' and comes back as 'tab[3]'. The method returns true whenever both
                // brackets are present, even if nothing was renamed.
                var bfArray = checkText.Split('[');

                for (int i = 0; i < bfArray.Length; i++)
                {
                    if (bfArray[i] == oldName)
                        bfArray[i] = newName;
                }

                Text = string.Join("[", bfArray);

                checkFlag = true;
            }
            else if (!(dataType is ArrayType) && checkText.Contains("."))
            {
                // For a non-array type only the first dotted segment is compared, so 'motor.speed'
                // renamed from motor to pump gives 'pump.speed'. 'x.motor' is left unchanged but
                // still returns true.
                var bfArray = checkText.Split('.');
                if (bfArray.Length > 0)
                {
                    if (bfArray[0] == oldName)
                        bfArray[0] = newName;
                }

                Text = string.Join(".", bfArray);
                checkFlag = true;
            }

            // When no rule applies, NewText equals the input and the result is false.
            NewText = Text;
            return checkFlag;
        }
    }
}
