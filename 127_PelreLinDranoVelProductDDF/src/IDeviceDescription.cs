using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// Common view of a loaded device description; the sections and version list can be null when
    /// the file or device record was not found.
    /// </summary>
    public interface IDeviceDescription : IDisposable
    {
        string QIPCode { get; }

        /// <summary>The product type name (shown in the shell's status bar, 182).</summary>
        string ProductType { get; }

        /// <summary>
        /// The version used by every read method; it can differ from the version whose sections
        /// were loaded.
        /// </summary>
        string CurrentVersion { get; }

        List<string> FirmwareVersionList { get; }

        ProductModel Product { get; }

        ParameterModel Parameter { get; }

        CommunicationModel Communication { get; }

        ExceptionModel Exception { get; }

        UserDefineModel UserDefine { get; }

        /// <summary>
        /// 回傳ddf
        /// </summary>
        XElement ReadCommunicationData(LanguageType languageType = LanguageType.EN_US);
        /// <summary>
        /// 回傳Communication node可使用的ChipType與ProtocolType
        /// </summary>
        /// <returns></returns>
        CommunicationInfo ReadCommunicationInfo(LanguageType languageType = LanguageType.EN_US);
        /// <summary>
        /// 回傳ddf
        /// </summary>
        XElement ReadParameterData(LanguageType languageType = LanguageType.EN_US);
        /// <summary>
        /// 照片資訊
        /// </summary>
        BitmapImage GetImage(ImageType imageType);

        /// <summary>
        /// Reads the user-defined corner data for the current version and caches it after the first
        /// result that is not null.
        /// </summary>
        CornerContent GetCornerContent();

        /// <summary>
        /// 檢查此機種是否為角落台的母機
        /// </summary>
        bool IsCornerBaseDevice();
    }

    #region IoAllocationSettingMode

    /// <summary>
    /// Idle 上電IO Allocation設定模式
    /// </summary>
    public enum IoAllocationSettingWhenPowerOnMode
    {
        //auto
        Auto = 0,

        //manual
        Manual = 1,

        /// <summary>
        /// flags
        /// </summary>
        ManualFlags = 2,

        /// <summary>
        /// flags有remote
        /// </summary>
        ManualFlagsContainRemote = 3,

        EnableDisableState_AllDevice = 4,
        EnableDisableState_WithoutRemoteSlaves = 5,

        #endregion IoAllocationSettingMode
        // used by the PLC device (123)
        ArrangementWithCurrentRevision
    }
}
