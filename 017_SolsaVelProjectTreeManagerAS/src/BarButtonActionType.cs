/*
 * Names each action a bar button can trigger: controller removal, hardware configuration, external
 * tools, module clipboard edits and online run control.
 */
namespace SolsaVel.ProjectTreeManager.AS
{
	public enum BarButtonActionType
	{
		/// <summary>
		/// Values count up from zero in declaration order, so reordering members changes their
		/// numbers.
		/// </summary>
		Remove_Controller,
		Open_Hardware_Config,
		Open_Hardware_Config_General,
		Open_Hardware_Config_DataExchange,
		Open_Hardware_AsFFTP01,
		Open_Hardware_Config_Diagnosis,
		Open_IO_LINK,
		Open_ExtSoft_DeviceNetBuilder,
		Open_ExtSoft_CANopenBuilder,
		Open_ExtSoft_EipBuilder,
		Open_ExtSoft_EcatBuilder,
		Open_ExtSoft_ScmSoft,
		Open_ExtSoft_LCWizard,
		Copy_Module,
		Cut_Module,
		Delete_Module,
		Paste_Module,
		Replace_Module_SameType,
		Replace_Module_AllTypes,
		Online_Set_To_Run,
		Online_Set_To_Stop,
		Online_Module_State
	}
}
