/*
 * Enumerates bar-button actions: rack and module edits and replacements, removing a controller,
 * opening hardware configuration views or external tools, and online commands.
 */
namespace SolsaVel.ProjectTreeManager.AH
{
    public enum BarButtonActionType
    {
        /// <summary>
        /// Members keep default int values in declaration order, so Add_Rack is 0 and inserting a
        /// member renumbers every later one.
        /// </summary>
        Add_Rack,
        Copy_Rack,
        Cut_Rack,
        Delete_Rack,
        Paste_Rack,
        Add_Module,
        Copy_Module,
        Cut_Module,
        Delete_Module,
        Paste_Module,
        Replace_Module_SameType,
        Replace_Module_AllTypes,
        Replace_Rack,
        Remove_Controller,
        Open_Hardware_Config_Tab,
        Open_Hardware_Config_General,
        Open_Hardware_Config_DataExchange,
        Open_Hardware_Config_Diagnosis,
        Open_ExtSoft_DeviceNetBuilder,
        Open_ExtSoft_CANopenBuilder,
        Open_ExtSoft_EipBuilder,
        Open_ExtSoft_EcatBuilder,
        Open_ExtSoft_ScmSoft,
        Open_ExtSoft_EnConfig,
        Open_ExtSoft_SyconNet,
        Open_ExtSoft_FwUpdateTool,
        /// <summary>
        /// The Online_ group ends the list, with values 26 to 29.
        /// </summary>
        Online_Set_To_Run,
        Online_Set_To_Stop,
        Online_Module_State,
        Online_Show_Rack_Version
    }
}
