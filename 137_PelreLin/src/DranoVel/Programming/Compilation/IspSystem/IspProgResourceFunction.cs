/*
 * Keeps a list of compile-resource rows: code steps, source bytes, program words and retentive
 * words, then either separate function-block and SFC rows or one combined row, and any rows
 * callers append after those. The constructor builds the rows in a fixed order, and
 * LanguageChanged and GetCompileResult address them only by position, so indexes 0 to 5 must keep
 * that order. GetCompileResult fills used amounts and marks every row compiled, and a
 * ProjectModified event that needs a recompile clears that mark. On a language change, each row is
 * renamed from its resource key, including appended rows, which are tracked by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class IspProgResourceFunction : ProgResourceFunction, IDisposable
    {
        /// <summary>
        /// 增加的资源项数量
        /// </summary>
        private int progAdditionalResourcesCount = 0;
        /// <summary>
        /// Maps the list index of each appended row to the resource key it was added with, so
        /// LanguageChanged can look its name up again. It is created lazily by the first
        /// AppendProgResources call.
        /// </summary>
        private Dictionary<int, string> progAdditionalResourcesInfo = null;
        /// <summary>
        /// Fixed at construction: true gives separate function-block and SFC rows at indexes 4 and
        /// 5, false gives one combined row at index 4.
        /// </summary>
        private bool usingExtraSfcMemory = false;
        private ILanguageManager language = UIFrameworkManager.LanguageManager;
        /// <summary>
        /// The information of ispProject
        /// </summary>
        private ProgrammingProject programmingProject = null;
        /// <summary>
        /// Each row starts with zero used. Code capacity is ProgramSize / HowManyByteOneStep in
        /// integer division, so 64000 bytes at 4 bytes per step gives 16000 steps and any remainder
        /// is dropped.
        /// </summary>
        public IspProgResourceFunction(DeviceInfoObject deviceInfoObject, AddressManager addressManager, ProgrammingProject programmingProject,bool usingExtraSfcMemory)
            : base(deviceInfoObject, addressManager)
        {
            // Register the language manager for changing the language
            Handler.WeakEventHandler.Register(this.language,
                                              (source, eventHandler) => source.LanguageChanged += eventHandler,
                                              (source, eventHandler) => source.LanguageChanged -= eventHandler,
                                              this,
                                              (Listener, sender, eventArgs) => Listener.LanguageChanged(sender, eventArgs));

            // This subscription is removed only in Dispose, which also clears the stored project.
            programmingProject.ProjectModified += ProjectModifiedEventHandler;
            this.programmingProject = programmingProject;

            //calculate the size of codes
            this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_CodeMemory"),
                                          0,
                                          deviceInfoObject.ProgramSize / deviceInfoObject.HowManyByteOneStep, "steps"));
            this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_SourceMemory"), 0, deviceInfoObject.SourceCodeSize, language.GetString("EPT_BYTES")));

            // FirstOrDefault yields null when there is no W entry, and the next lines dereference
            // it. The address manager must therefore supply a W location with at least one
            // non-retained and one retained range.
            var wAddr = addressManager.AddressInfoList.Where(i => i.Location == "W").FirstOrDefault();
            // Program capacity comes from the first non-retained range and retentive capacity from
            // the first retained range.
            var prgAddr = wAddr.RangeCollection.Where(r => !r.IsRetained).FirstOrDefault();
            var prgRetainedAddr = wAddr.RangeCollection.Where(r => r.IsRetained).FirstOrDefault();

            this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_ProgramMemory"), 0, prgAddr.Count, language.GetString("EPT_WORDS")));
            this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_ProgramRetentiveMemory"), 0, prgRetainedAddr.Count, language.GetString("EPT_WORDS")));
            this.usingExtraSfcMemory = usingExtraSfcMemory;
            
            // With extra SFC memory, U's first range sizes function blocks and its second range
            // sizes SFC, so U needs two ranges. Otherwise only U's first range is read, for the
            // combined row.
            if (usingExtraSfcMemory)
            {
                var uAddr = addressManager.AddressInfoList.Where(i => i.Location == "U").FirstOrDefault();
                this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_FunctionBlockMemory"), 0, uAddr.RangeCollection[0].Count, language.GetString("EPT_WORDS")));
                this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_SfcMemory"), 0, uAddr.RangeCollection[1].Count, language.GetString("EPT_WORDS")));
            }
            else
            {
                var uAddr = addressManager.AddressInfoList.Where(i => i.Location == "U").FirstOrDefault();
                this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString("PRG_Compile_FbSfcMemory"), 0, uAddr.RangeCollection[0].Count, language.GetString("EPT_WORDS")));
            }
        }

        /// <summary>
        /// The key is the list count taken before the add, so it is the new row's index. For
        /// example, in the five-row layout the first appended row gets key 5. The name argument is
        /// a resource key, and the row shows its translated text.
        /// </summary>
        public void AppendProgResources(string name, long used, long usage, string unit)
        {
            if (this.progAdditionalResourcesInfo == null)
            {
                this.progAdditionalResourcesInfo = new Dictionary<int, string>();
            }
            this.progAdditionalResourcesInfo.Add(this.ProgResourceList.Count, name);
            this.ProgResourceList.Add(new ProgResourceItem(
                                          language.GetString(name), used, usage, unit));
            this.progAdditionalResourcesCount++;
        }

        /// <summary>
        /// Runs through the weak registration made in the constructor. It renames rows by the same
        /// positions the constructor used.
        /// </summary>
        private void LanguageChanged(object sender, EventArgs e)
        {
            this.ProgResourceList.ElementAt(0).Name = language.GetString("PRG_Compile_CodeMemory");

            // 源代码
            this.ProgResourceList.ElementAt(1).Name =
                language.GetString("PRG_Compile_SourceMemory");

            // 程序
            this.ProgResourceList.ElementAt(2).Name =
                language.GetString("PRG_Compile_ProgramMemory");

            // 程序保持
            this.ProgResourceList.ElementAt(3).Name =
                language.GetString("PRG_Compile_ProgramRetentiveMemory");

            if (usingExtraSfcMemory)
            {
                // 走步程序 
                this.ProgResourceList.ElementAt(4).Name =
                    language.GetString("PRG_Compile_FunctionBlockMemory");

                // SFC 
                this.ProgResourceList.ElementAt(5).Name =
                    language.GetString("PRG_Compile_SfcMemory");
            }
            else
            {
                // Renames index 4 only when that row exists.
                if (this.ProgResourceList.Count() > 4)
                {
                    // 程序走步及SFC
                    this.ProgResourceList.ElementAt(4).Name =
                        language.GetString("PRG_Compile_FbSfcMemory");
                }
            }

            //增加的资源项
            if (this.progAdditionalResourcesCount > 0)
            {
                foreach (var item in this.progAdditionalResourcesInfo)
                {
                    // Skips recorded indexes that lie beyond the current list length.
                    if (this.ProgResourceList.Count > item.Key)
                    {
                        this.ProgResourceList.ElementAt(item.Key).Name = language.GetString(item.Value);
                    }
                }
            }

        }

        /// <summary>
        /// Implement of IDisposable
        /// </summary>
        public override void Dispose()
        {
            // After the first call the field is null, so later calls do nothing.
            if (this.programmingProject != null)
            {
                this.programmingProject.ProjectModified -= ProjectModifiedEventHandler;
                this.programmingProject = null;
            }
        }

        /// <summary>
        /// Execution code size is turned from bytes into steps with the same divisor as the
        /// capacity, so 1200 bytes at 4 bytes per step gives 300. The source row at index 1 and any
        /// appended rows are not filled here.
        /// </summary>
        public override void GetCompileResult(object sender, CompileResultEventArgs e)
        {
            this.ProgResourceList.ElementAt(0).Used = e.ExectuionCodeSize / DeviceInfoObject.HowManyByteOneStep;
            this.ProgResourceList.ElementAt(2).Used = e.ProgAddressUsage;
            this.ProgResourceList.ElementAt(3).Used =
                e.ProgRetainedAddressUsage;
            if (usingExtraSfcMemory)
            {
                this.ProgResourceList.ElementAt(4).Used = e.FbAddressUsage;
                this.ProgResourceList.ElementAt(5).Used = e.SfcAddressUsage;
            }
            else
            {
                this.ProgResourceList.ElementAt(4).Used = e.FbAddressUsage;
            }

            // Appended rows are marked compiled too, even though their used values come only from
            // RefreshAdditionalCompileResult.
            foreach (var item in this.ProgResourceList)
            {
                item.IsCompiled = true;
            }
        }

        /// <summary>
        /// 用新的资源使用情况刷新原有增加的资源相关的数据
        /// </summary>
        /// <param name="resourceUsages">资源使用情况</param>
        public void RefreshAdditionalCompileResult(Dictionary<string, long> resourceUsages)
        {
            // Runs only once a row has been appended. It then updates any row, fixed ones
            // included, whose current Name matches a key. Names hold translated text, so the keys
            // must match the names shown in the current language.
            if (this.progAdditionalResourcesCount > 0)
            {
                foreach (var item in this.ProgResourceList)
                {
                    if (resourceUsages.ContainsKey(item.Name))
                    {
                        item.Used = resourceUsages[item.Name];
                    }
                }
            }
        }

        public void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // Only changes flagged as needing a recompile clear the compiled mark. Used values
            // stay as they were.
            if (e.IsNeedToReCompile)
            {
                foreach (var item in this.ProgResourceList)
                {
                    item.IsCompiled = false;
                }
            }
        }

    }
}
