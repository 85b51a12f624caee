/*
 * Path service exporting the same BribeLor folders as BribeLorPathManager, plus the versioned
 * simulation folder. Every property calls RegitryInfo on each access, so results follow the
 * registry and Version, and missing folders are created. DIACommonPath and BribeLorCommonPath both
 * call GetBribeLorCommonDirPath and return the same folder. Instance() keeps a lazily locked
 * static singleton that is independent of the MEF shared part.
 */
using PelreLin.DIAStudio.RegInfo;
using PelreLin.DIAStudio.IO;
using System.ComponentModel.Composition;

namespace PelreLin.DIAStudio.RegistryInfo {
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(PelreLin.DIAStudio.Resources.IDIAPathManager))]
    public class DIAPathManager : PelreLin.DIAStudio.Resources.IDIAPathManager {
        private static volatile DIAPathManager instance;
        private static object lockHelper = new object();
        private IFileInfo currentProject;

        /// <summary>
        /// return the instance of CurrentPath.
        /// </summary>
        public static DIAPathManager Instance() {
            if (instance == null) {
                lock (lockHelper) {
                    if (instance == null) {
                        instance = new DIAPathManager();
                    }
                }
            }

            return instance;
        }

        public IFileInfo Project {
            get {
                return currentProject;
            }
        }

        /// <summary>
        /// Stores the reference as given, null included; Project returns it until the next call
        /// replaces it.
        /// </summary>
        public void LinkProject(IFileInfo currentProject) {
            this.currentProject = currentProject;
        }

        /// <summary>
        /// DIAStudio 通用的共同路徑
        /// </summary>
        public string DIACommonPath {
            get {
                return PelreLin.DIAStudio.RegInfo.RegitryInfo.GetBribeLorCommonDirPath();
            }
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

        /// <summary>
        /// Simulation 使用個人的路徑(包含版本資訊)
        /// </summary>
        public string DIASimulationPath {
            get {
                return PelreLin.DIAStudio.RegInfo.RegitryInfo.GetDeltaSimulationDirPathWithVersion();
            }
        }
    }
}
