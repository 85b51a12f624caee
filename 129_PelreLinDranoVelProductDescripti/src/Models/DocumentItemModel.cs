/*
 * Holds one document entry with its raw type codes. DocumentType, ExtFileProtocolType and
 * WorkingMode convert Type, ProtocolType and WorkMode through TypeHelper on every read, so they
 * follow later changes to the raw values. All setters are internal, so entries are filled inside
 * this assembly after the empty constructor runs.
 */
using PDFile = PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using System.CodeDom.Compiler;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class DocumentItemModel : IDataModel
    {
        public DocumentItemModel()
        { 
        }

        public DocumentType DocumentType => TypeHelper.ToDocumentType(Type);
        public ExtFileProtocolType ExtFileProtocolType => TypeHelper.ToProtocolType(ProtocolType);
        public WorkingMode WorkingMode => TypeHelper.ToWorkMode(WorkMode);
        public int ItemId
        {
            get;
            internal set;
        }

        public string Title
        {
            get;
            internal set;
        }

        public string Version
        {
            get;
            internal set;
        }

        /// <summary>
        /// Raw code behind DocumentType; only the converted property is typed.
        /// </summary>
        public int Type
        {
            get;
            internal set;
        }

        /// <summary>
        /// 正常情況下（內部儲存）應為數字
        /// 但在DDF中有中文
        /// </summary>
        public int? ProtocolType
        {
            get;
            internal set;
        }

        public string WorkMode
        {
            get;
            internal set;
        }

        public string AppSeries
        {
            get;
            internal set;
        }
    }
}
