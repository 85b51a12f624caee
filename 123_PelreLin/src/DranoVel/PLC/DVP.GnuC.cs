using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// The C compiler's callbacks (IGnuCCompile) for the DVP models, answered from the project as
    /// AS answers them. DVP holds no C memory area, so both C size limits are 0 and any C usage
    /// exceeds them.
    /// </summary>
    public abstract partial class DVP
    {
        private long gnuCResourceGlobalVariableUsage;
        private long gnuCBinFileRomUsage;

        /// <summary>1 when a C global variable or the address usage list holds the address, else 0.</summary>
        public int IsAddressHasBeenUsedHandler(string address, bool isForceScanAddressUsage)
        {
            int used = IsAddressUsedInCGlobalVariableTableHandler(address);
            if (used == 0 && AddressFunction.AddressUsageManager.ContainsAddressUsage(address))
                used = 1;
            return used;
        }

        /// <summary>1 when a C global variable sits at the address (or at one of its bits), else 0.</summary>
        public int IsAddressUsedInCGlobalVariableTableHandler(string address)
        {
            if (ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.C, out GlobalVarWorkSheet sheet)
                && sheet.GetVarVariables().Any(v => v.Address == address || v.Address.Contains(address + ".")))
                return 1;
            return 0;
        }

        /// <summary>An empty address, or one found in the tags that starts with 'D'.</summary>
        public bool IsValidAutoVarAddressInTagHandler(string address)
        {
            if (AddressFunction.AddressManager.TryGetAddressInfoInTag(address, out _))
                return address[0] == 'D';
            return address == string.Empty;
        }

        public List<POU> GetCResourceListHandler()
        {
            return new List<POU>(ProgrammingProjectFunction.ProgrammingProject.CLangResourceManager.CResourceList);
        }

        public POU GetCFakePouForAddressMapHandler(string pouName)
        {
            ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetCFakePouByName(pouName, out POU pou);
            return pou;
        }

        public List<POU> GetPouListHandler(bool isPOUActiveOnly = false)
        {
            var pouManager = ProgrammingProjectFunction.ProgrammingProject.PouManager;
            return pouManager.GetProgramPouList().Concat(pouManager.GetFbPouList()).Concat(pouManager.GetFunctionPouList())
                .Where(pou => !isPOUActiveOnly || pou.Active).ToList();
        }

        /// <summary>1 when a POU is named like the C file (without ".c"), else 0.</summary>
        public int IsCResourceFileNameConflict2POUNameHandler(string CfileName, int checkType)
        {
            return GetPouListHandler().Any(pou => CfileName == pou.Name + ".c") ? 1 : 0;
        }

        public long GetGNU_C_Resource_GlobalVariableUsageHandler() { return gnuCResourceGlobalVariableUsage; }

        public bool SetGNU_C_Resource_GlobalVariableUsageHandler(long size)
        {
            gnuCResourceGlobalVariableUsage = size;
            return true;
        }

        public long GetGNU_C_BIN_FILE_ROM_UsageHandler() { return gnuCBinFileRomUsage; }

        public bool SetGNU_C_BIN_FILE_ROM_UsageHandler(long size)
        {
            gnuCBinFileRomUsage = size;
            return true;
        }

        public long C_RAM_Max_SizeHandler() { return 0; }

        public long C_ROM_MaxSizeEHandler() { return 0; }

        /// <summary>True when a GNU C POU or C resource has its source locked.</summary>
        public bool IsGNU_C_SourceCodeLockedHandler()
        {
            return GetPouListHandler().Concat(GetCResourceListHandler())
                .Any(pou => pou.CodeLanguage == ProgrammingLanguage.C && pou.SourceLock);
        }

        public string GetGNU_C_CompilerOptimizeLevelHandler()
        {
            return "-O" + ProgrammingSettingOption.Instance().CCompilerOption_Optimization.ToString().Replace("Level_", string.Empty);
        }

        public POU Add_CResourcePouHandler(ProgrammingLanguage lang, string pouName, string pouContent)
        {
            return AddCPou(pouName, PouType.C_RESOURCE, pouContent);
        }

        public POU Add_CFakePouForAddressMapInfoHandler(ProgrammingLanguage lang, string pouName, string pouContent)
        {
            return AddCPou(pouName, PouType.PROGRAM, pouContent);
        }

        private POU AddCPou(string pouName, PouType type, string pouContent)
        {
            CWorkSheet workSheet = new CWorkSheet();
            workSheet.Text = pouContent ?? string.Empty;
            POU pou = new POU(pouName, type, new Body(workSheet), Caliburn.Micro.IoC.Get<PouInterface>());
            ProgrammingProjectFunction.ProgrammingProject.PouManager.AddPou(pou);
            return pou;
        }

        public bool IsExistCFakePouForAddressMapInfoHandler(string pouName)
        {
            return ProgrammingProjectFunction.ProgrammingProject.PouManager.TryGetCFakePouByName(pouName, out _);
        }

        /// <summary>The POU or C resource named so, with or without ".c"/".h"; empty when none.</summary>
        public string FindCorrespondingPOUHandler(string pouReferenceName)
        {
            return FindCorrespondingPou(pouReferenceName)?.Name ?? string.Empty;
        }

        public PouType FindCorrespondingPOUTypeHandler(string pouReferenceName)
        {
            return FindCorrespondingPou(pouReferenceName)?.PouType ?? default(PouType);
        }

        private POU FindCorrespondingPou(string pouReferenceName)
        {
            string simpleName = pouReferenceName.Replace(".h", string.Empty).Replace(".c", string.Empty);
            var pous = GetPouListHandler();
            return pous.FirstOrDefault(pou => pou.Name == pouReferenceName) ?? pous.FirstOrDefault(pou => pou.Name == simpleName)
                ?? GetCResourceListHandler().FirstOrDefault(pou => pou.Name == pouReferenceName);
        }

        public string GetCGlobalVarTableNameHandler()
        {
            return ProgrammingProjectFunction.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.C, out var sheet) ? sheet.Name : string.Empty;
        }

        public string GetIdentifiedNameHandler() { return Name; }

        public bool IsEnableCPouActiveFunctionHandler() { return true; }
    }
}
