using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Network.EtherCAT.Structure;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 5x1 系列裝置的基底類別.
    /// </summary>
    public abstract class AhCpu5x1Base : AhCpuBase, IDeviceRangeRule, IExternalBuilderSupport
    {
        #region Constructor

        /// <summary>
        /// 專供 TableAdapter 使用.
        /// </summary>
        /// <param name="hardwareConfiguration">已 Clone 之 AhCpu5x1Base.</param>
        protected AhCpu5x1Base(AhCpu5x1Base hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// 5x1 模組建構子.
        /// </summary>
        /// <param name="deviceId">各裝置唯一 ID.</param>
        /// <param name="isMainModule">是否為本體.</param>
        /// <param name="isGroupMaster">是否為群組主機.</param>
        /// <param name="hostDevice">所屬型群.</param>
        protected AhCpu5x1Base(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion

        #region Public Property

        /// <summary>
        /// DDF 檔裡的 RemoteRunEnable 參數 N.
        /// </summary>
        private const int DdfParamN_Is_RemoteRunEnable = 11;

        /// <summary>
        /// CPU 型號 D 區起始範圍.
        /// </summary>
        public abstract uint START_DEVICERANGE_CPU_TYPE_D { get; }

        /// <summary>
        /// CPU 型號 D 區起始範圍 ( CPU 寫入使用 ).
        /// </summary>
        public virtual uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍.
        /// </summary>
        public abstract uint END_DEVICERANGE_CPU_TYPE_D { get; }

        /// <summary>
        /// CPU 型號 D 區結束範圍 ( CPU 寫入使用 ).
        /// </summary>
        public virtual uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// Type X 起始位址.
        /// </summary>
        public abstract uint START_DEVICERANGE_TYPE_X { get; }

        /// <summary>
        /// Type X 結束位址.
        /// </summary>
        public abstract uint END_DEVICERANGE_TYPE_X { get; }

        /// <summary>
        /// Type Y 起始位址.
        /// </summary>
        public abstract uint START_DEVICERANGE_TYPE_Y { get; }

        /// <summary>
        /// Type Y 結束位址.
        /// </summary>
        public abstract uint END_DEVICERANGE_TYPE_Y { get; }

        /// <summary>
        /// RTU Type D 起始範圍.
        /// </summary>
        public virtual uint START_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// RTU Type D 結束範圍.
        /// </summary>
        public virtual uint END_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// Type XaddY 範圍.
        /// </summary>
        public abstract uint TYPE_XADDY_DEVICERANGE_COUNT { get; }

        /// <summary>
        /// D size.
        /// </summary>
        public virtual uint DEVICERANGE_D_SIZE => 0;

        /// <summary>
        /// 群組捷徑支援的軟體.
        /// </summary>
        public abstract Builder[] SupportBuilder { get; }

        /// <summary>
        /// 目前專案支援的軟體.
        /// </summary>
        public abstract Builder[] CurrentSupportBuilder { get; }

        /// <summary>
        /// 是否支援 Module Parameter Mapping.
        /// </summary>
        public override bool SupportModuleParamMapping => true;

        /// <summary>
        /// 檢查 DDF Parameter Range 5x1 系列是直接透過 N 做比對.
        /// </summary>
        /// <param name="param_n">Parameter N.</param>
        /// <returns>判斷結果.</returns>
        public bool CheckDdfRemoteRunParam(uint param_n)
        {
            // The 5x1 family identifies the remote-run parameter by its parameter N alone, so only
            // N equal to 11 matches and no set number is consulted. The 5x0 family checks a pair
            // of values instead, which is why the two bases expose overloads with different
            // arities rather than one shared signature. A caller holding a device of unknown
            // family must pick the overload that matches its base. Changing the constant here
            // affects only 5x1 devices, because the 5x0 base keeps its own private values.
            return param_n == DdfParamN_Is_RemoteRunEnable;
        }
        #endregion
    }
}
