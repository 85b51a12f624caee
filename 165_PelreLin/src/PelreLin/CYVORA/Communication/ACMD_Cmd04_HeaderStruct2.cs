using System;
using System.Linq;
using System.Text;
using PacketOperation;

namespace PelreLin.CYVORA.Communication
{
    /// <summary>
    /// Every property reads AllData at fixed offsets on each access, so AllData must hold at least
    /// 65 bytes or the index and range reads throw.
    /// </summary>
    public class ACMD_Cmd04_HeaderStruct2
    {
        public byte[] AllData;
        /// <summary>
        /// "ESP32-HOST/" 不會大於16Byte
        /// </summary>
        public string DeltaString => Encoding.ASCII.GetString(AllData.Skip(7).Take(16).ToArray());
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] Product => new byte[] { AllData[23], AllData[24] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] Machine => new byte[] { AllData[25], AllData[26] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] ODMCode => new byte[] { AllData[27], AllData[28] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] HWVer => new byte[] { AllData[29], AllData[30] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] LoaderVer => new byte[] { AllData[31], AllData[32] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] UserFWVer => new byte[] { AllData[33], AllData[34] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public UInt32 BurnDataByteLen => BytesOperation.combine4bytes(AllData[35], AllData[36], AllData[37], AllData[38]);
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] BurnDataCheckSum => new byte[] { AllData[39], AllData[40], AllData[41], AllData[42] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] EncryptCode => new byte[] { AllData[43], AllData[44] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] UserFWFlashCheckSum => AllData.Skip(45).Take(4).ToArray();
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] UserFWFlashCheckSumStartAddress => AllData.Skip(49).Take(4).ToArray();
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] UserFWFlashCheckSumEndAddress => AllData.Skip(53).Take(4).ToArray();
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] BurnFileTotal => new byte[] { AllData[57], AllData[58] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] BurnFileLen => new byte[] { AllData[59], AllData[60] };
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public byte[] ProductDepartmentCode => AllData.Skip(61).Take(4).ToArray();
        /// <summary>
        /// 參考主文件說明
        /// </summary>
        public LanguageEnum LanguageCode => (LanguageEnum)BytesOperation.combine2bytes(AllData[59], AllData[60]);
    }
}
