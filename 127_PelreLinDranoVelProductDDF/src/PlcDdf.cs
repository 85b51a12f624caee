using PelreLin.DranoVel.Product.DescriptionFile.Models;

namespace PelreLin.DranoVel.Product.DDF
{
    public class PlcDdf : DeviceDescription
    {
        #region Properties

        /// <summary>
        /// This hides the base property, so code holding the object as DeviceDescription or
        /// IDeviceDescription still gets the base model.
        /// </summary>
        public new UserDefinePlcModel UserDefine { get; private set; }

        #endregion Properties

        /// <summary>
        /// 建構式
        /// 由DDF file檔名找到QIP，設定DDF file資訊
        /// </summary>
        /// <param name="path">DDF file路徑</param>
        public PlcDdf(string path) : base(path)
        {
            UserDefine = new UserDefinePlcModel(base.UserDefine.UserDefineXElement, CurrentVersion);
        }

        /// <summary>
        /// 建構式
        /// 由DDF file檔名找到QIP，設定DDF file資訊
        /// </summary>
        /// <param name="path">DDF file路徑</param>
        /// <param name="version">ddf 版本號</param>
        public PlcDdf(string path, string version) : base(path, version)
        {
            // Both constructors build the PLC model. A missing base section throws here.
            UserDefine = new UserDefinePlcModel(base.UserDefine.UserDefineXElement, CurrentVersion);
        }
    }
}
