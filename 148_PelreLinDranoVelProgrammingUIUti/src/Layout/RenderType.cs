/*
 * Kinds of view to render, grouped by region into network, hardware, task, program and auxiliary;
 * the program group covers the variable worksheet and each language editor.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    public enum RenderType
    {
        #region Network
        RT_Network_Topology,
        RT_Network_DataExchange,

        #endregion

        #region Hardware

        RT_Hardware_ModuleSetting,
        RT_Hardware_IO_MAP,
        #endregion

        #region Task

        RT_Task_Manager,
        #endregion

        #region Program
        RT_Program_VariableWorkSheet,
        RT_ProgramLang_LD_GraphicData,//图形化语言
        RT_ProgramLang_ST,            //STRUCT TEXT语言（编辑器界面）
        RT_ProgramLang_C,             //电子凸轮编辑器
        RT_ProgramLang_SFC,           //SFC语言
        #endregion

        #region Axxiliary

        RT_Axxiliary_AddressComment,
        RT_Axxiliary_AddressUsage,

        #endregion
        /// <summary>
        /// Calculation and Display sit outside every region.
        /// </summary>
        Calculation,
        Display,
    }
}
