/*
 * Exposes the shared and versioned BribeLor folders as one shared MEF part. Each property read
 * queries the registry again and creates the folder when it is missing.
 */
using System.ComponentModel.Composition;
using PelreLin.DIAStudio.Resources;
using PelreLin.DIAStudio.BribeLor.RegInfo;

namespace PelreLin.DIAStudio.DIAStudio.Common.RegistryInfo
{
    [Export(typeof(IBribeLorPathManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BribeLorPathManager : IBribeLorPathManager
    {
        public string BribeLorCommonPath { get => RegitryInfo.GetBribeLorCommonDirPath(); }

        public string BribeLorPath { get => RegitryInfo.GetDeltaDesignerDirPathWithVersion(); }
    }
}
