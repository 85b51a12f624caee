// The part's classes stood under two prefixes (PelreLin.DIAStudio. and PelreLin.DranoVel.) although they form one
// namespace tree (Network is one partial class over both); they are built under PelreLin.DranoVel.Network.EtherCAT.
// 121's EniBuilder keeps its PelreLin.DIAStudio name.
global using PelreLin.DIAStudio.Network.EtherCAT;
// The usings of these, written under the other prefix, stood nowhere and were dropped.
global using PelreLin.DranoVel.Network.EtherCAT.DistributedClock;
global using PelreLin.DranoVel.Network.EtherCAT.Interface;
global using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
global using PelreLin.DranoVel.Network.EtherCAT.ObjectDictionary;
global using PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml;
