using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// These are callbacks from the HW Config view. The NW_ prefix groups them by target:
    /// RemoteRack_RTU for remote racks per fieldbus, MainRack_NIO for main rack modules, and
    /// FunctionCardView for function cards.
    /// </summary>
    public interface IHardwareConfiguration
    {
        /// <summary>
        /// 是否允許加入RTU
        /// </summary>
        /// <param name="fieldbusType"></param>
        bool NW_RemoteRack_RTU_GetIsAllowToAddRack(FieldbusType fieldbusType);

        /// <summary>
        /// 在HW Config內, 依Fieldbus加入RTU
        /// </summary>
        /// <param name="fieldbusType"></param>
        /// <param name="RTUpartNumber"></param>
        bool NW_RemoteRack_RTU_Add_ByFieldbus(FieldbusType fieldbusType, string RTUpartNumber);


        /// <summary>
        /// This mirrors the add call for the same fieldbus. The bool tells callers whether the RTU
        /// was removed, so they should check it rather than assume success.
        /// </summary>
        bool NW_RemoteRack_RTU_Remove_ByFieldbus(FieldbusType fieldbusType, IControllerModuleBase RTU);

        /// <summary>
        /// 是否允許加入指定單元
        /// </summary>
        /// <param name="partNumber"></param>
        /// <returns></returns>
        bool NW_MainRack_GetIsAllowToAddNIOModule(string partNumber);

        /// <summary>
        /// 會在HW Config按下新增Module的時機點發生回呼, 指派該單元之型號 
        /// </summary>
        /// <param name="partNumber">型號</param>
        void NW_MainRack_NIO_Add(string partNumber);

        /// <summary>
        /// 會在HW Config按下移除Module的時機點發生回呼, 指派該單元之型號 
        /// </summary>
        /// <param name="module"></param>
        void NW_MainRack_NIO_Remove(IControllerModuleBase module);

        /// <summary>
        /// 功能卡_主機架CPU_開啟
        /// NW_FunctionCardView_MainRackCPU_Open
        /// </summary>
        void NW_FunctionCardView_MainRackCPU_Open();

        /// <summary>
        /// 功能卡_啟動
        /// NW_FunctionCardView_Open
        /// </summary>
        void NW_FunctionCardView_Open(IControllerModuleBase module);

        /// <summary>
        /// 取得 HW CONFIG 檢視介面
        /// </summary>
        FrameworkElement GetView();

        /// <summary>
        /// Hangs the HW Config entries under the given tree node supplied by the caller.
        /// </summary>
        void AppendHWConfigNode(ITreeNodeItem baseNode);
    }
}
