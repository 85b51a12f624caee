namespace PelreLin.DranoVel.Localization.Resources {
    
    
    /// <summary>
    ///   强类型资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    public partial class Language {
        
        public static string PRG_FIELD_CAN_NOT_EMPTY
        {
            get
            {
                return ResourceManager.GetString("PRG_FIELD_CAN_NOT_EMPTY", resourceCulture);
            }
        }
        
        public static string PRG_FileRegister
        {
            get
            {
                return ResourceManager.GetString("PRG_FileRegister", resourceCulture);
            }
        }
        
        public static string PRG_Final
        {
            get
            {
                return ResourceManager.GetString("PRG_Final", resourceCulture);
            }
        }
        
        public static string PRG_FindReference
        {
            get
            {
                return ResourceManager.GetString("PRG_FindReference", resourceCulture);
            }
        }
        
        public static string PRG_FLAGS
        {
            get
            {
                return ResourceManager.GetString("PRG_FLAGS", resourceCulture);
            }
        }
        
        public static string PRG_Floating_Point_Operation
        {
            get
            {
                return ResourceManager.GetString("PRG_Floating_Point_Operation", resourceCulture);
            }
        }
        
        public static string PRG_FoldingDisableNetworks
        {
            get
            {
                return ResourceManager.GetString("PRG_FoldingDisableNetworks", resourceCulture);
            }
        }
        
        public static string PRG_FOR
        {
            get
            {
                return ResourceManager.GetString("PRG_FOR", resourceCulture);
            }
        }
        
        public static string PRG_ForceLockSetting
        {
            get
            {
                return ResourceManager.GetString("PRG_ForceLockSetting", resourceCulture);
            }
        }
        
        public static string PRG_ForceOFF
        {
            get
            {
                return ResourceManager.GetString("PRG_ForceOFF", resourceCulture);
            }
        }
        
        public static string PRG_ForceON
        {
            get
            {
                return ResourceManager.GetString("PRG_ForceON", resourceCulture);
            }
        }
        
        public static string PRG_Four_Arithmetic_Operations
        {
            get
            {
                return ResourceManager.GetString("PRG_Four_Arithmetic_Operations", resourceCulture);
            }
        }
        
        public static string PRG_Function
        {
            get
            {
                return ResourceManager.GetString("PRG_Function", resourceCulture);
            }
        }
        
        public static string PRG_FUNCTION_RETURN_TYPE
        {
            get
            {
                return ResourceManager.GetString("PRG_FUNCTION_RETURN_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_FunctionBlock
        {
            get
            {
                return ResourceManager.GetString("PRG_FunctionBlock", resourceCulture);
            }
        }
        
        public static string PRG_FunctionBlock_Pin_Define
        {
            get
            {
                return ResourceManager.GetString("PRG_FunctionBlock_Pin_Define", resourceCulture);
            }
        }
        
        public static string PRG_GeneralVar
        {
            get
            {
                return ResourceManager.GetString("PRG_GeneralVar", resourceCulture);
            }
        }
        
        public static string PRG_GlobalVar
        {
            get
            {
                return ResourceManager.GetString("PRG_GlobalVar", resourceCulture);
            }
        }
        
        public static string PRG_GoToCurrentStep
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToCurrentStep", resourceCulture);
            }
        }
        
        public static string PRG_GoToDefinition
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToDefinition", resourceCulture);
            }
        }
        
        public static string PRG_GoToFunctionBlockInstance
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToFunctionBlockInstance", resourceCulture);
            }
        }
        
        public static string PRG_GoToInstance
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToInstance", resourceCulture);
            }
        }
        
        public static string PRG_GoToRegisterUsage
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToRegisterUsage", resourceCulture);
            }
        }
        
        public static string PRG_GoToVariableTable
        {
            get
            {
                return ResourceManager.GetString("PRG_GoToVariableTable", resourceCulture);
            }
        }
        
        public static string PRG_Gray_Code
        {
            get
            {
                return ResourceManager.GetString("PRG_Gray_Code", resourceCulture);
            }
        }
        
        public static string PRG_Handy_Instructions
        {
            get
            {
                return ResourceManager.GetString("PRG_Handy_Instructions", resourceCulture);
            }
        }
        
        public static string PRG_HC_Wizard
        {
            get
            {
                return ResourceManager.GetString("PRG_HC_Wizard", resourceCulture);
            }
        }
        
        public static string PRG_High_Speed_Output
        {
            get
            {
                return ResourceManager.GetString("PRG_High_Speed_Output", resourceCulture);
            }
        }
        
        public static string PRG_HSCounter
        {
            get
            {
                return ResourceManager.GetString("PRG_HSCounter", resourceCulture);
            }
        }
        
        public static string PRG_IF
        {
            get
            {
                return ResourceManager.GetString("PRG_IF", resourceCulture);
            }
        }
        
        public static string PRG_IL
        {
            get
            {
                return ResourceManager.GetString("PRG_IL", resourceCulture);
            }
        }
        
        public static string PRG_Implements
        {
            get
            {
                return ResourceManager.GetString("PRG_Implements", resourceCulture);
            }
        }
        
        public static string PRG_IMPORT_FMU
        {
            get
            {
                return ResourceManager.GetString("PRG_IMPORT_FMU", resourceCulture);
            }
        }
        
        public static string PRG_IMPORT_SIMULINK_PLCCODER
        {
            get
            {
                return ResourceManager.GetString("PRG_IMPORT_SIMULINK_PLCCODER", resourceCulture);
            }
        }
        
        public static string PRG_IMPORT_TAG
        {
            get
            {
                return ResourceManager.GetString("PRG_IMPORT_TAG", resourceCulture);
            }
        }
        
        public static string PRG_ImportCsv
        {
            get
            {
                return ResourceManager.GetString("PRG_ImportCsv", resourceCulture);
            }
        }
        
        public static string PRG_ImportNoItems
        {
            get
            {
                return ResourceManager.GetString("PRG_ImportNoItems", resourceCulture);
            }
        }
        
        public static string PRG_ImportReplaceDupCmt
        {
            get
            {
                return ResourceManager.GetString("PRG_ImportReplaceDupCmt", resourceCulture);
            }
        }
        
        public static string PRG_ImportWrongData
        {
            get
            {
                return ResourceManager.GetString("PRG_ImportWrongData", resourceCulture);
            }
        }
        
        public static string PRG_INCLUDE_FB_DESELECT_ALL
        {
            get
            {
                return ResourceManager.GetString("PRG_INCLUDE_FB_DESELECT_ALL", resourceCulture);
            }
        }
        
        public static string PRG_INCLUDE_FB_FUNCTION_BLOCKS
        {
            get
            {
                return ResourceManager.GetString("PRG_INCLUDE_FB_FUNCTION_BLOCKS", resourceCulture);
            }
        }
        
        public static string PRG_INCLUDE_FB_INVERSE_SELECT
        {
            get
            {
                return ResourceManager.GetString("PRG_INCLUDE_FB_INVERSE_SELECT", resourceCulture);
            }
        }
        
        public static string PRG_INCLUDE_FB_LIBRARY_SOURCE
        {
            get
            {
                return ResourceManager.GetString("PRG_INCLUDE_FB_LIBRARY_SOURCE", resourceCulture);
            }
        }
        
        public static string PRG_INCLUDE_FB_SELECT_ALL
        {
            get
            {
                return ResourceManager.GetString("PRG_INCLUDE_FB_SELECT_ALL", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_BLOCK_ALIAS
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_BLOCK_ALIAS", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_CFC_TIP
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_CFC_TIP", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_FBD_TIP
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_FBD_TIP", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_ST_NAME_EXIST
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_ST_NAME_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_ST_NO_INSERT
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_ST_NO_INSERT", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_ST_TIP
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_ST_TIP", resourceCulture);
            }
        }
        
        public static string PRG_INLINE_ST_YES_INSERT
        {
            get
            {
                return ResourceManager.GetString("PRG_INLINE_ST_YES_INSERT", resourceCulture);
            }
        }
        
        public static string PRG_InlineBlock_Execute
        {
            get
            {
                return ResourceManager.GetString("PRG_InlineBlock_Execute", resourceCulture);
            }
        }
        
        public static string PRG_InlineST
        {
            get
            {
                return ResourceManager.GetString("PRG_InlineST", resourceCulture);
            }
        }
        
        public static string PRG_Input
        {
            get
            {
                return ResourceManager.GetString("PRG_Input", resourceCulture);
            }
        }
        
        public static string PRG_INPUT_COMMENTS
        {
            get
            {
                return ResourceManager.GetString("PRG_INPUT_COMMENTS", resourceCulture);
            }
        }
        
        public static string PRG_InsertEmptyBlock
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertEmptyBlock", resourceCulture);
            }
        }
        
        public static string PRG_InsertEmptyBlockEN
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertEmptyBlockEN", resourceCulture);
            }
        }
        
        public static string PRG_InsertEmptyBlockNoEN
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertEmptyBlockNoEN", resourceCulture);
            }
        }
        
        public static string PRG_InsertMSM
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertMSM", resourceCulture);
            }
        }
        
        public static string PRG_InsertNetworkOver
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertNetworkOver", resourceCulture);
            }
        }
        
        public static string PRG_InsertNetworkUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertNetworkUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelCoilAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelCoilAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelCoilUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelCoilUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelContactAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelContactAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelContactUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelContactUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelFBTriggerAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelFBTriggerAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelFBTriggerUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelFBTriggerUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelInstructionAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelInstructionAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelInstructionUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelInstructionUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelJumpAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelJumpAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelJumpUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelJumpUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelTriggerAbove
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelTriggerAbove", resourceCulture);
            }
        }
        
        public static string PRG_InsertParallelTriggerUnder
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertParallelTriggerUnder", resourceCulture);
            }
        }
        
        public static string PRG_InsertST
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertST", resourceCulture);
            }
        }
        
        public static string PRG_InsertStepAfter
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertStepAfter", resourceCulture);
            }
        }
        
        public static string PRG_InsertStepBefore
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertStepBefore", resourceCulture);
            }
        }
        
        public static string PRG_InsertverticallineClosebranch
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertverticallineClosebranch", resourceCulture);
            }
        }
        
        public static string PRG_InsertverticallineConnection
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertverticallineConnection", resourceCulture);
            }
        }
        
        public static string PRG_InsertverticallineOpenbranch
        {
            get
            {
                return ResourceManager.GetString("PRG_InsertverticallineOpenbranch", resourceCulture);
            }
        }
        
        public static string PRG_Instruction_Pin_Define
        {
            get
            {
                return ResourceManager.GetString("PRG_Instruction_Pin_Define", resourceCulture);
            }
        }
        
        public static string PRG_Interface
        {
            get
            {
                return ResourceManager.GetString("PRG_Interface", resourceCulture);
            }
        }
        
        public static string PRG_IO_Refresh
        {
            get
            {
                return ResourceManager.GetString("PRG_IO_Refresh", resourceCulture);
            }
        }
        
        public static string PRG_IOPin
        {
            get
            {
                return ResourceManager.GetString("PRG_IOPin", resourceCulture);
            }
        }
        
        public static string PRG_IS_KEEP_ONLINE_EDITOR_OPTION
        {
            get
            {
                return ResourceManager.GetString("PRG_IS_KEEP_ONLINE_EDITOR_OPTION", resourceCulture);
            }
        }
        
        public static string PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION
        {
            get
            {
                return ResourceManager.GetString("PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION", resourceCulture);
            }
        }
        
        public static string PRG_IS_SELECTED_ROWS_APPLY_DISPLAY_FORMAT
        {
            get
            {
                return ResourceManager.GetString("PRG_IS_SELECTED_ROWS_APPLY_DISPLAY_FORMAT", resourceCulture);
            }
        }
        
        public static string PRG_Jump
        {
            get
            {
                return ResourceManager.GetString("PRG_Jump", resourceCulture);
            }
        }
        
        public static string PRG_JumpStep
        {
            get
            {
                return ResourceManager.GetString("PRG_JumpStep", resourceCulture);
            }
        }
        
        public static string PRG_Keyword
        {
            get
            {
                return ResourceManager.GetString("PRG_Keyword", resourceCulture);
            }
        }
        
        public static string PRG_Label
        {
            get
            {
                return ResourceManager.GetString("PRG_Label", resourceCulture);
            }
        }
        
        public static string PRG_Ladder
        {
            get
            {
                return ResourceManager.GetString("PRG_Ladder", resourceCulture);
            }
        }
        
        public static string PRG_LD
        {
            get
            {
                return ResourceManager.GetString("PRG_LD", resourceCulture);
            }
        }
        
        public static string PRG_LD_AddNetwork_Above
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_AddNetwork_Above", resourceCulture);
            }
        }
        
        public static string PRG_LD_AddNetwork_Under
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_AddNetwork_Under", resourceCulture);
            }
        }
        
        public static string PRG_LD_ADDRESS_MODE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ADDRESS_MODE", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL_NOT
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL_NOT", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL_PARALLEL_ABOVE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL_PARALLEL_ABOVE", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL_PARALLEL_UNDER
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL_PARALLEL_UNDER", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL_RESET
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL_RESET", resourceCulture);
            }
        }
        
        public static string PRG_LD_COIL_SET
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_COIL_SET", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_A
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_A", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_B
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_B", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_N
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_N", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_P
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_P", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_PARALLEL_ABOVE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_PARALLEL_ABOVE", resourceCulture);
            }
        }
        
        public static string PRG_LD_CONTACT_PARALLEL_UNDER
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_CONTACT_PARALLEL_UNDER", resourceCulture);
            }
        }
        
        public static string PRG_LD_DISABLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_DISABLE", resourceCulture);
            }
        }
        
        public static string PRG_LD_ENABLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ENABLE", resourceCulture);
            }
        }
        
        public static string PRG_LD_ENABLE_ALL
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ENABLE_ALL", resourceCulture);
            }
        }
        
        public static string PRG_LD_ENABLE_DISABLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ENABLE_DISABLE", resourceCulture);
            }
        }
        
        public static string PRG_LD_F_TRIG
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_F_TRIG", resourceCulture);
            }
        }
        
        public static string PRG_LD_INSERT_JUMP
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_INSERT_JUMP", resourceCulture);
            }
        }
        
        public static string PRG_LD_INSERT_MSM
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_INSERT_MSM", resourceCulture);
            }
        }
        
        public static string PRG_LD_INSERT_ST
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_INSERT_ST", resourceCulture);
            }
        }
        
        public static string PRG_LD_INSERT_VERTICAL_LINE_CLOSE_BRANCH
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_INSERT_VERTICAL_LINE_CLOSE_BRANCH", resourceCulture);
            }
        }
        
        public static string PRG_LD_INSERT_VERTICAL_LINE_OPEN_BRANCH
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_INSERT_VERTICAL_LINE_OPEN_BRANCH", resourceCulture);
            }
        }
        
        public static string PRG_LD_InsertVerticalLine
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_InsertVerticalLine", resourceCulture);
            }
        }
        
        public static string PRG_LD_Network
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_Network", resourceCulture);
            }
        }
        
        public static string PRG_LD_NOT_TRIG
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_NOT_TRIG", resourceCulture);
            }
        }
        
        public static string PRG_LD_Print_Setting_All_Network
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_Print_Setting_All_Network", resourceCulture);
            }
        }
        
        public static string PRG_LD_Print_Setting_Partial_Network
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_Print_Setting_Partial_Network", resourceCulture);
            }
        }
        
        public static string PRG_LD_R_TRIG
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_R_TRIG", resourceCulture);
            }
        }
        
        public static string PRG_LD_ShowHideDeviceComment
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ShowHideDeviceComment", resourceCulture);
            }
        }
        
        public static string PRG_LD_ShowHideNetworkComment
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_ShowHideNetworkComment", resourceCulture);
            }
        }
        
        public static string PRG_LD_SYMBOL_AND_ADDRESS_MODE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_SYMBOL_AND_ADDRESS_MODE", resourceCulture);
            }
        }
        
        public static string PRG_LD_SYMBOL_MODE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_SYMBOL_MODE", resourceCulture);
            }
        }
        
        public static string PRG_LD_TRIG_PARALLEL_ABOVE
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_TRIG_PARALLEL_ABOVE", resourceCulture);
            }
        }
        
        public static string PRG_LD_TRIG_PARALLEL_UNDER
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_TRIG_PARALLEL_UNDER", resourceCulture);
            }
        }
        
        public static string PRG_LD_TRIGGER
        {
            get
            {
                return ResourceManager.GetString("PRG_LD_TRIGGER", resourceCulture);
            }
        }
        
        public static string PRG_LIB_ADD_LIBRARY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_ADD_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_LIB_ATTEMPT_TO_SAVE_LIBRARY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_ATTEMPT_TO_SAVE_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_LIB_AUTHOR
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_AUTHOR", resourceCulture);
            }
        }
        
        public static string PRG_LIB_CAN_NOT_BE_INSTALLED
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_CAN_NOT_BE_INSTALLED", resourceCulture);
            }
        }
        
        public static string PRG_LIB_CLICK_CANCEL
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_CLICK_CANCEL", resourceCulture);
            }
        }
        
        public static string PRG_LIB_CLICK_NO
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_CLICK_NO", resourceCulture);
            }
        }
        
        public static string PRG_LIB_CLICK_YES
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_CLICK_YES", resourceCulture);
            }
        }
        
        public static string PRG_LIB_COMMENT
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_LIB_DELETE_LIBRARY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_DELETE_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_LIB_IS_NOT_INSTALLED
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_IS_NOT_INSTALLED", resourceCulture);
            }
        }
        
        public static string PRG_LIB_LIBRARY_MANAGER_TAB_TITLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_LIBRARY_MANAGER_TAB_TITLE", resourceCulture);
            }
        }
        
        public static string PRG_LIB_NAME
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_NAME", resourceCulture);
            }
        }
        
        public static string PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_NO_SOURCE_CODE_AVAIABLE_FOR_OBJECT", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PLACEHOLDER_DEFAULT_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PLACEHOLDER_DEFAULT_MESSAGE", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PLACEHOLDER_PROPERTY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PLACEHOLDER_PROPERTY", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PLACEHOLDER_REDIRECTION_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PLACEHOLDER_REDIRECTION_MESSAGE", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PLACEHOLDER_REDIRECTION_TOOLTIP
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PLACEHOLDER_REDIRECTION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PLACEHOLDER_RESET_DEFAULT_LIBRARY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PLACEHOLDER_RESET_DEFAULT_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PROJECT_SAVE_AND_INSTALL
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PROJECT_SAVE_AND_INSTALL", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PROPERTIES_SENTENCE_ONE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PROPERTIES_SENTENCE_ONE", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PROPERTIES_SENTENCE_THREE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PROPERTIES_SENTENCE_THREE", resourceCulture);
            }
        }
        
        public static string PRG_LIB_PROPERTIES_SENTENCE_TWO
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_PROPERTIES_SENTENCE_TWO", resourceCulture);
            }
        }
        
        public static string PRG_LIB_SET_OTHER_VERSIONS
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_SET_OTHER_VERSIONS", resourceCulture);
            }
        }
        
        public static string PRG_LIB_THE_SPECIFIED_LIB_IS_EXISTED
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_THE_SPECIFIED_LIB_IS_EXISTED", resourceCulture);
            }
        }
        
        public static string PRG_LIB_THE_SPECIFIED_LIB_IS_NOT_MANAGED
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_THE_SPECIFIED_LIB_IS_NOT_MANAGED", resourceCulture);
            }
        }
        
        public static string PRG_LIB_UI_Document
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_UI_Document", resourceCulture);
            }
        }
        
        public static string PRG_LIB_UI_Effective_Version
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_UI_Effective_Version", resourceCulture);
            }
        }
        
        public static string PRG_LIB_UI_Graphical
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_UI_Graphical", resourceCulture);
            }
        }
        
        public static string PRG_LIB_UI_Inputs_Outputs
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_UI_Inputs_Outputs", resourceCulture);
            }
        }
        
        public static string PRG_LIB_VERSION
        {
            get
            {
                return ResourceManager.GetString("PRG_LIB_VERSION", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_CHILD_NOT_AVARIABLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_CHILD_NOT_AVARIABLE", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_DONT_ALLOW_REFERENCE_SELF
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_DONT_ALLOW_REFERENCE_SELF", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_Is_Referenced_OldItem_Will_Be_Replaced
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_Is_Referenced_OldItem_Will_Be_Replaced", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_MANAGER
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_MANAGER", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_NOT_AVARIABLE
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_NOT_AVARIABLE", resourceCulture);
            }
        }
        
        public static string PRG_LIBRARY_REPOSITORY
        {
            get
            {
                return ResourceManager.GetString("PRG_LIBRARY_REPOSITORY", resourceCulture);
            }
        }
        
        public static string PRG_LineComment
        {
            get
            {
                return ResourceManager.GetString("PRG_LineComment", resourceCulture);
            }
        }
        
        public static string PRG_LocalVar
        {
            get
            {
                return ResourceManager.GetString("PRG_LocalVar", resourceCulture);
            }
        }
        
        public static string PRG_LOCATION_AT_WRONG_STEP_POSITION
        {
            get
            {
                return ResourceManager.GetString("PRG_LOCATION_AT_WRONG_STEP_POSITION", resourceCulture);
            }
        }
        
        public static string PRG_Logic_B
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_B", resourceCulture);
            }
        }
        
        public static string PRG_Logic_BI
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_BI", resourceCulture);
            }
        }
        
        public static string PRG_Logic_DB
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_DB", resourceCulture);
            }
        }
        
        public static string PRG_Logic_DBI
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_DBI", resourceCulture);
            }
        }
        
        public static string PRG_Logic_EQUAL
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_Logic_LESS_THAN
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_LESS_THAN", resourceCulture);
            }
        }
        
        public static string PRG_Logic_LESS_THAN_OR_EQUAL
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_LESS_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_Logic_MORE_THAN
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_MORE_THAN", resourceCulture);
            }
        }
        
        public static string PRG_Logic_MORE_THAN_OR_EQUAL
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_MORE_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_Logic_NOT_EQUAL
        {
            get
            {
                return ResourceManager.GetString("PRG_Logic_NOT_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_Logical_Operation
        {
            get
            {
                return ResourceManager.GetString("PRG_Logical_Operation", resourceCulture);
            }
        }
        
        public static string PRG_Loop_Control
        {
            get
            {
                return ResourceManager.GetString("PRG_Loop_Control", resourceCulture);
            }
        }
        
        public static string PRG_LUA
        {
            get
            {
                return ResourceManager.GetString("PRG_LUA", resourceCulture);
            }
        }
        
        public static string PRG_Math
        {
            get
            {
                return ResourceManager.GetString("PRG_Math", resourceCulture);
            }
        }
        
        public static string PRG_Memory_card
        {
            get
            {
                return ResourceManager.GetString("PRG_Memory_card", resourceCulture);
            }
        }
        
        public static string PRG_MENU_COMPILE {
            get {
                return ResourceManager.GetString("PRG_MENU_COMPILE", resourceCulture);
            }
        }
    }
}
