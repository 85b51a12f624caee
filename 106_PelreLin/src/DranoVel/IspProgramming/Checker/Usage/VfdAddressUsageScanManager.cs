/*
 * Collects address usage for a programming project, extending the base scan so that each function
 * block instance is reported under its own instance path. ScanUsingInfoEvent walks the program,
 * function block and function POUs through the base scan, then hands every FB instance to the
 * four-argument ScanUsingInfoInPOU. That overload gathers the FB body's usages into a scratch
 * ScanUsageEventArgs. It then rewrites each entry's source name to the instance path and merges
 * the entries into the caller's args, which is the shared sink throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Checker.Usage;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.IspProgramming.Checker.Usage
{
    public class VfdAddressUsageScanManager : AddressUsageScanManager
    {
        public VfdAddressUsageScanManager(AddressUsageManager addressUsageManager, ProgrammingProject programmingProject, AddressManager addressManager,
            VarAddressManager varAddressManager, TextWorkSheetAddressUsageMgr textWorkSheetAddressUsageMgr) 
            : base(addressUsageManager, programmingProject, addressManager, varAddressManager, textWorkSheetAddressUsageMgr)
        {

        }

        /// <summary>
        /// Runs as an event handler. args collects results from every POU and instance and is
        /// dereferenced at once, so the raiser must supply a live instance.
        /// </summary>
        public virtual void ScanUsingInfoEvent(object sender, ScanUsageEventArgs args)
        {
            // The range expansion (AddressManager.TryGetRangeList) sizes each type by the project's sizer.
            args.GetTypeSizeInWordsFunc = args.GetTypeSizeInWordsFunc ?? ProgrammingProject.TagTypeSizer.GetTypeSizeInWords;
            foreach (POU program in ProgrammingProject.PouManager.GetProgramPouList())
            {
                base.ScanUsingInfoInPOU(program, args);
            }

           

            // 掃描FB POU中的Usage資訊
            foreach (POU fb in ProgrammingProject.PouManager.GetFbPouList())
            {
                base.ScanUsingInfoInPOU(fb, args);
            }

            //掃描FUNCTION POU中的Usage資訊 (Programming)
            foreach (POU function in ProgrammingProject.PouManager.GetFunctionPouList())
            {
                base.ScanUsingInfoInPOU(function, args);
            }

            // Each FB POU is therefore scanned twice: once above as a plain definition, and once
            // here per instance, with that instance's own local variable sheet.
            foreach (FbInstance fbInstance in ProgrammingProject.FbInstanceManager.FbInstanceList)
            {
                ScanUsingInfoInPOU(fbInstance.FbPou, fbInstance.FullInstancePath, fbInstance.LocalVarWorkSheet, args);
            }
        }

        public void ScanUsingInfoInPOU(POU pou, string FullInstancePath, LocalVarWorkSheet LocalVarWorkSheet, ScanUsageEventArgs args)
        {
            // The local sheet receives the caller's args, not the scratch one built below, so
            // whatever it adds is not passed through the path rewrite.
            LocalVarWorkSheet.ScanUsingInfoEvent(pou, args);

            //在scan POU Info前先初始化scanUsageEventArgs
            var scanUsageEventArgs = new ScanUsageEventArgs(new Dictionary<Guid, List<AddressUsingInfo>>(), this.AddressManager);
            //掃描POU中GraphicWorkSheet的Usage資訊
            base.AddAddressUsageFromGraphicWorkSheet(pou, scanUsageEventArgs);
            //掃描POU中TextWorkSheet的Usage資訊
            base.AddAddressUsageFromTextWorkSheet(pou, scanUsageEventArgs);
            // This step runs before the ZRST scan, so that scan's entries are not passed through
            // it.
            base.TryUpdateValidAddreesInScanUsage(scanUsageEventArgs, LocalVarWorkSheet);

            //掃描POU中Array的Usage資訊
            var scanZRST = new ScanZRST(ProgrammingProject, pou);
            // This scan writes into the scratch dictionary, so its entries are retargeted to
            // FullInstancePath together with the graphic and text usages.
            scanZRST.ScanAddressUsingInfoData(pou.CodeLanguage, scanUsageEventArgs.UsingInfoListDic, pou.GlobalId, AddressManager);

            // For example, for an instance at path "Main.Fb1", every scratch entry's source name
            // is set to "Main.Fb1" before its list is added under the same key.
            foreach (var entry in scanUsageEventArgs.UsingInfoListDic)
            {
                //不修改AddressUsageScanManager.ScanUsingInfoInPOU原本行為,先透過 eplace 修改 List<AddressUsingInfo>。
                ReplaceFbInstancePath(entry.Value, FullInstancePath);
                //再把修改好的結果添加進Args中
                args.AddNewUsageList(entry.Key, entry.Value, FullInstancePath);
            }

            //及時清除scanUsageEventArgs釋放動控記憶體
            scanUsageEventArgs = null;
        }

        /// <summary>
        /// 替換List中的所有FullInstancePath
        /// </summary>
        /// <param name="UsingInfoList"></param>
        /// <param name="FullInstancePath"></param>
        private void ReplaceFbInstancePath(List<AddressUsingInfo> UsingInfoList, string FullInstancePath)
        {
            for (var idx = 0; idx < UsingInfoList.Count; idx++)
            {
                if (UsingInfoList[idx].LocationString.Split(',').Count() != 0)
                {
                    // This changes the AddressUsingInfo objects in place, and these same list
                    // objects are then handed on to args.
                    UsingInfoList[idx].Location.SourceName = FullInstancePath;
                }
            }
        }
    }
}
