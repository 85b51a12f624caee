using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDeviceCoeInfo
    {
        /// <summary>
        /// InitCmd 用來設定初始化設定 object dictionary。
        /// </summary>
        IReadOnlyList<IDeviceInitCmdInfo> InitCmd { get; }
    }
}
