/*
 * Handles hardware-configuration traffic with the PLC through CommunicationProcessMgr in two
 * modes: a user-started I/O scan that rebuilds the configured rack from the module numbers the
 * controller reports, and an online mode in which a long-running background loop polls the
 * controller about once a second. The scan reads right-side modules first and, when the CPU
 * accepts left-side modules, chains a left-side scan that extends the same temporary rack before
 * it is loaded and module parameters are uploaded. Each online poll enters controller online mode
 * with the configured arrangement, then rescans right and left modules into _onLineConfig and
 * reads firmware-version and error-code CR registers for each recognized module, collecting
 * non-zero codes in ModuleErrorCodeList. Replies arrive as events and are turned into awaitable
 * tasks with a TaskCompletionSource bounded by ReceiveTimeout. _onlineLock serializes going
 * online, going offline and GetModulesErrorCode.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// The static name lists above map module names to the CR register numbers read for firmware
    /// version and error code; the instance state below is shared by the I/O-scan event handlers,
    /// the online polling loop and the public queries.
    /// </summary>
    internal class DVPHWCommunicationManager : HWCommunicationManager
    {
        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_E_Module_ErrorCode_CR43 = new List<string>()
        {
            "DA-E2",
            "AD-E2",
            "XA-E2",
            "PT-E2",
            "TC-E2",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_E_Module_ErrorCode_CR109 = new List<string>()
        {
            "DVP02PU-E2",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR11 = new List<string>()
        {
            "DVPSCM12-SL",
            "DVPSCM52-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR15 = new List<string>()
        {
            "DVP08NTC-S",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR25 = new List<string>()
        {
            "DVPCOPM-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR30 = new List<string>()
        {
            "DA-S",
            "AD-S",
            "XA-S",
            "PT-S",
            "TC-S",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR39 = new List<string>()
        {
            "DVP01PU-S",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR43 = new List<string>()
        {
            "AD-SL",
            "DA-SL",
            "TUN-S",
            "TUR-S",
            "TUL-S",
            "TKN-S",
            "TKR-S",
            "TKL-S",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR51 = new List<string>()
        {
            "LC-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR109 = new List<string>()
        {
            "DVP02PU-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR251 = new List<string>()
        {
            "DVPEN01-SL",
            "DVPEN02-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110, Refer to the DVP-20MC PLC TABLE CPU communication address, MODULE ERROR CODE for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesErrorCode_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_E_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR11"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR15"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR25"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR30"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR39"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR43"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR51"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR109"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251"/></para>
        /// <para><seealso cref="DVP_S_Module_ErrorCode_CR251_H"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_S_Module_ErrorCode_CR251_H = new List<string>()
        {
            "DVPDNET-SL",
            "DVPPF02-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110，Refer to the DVP-20MC PLC TABLE CPU communication address, FW VERSION for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesFWVersion_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_Module_FWVersion_CR01"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR34"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR48"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_Module_FWVersion_CR01 = new List<string>()
        {
            "AD-E",
            "AD-SL",
            "DA-E",
            "DA-SL",
            "XA-E",
            "PT-E",
            "TC-E",
            "PU-E",
            "DVPEN02-SL",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110，Refer to the DVP-20MC PLC TABLE CPU communication address, FW VERSION for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesFWVersion_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_Module_FWVersion_CR01"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR34"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR48"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_Module_FWVersion_CR34 = new List<string>()
        {
            "AD-S",
            "DA-S",
            "XA-S",
            "PT-S",
            "TC-S",
        }.AsReadOnly();

        /// <summary>
        /// CFF-110，Refer to the DVP-20MC PLC TABLE CPU communication address, FW VERSION for DVP-E/DVP-S module.
        /// 當NAME設置為CF時，需設置名稱為AH_ModulesFWVersion_InputCommModuleIdx列出的值。
        /// <para><seealso cref="DVP_Module_FWVersion_CR01"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR34"/></para>
        /// <para><seealso cref="DVP_Module_FWVersion_CR48"/></para>
        /// </summary>
        private static readonly IReadOnlyList<string> DVP_Module_FWVersion_CR48 = new List<string>()
        {
            "DVP01PU-S",
        }.AsReadOnly();

        /// <summary>
        /// Adds no construction logic; the event subscriptions this class owns are made in
        /// InitEventOfModuleSettingManager and removed in Dispose.
        /// </summary>
        public DVPHWCommunicationManager(IPlcResource plcResource, ModuleSettingManager msManager, HWModuleManager hwModuleMgr) : base(plcResource, msManager, hwModuleMgr)
        {
        }

        // 用於記錄DVP HW 是否正在Online
        private CancellationTokenSource _cancelOnlineTokenSrc;

        /// <summary>
        /// The running online polling loop, obtained by unwrapping the Task&lt;Task&gt; that
        /// StartNew returns for an async delegate. It is read and replaced only while _onlineLock
        /// is held; a non-null value makes a further go-online request log an error instead of
        /// starting a second loop, and only the offline branch of HWOnlineAsync sets it back to
        /// null.
        /// </summary>
        private Task _dvpOnlineTask;

        /// <summary>
        /// Makes Dispose idempotent, so a second call neither repeats the offline switch nor
        /// disposes _onlineLock twice.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Readback of the controller's real arrangement. FinishDVPHWOnlineMode creates it on the
        /// first successful poll and afterwards only swaps its CPU entry;
        /// RestoreOnlineModuleArragmentAsync clears and refills its right and left module lists on
        /// every poll, and the error-code handler indexes into those lists. Going offline does not
        /// reset it, so it carries over into the next online session.
        /// </summary>
        private ProtocolOnLineConfig _onLineConfig;

        /// <summary>
        /// Rack being built during a user I/O scan. The right-side pass creates it and, when the
        /// CPU accepts left-side modules, leaves it for the left-side pass to extend before
        /// loading; it is set to null once loaded into the main rack. The left-side pass
        /// dereferences it directly, so that pass must follow a right-side pass that kept it.
        /// </summary>
        private VirtualRack cfgTempMainRack;

        /// <summary>
        /// Device model selected on the main rack when the scan started, captured in HW_IOScan_DVP
        /// and reapplied to the CPU of the rebuilt rack so replacing the rack keeps that selection.
        /// </summary>
        private DeviceModel tmpDeviceModel;

        /// <summary>
        /// A single-slot semaphore rather than a lock statement because HWOnlineAsync holds it
        /// across awaits. It serializes go-online and go-offline transitions with
        /// GetModulesErrorCode, and Dispose disposes it only after the offline switch has finished
        /// using it.
        /// </summary>
        private SemaphoreSlim _onlineLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Entries are (isLeft, 1-based position on that side, module name, error codes).
        /// DVPModule_OnFinishGetCRErrorCodeAndFWVerValueEvent replaces the entry for a side and
        /// position whenever a non-zero code is read; the list is cleared on going offline and when
        /// GetModulesErrorCode finds communication down.
        /// </summary>
        private List<Tuple<bool, int, string, List<uint>>> ModuleErrorCodeList { get; } = new List<Tuple<bool, int, string, List<uint>>>();

        /// <summary>
        ///     Thread-safe HW module error codes.
        /// </summary>
        /// <returns>
        ///     { Tuple(isLeft, moduleIdx, moduleName, errorCodes) }
        /// </returns>
        public override List<Tuple<bool, int, string, List<uint>>> GetModulesErrorCode()
        {
            // Blocking wait, so this call waits out any online or offline transition in progress
            // and cannot interleave with one.
            _onlineLock.Wait();
            try
            {
                if (IsCommunicationWork())
                {
                    // Without the background loop nothing refreshes the list, so one synchronous
                    // poll is run here; the controller's online mode that poll switched on is then
                    // switched off again and the sync-back list is removed. While the loop runs,
                    // the list is already kept current and is only copied.
                    if (!IsHWRealGoOnLine)
                    {
                        // The one-off poll passes no cancellation token, so it is bounded only by
                        // the ReceiveTimeout applied inside each of its phases, and it counts as a
                        // non-first poll.
                        HWOnlineScanModuleArrangementAsync().Wait();
                        CommunicationProcessMgr.ExeControllerHwOnlineMode(false, null, true, 0, true, true);
                        OnLine_RemoveSyncBackModuleList(false, FieldbusType.DVP);
                    }
                }
                else
                {
                    // No link to the controller: codes from an earlier session are dropped so
                    // callers receive an empty list rather than old entries.
                    ModuleErrorCodeList.Clear();
                }
                // 創建ModuleErrorCodeList.ToList()作為返回值可防止原有內容被後期更新導致內容異常
                return ModuleErrorCodeList.ToList();
            }
            finally
            {
                // Released in finally so an exception from the one-off poll or its Wait does not
                // leave the lock held and block every later transition.
                _onlineLock.Release();
            }
        }

        public override bool IsOnlineCheckPassHWArrangement()
        {
            bool refreshOnlineIOMapping = false;
            // The mapping-refresh flag passed to CalculateIOTableCode is turned on only when the
            // reported CPU module version is at or above 0x1083; lower versions get the table
            // computed without it.
            if (CommunicationProcessMgr.UploadSystemData().CPUModuleVer >= 0x1083)
            {
                refreshOnlineIOMapping = true;
            }
            try
            {
                // Builds the protocol view of the configured racks with the same conversion the
                // online poll sends, so its computed table code is comparable with the one the
                // controller returns.
                var dvpPhysicModule = ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList);
                // SequenceEqual compares element by element and also requires equal length, so any
                // differing or extra entry reports a mismatch.
                return CommunicationProcessMgr.GetIOTableCode().SequenceEqual(dvpPhysicModule.CalculateIOTableCode(false, refreshOnlineIOMapping));
            }
            catch
            {
                // Any exception, from reading the controller's table code or from the conversion,
                // is reported as a failed check instead of propagating.
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;
            if (IsHWRealGoOnLine)
            {
                // Goes offline first, while _onlineLock still exists, because the offline path
                // waits on that lock; Task.Run lets the async offline sequence resume on pool
                // threads while the disposing thread blocks on Wait.
                Task.Run(() => HWOnlineAsync(false, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork)).Wait();
            }
            if (disposing)
            {
                // Detaches both ModuleSettingManager handlers hooked in
                // InitEventOfModuleSettingManager and both scan-completion handlers, so a late
                // scan reply or menu event cannot reach a disposed instance.
                ModuleSettingManager.Event_HW_IOScan -= Event_HW_IOScan;
                ModuleSettingManager.Event_HW_Online -= HWOnline;
                CommunicationProcessMgr.OnFinishScanRightAioModuleEvent -= CommunicationProcessMgr_OnFinishScanRightAioModuleEvent;
                CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent -= CommunicationProcessMgr_OnFinishScanLeftAioModuleEvent;
                // 释放onlineLock
                _onlineLock.Dispose();
            }
            _isDisposed = true;
            // Base disposal runs last, after this class has gone offline and detached its
            // handlers.
            base.Dispose(disposing);
        }

        protected override void Event_HW_IOScan(FieldbusType selectedRemoteNetworkView)
        {
            // IsScan is a re-entry guard shared with the scan-completion handlers: a second
            // request while a scan is in progress is ignored, and the handlers clear the flag when
            // the scan ends or the user declines.
            if (ModuleSettingManager.VirtualRackList.IsScan) return;
            ModuleSettingManager.VirtualRackList.IsScan = true;
            if (IsCommunicationWork())
            {
                HW_IOScan_DVP();
            }
            else
            {
                // No scan can start without communication, so the flag is released at once; left
                // set, it would block every later scan request.
                ModuleSettingManager.VirtualRackList.IsScan = false;
            }
        }

        protected override void HWOnline(bool isGoOnline, FieldbusType selectedRemoteNetworkView)
        {
            // Fire-and-forget: the returned task is not awaited, so a failure during the
            // transition is not observed by this caller.
            HWOnlineAsync(isGoOnline, selectedRemoteNetworkView);
        }

        protected override void InitEventOfModuleSettingManager()
        {
            base.InitEventOfModuleSettingManager();

            // Attached after the base hookups; Dispose detaches the same two handlers.
            ModuleSettingManager.Event_HW_IOScan += Event_HW_IOScan;
            ModuleSettingManager.Event_HW_Online += HWOnline;
        }

        protected override void TriggerHWOnline()
        {
            if (ModuleSettingManager.IsViewShowOnScreen)
            {
                // Switches only when the view is ready and the actual online state differs from
                // the requested one, so repeated triggers with an unchanged request do nothing.
                if (ModuleSettingManager.IsViewReadyForOnline() && IsHWRealGoOnLine != ModuleSettingManager.IsEnableOnLine)
                {
                    // Blocks the caller until the transition completes; Task.Run keeps the async
                    // method's continuations off the blocked thread.
                    Task.Run(() => HWOnlineAsync(ModuleSettingManager.IsEnableOnLine, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork)).Wait();
                }
            }
            else if (IsHWRealGoOnLine)
            {
                // A view that is no longer on screen forces the hardware offline if it is still
                // polling.
                Task.Run(() => HWOnlineAsync(false, ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork)).Wait();
            }
        }

        private async Task HWOnlineAsync(bool isGoOnline, FieldbusType selectedRemoteNetworkView, CancellationToken cancellationToken = default)
        {
            if (isGoOnline)
            {
                // The check and the loop start both happen under the lock, so two concurrent
                // go-online requests cannot both see a null task and start two loops.
                await _onlineLock.WaitAsync(cancellationToken);
                try
                {
                    if (IsCommunicationWork() && ModuleSettingManager.IsViewReadyForOnline())
                    {
                        if (_dvpOnlineTask == null)
                        {
                            // Set before the loop starts, so TriggerHWOnline and
                            // GetModulesErrorCode already treat the device as online while the
                            // first poll runs.
                            IsHWRealGoOnLine = true;
                            // Linked source: cancelling either the caller's token or this source
                            // stops the loop, and the offline branch cancels this source.
                            _cancelOnlineTokenSrc = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                            // LongRunning asks the default scheduler for a dedicated thread for
                            // the polling loop; Unwrap yields a task that completes when the async
                            // loop itself finishes, not when it first yields.
                            _dvpOnlineTask = Task.Factory.StartNew(
                                async () => await HWOnlineDVPAsync(_cancelOnlineTokenSrc.Token),
                                _cancelOnlineTokenSrc.Token,
                                TaskCreationOptions.LongRunning,
                                TaskScheduler.Default).Unwrap();
                            LogService.Info($"HWConfig: HWOnline ({PlcResource.DeviceName}) online.");
                        }
                        else
                        {
                            LogService.Error($"HWConfig: HWOnline ({PlcResource.DeviceName}) online, task is not null.");
                        }
                    }
                }
                finally
                {
                    _onlineLock.Release();
                }
            }
            else
            {
                // Going offline takes three steps: cancel under the lock, wait for the loop
                // without the lock, then tear down under the lock again.
                await _onlineLock.WaitAsync(cancellationToken);
                Task onlineTask;
                try
                {
                    // No loop to stop; this is logged and treated as already offline.
                    if (_dvpOnlineTask == null)
                    {
                        LogService.Error($"HWConfig: HWOnline ({PlcResource.DeviceName}) offline, task is null.");
                        return;
                    }
                    // Another offline request has already cancelled the loop and is waiting for
                    // it, so this call leaves the teardown to that one.
                    if (_cancelOnlineTokenSrc.IsCancellationRequested)
                    {
                        return;
                    }
                    // The task is captured while locked so the wait below is on the same loop that
                    // was cancelled, whatever the field holds later.
                    onlineTask = _dvpOnlineTask;
                    _cancelOnlineTokenSrc.Cancel();
                }
                finally
                {
                    _onlineLock.Release();
                }

                // The lock is released before this wait so a concurrent offline request can reach
                // the IsCancellationRequested check and return, and GetModulesErrorCode is not
                // blocked while the loop stops.
                try
                {
                    // Cancellation surfaces from Task.Delay or ThrowIfCancellationRequested as
                    // OperationCanceledException and is swallowed; any other exception from the
                    // loop propagates and skips the teardown below.
                    await onlineTask;
                }
                catch (OperationCanceledException)
                {
                    // ignored
                }

                await _onlineLock.WaitAsync();
                try
                {
                    // Teardown under the lock: with the task field null again a later go-online
                    // request can start a fresh loop; error codes are cleared, the controller is
                    // told to leave online mode and the sync-back list is removed before
                    // IsHWRealGoOnLine is reset.
                    _cancelOnlineTokenSrc.Dispose();
                    _dvpOnlineTask = null;
                    ModuleErrorCodeList.Clear();
                    OfflineRemoveOnlineRefreshDataEvents();
                    OnLine_RemoveSyncBackModuleList(isGoOnline, selectedRemoteNetworkView);
                    IsHWRealGoOnLine = false;
                    LogService.Info($"HWConfig: HWOnline ({PlcResource.DeviceName}) offline.");
                }
                finally
                {
                    _onlineLock.Release();
                }
            }
        }

        private void OfflineRemoveOnlineRefreshDataEvents()
        {
            // Sends the online-mode command with its first argument false, the same call
            // GetModulesErrorCode makes after its one-off poll, ending the online exchange that
            // HWOnlineScanModuleArrangementAsync starts with true.
            CommunicationProcessMgr.ExeControllerHwOnlineMode(false, null, true, 0, true, true);
        }

        /// <summary>
        /// Raised after a user I/O scan has been applied: by the right-side handler when the CPU
        /// takes no left-side modules, otherwise by the left-side handler after a successful left
        /// pass.
        /// </summary>
        public override event EventHandler IOScanedEvent;
        
        #region Event Part
        private void HW_IOScan_DVP()
        {
            LogService.Info($"HWConfig: HW_IOScan_DVP - ExeScanRightAIOModule Start");
            // Captures the selected device model and the CPU's I/O-mapping XML before the scan so
            // both survive the rack being rebuilt.
            tmpDeviceModel = ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.SelectedDeviceModel;
            CpuIOMappingXml = ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.SaveIOMappingInfo();
            // Removing before adding keeps exactly one subscription even if an earlier scan left
            // the handler attached; the handler also removes itself when the reply arrives.
            CommunicationProcessMgr.OnFinishScanRightAioModuleEvent -= CommunicationProcessMgr_OnFinishScanRightAioModuleEvent;
            CommunicationProcessMgr.OnFinishScanRightAioModuleEvent += CommunicationProcessMgr_OnFinishScanRightAioModuleEvent;
            // Only sends the request; the result arrives through OnFinishScanRightAioModuleEvent.
            CommunicationProcessMgr.ExeScanRightAIOModule();
        }

        /// <summary>
        /// 判斷主機模組和擴展模組的DIO的點數是否在指定的範圍
        /// </summary>
        /// <returns>DIO的總點數在指定的範圍內，返回true，否則返回false</returns>
        private bool IsDIOPointsWithinValidRange(IControllerModuleBase cpuModule, int inPts, int outPts)
        {
            bool rlt = true;
            // The CPU's own points are added to the expansion totals before checking. Example with
            // the ProdSeries_DVP_S limits: a CPU with 16 inputs and modules totalling 232 inputs
            // gives 16 + 232 = 248, above 240, so the result is false.
            inPts += cpuModule.InputPoints;
            outPts += cpuModule.OutputPoints;
            // The series is found by substring match on the product type; a type matching neither
            // series string passes unchecked and returns true.
            if (cpuModule.DDF.Product.ProdType.Contains(ProdSeries_DVP_E))
            {
                // The E-series check also caps the combined count: 150 inputs and 150 outputs each
                // pass the 256 limits, but 300 exceeds 288 and fails.
                if (inPts > DVP_E_MAX_InputPts || outPts > DVP_E_MAX_OutputPts || inPts + outPts > DVP_E_MAX_IOPts)
                {
                    rlt = false;
                }
            }
            else if (cpuModule.DDF.Product.ProdType.Contains(ProdSeries_DVP_S))
            {
                if (inPts > DVP_S_MAX_InputPts || outPts > DVP_S_MAX_OutputPts || inPts + outPts > DVP_S_MAX_IOPts)
                {
                    rlt = false;
                }
            }
            return rlt;
        }

        /// <summary>
        /// Point limits checked by IsDIOPointsWithinValidRange and quoted in the scan messages; the
        /// series strings are matched as substrings of the product type or series.
        /// </summary>
        private const string ProdSeries_DVP_E = "DVP-E";
        private const string ProdSeries_DVP_S = "DVP-S";
        private const int DVP_E_MAX_InputPts = 256;
        private const int DVP_E_MAX_OutputPts = 256;
        private const int DVP_S_MAX_InputPts = 240;
        private const int DVP_S_MAX_OutputPts = 240;
        private const int DVP_E_MAX_IOPts = 288;
        private const int DVP_S_MAX_IOPts = 512;

        /// <summary>
        /// These module-count limits appear only in the prompt text built by the right-side scan
        /// handler.
        /// </summary>
        private const int DVP_E_S_MAX_RightModule_Amount = 8;
        private const int DVP_S_MAX_LeftModule_Amount = 8;

        private async void CommunicationProcessMgr_OnFinishScanRightAioModuleEvent(string errorMsg, List<ushort> moduleNumbers, int digitalInputPts, int digitalOutputPts, ResultStatus resultStatus)
        {
            bool isLeftSide = false;

            // One-shot: the handler detaches itself first, so later right-scan replies, such as
            // those the online poll requests, do not run this scan flow again.
            CommunicationProcessMgr.OnFinishScanRightAioModuleEvent -= CommunicationProcessMgr_OnFinishScanRightAioModuleEvent;

            LogService.Info($"HWConfig: HW_IOScan_DVP - ExeScanRightAIOModule End");
            try
            {
                if (resultStatus == ResultStatus.Success)
                {
                    // A success status with no module list is shown as incorrect data and the scan
                    // flow stops here.
                    if (moduleNumbers == null)
                    {
                        string errMsg = this.Title + $"\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION")}";
                        HWMsg.MessageBox(errMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Hand);
                        return;
                    }

                    // runTips lists the limits for the connected series; it stays empty for a
                    // product type matching neither series string, so the prompt then ends with
                    // the bare limits heading.
                    var runTips = string.Empty;
                    var showContent = $"{this.Title}\r\n{UIFrameworkManager.LanguageManager.GetString("HW_MSG_DVP_S_RUN_BEFORE_SCAN")}\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_CONFIRM_SHOW_IOSCAN_RLT")}\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_MSG_DVP_IOSCAN_CONFIG_LIMIT")}";
                    // The prompt picks the series from
                    // PlcResource.DeviceDescription.Product.ProdType, while the range-error
                    // message below tests PlcResource.Device.DeviceDescription.Product.ProdSeries.
                    if (PlcResource.DeviceDescription.Product.ProdType.Contains(ProdSeries_DVP_E))
                    {
                        runTips = $"{UIFrameworkManager.LanguageManager.GetString("HWC_DVP_RIGHT_MODULE")}:{DVP_E_S_MAX_RightModule_Amount}" + "\r\n"
                            + $"{UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_INPUTPOINT_LIMIT")}:{DVP_E_MAX_InputPts}"
                            + $"{UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_OUTPUTPOINT_LIMIT")}:{DVP_E_MAX_OutputPts}" + "\r\n"
                            + $"{UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_IOPOINT_LIMIT")}:{DVP_E_MAX_IOPts}";
                    }
                    else if (PlcResource.DeviceDescription.Product.ProdType.Contains(ProdSeries_DVP_S))
                    {
                        runTips = $"{UIFrameworkManager.LanguageManager.GetString("HWC_DVP_RIGHT_MODULE")}:{DVP_E_S_MAX_RightModule_Amount}"
                            + $"   {UIFrameworkManager.LanguageManager.GetString("HWC_DVP_LEFT_MODULE")}:{DVP_S_MAX_LeftModule_Amount}" + "\r\n"
                            + $"" + $"{string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_DIGITAL_INPUT_LIMIT"), DVP_S_MAX_InputPts)}" + "   "
                            + $"{string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_DIGITAL_OUTPUT_LIMIT"), DVP_S_MAX_OutputPts)}";
                            showContent += "\r\n" + $"{UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_DIGITAL_RUN_LIMIT")}";
                    }

                    // Nothing in the configuration is changed until the user confirms; answering
                    // No only releases IsScan.
                    if (MessageBoxService.Show(showContent + "\r\n\r\n" + $"{UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN_CONFIG_LIMIT")}" +"\r\n"  + runTips,
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Right) == MessageBoxResult.Yes)
                    {
                        ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                        // InvokeAsync with an async lambda yields a DispatcherOperation whose Task
                        // is itself a task; Unwrap makes this await last until the rack rebuild,
                        // its parameter uploads and the messages inside have finished.
                        await Application.Current.Dispatcher.InvokeAsync(async () =>
                        {
                            string msg = string.Empty;
                            string showItem = string.Empty;

                            // Right-side pass: builds the rack from the reported numbers; for a
                            // CPU that takes left-side modules the rack stays unloaded in
                            // cfgTempMainRack for the left pass.
                            await RestoreModuleArragmentAsync(moduleNumbers, ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.ModuleName, isLeftSide);

                            // The scanned digital totals are stored on the main rack and then
                            // checked together with the CPU's own points; an out-of-range total is
                            // reported in the error list, but the rebuilt rack is kept.
                            ModuleSettingManager.VirtualRackList.MainRack.ModulesDigitalInputTotalPoints = digitalInputPts;
                            ModuleSettingManager.VirtualRackList.MainRack.ModulesDigitalOutputTotalPoints = digitalOutputPts;

                            // 判斷主機模組和擴展模組的DIO的點數是否在指定的範圍
                            if (!this.IsDIOPointsWithinValidRange(ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule, digitalInputPts, digitalOutputPts))
                            {
                                if (PlcResource.Device.DeviceDescription.Product.ProdSeries.Contains(ProdSeries_DVP_E))
                                {
                                    msg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_DVP_DIOPOINTS_LIMIT") + "\n"
                                        + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_INPUTPOINT_LIMIT")
                                        + $": {DVP_E_MAX_InputPts}" + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_OUTPUTPOINT_LIMIT")
                                        + $": {DVP_E_MAX_OutputPts}" + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_IOPOINT_LIMIT")
                                        + $": {DVP_E_MAX_IOPts}";
                                }
                                else if (PlcResource.Device.DeviceDescription.Product.ProdSeries.Contains(ProdSeries_DVP_S))
                                {
                                    msg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_DVP_DIOPOINTS_LIMIT") + "\n"
                                        + $"" + $"{string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_DIGITAL_INPUT_LIMIT"), DVP_S_MAX_InputPts)}" + "   "
                                        + $"{string.Format(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_DIGITAL_OUTPUT_LIMIT"), DVP_S_MAX_OutputPts)}";
                                }

                                showItem = UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN");
                                HWMsg.MessageToErrorList(ErrorListItemType.Error, msg, showItem, "");
                            }
                            // Completion is announced here only when no left-side pass follows;
                            // otherwise the left-side handler announces it.
                            if (!ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                            {
                                // 通用消息框
                                msg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_IOSCAN_COMPLETED");
                                showItem = UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN");
                                HWMsg.MessageToErrorList(ErrorListItemType.Info, msg, showItem, "");
                            }
                        }).Task.Unwrap();

                        // Chains the left-side scan with the same detach-then-attach pattern;
                        // IsScan stays set until that handler's finally releases it.
                        if (ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                        {
                            LogService.Info($"HWConfig: HW_IOScan_DVP - ExeScanLeftAIOModule Start");
                            CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent -= CommunicationProcessMgr_OnFinishScanLeftAioModuleEvent;
                            CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent += CommunicationProcessMgr_OnFinishScanLeftAioModuleEvent;
                            CommunicationProcessMgr.ExeScanLeftAIOModule();
                        }
                        else
                        {
                            IOScanedEvent?.Invoke(this, EventArgs.Empty);
                            ModuleSettingManager.VirtualRackList.IsScan = false;
                        }

                    }
                    else
                    {
                        ModuleSettingManager.VirtualRackList.IsScan = false;
                    }
                }
                else
                {
                    string errMsg = this.Title + $"\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION")}";
                    HWMsg.MessageBox(errMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Hand);
                    ModuleSettingManager.VirtualRackList.IsScan = false;
                }
            }
            catch
            {
                // Any exception releases IsScan before rethrowing; because the handler is async
                // void, the rethrown exception is raised on the synchronization context current
                // when the handler started, not returned to the event's raiser.
                ModuleSettingManager.VirtualRackList.IsScan = false;
                throw;
            }
        }

        private async void CommunicationProcessMgr_OnFinishScanLeftAioModuleEvent(string errorMsg, List<ushort> moduleNumbers, ResultStatus resultStatus)
        {
            bool isLeftSide = true;

            // Same one-shot detach as the right-side handler.
            CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent -= CommunicationProcessMgr_OnFinishScanLeftAioModuleEvent;

            LogService.Info($"HWConfig: HW_IOScan_DVP - ExeScanLefAIOModule End");
            try
            {
                if (resultStatus == ResultStatus.Success)
                {
                    if (moduleNumbers == null)
                    {
                        string errMsg = this.Title + $"\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION")}";
                        HWMsg.MessageBox(errMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Hand);
                        return;
                    }

                    // Left-side pass: extends the rack kept by the right-side pass with the
                    // reported left modules, loads it and uploads parameters.
                    ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                    await Application.Current.Dispatcher.InvokeAsync(async () =>
                    {
                        await RestoreModuleArragmentAsync(moduleNumbers, ModuleSettingManager.VirtualRackList.MainRack.MainDeviceModule.ModuleName, isLeftSide);
                        // 通用消息框
                        string msg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_IOSCAN_COMPLETED");
                        string showItem = UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN");
                        HWMsg.MessageToErrorList(ErrorListItemType.Info, msg, showItem, "");
                    }).Task.Unwrap();

                    // IOScanedEvent is raised only after a successful left pass; on failure the
                    // user gets the error box and a completion notice but no event.
                    IOScanedEvent?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    string errMsg = this.Title + $"\r\n{UIFrameworkManager.LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION")}";
                    HWMsg.MessageBox(errMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Hand);
                    // 通用消息框
                    string msg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_IOSCAN_COMPLETED");
                    string showItem = UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN");
                    HWMsg.MessageToErrorList(ErrorListItemType.Info, msg, showItem, "");
                }
            }
            finally
            {
                // Releases IsScan on every path of this handler, including the early return for a
                // missing module list and any exception.
                ModuleSettingManager.VirtualRackList.IsScan = false;
            }
        }

        private async Task<bool> RestoreModuleArragmentAsync(List<ushort> moduleNumbers, string CPUPartNumber, bool isLeftSide)
        {
            bool rlt = false;
            try
            {
                // arrayCount guards the right-side loop against a null list; the left-side branch
                // uses moduleNumbers.Count directly and relies on the handler's earlier null
                // check.
                int arrayCount = moduleNumbers?.Count() ?? 0;
                if (!isLeftSide)
                {
                    // A fresh rack for the scanned CPU part number; its default module list is
                    // cleared so the CPU is added first and modules follow in reported order.
                    cfgTempMainRack = new VirtualRack(CPUPartNumber, ModuleSettingManager.VirtualRackList.CanConfigPowerModule, ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU);
                    cfgTempMainRack.ModuleLists.Clear();

                    var cpuModule = AddModuleManager.CreateModuleByPartNumber(CPUPartNumber);
                    cfgTempMainRack.AddModuleToLast(cpuModule);

                    for (int i = 0; i < arrayCount; i++)
                    {
                        // Numbers that are 0 or unknown to AddModuleManager yield null and are
                        // skipped, so the rack contains only recognized modules in reported order.
                        var eachModuleEntry = CreatePLCModuleByModuleIDFromProtocol(moduleNumbers[i]);
                        if (eachModuleEntry != null)
                            cfgTempMainRack.AddModuleToLast(eachModuleEntry);
                    }

                    // A leading 0 in a non-empty list adds an error-list entry about running the
                    // CPU before scanning or the module-count limit; the zero itself adds no
                    // module.
                    if (arrayCount > 0 && moduleNumbers.FirstOrDefault() == 0)
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("HW_MSG_DVP_S_RUN_BEFORE_SCAN_OR_LIMIT_AMOUNT");
                        HWMsg.MessageToErrorList(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, msg, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }

                    // A right dummy module closes the right end of the rack.
                    var dummyModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_RIGHT);
                    cfgTempMainRack.AddModuleToLast(dummyModule);

                    // Loads now only if no left pass will follow; otherwise the rack remains in
                    // cfgTempMainRack and the method returns false.
                    if (cfgTempMainRack != null && !ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                    {
                        var vCPU = cfgTempMainRack.ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.CPU);
                        // Reapplies the model captured at scan start to the CPU found in the new
                        // rack, then replaces the main rack's contents with the scanned rack.
                        ModuleSettingManager.VirtualRackList.MainRack.SetDeviceModel(vCPU, tmpDeviceModel);
                        ModuleSettingManager.VirtualRackList.MainRack.LoadCfgRack(cfgTempMainRack);
                        ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                        cfgTempMainRack = null;

                        // For the two product types compared here, a controller in Program state
                        // gets an error-list message instead of the parameter upload; any other
                        // product always uploads.
                        if (PlcResource.DeviceDescription.Product.ProdType == "DVP-SV3" || PlcResource.DeviceDescription.Product.ProdType == "DVP-SX3")
                        {
                            if (CommunicationProcessMgr.UploadSystemData().AH_PLC_State == ControllerState.Program)
                                HWMsg.MessageToErrorList(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_PARAMETER_READ_FROM_DVP_CPU_LIMIT"), Language.HWC_IOSCAN, CommunicationProcessMgr.CustomDeviceName);
                            else
                                await Task.Run(() => UploadModulesParameterSettingByRackAsync(ModuleSettingManager.VirtualRackList.MainRack));
                        }
                        else
                            await Task.Run(() => UploadModulesParameterSettingByRackAsync(ModuleSettingManager.VirtualRackList.MainRack));
                        rlt = true;
                        return rlt;
                    }
                }
                else
                {
                    // AddModuleToLeftmost places each module outside the previous one, so reported
                    // order [a, b] ends as b, a, CPU, followed by the right-side modules.
                    for (int i = 0; i < moduleNumbers.Count; i++)
                    {
                        var eachModuleEntry = CreatePLCModuleByModuleIDFromProtocol(moduleNumbers[i]);
                        if (eachModuleEntry != null)
                            cfgTempMainRack.AddModuleToLeftmost(eachModuleEntry);
                    }

                    // The left dummy is added last and becomes the outermost element on the left.
                    var dummyModule = new ControllerModule(DUMMY_MODULE_TYPE.DUMMY_LEFT);
                    cfgTempMainRack.AddModuleToLeftmost(dummyModule);

                    if (cfgTempMainRack != null && ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                    {

                        var vCPU = cfgTempMainRack.ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.CPU);
                        ModuleSettingManager.VirtualRackList.MainRack.SetDeviceModel(vCPU, tmpDeviceModel);
                        ModuleSettingManager.VirtualRackList.MainRack.LoadCfgRack(cfgTempMainRack);
                        ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
                        cfgTempMainRack = null;

                        if (PlcResource.DeviceDescription.Product.ProdType == "DVP-SV3" || PlcResource.DeviceDescription.Product.ProdType == "DVP-SX3")
                        {
                            if (CommunicationProcessMgr.UploadSystemData().AH_PLC_State == ControllerState.Program)
                                HWMsg.MessageToErrorList(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_PARAMETER_READ_FROM_DVP_CPU_LIMIT"), Language.HWC_IOSCAN, CommunicationProcessMgr.CustomDeviceName);
                            else
                                await Task.Run(() => UploadModulesParameterSettingByRackAsync(ModuleSettingManager.VirtualRackList.MainRack));
                        }
                        else
                            await Task.Run(() => UploadModulesParameterSettingByRackAsync(ModuleSettingManager.VirtualRackList.MainRack));
                        rlt = true;
                        return rlt;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures while building or loading are logged and the method returns false; both
                // scan handlers await it without using the result.
                LogService.Error("Unexpected exception.", e);
            }

            return rlt;
        }

        private async Task UploadModulesParameterSettingByRackAsync(IVirtualRack rack)
        {
            // Uploads parameters for the rack's real modules: dummies and the CPU are filtered
            // out, and each remaining module is matched to its HWModuleManager entry by
            // UIModuleInstane using default equality; a null rack gives no uploads.
            IEnumerable<IControllerModuleBase> moduleList = rack?.ModuleLists ?? Enumerable.Empty<IControllerModuleBase>();
            var allTasks = moduleList.Where(x => x.IsDummyModule == false && x.ModuleType != HWProductFunction.CPU)
                                     .Join(HWModuleManager.GetModuleListInstance().Values, x => x, x => x.UIModuleInstane, (x, y) => y)
                                     .Select(x => x.ParameterSetting)
                                     .Select(moduleParameter => moduleParameter.DVPUploadFromModuleAsync(true));
            // The query is lazy, so each DVPUploadFromModuleAsync call starts only when the loop
            // reaches it; uploads therefore run one after another, each awaited before the next
            // begins.
            foreach (var task in allTasks)
            {
                await task;
            }
        }
        #endregion

        protected override IOModuleDataInfo ConvVirtualRackListToProtocolFormat(PelreLin.DranoVel.Configuration.CommonModel.Hardware.VirtualRackList rackList)
        {
            // Clears the shared ModuleParameterList before converting; this conversion runs on
            // every online poll and in IsOnlineCheckPassHWArrangement.
            ModuleParameterList.Clear();
            // If ParameterUnit is not a PlcParameterSetting, the as-cast yields null and the
            // GetAllPLCandFFTP01Parameters call throws.
            var protocolList = new IOModuleDataInfo(scanParameter: false)
            {
                CPUModuleList = ConvVirtualRackToPhyModule(rackList.MainRack, 0),
                CurFieldbusType = IOModuleDataInfo.FieldbusType.DVP,
                CPUParameter = (PlcResource.ParameterUnit as PlcParameterSetting).GetAllPLCandFFTP01Parameters()
            };
            return protocolList;
        }

        private void FinishDVPHWOnlineMode(SystemInformation sysinfo)
        {
            // The CPU entry is rebuilt from the device and the latest system information on every
            // successful poll.
            var _cpuProtocolModule = this.ConvOnlineCPUFromDeviceToProtocolModule(PlcResource.Device, sysinfo);

            // Created once with the CPU as main device; later polls only replace the main device,
            // leaving the module lists for RestoreOnlineModuleArragmentAsync to refill.
            if (_onLineConfig is null)
            {
                _onLineConfig = new ProtocolOnLineConfig(FieldbusType.DVP)
                {
                    ProtocolRackList = new ProtocolRackList()
                    {
                        ProtocolMainRack = new ProtocolRack(_cpuProtocolModule)
                    }
                };
            }
            else
            {
                _onLineConfig.ProtocolRackList.ProtocolMainRack.MainDevice = _cpuProtocolModule;
            }
        }

        /// <summary>
        /// 設置DVP-E/DVP-S左側模組在線模式，此函式包括DVP-E和DVP-S的處理。
        /// </summary>
        /// <param name="moduleNumbers"></param>
        /// <param name="resultStatus"></param>
        /// <returns></returns>
        private async Task<bool> FinishScanDVPLeftAioModuleAsync(List<ushort> moduleNumbers, ResultStatus resultStatus, CancellationToken cancellationToken = default)
        {
            if (resultStatus != ResultStatus.Success)
            {
                // A failed left scan leaves the left readback as it was.
                return false;
            }

            try
            {
                // Exceptions from the rebuild are logged and reported as false rather than ending
                // the polling loop.
                return await RestoreOnlineModuleArragmentAsync(moduleNumbers, true, cancellationToken);
            }
            catch (Exception e)
            {
                LogService.Error("Unexpected exception.", e);
                return false;
            }
        }

        /// <summary>
        /// 設置DVP-E/DVP-S右側模組在線模式，此函式包括DVP-E和DVP-S的處理。
        /// </summary>
        /// <param name="moduleNumbers"></param>
        /// <param name="resultStatus"></param>
        /// <param name="isOnlineFirstloop">是否為onlineGreating第一次循環</param>
        /// <returns></returns>
        private async Task<bool> FinishScanDVPRightAioModuleAsync(List<ushort> moduleNumbers, ResultStatus resultStatus, bool isOnlineFirstloop, CancellationToken cancellationToken = default)
        {
            if (resultStatus != ResultStatus.Success)
            {
                return false;
            }

            try
            {
                // A leading 0 is reported only on the first poll of an online session, so the
                // message does not repeat every second; the list is still converted afterwards.
                if (moduleNumbers.Any() && moduleNumbers.FirstOrDefault() == 0 && isOnlineFirstloop)
                {
                    HWMsg.MessageToErrorList(ErrorListItemType.Error, Language.HW_MSG_DVP_S_RUN_BEFORE_SCAN, Language.BOP_HWconfig, ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
                return await RestoreOnlineModuleArragmentAsync(moduleNumbers, false, cancellationToken);
            }
            catch (Exception e)
            {
                LogService.Error("Unexpected exception.", e);
                return false;
            }
        }

        private async Task HWOnlineDVPAsync(CancellationToken cancellationToken = default)
        {
            // Counts consecutive failed polls, the initial one included. Trace: initial poll fails
            // (1), then three loop polls fail (2, 3, 4); 4 > 3 takes the device offline. After a
            // successful initial poll, four consecutive loop failures are needed.
            int errorCount = 0;

            // 初始化後執行一次對應結構
            if (!await HWOnlineScanModuleArrangementAsync(true, cancellationToken)) errorCount++;

            // Pause between the initial poll and the loop; cancellation during any delay throws
            // and ends the loop.
            await Task.Delay(1000, cancellationToken);

            while (true)
            {
                // 一直嘗試執行anyway
                if (await HWOnlineScanModuleArrangementAsync(false, cancellationToken))
                {
                    // A success resets the count and waits a second before the next poll; a
                    // failure is retried with no pause, each attempt bounded by the ReceiveTimeout
                    // of its phases. A differing arrangement also counts as a failure, so a
                    // persistent mismatch ends online mode too.
                    errorCount = 0;
                    await Task.Delay(1000, cancellationToken);
                }
                else
                {
                    // 错误次数超过三次，自动Offline
                    if (++errorCount > 3)
                    {
                        LogService.Warn($"[HW online timeout more than 3 times] {PlcResource.DeviceName}.");
                        // The device is taken offline and the loop ends normally; _dvpOnlineTask
                        // stays set until the offline branch of HWOnlineAsync clears it.
                        PlcResource.Device.Offline();
                        break;
                    }
                }

                // Checked once per iteration so a cancellation requested during a failing poll,
                // which has no delay, still stops the loop.
                cancellationToken.ThrowIfCancellationRequested();
            }
        }

        private Task<bool> HWOnlineScanModuleArrangementAsync(CancellationToken cancellationToken = default)
        {
            // Overload used by GetModulesErrorCode: a non-first poll, so the leading-zero message
            // is not posted.
            return HWOnlineScanModuleArrangementAsync(false, cancellationToken);
        }

        private async Task<bool> HWOnlineScanModuleArrangementAsync(bool isOnlineFirstloop, CancellationToken cancellationToken = default)
        {
            // compare onlne/offline module arrangement
            var isOnDiffModuleSetting = false;
            // 返回更正信號
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // Returns true when the arrangement matched and the last required side scan
                // succeeded: the right scan if the CPU takes no left-side modules, otherwise the
                // left scan. Each phase subscribes to the reply event before sending the request,
                // bounds the wait with a linked source cancelled after ReceiveTimeout, and
                // unsubscribes in finally.
                var tcs = new TaskCompletionSource<SystemInformation>();
                // The registration turns a timeout or outer cancellation into a cancelled task, so
                // the await below throws OperationCanceledException and the poll returns false.
                using (var _ = cts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    // Raised by the communication layer when the controller's arrangement differs
                    // from the one sent; the flag is read after the reply, and Continue lets the
                    // exchange run on to its finished event.
                    UserAction OnDifference(UserAction _)
                    {
                        isOnDiffModuleSetting = true;
                        return UserAction.Continue;
                    }

                    void OnFinished(SystemInformation sysinfo, IOModuleDataInfo _, ResultStatus __)
                    {
                        // TrySetResult because the reply can race with the timeout; whichever
                        // completes the task first wins and the other is ignored.
                        tcs.TrySetResult(sysinfo);
                    }

                    CommunicationProcessMgr.OnDiffModuleSettingEvent += OnDifference;
                    CommunicationProcessMgr.OnFinishHwOnlineModeEvent += OnFinished;
                    try
                    {
                        // Enters controller online mode with the configured racks in protocol
                        // format; isOnlineFirstloop is forwarded as the fifth argument.
                        CommunicationProcessMgr.ExeControllerHwOnlineMode(
                            true,
                            ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList),
                            false, 0,
                            isOnlineFirstloop,
                            false);
                        // The timeout starts after the request has been sent, and each phase gets
                        // its own ReceiveTimeout.
                        cts.CancelAfter(PlcResource.Communication.ReceiveTimeout);

                        await tcs.Task;

                        if (tcs.Task.Status == TaskStatus.RanToCompletion)
                        {
                            // Stores the CPU entry in _onLineConfig; this must precede the side
                            // scans, whose rebuild code dereferences _onLineConfig without
                            // creating it.
                            FinishDVPHWOnlineMode(tcs.Task.Result);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        return false;
                    }
                    finally
                    {
                        CommunicationProcessMgr.OnFinishHwOnlineModeEvent -= OnFinished;
                        CommunicationProcessMgr.OnDiffModuleSettingEvent -= OnDifference;
                    }
                }
            }

            if (isOnDiffModuleSetting)
            {
                // A mismatch flags the setting manager, disables online I/O mapping on every
                // non-CPU module of the main rack and skips both side scans; the false result
                // counts as a failed poll in HWOnlineDVPAsync.
                ModuleSettingManager.IsHWOnlineArragmentNotMatch = true;
                var lst = ModuleSettingManager.VirtualRackList.MainRack.ModuleLists.Where(x => x.ModuleType != HWProductFunction.CPU).Select(x => x);
                if (lst != null && lst.Count() > 0)
                {
                    foreach (var each in lst)
                    {
                        each.IsOnline_IOMappingEnable = false;
                    }
                }
                return false;
            }

            // 讀取右側模組設置
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                var tcs = new TaskCompletionSource<(List<ushort> moduleNumbers, ResultStatus resultStatus)>();
                using (var _ = cts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    void OnFinished(
                        string _, // errorMsg
                        List<ushort> moduleNumbers,
                        int __, // digitalInputPts
                        int ___, // digitalOutputPts
                        ResultStatus resultStatus)
                    {
                        // Only the module list and status are kept; the message text and digital
                        // point totals of the reply are ignored during online polling.
                        tcs.TrySetResult((moduleNumbers, resultStatus));
                    }

                    CommunicationProcessMgr.OnFinishScanRightAioModuleEvent += OnFinished;
                    try
                    {
                        CommunicationProcessMgr.ExeScanRightAIOModule();
                        cts.CancelAfter(PlcResource.Communication.ReceiveTimeout);

                        await tcs.Task;

                        if (tcs.Task.Status == TaskStatus.RanToCompletion)
                        {
                            // 解析右側模組在綫回復结果
                            await FinishScanDVPRightAioModuleAsync(
                                tcs.Task.Result.moduleNumbers,
                                tcs.Task.Result.resultStatus,
                                isOnlineFirstloop,
                                cancellationToken);

                            // 如果不需要左側模組，就終止
                            if (tcs.Task.Result.resultStatus == ResultStatus.Success && !ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                            {
                                // Done when the right scan succeeded and no left-side scan is
                                // needed; a failed right scan for such a CPU falls through to
                                // false.
                                return true;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // ignored
                    }
                    finally
                    {
                        CommunicationProcessMgr.OnFinishScanRightAioModuleEvent -= OnFinished;
                    }
                }
            }

            // 讀取左側模組設置
            if (ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
            {
                using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
                {
                    var tcs = new TaskCompletionSource<(List<ushort> moduleNumbers, ResultStatus resultStatus)>();
                    using (var _ = cts.Token.Register(() => tcs.TrySetCanceled()))
                    {
                        void OnFinished(
                            string _, // errorMsg
                            List<ushort> moduleNumbers,
                            ResultStatus resultStatus)
                        {
                            tcs.TrySetResult((moduleNumbers, resultStatus));
                        }

                        CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent += OnFinished;
                        try
                        {
                            CommunicationProcessMgr.ExeScanLeftAIOModule();
                            cts.CancelAfter(PlcResource.Communication.ReceiveTimeout);

                            await tcs.Task;

                            if (tcs.Task.Status == TaskStatus.RanToCompletion)
                            {
                                // 解析左側模組在綫回復结果
                                await FinishScanDVPLeftAioModuleAsync(
                                    tcs.Task.Result.moduleNumbers,
                                    tcs.Task.Result.resultStatus,
                                    cancellationToken);
                                if (tcs.Task.Result.resultStatus == ResultStatus.Success)
                                {
                                    return true;
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // ignored
                        }
                        finally
                        {
                            CommunicationProcessMgr.OnFinishScanLeftAioModuleEvent -= OnFinished;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///     IOScan
        /// </summary>
        private async Task<bool> RestoreOnlineModuleArragmentAsync(
            List<ushort> moduleNumbers,
            bool isLeftSide,
            CancellationToken cancellationToken = default)
        {
            // _onLineConfig must already exist here; the first phase of the poll creates it.
            if (!isLeftSide)
            {
                // 清空现有的模组列表
                _onLineConfig.ProtocolRackList.ProtocolMainRack.ModuleLists.Clear();
                // idx advances for every reported number, recognized or not, and becomes that
                // module's communication index.
                var idx = 0;
                foreach (var moduleNumber in moduleNumbers)
                {
                    var dvpProtocolModule = ConvModuleNumberToProtocolModule(moduleNumber, idx, false);
                    var ioppIdx = idx;
                    if (dvpProtocolModule != null)
                    {
                        _onLineConfig.ProtocolRackList.ProtocolMainRack.ModuleLists.Add(dvpProtocolModule);

                        // CR registers are read one module at a time, each read awaited before the
                        // next module is converted.
                        await GetDVPModuleErrorCodeAndFWVerAsync(
                            dvpProtocolModule.ModuleName,
                            ioppIdx,
                            moduleNumber,
                            isLeft: false,
                            cancellationToken);
                    }
                    idx++;
                }

                if (ModuleSettingManager is not null
                    && ModuleSettingManager.VirtualRackList is not null
                    && !ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                {
                    // 将构建的配置加载到模组管理器中，并进行同步
                    await Task.Factory.StartNew(() =>
                    {
                        ModuleSettingManager.VirtualRackList.OnLineReadbackConfig = _onLineConfig;
                        ModuleSettingManager.VirtualRackList.SyncOnLineModuleArrangement_DVP();
                    },
                    cancellationToken,
                    TaskCreationOptions.None,
                    CurrentScheduler);

                    return true;
                }
            }
            else
            {
                // 清空现有的左侧模组列表
                _onLineConfig.ProtocolRackList.ProtocolMainRack.LeftModuleList.Clear();
                var idx = 0;
                foreach (var moduleNumber in moduleNumbers)
                {
                    var dvpLeftProtocolModule = ConvModuleNumberToProtocolModule(moduleNumber, idx, true);
                    // Left-side modules use communication indexes from 100 upward, e.g. the third
                    // left module (idx 2) uses 102; the error-code handler splits sides at the
                    // same 100 boundary.
                    var ioppIdx = 100 + idx;
                    if (dvpLeftProtocolModule != null && _onLineConfig != null)
                    {
                        _onLineConfig.ProtocolRackList.ProtocolMainRack.LeftModuleList.Add(dvpLeftProtocolModule);
                        await GetDVPModuleErrorCodeAndFWVerAsync(
                            dvpLeftProtocolModule.ModuleName,
                            ioppIdx,
                            moduleNumber,
                            isLeft: true,
                            cancellationToken);
                    }
                    idx++;
                }

                if (ModuleSettingManager is not null
                    && ModuleSettingManager.VirtualRackList is not null
                    && ModuleSettingManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                {
                    // 将构建的配置加载到模组管理器中，并进行同步
                    await Task.Factory.StartNew(() =>
                    {
                        ModuleSettingManager.VirtualRackList.OnLineReadbackConfig = _onLineConfig;
                        ModuleSettingManager.VirtualRackList.SyncOnLineModuleArrangement_DVP();
                    },
                    cancellationToken,
                    TaskCreationOptions.None,
                    CurrentScheduler);

                    return true;
                }
            }

            // Reached when the side just handled is not the last one scanned for this CPU, or when
            // ModuleSettingManager or its rack list is null.
            return false;
        }

        /// <summary>
        ///     This method needs OnFinishScanRightAioModuleEvent to get IOScan result.
        /// </summary>
        private ProtocolModule ConvModuleNumberToProtocolModule(ushort moduleNumber, int index, bool isLeft)
        {
            var protocolModule = new ProtocolModule();
            // The module number is formatted as four upper-case hex digits, e.g. 300 gives 012C,
            // and looked up as a serial number in the device description files.
            var moduleID = $"{moduleNumber:X4}"; //非擴展模組為0
            PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel deviceModel;
            if (DdfManager.TryGetDeviceBySerialNumber(moduleID, out deviceModel))
            {
                // A known module takes its product type as name, which later selects its CR
                // registers by substring match, and its run icon is hidden.
                protocolModule.ModuleName = deviceModel.ProdType;
                protocolModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
            }
            else
            {
                // Unknown numbers yield null and are logged; callers skip them.
                protocolModule = null;
                HWMsg.WriteToLog($"HWConfig: fail to ConvModuleNumberToProtocolModule, moduleNumber: {moduleID}");
            }
            return protocolModule;
        }

        private ProtocolModule ConvOnlineCPUFromDeviceToProtocolModule(
                                                                        PelreLin.DranoVel.Product.Device.IDevice Device,
                                                                        SystemInformation sysinfo)
        {
            // The name comes from the device's product type, or is null if any link in that chain
            // is null.
            var protocolModule = new ProtocolModule
            {
                ModuleName = Device?.DeviceDescription?.Product?.ProdType
            };
            if (sysinfo != null) 
            {
                protocolModule.FWVersion = sysinfo.CPUModuleVersion;
                // Only RUN and STOP set the run indicator; any other status leaves it at its
                // default.
                switch (sysinfo.CPUStatus)
                {
                    case CPUStatus.RUN:
                        protocolModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.RUN;
                        break;
                    case CPUStatus.STOP:
                        protocolModule.ModuleStatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.STOP;
                        break;
                }
            }
            // Error outranks warning because it is assigned second; with neither flag set the
            // indicator is NORMAL.
            if (Device?.HasDeviceWarning == true || Device?.HasDeviceError == true)
            {
                if (Device.HasDeviceWarning)
                {
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.WARING;
                }
                if (Device.HasDeviceError)
                {
                    protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
                }
            }
            else
            {
                protocolModule.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL;
            }
            return protocolModule;
        }
        private async Task GetDVPModuleErrorCodeAndFWVerAsync(
            string moduleName,
            int commIndex,
            ushort moduleNo,
            bool isLeft,
            CancellationToken cancellationToken = default)
        {
            var sendRegisters = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();
            // The firmware register is added first and the error-code register second; the handler
            // relies on this order, reading index 0 as firmware and later indexes as error code.
            // Each register is read as two bytes.
            var fwVerRegister = GetFWVerCRRegisterByModuleName(moduleName);
            var errCodeCRRegister = GetErrorCodeCRRegisterByModuleName(moduleName);
            // Only registers named CR by the lookups are sent; an unmatched error-code lookup
            // leaves the name unset, and that register is left out.
            if (fwVerRegister.RegisterName == "CR")
            {
                fwVerRegister.SetValueByteLength(2);
                sendRegisters.Add(fwVerRegister);
            }
            if (errCodeCRRegister.RegisterName == "CR")
            {
                errCodeCRRegister.SetValueByteLength(2);
                sendRegisters.Add(errCodeCRRegister);
            }

            if (!sendRegisters.Any())
            {
                return;
            }

            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                var tcs = new TaskCompletionSource<(int commModuleIdx, List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo> regList, ResultStatus rlt)>();
                using (var _ = cts.Token.Register(() => tcs.TrySetCanceled()))
                {
                    void OnFinished(string _, int moduleIndex, List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo> informations, ResultStatus status)
                    {
                        tcs.TrySetResult((moduleIndex, informations, status));
                    }

                    CommunicationProcessMgr.OnFinishGetCRValueEvent += OnFinished;
                    try
                    {
                        // The module number is cast from ushort to short, so values of 0x8000 and
                        // above become negative.
                        CommunicationProcessMgr.ExeGetCRValue(commIndex, (short)moduleNo, sendRegisters);
                        cts.CancelAfter(PlcResource.Communication.ReceiveTimeout);

                        await tcs.Task;

                        if (tcs.Task.Status == TaskStatus.RanToCompletion)
                        {
                            // Processes the module index echoed in the reply rather than
                            // commIndex.
                            DVPModule_OnFinishGetCRErrorCodeAndFWVerValueEvent(
                                tcs.Task.Result.commModuleIdx,
                                tcs.Task.Result.regList,
                                tcs.Task.Result.rlt);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // ignored
                    }
                    finally
                    {
                        CommunicationProcessMgr.OnFinishGetCRValueEvent -= OnFinished;
                    }
                }
            }
        }

        /// <summary>
        /// for DVP-E/DVP-S read error code
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        private PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo GetErrorCodeCRRegisterByModuleName(string moduleName)
        {
            var cr1 = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
            // Lists are tested in the order below, and a name matches a list when it contains any
            // entry as a substring; the first matching list decides. Each address equals the
            // list's number in decimal, e.g. 0x0B is 11 and 0xFB is 251. A name matching no list
            // returns a register with no name, which the caller skips.
            if (moduleName is not null)
            {
                if (DVP_S_Module_ErrorCode_CR11.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x0B;
                }
                else if (DVP_S_Module_ErrorCode_CR15.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x0F;
                }
                else if (DVP_S_Module_ErrorCode_CR25.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x19;
                }
                else if (DVP_S_Module_ErrorCode_CR30.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x1E;
                }
                else if (DVP_S_Module_ErrorCode_CR39.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x27;
                }
                else if (DVP_E_Module_ErrorCode_CR43.Any(keyword => moduleName.Contains(keyword)) ||
                         DVP_S_Module_ErrorCode_CR43.Any(kw => moduleName.Contains(kw)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x2B;
                }
                else if (DVP_S_Module_ErrorCode_CR51.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x33;
                }
                else if (DVP_S_Module_ErrorCode_CR109.Any(keyword => moduleName.Contains(keyword)) ||
                         DVP_E_Module_ErrorCode_CR109.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x6D;
                }
                else if (DVP_S_Module_ErrorCode_CR251.Any(keyword => moduleName.Contains(keyword)) ||
                         DVP_S_Module_ErrorCode_CR251_H.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0xFB;
                }
            }
            return cr1;
        }

        /// <summary>
        /// for DVP-E/DVP-S read fw version
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        private PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo GetFWVerCRRegisterByModuleName(string moduleName)
        {
            var cr1 = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
            if (moduleName is not null)
            {
                // Same ordered substring match for the firmware register: a name containing AD-S
                // but none of the DVP_Module_FWVersion_CR01 entries reaches the CR34 list and gets
                // 0x22 (34). Names matching no list, and null, fall back to address 0x01.
                if (DVP_Module_FWVersion_CR01.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x01;
                }
                else if (DVP_Module_FWVersion_CR34.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x22;
                }
                else if (DVP_Module_FWVersion_CR48.Any(keyword => moduleName.Contains(keyword)))
                {
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x30;
                }
                else
                {
                    // 備用：沒有定義的模組依DVP-E/DVP-S規格讀取FW VER
                    cr1.RegisterName = "CR";
                    cr1.RegisterAddress = 0x01;
                }
            }
            else
            {
                cr1.RegisterName = "CR";
                cr1.RegisterAddress = 0x01;
            }

            return cr1;
        }

        /// <summary>
        /// 取EC模組的軟體版本和錯誤代碼的回傳值
        /// </summary>
        private void DVPModule_OnFinishGetCRErrorCodeAndFWVerValueEvent(int commModuleIdx, List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo> regList, ResultStatus rlt)
        {
            // The whole body is wrapped in a catch-all, so any exception while processing a reply,
            // such as a value shorter than two bytes, silently ends processing of that reply.
            try
            {
                bool isLeftSide = false;
                // Indexes below 100 are right-side positions and 100 or above left-side ones;
                // moduleIdxRevSide is the 1-based position on that side, e.g. index 102 gives left
                // position 3.
                int moduleIdxRevSide = 0;
                if (rlt == ResultStatus.Success)
                {
                    uint errorCode = 0;
                    List<uint> errorCodes = new List<uint>();

                    ProtocolModule module = null;
                    // 右側模組
                    if (commModuleIdx < 100)
                    {
                        isLeftSide = false;
                        moduleIdxRevSide = commModuleIdx + 1;
                        // Bounds check against the current readback list; a null list makes the
                        // lifted comparison false and the reply is dropped.
                        if (_onLineConfig?.ProtocolRackList?.ProtocolMainRack?.ModuleLists?.Count() > commModuleIdx)
                        {
                            module = _onLineConfig.ProtocolRackList.ProtocolMainRack.ModuleLists[commModuleIdx];
                        }
                    }
                    // 左側模組
                    else
                    {
                        isLeftSide = true;
                        moduleIdxRevSide = (commModuleIdx - 100) + 1;
                        if (_onLineConfig?.ProtocolRackList?.ProtocolMainRack?.LeftModuleList?.Count() > (commModuleIdx - 100))
                        {
                            module = _onLineConfig.ProtocolRackList.ProtocolMainRack.LeftModuleList[commModuleIdx - 100];
                        }
                    }

                    if (module != null)
                    {
                        for (var i = 0; i < regList.Count; i++)
                        {
                            byte[] tempValue = regList[i].getRegisterValueHex();
                            // The two bytes are combined big-endian: bytes 0x01 and 0x23 give
                            // 0x0123.
                            uint uintValue = ((uint)tempValue[0] << 8) | tempValue[1];

                            // 以第一個CR的值判斷FW版本號
                            if (i == 0)
                            {
                                // Firmware text is four hex digits with a dot after the second:
                                // 0x0123 becomes 01.23.
                                module.FWVersion = uintValue.ToString("X4").Insert(2, ".");
                            }
                            // 以第2個CR讀到的值判斷錯誤代碼
                            else
                            {
                                if (DVP_S_Module_ErrorCode_CR251_H.Any(keyword => module.ModuleName.Contains(keyword)))
                                {
                                    // For names in the DVP_S_Module_ErrorCode_CR251_H list only
                                    // the high byte counts: 0x1234 gives 0x1200.
                                    errorCode = (uintValue & 0xFF00);
                                }
                                else
                                {
                                    // Other modules shift any earlier code up 16 bits before
                                    // adding; with one error register sent, errorCode is still 0
                                    // at that point, so the result equals the register value.
                                    errorCode = (errorCode << 16) + uintValue;
                                }
                            }
                        }

                        if (errorCode != 0)
                        {
                            module.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;  // 顯示錯誤圖示
                            errorCodes.Add(errorCode);

                            // 清除旧数据
                            int index = ModuleErrorCodeList?.FindIndex(x => x.Item1 == isLeftSide && x.Item2 == moduleIdxRevSide) ?? -1;
                            if (index >= 0)
                            {
                                ModuleErrorCodeList.RemoveAt(index);
                            }
                            ModuleErrorCodeList.Add(Tuple.Create(isLeftSide, moduleIdxRevSide, module.ModuleName, errorCodes));
                        }
                        else
                        {
                            // A zero code only resets the icon; ModuleErrorCodeList is not changed
                            // in this branch.
                            module.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL; // 顯示成功圖示
                        }
                    }
                }
                else
                {
                    // A failed read resets the module to the normal indicator rather than marking
                    // it in error.
                    ProtocolModule module = null;
                    // 右側模組
                    if (commModuleIdx < 100)
                    {
                        isLeftSide = false;
                        moduleIdxRevSide = commModuleIdx + 1;
                        if (_onLineConfig?.ProtocolRackList?.ProtocolMainRack?.ModuleLists?.Count() > commModuleIdx)
                        {
                            module = _onLineConfig.ProtocolRackList.ProtocolMainRack.ModuleLists[commModuleIdx];
                        }
                    }
                    // 左側模組
                    else
                    {
                        isLeftSide = true;
                        moduleIdxRevSide = (commModuleIdx - 100) + 1;
                        if (_onLineConfig?.ProtocolRackList?.ProtocolMainRack?.LeftModuleList?.Count() > (commModuleIdx - 100))
                        {
                            module = _onLineConfig.ProtocolRackList.ProtocolMainRack.LeftModuleList[commModuleIdx - 100];
                        }
                    }

                    if (module != null)
                    {
                        module.ModuleStatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.NORMAL; // 顯示成功圖示
                    }
                }
            }
            catch
            { 
            }
        }

        private IControllerModuleBase CreatePLCModuleByModuleIDFromProtocol(ushort moduleID)
        {
            // 0 yields no rack entry here.
            if (moduleID == 0)
                return null;
            // The ID is formatted as 0x plus four upper-case hex digits, e.g. 4660 gives 0x1234,
            // and passed to AddModuleManager.
            string UnitId = "0x" + moduleID.ToString("X4");
            string hW_Variant = "";

            var module = AddModuleManager.CreateModuleByModuleID(UnitId);
            if (module == null)
            {
                HWMsg.WriteToLog($"HWConfig: fail to ConvPhysicalModuleToModule, Module ID {UnitId}");
                return null;
            }
            // FWVersion is set to an empty string on every module created from a scan.
            module.FWVersion = hW_Variant;
            return module;
        }
    }
}
