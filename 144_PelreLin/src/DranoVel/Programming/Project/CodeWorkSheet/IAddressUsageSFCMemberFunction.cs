/*
 * Contract for a handler that receives address usage scan events along with the base info they
 * concern.
 */
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    public interface IAddressUsageSFCMemberFunction
    {       
        void ScanUsingInfoEvent(IBaseInfo info, object sender, ScanUsageEventArgs args);
    }   
}
