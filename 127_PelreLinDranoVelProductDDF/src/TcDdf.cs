/*
 * Device-description subclass with base-delegating constructors and a static check classifying a
 * code by its leading four characters.
 */
using System;

using PelreLin.DranoVel.Product.DescriptionFile;

namespace PelreLin.DranoVel.Product.DDF
{
    public class TcDdf: DeviceDescription
    {
        // <summary>
        // 产品类别: 触摸屏类
        // </summary>
        private const string TC_PRODUCT_CLASS_CODE = "0002";
        
        public TcDdf(String path) : base(path)
        {
        }

        public TcDdf(String path, String version) : base(path, version)
        {
        }

        public static bool IsTcSeries(string qipCode)
        {
            bool isTcCode = false;
            // Only 16-character codes are checked; e.g. "0002" followed by twelve characters
            // yields true, any other length yields false.
            if (qipCode.Length == 16)
            {
                isTcCode = qipCode.Substring(0, 4) == TC_PRODUCT_CLASS_CODE;
            }
            return isTcCode;
        }
    }
}
