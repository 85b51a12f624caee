namespace SolsaVel.Network.ProjectConverter { class TmpX{} }
namespace SolsaVel.Network.ProjectConverter.HWCONFIG { class TmpY{} }
