/*
 * Contract for opening outside tools. Ten methods take the currently focused BuildingBlock, and
 * the EIP one also takes an isFromFEN02 flag. Three more open a ping test tool, an IP manager and
 * a DHCP server without arguments.
 */
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Shared
{
    public interface IExternalSoftwareHelper
    {
        void OpenEcatBuilder(BuildingBlock currentFocus);
        void OpenDeviceNetBuilder(BuildingBlock currentFocus);
        void OpenCanopenBuilder(BuildingBlock currentFocus);
        void OpenEipBuilder(BuildingBlock currentFocus, bool isFromFEN02);
        void OpenAsLcWizard(BuildingBlock currentFocus);
        void OpenFirmwareUpdateTool(BuildingBlock currentFocus);
        void OpenDciSoft(BuildingBlock currentFocus);
        void OpenScmsoft(BuildingBlock currentFocus);
        void OpenEnConfig(BuildingBlock currentFocus);
        void OpenSyconNet(BuildingBlock currentFocus);

        void OpenPingTestTool();
        void OpenIpManager();
        void OpenDhcpServer();
    }
}
