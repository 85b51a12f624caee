using PelreLin.DIAStudio.Programming.Address.Usage;
using PelreLin.DIAStudio.Programming.Project.Fbd.GraphLangModel;
using PelreLin.DIAStudio.Programming.Project.Ld.GraphLangModel;
using PelreLin.DIAStudio.Programming.Project.Type;
using PelreLin.DIAStudio.Programming.Utility.Xml;

namespace PelreLin.DIAStudio.Programming.Project.CodeWorkSheet
{
    public interface IAddressUsageSFCMemberFunction
    {       
        /// <summary>
        /// Reports address usage found in an SFC member while scanning.
        /// </summary>
        void ScanUsingInfoEvent(IBaseInfo info, object sender, ScanUsageEventArgs args);
    }   
}
