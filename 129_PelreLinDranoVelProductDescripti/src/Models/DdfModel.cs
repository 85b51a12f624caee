/*
 * Groups the sections parsed from one description file (file info, product, parameter,
 * communication, register, exception and a raw user-defined XML element) into one object whose
 * setters are internal, so only this assembly fills it after construction. The constructor fixes
 * only the firmware version, and DdfName is derived from the product section on every read.
 */
using System;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class DdfModel : IDataModel
    {
        public DdfModel(string fwver)
        {
            FWVer = fwver;
        }

        #region Properties

        /// <summary>
        /// File Description
        /// </summary>
        public FileModel File
        {
            get;
            internal set;
        }

        /// <summary>
        /// Product Section Information
        /// </summary>
        public ProductModel Product
        {
            get;
            internal set;
        }

        /// <summary>
        /// Parameter Section Information
        /// </summary>
        public ParameterModel Parameter
        {
            get;
            internal set;
        }

        /// <summary>
        /// Communication Section Information
        /// </summary>
        public CommunicationModel Communication
        {
            get;
            internal set;
        }
        
        public RegisterModel Register
        {
            get;
            internal set;
        }

        public ExceptionModel Exception
        {
            get;
            internal set;
        }

        public System.Xml.Linq.XElement UserDefine
        {
            get;
            internal set;
        }

        /// <summary>
        /// Built from the class-code prefix of Product.ProdClass followed by ProdCode with a
        /// leading "0x" removed in any case. For example, ProdCode "0x1A2B" gives prefix + "1A2B".
        /// Product and its ProdCode must be set before this is read.
        /// </summary>
        public string DdfName
        {
            get
            {
                var prefix = TypeHelper.ToProdClassCode(this.Product.ProdClass);
                var body = this.Product.ProdCode;
                //去掉0x開頭
                if (body.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                    body = body.Substring(2);

                return prefix + body;
            }
        }

        /// <summary>
        /// 韌體版本, 可能是比較老的版本
        /// </summary>
        public string FWVer
        {
            get;
            internal set;
        }

        #endregion
    }
}
