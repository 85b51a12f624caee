/*
 * Declares the surface a compile back end offers: run flags, compile state and results, checksums,
 * header building, XML persistence, compile and check entry points, and disposal. Results are
 * exposed as properties (execution bytes, user IL lines, initial value bytes, DUT builder,
 * allocation resources), and the end of a compile is signalled through CompileSucess and
 * IsCompileFinish. Dispose is declared directly instead of through IDisposable, so a using
 * statement cannot take the interface type. The file also defines the code check status enum, the
 * delegates for compile results and debug communication callbacks, and an opt-in interface for the
 * SR bit flag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// 用來描述Compile方式對外統一的接口
    /// </summary>
    public interface ICompilationManager
    {
        #region Public Data Member
        #region UsingThread
        /// <summary>
        /// UI上是否等Compile結束後才讓使用做其他動作,true則在Thread中執行Compile false 則否
        /// </summary>
        bool UsingThread { get; set; }
        #endregion

        #region ShowOutPut
        /// <summary>
        /// This and the next two flags are plain get/set properties, so callers can change them
        /// between compiles.
        /// </summary>
        bool ShowOutPut { get; set; }
        #endregion

        #region ClearMsgBeforeStart
        bool ClearMsgBeforeStart { get; set; }
        #endregion

        #region ShowCompilingMessage
        bool ShowCompilingMessage { get; set; }
        #endregion

        #region IsCompiling
        /// <summary>
        /// 是否正在Compiling
        /// </summary>
        bool IsCompiling { get; }
        #endregion

        #region CompileSucess
        /// <summary>
        /// 編譯結束時會callback
        /// </summary>
        event CompileResultEventHandler CompileSucess;
        /// <summary>
        /// A plain Action with no arguments: subscribers learn that a compile ended but get no
        /// result, unlike CompileSucess.
        /// </summary>
        event Action IsCompileFinish;
        #endregion


        #region IsCompiled
        /// <summary>
        /// Only a getter is declared, so callers cannot reset it through this interface.
        /// </summary>
        bool IsCompiled { get; }
        #endregion

        #region ContainDebugInfo

        /// <summary>
        /// 是否有DebugInfo,在編好程式後取得,Debug 下會有Debug 資訊
        /// </summary>
        bool ContainDebugInfo { get; }
        #endregion

        #region ExecutionCode
        /// <summary>
        /// Settable, unlike IsCompiled, so callers can replace the code held by the manager.
        /// </summary>
        byte[] ExecutionCode { get; set; }
        #endregion

        #region IlCodeForUser
        /// <summary>
        /// Lines of user IL, the same shape CompileUtility.TrySaveFileILCodeForUser writes out.
        /// </summary>
        List<string> IlCodeForUser { get; set; }
        #endregion

        #region DutBuilder
        /// <summary>
        /// 編完IL後Dut Builder
        /// </summary>
        DutBuilder DutBuilder { get; }
        #endregion

        #region InitialValueData

        /// <summary>
        /// 起始值 CC檔
        /// </summary>
        byte[] InitialValueByteArray { get; set; }
        #endregion

        #region AllocationResourceManager
        /// <summary>
        /// The manager whose units are read and written through Resource elements in project XML.
        /// </summary>
        AllocationResourceManager AllocationResourceManager { get; }
        #endregion

        bool CanMachineTypeSupportOPCUATag { get; }

        /// <summary>
        /// 取得編譯的錯誤數量
        /// </summary>
        int ErrorCount { get; }   
        #endregion

        #region Public Method
        #region TempFileForUserPath
        /// <summary>
        /// 使用者暫時存編譯完成code的資料夾名稱
        /// </summary>
        string tempFileForUserPath { get; set; }
        #endregion

        #region GetInitialValueCheckSum

        /// <summary>
        /// 用來產生起始值CC檔的Check Sum
        /// </summary>
        /// <returns></returns>
        byte[] GetInitialValueCheckSum();
        #endregion

        #region GenerateInitialValueByteArray
        /// <summary>
        /// 用來產生下載時的起始值檔
        /// </summary>
        void GenerateDownloadInitialValueByteArray();
        #endregion

        #region BackUpCompilationResult
        /// <summary>
        /// 由於DutManager僅保留一個DutBuilder物件，如果需要同時保存兩個版本的樣版資訊時則需使用此功能
        /// 當需要暫存兩個樣版時則先執行BackUpCompilationResult，再執行一次compile後會有兩個版本的樣版訊
        /// </summary>
        void BackUpCompilationResult();
        #endregion

        #region RestoreCompilationResult
        /// <summary>
        /// 將暫存的樣版資訊取出
        /// </summary>
        void RestoreCompilationResult();

        #endregion

        #region GetExeCodeCheckSum32

        /// <summary>
        /// Returns a 32-bit uint, while the old and DVP checksums below are 16-bit ushort values.
        /// </summary>
        uint GetExeCodeNewCheckSum();
        #endregion

        #region GetExeCodeOldCheckSum

        /// <summary>
        /// 用來產生下離輸出的CC檔的Check Sum
        /// </summary>
        /// <returns></returns>
        ushort GetExeCodeOldCheckSum();
        #endregion

        #region DVP auto programming
        /// <summary>
        /// 產生DVP Automatic設定所要的Checksum
        /// </summary>
        /// <returns></returns>
        ushort GetExeCodeDvpCheckSum();
        #endregion

        #region GenerateExecutionCodeWithHeader

        /// <summary>
        /// 用來產生加了Header的Execution Code，其中以下載到PLC，則InitialValueByteArray不可為null；若以Simu或Offline需要則InitialValueByteArray可為null
        /// </summary>
        /// <param name="initialValueByteArray"></param>
        /// <returns></returns>
        byte[] GenerateExecutionCodeWithHeader(byte[] initialValueByteArray);
        #endregion

        #region AppendXml
        /// <summary>
        /// 用來描述Compile方式對外統一的接口
        /// </summary>
        void AppendXml(XElement source);
        #endregion

        #region ParseXml
        /// <summary>
        /// 用來描述Compile方式對外統一的接口
        /// </summary>
        void ParseXml(XElement source);
        #endregion

        #region Compile
        /// <summary>
        /// Compile方式對外統一的接口，其中SystemCode必須已初始化
        /// </summary>
        /// <param name="continueWith">當compile成功而且沒有Cast或Type 錯誤時會執行</param>
        void Compile(Action continueWith);

        /// <summary>
        /// Compile方式對外統一的接口，其中SystemCode必須已初始化
        /// </summary>
        void Compile();
        #endregion

        #region Check

        /// <summary>
        /// Check方式對外統一的接口
        /// </summary>
        void Check();

        /// <summary>
        /// 執行完整Check方式對外統一的接口
        /// </summary>
        void AllCheck();
        #endregion

        #region Dispose

        /// <summary>
        /// 在Class消滅之前，釋放掉占用的系統資源及其他延伸物件(與Class關聯的事件訂閱等等)
        /// </summary>
        void Dispose();
        #endregion

        #region ProjectModified

        /// <summary>
        /// 用來偵測編程系統中是否被修改，若有被修改則會將IsCompiled變數變為false，表示當前的編譯資料不準確，後續的下載或仿真請求程式會自動再做第一次的編譯
        /// </summary>
        void ProgramModified(Object sender, Utility.EventArg.ProjectModifiedEventArgs e);
        #endregion

        #region ChangeTempFileForUserPath
        /// <summary>
        /// A method counterpart to the settable tempFileForUserPath property declared above.
        /// </summary>
        void ChangeTempFileForUserPath(string tempFileForUserPath);
        #endregion
        #endregion
    }

    /// <summary>
    /// Explicit values fix each status's integer, so reordering the members would not change them.
    /// </summary>
    public enum CodeCheckStatus
    {
        NoError = 0,
        NoChange = 1,
        ExceedSize = 2,
        Error = 3,
    }

    /// <summary>
    /// Same shape as ProgResourceFunction.GetCompileResult, so that method can be subscribed to
    /// CompileSucess directly.
    /// </summary>
    public delegate void CompileResultEventHandler(object sender, CompileResultEventArgs e);

    /// <summary>
    /// The start and stop handlers here, and ClearAllBreakPointsHandler, receive only a
    /// ResultStatus from the communication layer.
    /// </summary>
    public delegate void StartDebugHandler(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void StopDebugHandler(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void StartContinueRunHandler(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void StopContinueRunHandler(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    /// <summary>
    /// The add and delete breakpoint handlers take a ProgramLocation with the status, while
    /// GoToPositionReadyHandler takes only a location.
    /// </summary>
    public delegate void AddBreakPointHandler(PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation location, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void ClearAllBreakPointsHandler(PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void DeleteBreakPointHandler(PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation location, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status);

    public delegate void GoToPositionReadyHandler(PelreLin.DranoVel.Programming.Utility.Debug.ProgramLocation location);

    /// <summary>
    /// Kept apart from ICompilationManager, so an implementation opts in and callers must test for
    /// it with is or as.
    /// </summary>
    public interface IsSupportSRBit
    {
        bool CodeHasSRBit { get;}
    }

}
