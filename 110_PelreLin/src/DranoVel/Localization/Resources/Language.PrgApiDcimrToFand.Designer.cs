namespace PelreLin.DranoVel.Localization.Resources
{
    public partial class Language
    {

        /// <summary>
        ///   Looks up a localized string similar to EQ := (S1 = S2);.
        /// </summary>
        public static string PRG_API_CMNT_DCIMR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCIMR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device ：DCLLM.
        /// </summary>
        public static string PRG_API_CMNT_DCLLM
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCLLM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DCLLM.
        ///
        ///Update refresh setting.
        ///
        ///ValueNew = (PB0 ON + PB1 ON + PB2 ON + PB3 ON + PB4 ON + PB5 ON + PB6 ON + PB7 ON + AI0 ON + LO0 ON + LO1 ON + LO2 ON + LO3 ON + LO4 ON + LO5 ON + LO6 ON) XOR AI1.
        ///Mask = (ValueNew.Bit01 XOR ValueOld.Bit01) OR (ValueNew.Bit11 XOR ValueOld.Bit11) OR (ValueNew.Bit12 XOR ValueOld.Bit12).
        ///RefreshIOIF(Mask,ValueNew).
        ///IF ValueNew.Bit01 ON THEN.
        ///  UPDATE_CTF := ON;.
        ///ELSE.
        ///  UPDATE_CTF := OFF;.
        ///END_IF.
        ///IF ValueNew.Bit11 ON THEN.
        ///  UPDA [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DCLLM_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCLLM_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Active high.
        /// </summary>
        public static string PRG_API_CMNT_DCLLM_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCLLM_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The 8 output ports connects to CS18102.
        /// </summary>
        public static string PRG_API_CMNT_DCLLM_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCLLM_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value: ON or OFF.
        /// </summary>
        public static string PRG_API_CMNT_DCLLM_S3
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DCLLM_S3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dimension variable.
        /// </summary>
        public static string PRG_API_CMNT_DDIVR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DDIVR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dimension variable.
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.1.X or later
        ///  OK - Date 2017/09/19 18:02
        ///  OK - Screen DT1-ULC_0002
        ///  OK - Library Name ULC_S001
        ///
        /// 
        ///API Detail Information:
        ///  API：DDIVR (R）
        ///  Device REG: D
        ///  Type: 2 word integer(16bit)
        ///  Opr Word: 2 words
        ///  Symbol: [{S0} {S1} := {S2};].
        ///  Example: [D1 D10 := D100;].
        ///
        ///Syntax
        ///  DDIVR(S0,S1,S2).
        ///
        ///Function Description
        ///  DDIVR will devide the values of S1 and S2 
        ///  and then place the result in S0.
        ///
        ///Operands
        ///  S0:It is the address of memory where the o [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DDIVR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DDIVR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified the first address of output data.
        /// </summary>
        public static string PRG_API_CMNT_DDIVR_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DDIVR_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input data.
        /// </summary>
        public static string PRG_API_CMNT_DDIVR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DDIVR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comparison Set1 = Set2.
        /// </summary>
        public static string PRG_API_CMNT_DEC
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DEC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DEC
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2015/07/28 20:57
        ///  OK - Screen DT1-PRG_0001
        ///  OK - Library Name PRG_L00
        ///
        /// 
        ///API Detail Information:
        ///  API：DEC(S1=S2)
        ///  Device REG: D
        ///  Type: 2 word integer(16bit)
        ///  Opr Word: 1 words
        ///  Symbol: [{S1} {S2} = {inst} ({%least 1 time}).
        ///  Example: [D1 D10 = CALL subnoineteenten; %Every cycle].
        ///
        ///Syntax
        ///  =(S1,S2)
        ///
        ///Function Description
        ///  If S1 equals S2, the state will become ON.
        ///  When used with CALL, there  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DEC_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DEC_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DECO.
        /// </summary>
        public static string PRG_API_CMNT_DECO
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DECO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DECO
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.6.5 or later
        ///  OK - Date 2018/07/09 19:26
        ///  OK - Screen DT1-ULC_0003
        ///  OK - Library Name ULC_S020
        ///
        /// 
        ///API Detail Information:
        ///  API：DECO
        ///  Device REG: D
        ///  Type: 2 word integer(16bit)
        ///  Opr Word: 3 words
        ///  Symbol: [D1 [bit] D2 {%~outer_state_2 = 4 digits (D) to 1 bit}.
        ///  Example: [D1 1 D2 {%set 4 bit (out_S1) to use of bit 1}].
        ///
        ///Syntax
        ///  DECO[bit](S,D).
        ///
        ///Function Description
        ///  Decodes source data S, which is 4 bit of BCD code 
        ///  into 1 bit and outputs result to device memory.
        ///
        ///Operands
        ///  S: Deci [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DECO_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DECO_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of output bit.
        /// </summary>
        public static string PRG_API_CMNT_DECO_N
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DECO_N", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Starting device memory address.
        /// </summary>
        public static string PRG_API_CMNT_DECO_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DECO_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comparison Set1 ＞ Set2.
        /// </summary>
        public static string PRG_API_CMNT_DEG
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DEG", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DEG
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2015/07/28 20:57
        ///  OK - Screen DT1-PRG_0001
        ///  OK - Library Name PRG_L00
        ///
        /// 
        ///API Detail Information:
        ///  API：DEG(S1&gt;S2)
        ///  Device REG: D
        ///  Type: 2 word integer (16bits)
        ///  Opr Word: 1 words
        ///  Symbol: [{S1} {S2} &gt; {out_state} ({%target_position_command_monitor = D1~^ &gt; D0}).
        ///  Example: [D1 D10 &gt; branch_point1 ({%committed_speed_command_monitor = D3~^ &gt; D1}).
        ///
        ///Syntax
        ///  |&gt;(S1,S2)
        ///
        ///Function Description
        ///  If S1 is greater than S2, the state will become [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DEG_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DEG_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input data.
        /// </summary>
        public static string PRG_API_CMNT_DEG_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DEG_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DELAY.（在RESET時無法恢復解除）.
        /// </summary>
        public static string PRG_API_CMNT_DELAY
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DELAY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Setting time (0.1ms~10sec).
        /// </summary>
        public static string PRG_API_CMNT_DELAY_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DELAY_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High-speed Counter Read.
        /// </summary>
        public static string PRG_API_CMNT_DHSCR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DHSCR.
        ///
        ///Read the present value for high speed counter.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE0 --[DHSCR 0 C270 High_Speed_Counter_C270 ]&lt;[EQ high_speed_counter_c270 MOV C270 DM50][EQ high_speed_counter_c270  C270 False].
        ///         |--[DHSCR 1 C271 High_Speed_Counter_C271 ]&lt;[EQ high_speed_counter_c271 MOV C271 DM50][EQ high_speed_counter_c270 C271 False].
        ///         |--[DHSCR 2 C272 High_Speed_Counter_C272 ]&lt;[EQ high_speed_counter_c272 MOV C272 DM50][EQ high_speed_counter_c270 C272 False].
        ///         |--[DHSCR 3 C273 High_Speed_Counter_C273 ]&lt;[EQ high_speed_counter_c273 MOV C273 DM50][EQ high_speed_counter_c270 C273 False].
        ///         |--[DHSCR 4 C274 High_Speed_Counter_C274 ]&lt;[EQ high_speed_counter_c274 MOV C274 DM50][ [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DHSCR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High-speed counter number(0~15).
        /// </summary>
        public static string PRG_API_CMNT_DHSCR_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCR_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address storing the present value of high-speed counter.
        /// </summary>
        public static string PRG_API_CMNT_DHSCR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High speed counter Set.
        /// </summary>
        public static string PRG_API_CMNT_DHSCS
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DHSCR.
        ///
        ///Change the comparison ellipsoid range.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE0 --[DHSCR 0 C270 High_Speed_Counter_C270 ]&lt;[EQ high_speed_counter_c270 MOV C270 DM50][EQ high_speed_counter_c270  C270 False].
        ///         |--[DHSCR 1 C271 High_Speed_Counter_C271 ]&lt;[EQ high_speed_counter_c271 MOV C271 DM50][EQ high_speed_counter_c270 C271 False].
        ///         |--[DHSCR 2 C272 High_Speed_Counter_C272 ]&lt;[EQ high_speed_counter_c272 MOV C272 DM50][EQ high_speed_counter_c270 C272 False].
        ///         |--[DHSCR 3 C273 High_Speed_Counter_C273 ]&lt;[EQ high_speed_counter_c273 MOV C273 DM50][EQ high_speed_counter_c270 C273 False].
        ///         |--[DHSCR 4 C274 High_Speed_Counter_C274 ]&lt;[EQ high_speed_counter_c274 MOV C274 DM50][ [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DHSCS_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCS_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High-speed counter number(0~15).
        /// </summary>
        public static string PRG_API_CMNT_DHSCS_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCS_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address storing the present value of high-speed counter.
        /// </summary>
        public static string PRG_API_CMNT_DHSCS_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSCS_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High Speed Counter Zone.
        /// </summary>
        public static string PRG_API_CMNT_DHSZ
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSZ", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Change the compar.
        /// </summary>
        public static string PRG_API_CMNT_DHSZ_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSZ_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設定高速計數器S1 區間範圍.
        /// </summary>
        public static string PRG_API_CMNT_DHSZ_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSZ_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High-speed counter number(0~15).
        /// </summary>
        public static string PRG_API_CMNT_DHSZ_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSZ_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address storing the ellipsoidal range bottom.
        /// </summary>
        public static string PRG_API_CMNT_DHSZ_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DHSZ_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Variable.
        /// </summary>
        public static string PRG_API_CMNT_DI
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DI", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DICF.
        /// </summary>
        public static string PRG_API_CMNT_DICF
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DICF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DICF.
        ///
        ///Set the 1st step to the 2nd step to return false.
        ///
        ///JMP_ON1：
        ///  GOTO_S～END_IF&lt;jmp_on1 {T}IN_PAUSE(TRUE).
        ///         |--[One Shot JMP_ON1]&lt;[MOV TIMER0_CURRENT TMP_INT0][EQ jmp_on1  TIMER0_CURRENT False].
        ///
        ///JMP_ON2：
        ///  GOTO_S～END_IF&lt;jmp_on2 {T}IN_PAUSE(TRUE).
        ///         |--[One Shot JMP_ON2]&lt;[MOV TIMER1_CURRENT TMP_INT1][EQ jmp_on2  TIMER1_CURRENT False].
        ///
        ///IF flag is on then go to the 1st step.
        ///
        ///IF flag is off then go to the 2nd step.
        ///
        ///And if false is O [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DICF_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DICF_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Define the address to return if false.
        /// </summary>
        public static string PRG_API_CMNT_DICF_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DICF_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Define the address to execute if true.
        /// </summary>
        public static string PRG_API_CMNT_DICF_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DICF_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Variable.
        /// </summary>
        public static string PRG_API_CMNT_DIV
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DIV.
        /// </summary>
        public static string PRG_API_CMNT_DIV_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dividend.
        /// </summary>
        public static string PRG_API_CMNT_DIV_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Divisor.
        /// </summary>
        public static string PRG_API_CMNT_DIV_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Variable.
        /// </summary>
        public static string PRG_API_CMNT_DIV16_32
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV16/32", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DIV32.
        /// </summary>
        public static string PRG_API_CMNT_DIV16_32_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV16/32_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Dividend.
        /// </summary>
        public static string PRG_API_CMNT_DIV16_32_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV16/32_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Divisor.
        /// </summary>
        public static string PRG_API_CMNT_DIV16_32_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DIV16/32_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_DMOVR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMOVR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DMOVR.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[EQ D0 {inst} 000H]&lt;[DMOVR CTRL_WORD DM2115_STATUS1].
        ///                       |--[DMOV INVERTER_CTRL D0]&lt;[DMOVL_RL INVERTER_CTRL MC02_12 START_BIT  DM2021.Bit0][DMOVL_RL INVERTER_CTRL MC30_31  RUN_MODE DM2081]{%8190 001D}[DMOVL_RL INVERTER_CTRL MC05_06  ERROR_RESET[rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DMOVR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMOVR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Define the [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DMOVR_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMOVR_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_DMULR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMULR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DMULR.
        ///
        ///
        ///[Sample Program]
        ///      DM2141_FLAG --[MUR DM2140_VFD_RESULT DM0004_120 10].
        ///         |--[EQ DM2141_FLAG  DM2140_VFD_RESULT True].
        ///         |--[ECMP C0_7 DM2141_FLAG  |= 0].
        ///         |--[ECMP C8_15 DM2141_FLAG  |= 0].
        ///         |--[ECMP C16_23 DM2141_FLAG &lt; 0].
        ///         |--[LC C0_7  ON]&lt;[INV C8_15 LC0_7][INV C16_23 LC0_7].
        ///         |--[LC C8_15  ON]&lt;[INV C0_7 LC8_15][INV C16_23 LC8_15].
        ///         |--[LC C16_23  ON]&lt;[INV C8_15 LC16_23][INV C0_7 LC16_23].
        ///
        ///[Description]
        ///  Multiplication 16 bit.
        ///Value 1 means deci [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DMULR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMULR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Multiplier data.
        /// </summary>
        public static string PRG_API_CMNT_DMULR_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMULR_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Multiplicand data.
        /// </summary>
        public static string PRG_API_CMNT_DMULR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMULR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_DMVRW
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMVRW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DMVRW.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[INV REG_WRITE_EN PM01_REG.Bit07]&lt;[EQ D0 {inst} 003H]&lt;[DMVRW CTRL_NUM DM9011 DM9012 DM9013].
        ///         |--[DMOV INVERTER_CTRL D0]&lt;[EQ REG_WRITE_EN  PM01_REG.Bit07 True].
        ///
        ///[Description]
        ///  Store value of S2 to S1 device memory address, counts store n device memory address.
        ///
        ///Operands
        ///  S1: Specified the device memory address to store S2.
        ///  S2: Specified write to n devi [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DMVRW_D1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMVRW_D1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to [Sample Program]
        ///      M_MANUAL_MADE00 --[INV REG_WRITE_EN PM01_REG.Bit07]&lt;[EQ D0 {inst} 003H]&lt;[DMVRW CTRL_NUM DM9011 DM9012 DM9013].
        ///         |--[DMOV INVERTER_CTRL D0]&lt;[EQ REG_WRITE_EN  PM01_REG.Bit07 True].
        ///
        ///[Description]
        ///  Store converted value of S2 BCD code to S1 device memory address.
        ///
        ///Operands
        ///  S1: It is the address of destination device memory.
        ///  S2: Device Memory address. 
        ///
        ///Nesting &amp; Ladd [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DMVRW_D2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMVRW_D2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified the address.
        /// </summary>
        public static string PRG_API_CMNT_DMVRW_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMVRW_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified the Timer1 D address.
        /// </summary>
        public static string PRG_API_CMNT_DMVRW_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DMVRW_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設備變數或文字串.
        /// </summary>
        public static string PRG_API_CMNT_DPOS
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPOS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DPOS.
        ///
        ///
        ///[Sample Program]
        ///      POS_BIT08_10 --[DMOV DM2100 POS10_9_8]&lt;[EQ DM2101  POS10_9_8 True][DPOS 2 0.983 DM2100].
        ///               |--[DMOV DM2102 POS7_6_5]&lt;[EQ DM2101  POS7_6_5 True][DPOS 2 0.983 DM2102].
        ///               |--[EQ M130  DM2101 True].
        ///               |--[EQ Y0002  DM2101 True].
        ///
        ///[Description]
        ///  Display variable or string on HMI position.
        ///
        ///Syntax
        ///  Example A.
        ///   DPOS[*] n1   args1   n2   args2   .......   nx   argsx   Operand.
        ///  Example B.
        ///   DPOS (n1,args1   ,n2,args2,   .......   nx,argsx   [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPOS_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPOS_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_DPPMA
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DPPMA.(在RESET時無法恢復解除).
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[EQ servo1_mov_finish  Y93.Bit0 True]&lt;[INV servo1_mov_finish Y93.Bit0][DPPMA 900~0.5KHz 20000 M1 2000.0 M2 32000.0 -8000 true Y93.Bit0 Y93.Bit4].
        ///
        ///[Description]
        ///  Single-Axis Pulse Output.
        ///
        ///Syntax
        ///  Example A.： DPPMA n1 n2 n3-t_acc n4-t_dec n5-distance n6-bias_speed KEEP[*] op1 op2 ... opn.
        ///  Example B.： DPPMA(n1 , n2 , n3-t_acc , n4-t_dec , n5-distance , n6-bias_s [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMA_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMA_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to It is specified to acceleration time of S1.  
        ///In units of ms.  Range: 0~2147483648.
        ///
        ///[Description]  
        ///  The acceleration time  and the deceleration time should respectively more than or equal to 32n  
        ///  (depends on the pulse level) and also required to conform to the following conditions:
        ///    Value of t_acc add value of t_dec should be greater than or equal to value of t_dur.
        ///    The S5 [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMA_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMA_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to It is specified to deceleration time of S2.  
        ///In units of ms.  Range: 0~2147483648.
        ///
        ///[Description]  
        ///  The acceleration time  and the deceleration time should respectively more than or equal to 32n  
        ///  (depends on the pulse level) and also required to conform to the following conditions:
        ///    Value of t_acc add value of t_dec should be greater than or equal to value of t_dur.
        ///    The S5 [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMA_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMA_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to It is specified to distance.  
        ///  In units of pulse number.  
        ///  Range: -2147483647 ~ +2147483647.  
        ///  Minimum distance is 64n-1 (depends on the pulse level).
        ///
        ///[Note] 
        ///   1. n1 and n2 should be same data type.
        ///   2. The condition of t_acc, t_dec and t_dur:
        /// 
        ///      t_acc, t_dec is multiple of 32.
        ///      t_dur = n*(n+1), n=10~65535(depends on the pulse level).
        ///      (t_a [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMA_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMA_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string PRG_API_CMNT_DPPMR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DPPMR.(在RESET時無法恢復解除).
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[EQ servo1_mov_finish  Y93.Bit0 True]&lt;[INV servo1_mov_finish Y93.Bit0][DPPMR 900~0.5KHz 20000 M1 2000.0 M2 32000.0 -8000 true Y93.Bit0 Y93.Bit4].
        ///
        ///[Description]
        ///  Single-Axis Pulse Output.
        ///
        ///Syntax
        ///  Example A.：DPPMR n1 n2 n3-t_acc n4-t_dec n5-distance n6-bias_speed KEEP op1 op2 …opn.
        ///  Example B.：DPPMR(n1 , n2 , n3-t_acc , n4-t_dec , n5-distance , n6-bias_speed [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to t_acc  It is specified to acceleration time of S1.  
        ///In units of ms.  Range: 32~2147483647.  The acceleration time and the deceleration time 
        ///have to be greater than 32 (depends on the pulse level) or meet a condition as followed:
        ///
        ///Maximum t_acc and t_dec are described as followed:
        /// (1)Pulse level 900~500K.
        /// (2)The 4 axis united as a group.
        /// (3)This value should more than or equal to 32 when only the single a [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMR_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMR_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to It is specified to deceleration time of S2.  
        ///In units of ms.  Range: 32~2147483647.  The acceleration time and the deceleration 
        ///time have to be greater than 32 (depends on the pulse level) or meet a condition as followed:
        ///
        ///Maximum t_acc and t_dec are described as followed:
        /// (1)Pulse level 900~500K.
        /// (2)The 4 axis united as a group.
        /// (3)This value should more than or equal to 32 when only the single a [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMR_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMR_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to distance. It is specified to distance.  
        ///In units of pulse number.  Range: -2147483647 ~ +2147483648.   
        ///If the value has exceeded this range then a controller error will occur 
        ///If the specified value is positive, it will be moved in the extended way.  
        ///If the specified value is negative, it will be moved in the inversion way.  
        ///The specified value can&apos;t be zero. Minimum distance is 32n-1 (depends o [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPPMR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPPMR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DPTPO.
        /// </summary>
        public static string PRG_API_CMNT_DPTPO
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPTPO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DPTPO.(在RESET時無法恢復解除).
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[EQ servo1_mov_finish  Y93.Bit0 True]&lt;[INV servo1_mov_finish Y93.Bit0][DPTPO 900~0.5KHz 20000 M1 2000.0 32000.0 600000 false true Y93.Bit0 Y93.Bit4].
        ///
        ///[Description]
        ///  Single-Axis Pulse Output.
        ///
        ///Syntax
        ///  Example A.：DPTPO n1 n2 n3-t_acc n4-t_dec n5-target_pos n6-bias_speed KEEP op1 op2 …opn.
        ///  Example B.：DPTPO(n1 , n2 , n3-t_acc , n4-t_dec , n5-target_pos , n6-bias_  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPTPO_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPTPO_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to t_acc  It is specified to acceleration time of S1.  
        ///In units of ms.  Range: 0~2147483648.
        ///
        ///[Description]  
        ///  The acceleration time should not be more than cruise time.  
        ///  (Contain the condition of t_acc, t_dec, t_dur is none in following table.)
        ///  Cruise time is calculated as followed: 
        ///
        ///  Ex: A cycle cruise,distance=4500, min-speed=300,max-speed=900,acceleration= [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPTPO_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPTPO_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to t_dec  It is specified to deceleration time of S2.  
        ///In units of ms.  Range: 0~2147483648.
        ///
        ///[Description]  
        ///  The acceleration time  and the deceleration time should respectively more than or equal to 32n  
        ///  (depends on the pulse level) and also required to conform to the following conditions:
        ///   4 axis united as a group (X or Y model setting)
        ///   value of t_acc/t_dec greater than or equal to 32 is single acc/dec.
        ///   singl [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DPTPO_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DPTPO_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DRVA.
        /// </summary>
        public static string PRG_API_CMNT_DRVA
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DRVA.
        ///
        ///[Sample Program](專案使用)
        ///      M_MANUAL_MADE00 --[MC_ASYNC X_SERVO_STATUS RT9011_Y_COMMON_1 DM9000].
        ///                       |--[EX_STD SRC13_1_DATA DM2114 DM9000].
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE1 --[MC_ASYNC X_SERVO_STATUS RT9011_Y_COMMON_1 DM13000].
        ///                      |--[EX_STD SRC13_1_DATA DM2614 DM13000].
        ///
        ///[Description]
        ///  Read out the data match to the search rule by parameter axis code from servo amplifier.
        ///----------------------------------------------------
        ///  Downloa [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DRVA_D1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVA_D1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device ：DRVA.
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2016/08/01 16:02
        ///  OK - Screen DT1-PRG_0004
        ///  OK - Library Name PRG_DSV10
        ///
        /// 
        ///API Detail Information:
        ///  API：DRVA
        ///  Device REG: D
        ///  Type: 2 word integer(16bit)
        ///  Opr Word: 3 words
        ///  Symbol: [{S0} , {S1} , {S2} {inst} ({%transmission/receive speed}).
        ///  Example: [&quot; , 12[H] , D104 [DRVA , D103 , D100 {%ES320_Communication Setting} D100].
        ///
        ///Syntax (Command Format)
        ///  DRVA(S0 , S1 , S2)
        ///  DRV [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DRVA_D2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVA_D2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Starting address of transmission data.
        /// </summary>
        public static string PRG_API_CMNT_DRVA_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVA_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Port number.
        /// </summary>
        public static string PRG_API_CMNT_DRVA_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVA_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Acceleration Time（In units of ms(10^-3)）.
        /// </summary>
        public static string PRG_API_CMNT_DRVAC
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVAC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to S1 is the acceleration time.  
        ///  In units of ms(10^-3).  (0~65535ms).
        /// </summary>
        public static string PRG_API_CMNT_DRVAC_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVAC_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deceleration Time（In units of ms(10^-3)）.
        /// </summary>
        public static string PRG_API_CMNT_DRVAC_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVAC_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The unit of acceleration / deceleration time.  
        ///  0: millisecond (ms).  
        ///  1: 10 millisecond (10ms).  
        ///  2: 100 millisecond (100ms).
        /// </summary>
        public static string PRG_API_CMNT_DRVAC_S3
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVAC_S3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DRVI.
        /// </summary>
        public static string PRG_API_CMNT_DRVI
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVI", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DRVI.
        ///
        ///[Sample Program](專案使用)
        ///      M_MANUAL_MADE00 --[MC_ASYNC X_SERVO_STATUS RT9011_Y_COMMON_11 DM9000].
        ///                       |--[EQ SRC13_12_DATA DM2114  DM9000].
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE1 --[MC_ASYNC X_SERVO_STATUS RT9011_Y_COMMON_12 DM13000].
        ///                      |--[EQ SRC13_12_DATA DM2614  DM13000].
        ///
        ///[Description]
        ///  Read in data from servo amplifier sequentially.
        ///----------------------------------------------------
        ///  Download/U [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DRVI_D1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVI_D1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DRVI.
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2016/08/01 16:02
        ///  OK - Screen DT1-PRG_0004
        ///  OK - Library Name PRG_DSV10
        ///
        /// 
        ///API Detail Information:
        ///  API：DRVI
        ///  Device REG: D
        ///  Type: 2 word integer(16bit) 
        ///  Opr Word: 3 words
        ///  Symbol: [{S0} , {S1} , {S2} {inst} ({%Transmission/receive speed}).
        ///  Example: [&quot; , 12[H] , D104 [DRVI , D103 , D100 {%ES320_Communication Settings.txt} D100].
        ///
        ///Syntax
        ///  DRVI(S0 , S1 , S2)
        ///  DRVI[*] S0 S1 S2
        ///
        ///F [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DRVI_D2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVI_D2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address storing reception data length.
        /// </summary>
        public static string PRG_API_CMNT_DRVI_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVI_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Port number.
        /// </summary>
        public static string PRG_API_CMNT_DRVI_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVI_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Acceleration Time（In units of ms(10^-3)）.
        /// </summary>
        public static string PRG_API_CMNT_DRVIC
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVIC", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The acceleration time of data reception.  
        ///  In units of ms(10^-3).  (0~65535ms).
        /// </summary>
        public static string PRG_API_CMNT_DRVIC_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVIC_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deceleration Time（In units of ms(10^-3)）.
        /// </summary>
        public static string PRG_API_CMNT_DRVIC_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVIC_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  The unit of acceleration / deceleration time.   
        ///  0: millisecond (ms).      
        ///  1: 10 millisecond (10ms). 
        ///  2: 100 millisecond (100ms).
        /// </summary>
        public static string PRG_API_CMNT_DRVIC_S3
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DRVIC_S3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSPA.
        /// </summary>
        public static string PRG_API_CMNT_DSPA
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSPA", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSPA.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE0 --[INV EQ_SAFETY_PA_HMIERR.Bit7 EQ_SAFETY_PC_ERRCOD.Bit7]&lt;[EQ spa_0012 {inst} 0012]&lt;[EQ U130 {inst} 512]&lt;[DSPA 1 U130 0 TRUE U130].
        ///         |--[EQ U130_trigger  U130.Bit7 True]&lt;[INV U130_trigger U130.Bit7].
        ///         |--[MOV PA0012 PA_WR_DATA3]&lt;[MOV TEMP3 PA_WR_DATA2][MOV TEMP2 PA_WR_DATA1][MOV TEMP1 PA0012].
        ///         |--[MOV PA0033 CONSOLE_LINE_NUM]&lt;[DMULR K1 EQ_S_ERRCOD_cod 256][EQ PA0033 {inst} U130].
        ///         |--[EQ spa_0012 {inst} 1014]&lt;=[EQ EQ_SAFETY_PA_HMIERR.Bit7 EQ_S_HMIERR_clr].
        ///
        ///[Description]
        ///  Display the content of the variable or character string at the void.
        ///  S2: Use variable U as the device address of this parameter. 
        ///  This parameter is expressed in three values to specify the display range and pattern.
        ///  For example, when setting the first [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DSPA_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSPA_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to message code.
        /// </summary>
        public static string PRG_API_CMNT_DSPA_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSPA_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DSUBR.
        /// </summary>
        public static string PRG_API_CMNT_DSUBR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSUBR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSUBR
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2015/07/28 20:57
        ///  OK - Screen DT1-PRG_0001
        ///  OK - Library Name PRG_L00
        ///
        /// 
        ///API Detail Information:
        ///  API：DSUBR
        ///  Device REG: D
        ///  Type: 2 word integer(16bit)
        ///  Opr Word: 3 words
        ///  Symbol: [{S0} &lt;- {S1} - {S2}].
        ///  Example: [D1 &lt;- D10 - D100].
        ///
        ///Syntax
        ///  -(S0,S1,S2)
        ///
        ///Function Description
        ///  S0= S1 - S2.
        ///
        ///Operands
        ///  S0: Address of m [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DSUBR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSUBR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_DSUBR_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSUBR_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_DSUBR_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSUBR_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_DSW
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSW.
        ///
        ///[Sample Program]
        ///      RESTART_no_origin1 --[DSW D0 2].
        ///         |--[EQ dsw_0002 {inst} 0002]&lt;[EQ MIX042 {inst} 0].
        ///[Sample Program]
        ///      RESTART_no_origin0 --[DSW D0 2].
        ///         |--[EQ dsw_0003 {inst} 0003]&lt;[EQ MIX042 {inst} 0].
        ///
        ///[Description]
        ///  Display the content of the variable at the void.
        ///
        ///Operands
        ///  S1: SW device direct-set address.  
        ///  S2: Write four D addresses. The display data is, in order, in ASCII, ASCII, power-down writing (to eliminate blinking). Finally, specify the address of the blinking mode used for the display.
        ///  And it must be specified by the combination of S1 and S2.
        ///Nesting &amp; Ladder diagram  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DSW_D1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSW_D1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSW.
        ///
        ///[Description]
        ///  Display the content of the variable at the void.
        ///
        ///SW Control Word Master Control Flags Section (R/W)
        ///  STATE_RUN --[]&lt;ON_S～END_IF DM3600SYSP74FLAG_W_STATE_RUN EQ_STATE_RUN_c11].
        ///         |--[MOV DMSYSSYSPDM3528_M].
        ///                DM3528 -&gt; SW1_Register
        ///
        ///Operands
        ///  N: SW device Offset Address.
        /// </summary>
        public static string PRG_API_CMNT_DSW_D2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSW_D2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DSW.
        /// </summary>
        public static string PRG_API_CMNT_DSW_N
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSW_N", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified Input Switch (SW) Address(Unit Device).
        ///
        ///[Setting Label - DI Sign Output Mode][Hold / None Hold]
        ///
        ///  Setting Value Option&lt;Range Min - Max 0-3 /Default 0 /Unit None&gt;：The switch number that represents the SW setting switch.
        ///
        /// (0)→SW0: display S2 value。
        /// (1)→SW1: display S2+1 value。
        /// (2)→SW2: display S2+2 value。
        /// (3)→SW3: display S2+3 value。
        ///
        ///※S2 value you may waiting for setting address. [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_DSW_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DSW_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to DTM.
        /// </summary>
        public static string PRG_API_CMNT_DTM
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DTM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DTM.
        /// </summary>
        public static string PRG_API_CMNT_DTM_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DTM_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string PRG_API_CMNT_DTM_m
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DTM_m", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified address.
        /// </summary>
        public static string PRG_API_CMNT_DTM_n
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DTM_n", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timer cumulative/normal.
        /// </summary>
        public static string PRG_API_CMNT_DTM_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DTM_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 設備變數或常數.
        /// </summary>
        public static string PRG_API_CMNT_DVSPO
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DVSPO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: DVSPO.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE00 --[DVCA S_BgColor 1 2 abs M_MANUAL_MADE03 M_MANUAL_MADE00 VHMI_ALM8 255 255 0 TRUE FALSE FALSE]&lt;[EQ OP070809_trigger  TIMER2_SIGNAL True][DVSPO 2 S_BgColor M_MANUAL_MADE03 M_MANUAL_MADE00 -18 -36000 FALSE TRUE 900~0.5KHz]{%Sprite}[VJC OP0609InspCode067Mon].
        ///               |-[EQ S_BgColor  M_MANUAL_MADE74 True].
        ///               |-[EQ S_BgColor  M_MANUAL_MADE73 True].
        ///               |-[EQ S_BgColor  M_ALMSTP True].
        ///               |-[EQ S_BgColor  M_MANUAL_MADE84 True].
        ///
        ///[Description]
        ///  Sp.
        /// </summary>
        public static string PRG_API_CMNT_DVSPO_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DVSPO_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The status flag of Background Color, defined By DVCA[Step0].
        /// </summary>
        public static string PRG_API_CMNT_DVSPO_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DVSPO_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The X based coordinate address of Curve&apos;s feature point, defined By DVCA[Step1].
        /// </summary>
        public static string PRG_API_CMNT_DVSPO_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DVSPO_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The Y based coordinate address of Curve&apos;s feature point, defined By DVCA[Step1].
        /// </summary>
        public static string PRG_API_CMNT_DVSPO_S3
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_DVSPO_S3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_EADD
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EADD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EADD.
        ///
        ///  if LADDER_SEQUENCE_FILTER&lt;=8191 then.
        ///    [NEXT_ADR := EADD[LADDER_SEQUENCE_FILTER_W]&lt;[MOV LADDER_SEQUENCE_FILTER NEXT_ADRADDR_O][ADD NEXT_ADRADDR_O 1]].
        ///  else.
        ///    [NEXT_ADR := DS[n]&lt;[MOV LADDER_SEQUENCE_FILTER NEXT_ADRADDR_O][ADD NEXT_ADRADDR_O 1][MOV REG_CR0 DS_MPU_ADDR_n][ADD DS_MPU_ADDR_n NEXT_ADRADDR_O][MOV DS_MPU_DATA_n NEXT_ADR]].
        ///  endif.
        ///
        ///Description：
        /// Find the address of the next step in the sequence of Contact program.
        ///
        ///Operands
        ///  S1: It is the address of source device memory.
        ///  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_EADD_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EADD_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address to be included.
        /// </summary>
        public static string PRG_API_CMNT_EADD_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EADD_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Return after addition e.
        /// </summary>
        public static string PRG_API_CMNT_EADD_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EADD_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_EBCD
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBCD", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EBCD.
        ///
        ///[Sample Program]
        ///      EBCDRead00 --[EBCD KFU22_COMMON_0114 SERVO1INFO1.0114 8].
        ///
        ///[Sample Program](專案使用)
        ///      EBCDRead --[EBCD S3 TEMP0_D0 2].
        ///
        ///[Description]
        ///  ASCII code-to-BCD code converstion.
        ///Operands
        ///  S1: Device memory address which will be converted.
        ///  S2: Device memory address which the data is converted.
        ///  N: The number of data and length to be converted. 
        ///
        ///Ladder diagram and Structured text
        ///  Example [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_EBCD_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBCD_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Starting address of device to be converted.
        /// </summary>
        public static string PRG_API_CMNT_EBCD_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBCD_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_EBIN
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBIN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EBIN.
        ///
        ///[Sample Program](專案使用)
        ///      EBCDRead --[EBIN AXIS0023 S14 2].
        ///         |--[EBCD AXIS0023 S14 2].
        ///
        ///[Description]
        ///  ASCII code-to-Hex code converstion.
        ///Operands
        ///  S1: Device memory address which the data is converted.
        ///       After conversion, store 0123, and the high and low order double words are converted to 30 00 00 00 31 00 00 00 33 00 00 00.
        ///  S2: Device memory address which will be converted。
        ///  N: The number of data and length to be converted。
        ///
        ///Ladder diagram and Structured text
        ///  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_EBIN_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBIN_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Starting address of device to be converted.
        /// </summary>
        public static string PRG_API_CMNT_EBIN_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EBIN_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 變數.
        /// </summary>
        public static string PRG_API_CMNT_ECMP
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ECMP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ECMP.
        ///
        ///[Sample Program]
        ///      ECMPRead00 --[ECAST TEMP2_E LHA_AUTO_FEED_PROGRESS]&lt;[EQ opensw_ecmp_a  DI0==TRUE  True][AND DI0==TRUE opensw_ecmp_1 True][ECMP D11 100~0 &gt;=][ECMP D1 65536 =][ECMP D11 200~100 &gt;=].
        ///
        ///[Description]
        ///  Comparison 32 bit real numbers.
        ///
        ///Operands
        ///  S1 and S2: Specifed device memory address.
        /// </summary>
        public static string PRG_API_CMNT_ECMP_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ECMP_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comparison Set1.
        /// </summary>
        public static string PRG_API_CMNT_ECMP_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ECMP_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Comparison Set2.
        /// </summary>
        public static string PRG_API_CMNT_ECMP_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ECMP_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EDIV.
        /// </summary>
        public static string PRG_API_CMNT_EDIV
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EDIV", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EDIV.
        ///
        ///[Sample Program]
        ///      EDIVRead00 --[EDIV TEMP1_E TEMP0_E K180000].
        ///
        ///[Description]
        ///  32 bit real number division.For example when S1/S2=1879.375, store 1879.375 in S0.
        /// </summary>
        public static string PRG_API_CMNT_EDIV_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EDIV_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device which save division result.
        /// </summary>
        public static string PRG_API_CMNT_EDIV_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EDIV_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The dividend real number.
        /// </summary>
        public static string PRG_API_CMNT_EDIV_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EDIV_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Specified  the address store the calculation result.
        /// </summary>
        public static string PRG_API_CMNT_EI
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EI", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EMUL.
        /// </summary>
        public static string PRG_API_CMNT_EMUL
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EMUL", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EMUL.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE1 --[MOV TEMP_AIPS_XP1 TEMP0_E]&lt;[MOV TEMP_AIPS_XP1 TEMP0_E][EMUL TEMP0_E K0 TEMP0_E].
        ///         |--[EQ swh_axis_absolute_guided_moving  mouse1_down SWITCH_ON]&lt;[INV swh_axis_absolute_guided_moving mouse1_down]{%lall}[DELAY 3 100][TMRF 3].
        ///
        ///[Description]
        ///  32-bit IEEE Real Value Multiplication.
        ///Operands
        ///  S1: Address of source device memory.
        ///  S2: Address of source device memory.
        ///  S0: It is the address of destination device memory.
        /// </summary>
        public static string PRG_API_CMNT_EMUL_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EMUL_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_EMUL_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EMUL_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_EMUL_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EMUL_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ENCO.
        /// </summary>
        public static string PRG_API_CMNT_ENCO
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ENCO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ENCO.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE3 --[EQ DM2745  0].
        ///         |--[EQ DM2746  0].
        ///         |--[ENCO 32 DM2740 0 DM2745][ENCO 32 DM2525 0 DM2746].
        ///         |--[EQ EQ_ALM61.Bit0 EQ_THERMAL_FAN{%ON}{%ms}EQ_19_OUT151_ERROR.Bit0 OUT151_ERROR1{%OFF_300ms}].
        ///                         |--[INV CON_14_RDY EQ_21_INERTIA_SET_RD_ACCESS00001H]{%2003_FOV_INERTIA}[~ EQ_THERMAL_FAN{%ON}{%ms}EQ_19_OUT151_ERROR.Bit0 OUT151_ERROR1{%OFF_300ms}].
        ///        [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_ENCO_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ENCO_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of Output bit.
        /// </summary>
        public static string PRG_API_CMNT_ENCO_N
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ENCO_N", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_ENCO_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ENCO_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to END.
        /// </summary>
        public static string PRG_API_CMNT_END
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_END", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESQR.（不支援在WHILE內使用）.
        /// </summary>
        public static string PRG_API_CMNT_ESQR
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESQR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESQR(不支援在WHILE內使用).
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE2 --[EQ EQ_20_TEMP_DEV {inst} 0.3651483716701108E-40]&lt;[EQ EQ_19_TEMP_SUM {inst} 0]&lt;[MOV EQ_14_BUFF_12 EQ_20_TEMP_DEV]&lt;[EQ swh_CycleVar_near  near.Bit1 True]&lt;[ECD 001 498681 year]&lt;[SUM 498681 48].
        ///         |--[ECD 001 498681 day]&lt;[SUM 498681 48]&lt;[ECD 001 498681 month]&lt;[SUM 498681 48]&lt;[ECD 001 498681 hour]&lt;[SUM 498681 48]&lt;[ECD 001 498681 minute]&lt;[SUM 498681 48].
        ///                         |--[INV swh_CycleVar_near near.Bit1][ECD 001 498681 second]&lt;[SUM 498681 48].
        ///                          [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_ESQR_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESQR_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Radical number variable.
        /// </summary>
        public static string PRG_API_CMNT_ESQR_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESQR_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESUB.
        /// </summary>
        public static string PRG_API_CMNT_ESUB
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESUB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESUB.
        ///
        ///[Sample Program]
        ///      ESUBRead --[ESUB S0 S1 TEST_1].
        ///
        ///[Description]
        ///  32 bit real number subtraction. For example, when 200-50.25=149.75, store 149.75 to result.
        ///
        ///Operands
        ///  S0: Device memory address which save subtraction result.
        ///  S1: The minuend real number.
        ///  S2: The subtrahend real number.
        /// </summary>
        public static string PRG_API_CMNT_ESUB_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESUB_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address which store subtraction result.
        /// </summary>
        public static string PRG_API_CMNT_ESUB_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESUB_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The minuend real number.
        /// </summary>
        public static string PRG_API_CMNT_ESUB_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ESUB_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESUB.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ESUB.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE10 --[ESUB TEMP1_E CTRL_RET_CTRS_ACT0 CRC_CTRS0]&lt;[ETHRS COM1 2400 8R 1 CTRL_RET_CTRS_ACT0 TEMP1_E]W8[*]&lt;[DELAY 8000][ETHRS COM1 2400 8R 1 CTRL_RET_CTRS_ACT0 TEMP1_E]&lt;[INV REF_FINISHED_TEMP.Bit07 TEMP32H000000000000000000000000][ETHRW COM1 2400 7 85 CTRL_SND_MSG 6]&lt;[EQ REF_INITIALIZED REF_FINISHED_TEMP.Bit07 True][EQ reg_action M_MANUAL_MADE11 True][DELAY 10000].
        ///         |--[SUM CTRL_RET_CTRS_ACT0 1]&lt;[EQ M_MANUAL_MADE11  M_MANUAL_MADE12 True].
        ///  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_D1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_D1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ETHRS.
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.0.0
        ///  OK - Date 2016/09/12 15:24
        ///  OK - Screen DT1-PRG_0002
        ///  OK - Library Name PRG_L02
        ///
        /// 
        ///API ：ETHRS
        ///Device REG: D
        ///Type: Internal device
        ///Opr Word: 8 words
        ///Symbol: [{I0} {S0} {S1} {S2} {S3} {S4} {S5} {S6} {inst} ({%Receive data length once}).
        ///Example: [COM1 16[DEC] 8N 81[DEC] D0 D80 D81 0[DEC] D0 D84 D101[DEC]{%} [ETHRS COM1 2400 8R 1 CTRL_RET_CTRS_ACT0O9 TEMP1P3 CONSOLE_LINE_NUM COM _BCC Cyclic_pln_act.Bit0 TEMP9 i pRECV_data9 G TEMP1S3 W TEMP10]{%-114}.
        ///[rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_D2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_D2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to port number, 10=Ethernet, 0~8=COM Port.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Timeout setting. When wait reply timeouts, MPU will send the data again.  Value: 0.1 s~99.9 sec.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Number of retransmissions when send failed.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_S3
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_S3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address which storing date length of receive.
        /// </summary>
        public static string PRG_API_CMNT_ETHRS_S4
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRS_S4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ETHRW.
        /// </summary>
        public static string PRG_API_CMNT_ETHRW
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRW", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: ETHRW.
        ///
        ///[Sample Program]
        ///      M_MANUAL_MADE10 --[ESUB TEMP1_E CTRL_RET_CTRS_ACT0 CRC_CTRS0]&lt;[ETHRS COM1 2400 8R 1 CTRL_RET_CTRS_ACT0 TEMP1_E]W8[*]&lt;[DELAY 8000][ETHRS COM1 2400 8R 1 CTRL_RET_CTRS_ACT0 TEMP1_E]&lt;[INV REF_FINISHED_TEMP.Bit07 TEMP32H000000000000000000000000][ETHRW COM1 2400 7 85 CTRL_SND_MSG 6]&lt;[EQ REF_INITIALIZED REF_FINISHED_TEMP.Bit07 True][EQ reg_action M_MANUAL_MADE11 True][DELAY 10000].
        ///         |--[SUM CTRL_RET_CTRS_ACT0 1]&lt;[EQ M_MANUAL_MADE11  M_MANUAL_MADE12 True].
        ///  [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_ETHRW_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRW_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to port number, 10=Ethernet, 0~8=COM Port.
        /// </summary>
        public static string PRG_API_CMNT_ETHRW_n
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRW_n", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data buffer address to be sent, there will be n addresses according to the length.
        /// </summary>
        public static string PRG_API_CMNT_ETHRW_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRW_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device memory address which storing date length to be sent.
        /// </summary>
        public static string PRG_API_CMNT_ETHRW_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_ETHRW_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EXP.
        /// </summary>
        public static string PRG_API_CMNT_EXP
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EXP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EXP.
        ///
        ///[Sample Program]
        ///      EXPRead --[EXP S1 S0].
        ///
        ///[Description]
        ///  Performs exponent calculation on the single precision floating point S0, 
        ///  and sub the resulting single precision floating point to S1.
        ///Operands
        ///  S0: Address of source device memory. 
        ///  S1: Address of source device memory.
        /// </summary>
        public static string PRG_API_CMNT_EXP_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EXP_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Address of memory device.
        /// </summary>
        public static string PRG_API_CMNT_EXP_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EXP_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device: EZCP（reset時不會回復）.
        /// </summary>
        public static string PRG_API_CMNT_EZCP
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EZCP", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to EZCP（Reset時不會回復）.
        ///
        ///Versions List:
        ///  OK - MPU Type Supported
        ///  OK - Firmware Version 1.8.5 or later
        ///  OK - Date 2017/08/02 10:54
        ///  OK - Screen DT1-PRG_0001
        ///  OK - Library Name PRG_L30
        ///
        /// 
        ///API Detail Information:
        ///  API Format：(n1 32-bitInt32)&gt;=(S_32_2 32-bitInt32).
        ///  API：EZCP
        ///  Device REG: D
        ///  Type: 2 word integer (16bits)
        ///  Opr Word: 1 words
        ///  Symbol: [{S1} {S2} &gt; {out_state} ({%target_position_command_monitor = D1~^ &gt; D0}).
        ///  Example: [D1 D10 &gt; branch_point1 ({%committed_speed_command_monitor = D3~^ &gt; D1}).
        ///
        ///API Limitation Description：
        ///    1.Compared to n1 or S_32_2 value modification, while n1 or S_32_2 is variable.
        ///    2. [rest of string was truncated]&quot;;.
        /// </summary>
        public static string PRG_API_CMNT_EZCP_D
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EZCP_D", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Compare n1 with 32-bit variable or device memroy address, Value: -2,147,483,648~2,147,483,647.
        /// </summary>
        public static string PRG_API_CMNT_EZCP_S
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EZCP_S", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Input data.
        /// </summary>
        public static string PRG_API_CMNT_EZCP_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EZCP_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value 2 compares with this value.
        /// </summary>
        public static string PRG_API_CMNT_EZCP_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_EZCP_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FAN直接取代PLUS、MINUS，CVC臨時位置敬請留意.
        /// </summary>
        public static string PRG_API_CMNT_FAN
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FAN", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FAN_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FAN_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FAN_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FAN_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FAN直接取代C MINUS，CVC臨時位置敬請留意.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThan
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThan", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThan_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThan_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThan_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThan_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FAN直接取代C MINUS，CVC臨時位置敬請留意.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThanEqual
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThanEqual", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThanEqual_S1
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThanEqual_S1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 任何數字型態的變數（8/16/32 Bits及浮點形態）或是常數 (值 : -2147483648 ~ 2147483647) 或是位indirect word位址.
        /// </summary>
        public static string PRG_API_CMNT_FANDLessThanEqual_S2
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDLessThanEqual_S2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to FAN直接取代C MINUS，CVC臨時位置敬請留意.
        /// </summary>
        public static string PRG_API_CMNT_FANDMoreThan
        {
            get
            {
                return ResourceManager.GetString("PRG_API_CMNT_FANDMoreThan", resourceCulture);
            }
        }
    }
}
