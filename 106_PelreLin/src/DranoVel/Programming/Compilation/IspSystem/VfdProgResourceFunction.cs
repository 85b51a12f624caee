/*
 * Reports code memory usage, in steps, for a VFD device as a single resource item. Capacity comes
 * from the device's program size. Each compile result sets the used steps and marks the items
 * compiled. A project change that needs a recompile clears those marks, and a language change
 * renames the item.
 */
using System.Linq;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    public class VfdProgResourceFunction : ProgResourceFunction
    {
        private ProgrammingProject programmingProject;

        ILanguageManager language = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager;
        public VfdProgResourceFunction(DeviceInfoObject deviceInfoObject, PelreLin.DranoVel.Programming.Address.AddressManager addressManager, ProgrammingProject programmingProject)
            : base(deviceInfoObject, addressManager)
        {
            // Subscribes to LanguageChanged through WeakEventHandler by passing add and remove
            // delegates and a callback that forwards to this listener.
            WeakEventHandler.Register<ILanguageManager, VfdProgResourceFunction>(this.language,
                   (source, eventHandler) => source.LanguageChanged += eventHandler,
                   (source, eventHandler) => source.LanguageChanged -= eventHandler,
                   this,
                   (Listener, sender, eventArgs) => Listener.LanguageChanged(sender, eventArgs));

            this.programmingProject = programmingProject;
            this.programmingProject.ProjectModified += ProjectModifiedEventHandler;

            // Capacity is ProgramSize / HowManyByteOneStep in integer steps. For example, 20000
            // bytes at 2 bytes per step gives 10000 steps.
            this.ProgResourceList.Add(new ProgResourceItem(
                this.language.GetString("PRG_Compile_CodeMemory"),
                 0,
                 deviceInfoObject.ProgramSize / deviceInfoObject.HowManyByteOneStep,
                 "steps"));
        }

        void LanguageChanged(object sender, System.EventArgs e)
        {
            // Index 0 is the code memory item created in the constructor, so only its name is
            // refreshed.
            this.ProgResourceList.ElementAt(0).Name = this.language.GetString("PRG_Compile_CodeMemory");
        }

        /// <summary>
        /// Detaches from ProjectModified and drops the project reference, so a second call does
        /// nothing.
        /// </summary>
        public override void Dispose()
        {
            if (this.programmingProject != null)
            {
                this.programmingProject.ProjectModified -= ProjectModifiedEventHandler;
                this.programmingProject = null;
            }
        }

        public override void GetCompileResult(object sender, CompileResultEventArgs e)
        {
            // Used steps are truncated. For example, 1235 bytes at 2 bytes per step gives 617.
            this.ProgResourceList.ElementAt(0).Used = e.ExectuionCodeSize / this.DeviceInfoObject.HowManyByteOneStep;
            foreach (var item in this.ProgResourceList)
            {
                item.IsCompiled = true;
            }
        }

        public void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // Compiled flags are cleared only when the modification requires a recompile.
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
