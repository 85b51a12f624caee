/*
 * Builds pack URIs for icon files compiled into the PelreLin.DranoVel.PI assembly. Each helper
 * joins one of the folder fields with a bare icon name and the shared Extension. The nested
 * SFCIconPath and CommonPath classes expose one static property per icon, and each property
 * recomputes its string on every access instead of caching it. Because the folder fields and
 * Extension are public and writable, changing one at runtime changes every path read afterwards.
 */
using System.IO;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath.SFCIconPath;
using static PelreLin.DranoVel.Programming.UI.Utility.Resource.IconPath.CommonPath;

namespace PelreLin.DranoVel.Programming.UI.Utility.Resource
{
    /// <summary>
    /// Everything here is reached statically; the nested classes hold only static properties that
    /// call the Get…Path helpers below.
    /// </summary>
    public class IconPath
    {
        /// <summary>
        /// Programming Icon 來源路徑
        /// </summary>
        public static string ProgrammingDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/";

        /// <summary>
        /// Hardware Icon 來源路徑
        /// </summary>
        public static string HardwareDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/";

        /// <summary>
        /// BOP Icon 來源路徑
        /// </summary>
        public static string PlatformDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/";

        /// <summary>
        /// Communcation Icon 來源路徑
        /// </summary>
        public static string CommunicationDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Communication/";

        /// <summary>
        /// Folder read by GetCommissionPath; like the other folder fields it ends with '/', which
        /// the helpers depend on when they join a name onto it.
        /// </summary>
        public static string CommissionDir = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/";

        /// <summary>
        /// Appended to every icon name by all three helpers, so changing it changes the file each
        /// property resolves to.
        /// </summary>
        public static string Extension = ".ico";
        /// <summary>
        /// Path.Combine treats the trailing '/' of ProgrammingDir as a separator and adds none of
        /// its own, so the pack URI is left intact: "PRG_Addstep" gives ProgrammingDir followed by
        /// "PRG_Addstep.ico". If name is itself rooted, for example it starts with '/',
        /// Path.Combine drops the folder and returns only name plus Extension.
        /// </summary>
        public static string GetProgrammingPath(string name)
        {
            return Path.Combine(ProgrammingDir, name + Extension);
        }

        /// <summary>
        /// Same joining rule as GetProgrammingPath, but under PlatformDir: "BOP_drag" gives
        /// PlatformDir followed by "BOP_drag.ico".
        /// </summary>
        public static string GetPlatformPath(string name)
        {
            return Path.Combine(PlatformDir, name + Extension);
        }

        /// <summary>
        /// Same joining rule under CommissionDir: a name "X" gives CommissionDir followed by
        /// "X.ico".
        /// </summary>
        public static string GetCommissionPath(string name)
        {
            return Path.Combine(CommissionDir, name + Extension);
        }

        /// <summary>
        /// Every property in this class resolves under ProgrammingDir through GetProgrammingPath.
        /// </summary>
        public class SFCIconPath
        {
            public static string PRG_Addstep
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_Addstep.ico"; the string passed in must
                    // match the file name inside the assembly exactly.
                    return IconPath.GetProgrammingPath("PRG_Addstep");
                }
            }

            public static string PRG_StepRight
            {
                get
                {
                    // The file name matches the property name, so this returns ProgrammingDir +
                    // "PRG_StepRight.ico".
                    return IconPath.GetProgrammingPath("PRG_StepRight");
                }
            }

            public static string PRG_StepLeft
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StepLeft");
                }
            }

            public static string PRG_InsertStepBefore
            {
                get
                {
                    // Returns ProgrammingDir + "PRG_InsertStepBefore.ico"; a new string is built
                    // on each read.
                    return IconPath.GetProgrammingPath("PRG_InsertStepBefore");
                }
            }

            public static string PRG_InsertStepAfter
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_InsertStepAfter");
                }
            }

            public static string PRG_StepTransitionRight
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_StepTransitionRight.ico".
                    return IconPath.GetProgrammingPath("PRG_StepTransitionRight");
                }
            }

            public static string PRG_StepTransitionLeft
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StepTransitionLeft");
                }
            }

            public static string PRG_AddTran
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_AddTran.ico".
                    return IconPath.GetProgrammingPath("PRG_AddTran");
                }
            }

            public static string PRG_TransitionRight
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_TransitionRight");
                }
            }

            public static string PRG_TransitionLeft
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_TransitionLeft.ico".
                    return IconPath.GetProgrammingPath("PRG_TransitionLeft");
                }
            }

            public static string PRG_TransitionStepRight
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_TransitionStepRight");
                }
            }

            public static string PRG_TransitionStepLeft
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_TransitionStepLeft");
                }
            }

            public static string PRG_JumpStep
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_JumpStep.ico".
                    return IconPath.GetProgrammingPath("PRG_JumpStep");
                }
            }

            public static string PRG_CollapseAction
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_CollapseAction");
                }
            }

            public static string PRG_ExpandedAction
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_ExpandedAction.ico".
                    return IconPath.GetProgrammingPath("PRG_ExpandedAction");
                }
            }

            public static string PRG_Addaction
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Addaction");
                }
            }

            public static string PRG_Showgrid
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_Showgrid.ico".
                    return IconPath.GetProgrammingPath("PRG_Showgrid");
                }
            }

            public static string PRG_Showruler
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Showruler");
                }
            }

            public static string PRG_Showpage
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Showpage");
                }
            }

            /// <summary>
            /// This property's name and its file name differ: it resolves to ProgrammingDir +
            /// "PRG_LineComment.ico", so it shares an image with whatever else loads that file.
            /// </summary>
            public static string PRG_SFCComment //仿製自 LadderComment
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_LineComment");
                }
            }
        }

        /// <summary>
        /// Most properties here resolve under ProgrammingDir; BOP_BookMark_Toggle and BOP_drag use
        /// GetPlatformPath and resolve under PlatformDir instead.
        /// </summary>
        public class CommonPath
        {
            /// <summary>
            /// 啟動偵錯
            /// </summary>
            public static string PRG_StartDebug
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_StartDebug.ico".
                    return IconPath.GetProgrammingPath("PRG_StartDebug");
                }
            }

            /// <summary>
            /// 停止偵錯
            /// </summary>
            public static string PRG_StopDebug
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StopDebug");
                }
            }

            /// <summary>
            /// 設定/取消設定中斷點
            /// </summary>
            public static string PRG_SetUnsetBreakPoint
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_SetUnsetBreakPoint.ico".
                    return IconPath.GetProgrammingPath("PRG_SetUnsetBreakPoint");
                }
            }

            /// <summary>
            /// 移至下一個中斷點
            /// </summary>
            public static string PRG_NextBreakPoint
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_NextBreakPoint");
                }
            }

            /// <summary>
            /// 執行下一道指令
            /// </summary>
            public static string PRG_StepOver
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StepOver");
                }
            }

            /// <summary>
            /// 跳出程式區
            /// </summary>
            public static string PRG_StepOut
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StepOut");
                }
            }

            /// <summary>
            /// 移動游標至目前停止的地方
            /// </summary>
            public static string PRG_GoToCurrentStep
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_GoToCurrentStep.ico".
                    return IconPath.GetProgrammingPath("PRG_GoToCurrentStep");
                }
            }

            /// <summary>
            /// 跳入指令區塊
            /// </summary>
            public static string PRG_TraceInto
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_TraceInto");
                }
            }

            /// <summary>
            /// 清除所有中斷點
            /// </summary>
            public static string PRG_ClearAllBreakPoint
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_ClearAllBreakPoint");
                }
            }

            /// <summary>
            /// 執行至中斷點
            /// </summary>
            public static string PRG_ContinueRun
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_ContinueRun");
                }
            }

            /// <summary>
            /// 仿製自 PRG_ContinueRun
            /// </summary>
            public static string PRG_ContinueRun_Stop
            {
                get
                {
                    // Points to a separate file, "PRG_ContinueRun_Stop.ico", not the
                    // PRG_ContinueRun image.
                    return IconPath.GetProgrammingPath("PRG_ContinueRun_Stop");
                }
            }

            /// <summary>
            /// 中斷點條件設定
            /// </summary>
            public static string PRG_BreakCondition
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_BreakCondition");
                }
            }

            /// <summary>
            /// 符號及地址對照模式
            /// </summary>
            public static string PRG_OnVariableMode
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_OnVariableMode");
                }
            }

            /// <summary>
            /// 符號及地址同時顯示模式
            /// </summary>
            public static string PRG_OnVariableAddressMode
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_OnVariableAddressMode.ico".
                    return IconPath.GetProgrammingPath("PRG_OnVariableAddressMode");
                }
            }

            /// <summary>
            /// 地址顯示模式
            /// </summary>
            public static string PRG_OnAddressMode
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_OnAddressMode");
                }
            }

            /// <summary>
            /// 區塊
            /// </summary>
            public static string PRG_Block
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Block");
                }
            }

            /// <summary>
            /// 程式設計精靈
            /// </summary>
            public static string PRG_Wizard
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Wizard");
                }
            }

            /// <summary>
            /// 上一個程式錯誤
            /// </summary>
            public static string PRG_PreviousCompilingError
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_PreviousCompilingError.ico".
                    return IconPath.GetProgrammingPath("PRG_PreviousCompilingError");
                }
            }

            /// <summary>
            /// 下一個程式錯誤
            /// </summary>
            public static string PRG_NextCompilingError
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_NextCompilingError");
                }
            }

            /// <summary>
            /// 強制啟用
            /// </summary>
            public static string PRG_Forceon
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_Forceon");
                }
            }

            /// <summary>
            /// 增加監視變數
            /// </summary>
            public static string PRG_AddVariable
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_AddVariable");
                }
            }

            /// <summary>
            /// 啟用上線編輯模式，進行編輯變更
            /// </summary>
            public static string PRG_StartOnlineEdit
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_StartOnlineEdit.ico".
                    return IconPath.GetProgrammingPath("PRG_StartOnlineEdit");
                }
            }

            /// <summary>
            /// 停用並離開上線編輯模式
            /// </summary>
            public static string PRG_StopOnlineEdit
            {
                get
                {
                    return IconPath.GetProgrammingPath("PRG_StopOnlineEdit");
                }
            }

            /// <summary>
            /// 下載編輯變更
            /// </summary>
            public static string PRG_DownloadOnlineEditContent
            {
                get
                {
                    // Resolves to ProgrammingDir + "PRG_DownloadOnlineEditContent.ico".
                    return IconPath.GetProgrammingPath("PRG_DownloadOnlineEditContent");
                }
            }

            /// <summary>
            /// 【執行緒】書籤圖示
            /// </summary>
            public static string BOP_BookMark_Toggle
            {
                get
                {
                    // Reads from the Platform folder, and the file name "BOP_Bookmark" differs
                    // from the property name: the result is PlatformDir + "BOP_Bookmark.ico".
                    return IconPath.GetPlatformPath("BOP_Bookmark");
                }
            }

            /// <summary>
            /// 【執行緒】拖曳
            /// </summary>
            public static string BOP_drag { get { return IconPath.GetPlatformPath("BOP_drag"); } }
        }
    }
}
