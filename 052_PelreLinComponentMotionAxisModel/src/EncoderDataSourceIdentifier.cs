/*
 * Observable holder of an identifier name and the data types it may carry; the list is exposed
 * read-only, and only subclasses fill the protected backing list, which starts empty.
 */
using SolsaVel.Common.Utility;
using PelreLin.Component.Motion.Axis.Model.EnumDef;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 可選為編碼器來需參數物件。
    /// </summary>
    public class EncoderDataSourceIdentifier : PropertyObservable
    {
        public ReferenceString Identifier { get; } = new ReferenceString();

        public IEnumerable<DataTypeDef> SupportDataTypeList { get { return this._SupportDataTypeList; } }

        protected List<DataTypeDef> _SupportDataTypeList = new List<DataTypeDef> { };

        public EncoderDataSourceIdentifier()
        {

        }
    }
}
