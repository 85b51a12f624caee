/*
 * Exposes the BribeLor common folder, the per-user versioned folder and a linked project as a path
 * service. Each property calls RegitryInfo again, so values follow the registry and Version, and
 * folders are created when missing. Instance() builds its own static singleton without consulting
 * the MEF container, so the exported shared part and Instance() can be separate objects, each with
 * its own linked project.
 */
using PelreLin.DIAStudio.RegInfo;
using System.ComponentModel.Composition;

namespace PelreLin.DIAStudio.RegistryInfo {
    /// <summary>
    /// Copy from DIAPathManager.cs
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(PelreLin.DIAStudio.Resources.IBribeLorPathManager))]
    public class BribeLorPathManager : PelreLin.DIAStudio.Resources.IBribeLorPathManager {
        private static volatile BribeLorPathManager instance;
        private static object lockHelper = new object();
        private PelreLin.DIAStudio.IO.IFileInfo currentProject;

        /// <summary>
        /// return the instance of CurrentPath.
        /// </summary>
        public static BribeLorPathManager Instance() {
            // The volatile field lets this first check skip the lock once the instance is set, and
            // the second check inside the lock stops two threads from both constructing one.
            if (instance == null) {
                lock (lockHelper) {
                    if (instance == null) {
                        instance = new BribeLorPathManager();
                    }
                }
            }

            return instance;
        }

        public PelreLin.DIAStudio.IO.IFileInfo Project {
            get {
                return currentProject;
            }
        }

        public void LinkProject(PelreLin.DIAStudio.IO.IFileInfo currentProject) {
            this.currentProject = currentProject;
        }

        /// <summary>
        /// Designer 通用的共同路徑
        /// </summary>
        public string BribeLorCommonPath {
            get {
                return PelreLin.DIAStudio.RegInfo.RegitryInfo.GetBribeLorCommonDirPath();
            }
        }

        /// <summary>
        /// Designer 使用個人的路徑(包含版本資訊)
        /// </summary>
        public string BribeLorPath {
            get {
                return PelreLin.DIAStudio.RegInfo.RegitryInfo.GetDeltaDesignerDirPathWithVersion();
            }
        }
    }
}
