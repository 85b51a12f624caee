namespace SolsaVel.ViewModel.ParameterControl.Base { class _P1{} }
namespace SolsaVel.ViewModel.Form { class _P2{} }
namespace SolsaVel.Language.Resources { class _P3{} }
namespace SolsaVel.Define.ViewModel { class _P4{} }
namespace SolsaVel.Network.Structure { class _P5{} }
namespace SolsaVel.Define.Register { class _P6{} }
namespace SolsaVel.Define.Device { class _P7{} }
namespace SolsaVel.Network.DeviceBase.Protocol { class _P8{} }
namespace SolsaVel.Network.DeviceBase.Protocol.Asda { class _P8a{} }
namespace SolsaVel.Common.Interface.NetworkControl { class _P9{} }
namespace SolsaVel.Network.DeviceBase.Extension { class _P10{} }
namespace SolsaVel.Network.Structure { public abstract class NodeInfoShell{} }
