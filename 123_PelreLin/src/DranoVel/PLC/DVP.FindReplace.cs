/*
 * Runs project-wide find and replace for DVP devices by calling ProgrammingProjectFunctionUtility
 * over four areas in a fixed order: global variable worksheets, data types (DUT), POUs and C
 * resources. ProgrammingLookAtMode decides which areas are searched: POUs in every mode, global
 * variables and C resources in All or VariableAndProgram, and data types only in All. ReplaceAll
 * repeats the FindAll sequence with the save flag set. BatchReplaceAll turns a register batch into
 * text pairs and feeds them through ReplaceAll, while the step-by-step FindNext and Replace report
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DIAStudio.Programming.Compilation;
using PelreLin.DranoVel.Programming.Compilation.Function.Compile;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Programming.Compilation;

namespace PelreLin.DranoVel.PLC
{
    public abstract partial class DVP :
        Devices.PLCDeviceBase,
        IGnuCCompile,
        IBuildEvent,
        IFindReplace,
        UIFramework.Modules.SearchResults.IBatchReplaceRegister
    {
        #region Description

        private static readonly string mutextName = "DVP";

        /// <summary>
        /// Attribute name that IsSystemGlobalVarSheet reads from worksheet elements.
        /// </summary>
        private readonly String STR_type = "type";

        #endregion /Description

        #region 子裝置

        /// <summary>
        /// True only when the element's type attribute equals the name of
        /// GlobalVarSheetType.System. A null element or a missing attribute gives null, which never
        /// matches, so the result is false.
        /// </summary>
        private bool IsSystemGlobalVarSheet(XElement el)
        {
            string type = el?.Attribute(STR_type)?.Value;
            return type == GlobalVarSheetType.System.ToString();
        }

        #endregion /子裝置

        #region 搜尋和代換

        /// <summary>
        /// Returns this instance, so batch register replacement for this device goes through
        /// BatchReplaceAll below.
        /// </summary>
        public override UIFramework.Modules.SearchResults.IBatchReplaceRegister BatchReplaceRegister
        {
            get { return this; }
        }

        /// <summary>
        /// Collects every hit into one list, in area order. For example, with VariableAndProgram
        /// the list holds global variable hits, then POU hits, then C resource hits, and no data
        /// type hits.
        /// </summary>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            List<IFindResultInfo> ret = new List<IFindResultInfo>();
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableAndProgram)
            {
                // 搜尋GlobalVar
                IEnumerable<ProgrammingFindResultInfo> globalVar = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, Name);
                ret.AddRange(globalVar);
            }
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, this.ProgrammingProjectFunction, Name));
            }
            // The POU search has no mode check, so it runs in every mode.
            ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, Name)); // 搜尋Pou

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableAndProgram)
            {
                ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, this.ProgrammingProjectFunction, Name));
            }

            return ret;
        }

        public bool FindNext(IFindReplaceInfo info)
        {
            // Single-step find is not supported, so this always returns false.
            return false; // 不支援Function 2
        }

        public bool Replace(IFindReplaceInfo info)
        {
            // Single replace is not supported either, so this always returns false.
            return false; // 不支援Function 2
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Passed to every helper call below; FindAll leaves it out.
            bool isSaveToFile = true;
            List<IFindResultInfo> ret = new List<IFindResultInfo>();

            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableAndProgram)
            {
                IEnumerable<ProgrammingFindResultInfo> globalVar = ProgrammingProjectFunctionUtility.FindReplaceAllGlobalVarWorkSheet(info, this.ProgrammingProjectFunction, Name, isSaveToFile);
                ret.AddRange(globalVar);
            }
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All)
            {
                ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllDut(info, this.ProgrammingProjectFunction, Name, isSaveToFile));
            }
            ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllPou(info, this.ProgrammingProjectFunction, Name, isSaveToFile));
            if (info.ProgrammingLookAtMode == ProgrammingLookAtMode.All || info.ProgrammingLookAtMode == ProgrammingLookAtMode.VariableAndProgram)
            {
                ret.AddRange(ProgrammingProjectFunctionUtility.FindReplaceAllCResource(info, this.ProgrammingProjectFunction, Name, isSaveToFile));
            }

            return ret;
        }

        /// <summary>
        /// Ignores the caller's search and replace text. It builds a new info object with empty
        /// text, takes only SearchDocumentMode from the caller, targets this device by Name and
        /// marks it BatchReplace, so the register pairs drive the replacement. Its look-at mode is
        /// whatever GetReplaceAllTextStrategy sets.
        /// </summary>
        public IEnumerable<IFindResultInfo> BatchReplaceAll(IFindReplaceInfo info, IEnumerable<IBatchInfo> batchList)
        {
            List<IFindResultInfo> ret = new List<IFindResultInfo>();

            // AddressManager is null when AddressFunction is null, and the strategy receives that
            // value as it is.
            BatchReplaceRegisterStrategy strategy = new BatchReplaceRegisterStrategy(this.AddressFunction?.AddressManager);
            List<Tuple<string, string>> batchRegisterPairs = strategy.GetRegisterPairs(batchList);
            IFindReplaceInfo barchInfo = BatchReplaceRegisterStrategy.GetReplaceAllTextStrategy(string.Empty, string.Empty);
            barchInfo.SearchDocumentMode = info.SearchDocumentMode;
            barchInfo.CurrentDevice = Name;
            barchInfo.ActionMode = FindReplaceActionMode.BatchReplace;

            // Appends the pairs to the list the new info object already holds.
            barchInfo?.BatchRegisterPairs?.AddRange(batchRegisterPairs);

            // The result is exactly what ReplaceAll returns, copied into a new list.
            IEnumerable<IFindResultInfo> results = ReplaceAll(barchInfo);
            ret.AddRange(results);

            return ret;
        }

        #endregion 搜尋和代換
    }
}
