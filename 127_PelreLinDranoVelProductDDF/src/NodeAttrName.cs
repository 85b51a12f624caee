using System;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// XML Node's Attribute Name.
    /// </summary>
    internal static class NodeAttrName
    {
        /// <summary>
        /// Product Cate Name.
        /// </summary>
        public static readonly string Prodcate = "ProdCate";
        /// <summary>
        /// Series Name.
        /// </summary>
        public static readonly string Series = "Series";
        /// <summary>
        /// Device Name.
        /// </summary>
        public static readonly string Device = "Device";
        /// <summary>
        /// Product Class
        /// </summary>
        public static readonly string Prodclass = "ProdClass";
        /// <summary>
        /// Product Class code.
        /// </summary>
        public static readonly string Prodclasscode = "ProdClassCode";
        /// <summary>
        /// Product Code
        /// </summary>
        public static readonly string Prodcode = "ProdCode";
        /// <summary>
        /// Product Type.
        /// </summary>
        public static readonly string Prodtype = "ProdType";
        /// <summary>
        /// Node Type.
        /// </summary>
        public static readonly string Nodetype = "NodeType";
        /// <summary>
        /// Product Function
        /// </summary>
        public static readonly string Prodfuncname = "ProdFuncName";
        /// <summary>
        /// Ser_num is used to mark this product's Product type + Product Code.
        /// </summary>
        public static readonly string Serialnumber = "SerialNumber";
        /// <summary>
        /// Latest ddf version's number for certain product.
        /// </summary>
        public static readonly string Latestver = "LatestVer";
        /// <summary>
        /// Name.
        /// </summary>
        public static readonly string Name = "Name";
        /// <summary>
        /// SubSeries.
        /// </summary>
        public static readonly string Subseries = "Subseries";
        /// <summary>
        /// Document node.
        /// </summary>
        public static readonly string Document = "Document";
    }
}
