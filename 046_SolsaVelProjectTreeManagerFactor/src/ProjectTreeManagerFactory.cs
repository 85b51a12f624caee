/*
 * Attaches project-tree managers to a station according to its concrete station family, chosen by
 * a chain of type checks. Each branch builds its managers from the same station, station
 * collection, custom node list, diagram-manager getter and external-software helper, then stores
 * them in the station's own properties. AS and AH stations receive hardware, Ethernet/IP and
 * EtherCAT managers, while IFD receives only a hardware manager.
 */
using System;
using SolsaVel.Common.Utility;
using SolsaVel.IProjectTreeManager;
using Obledex.Diagram.IControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.ProjectTreeManager.AS;
using SolsaVel.ProjectTreeManager.Eip;
using SolsaVel.ProjectTreeManager.Ecat;
using SolsaVel.ProjectTreeManager.AH;
using SolsaVel.ProjectTreeManager.IFD;
using SolsaVel.ProjectTreeManager.QUAMEVIK;
using SolsaVel.Station;
using SolsaVel.Station.Core;

namespace SolsaVel.ProjectTreeManagerFactory
{
  /// <summary>
  /// Holds no state of its own, so every call builds new manager instances and overwrites whatever
  /// managers the station already held.
  /// </summary>
  public static class ProjectTreeManagerFactory
  {
    /// <summary>
    /// Must run once the station exists, because it writes the managers straight into the station;
    /// the EtherCAT managers receive the station cast to INetworkStation and no station collection,
    /// so a station reaching those branches must implement that interface or the cast throws
    /// InvalidCastException.
    /// </summary>
    public static void SetProjectManager(
      StationBase stationBase,
      ObservableCollectionEx<StationBase> stations,
      BindingListEx<ProjectTreeCustomNodeBase> projectTreeCustomNodeList,
      Func<IDiagramControlManager> getDiagramControlManager,
      IExternalSoftwareHelper externalSoftwareHelper)
    {
      // Assigned and used only in the QUAMEVIK branch; the AS branch builds its own local and AH
      // passes null instead.
      SolsaVel.ProjectTreeManager.Ecat.StyleParameters styleParameters;
      // The is checks also match subclasses, so a type deriving from Station_AS would take this
      // branch before any later check is tried.
      if (stationBase is Station_AS)
      {
        (stationBase as Station_AS).HWProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new HWProjectTreeManager_AS(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
        (stationBase as Station_AS).EipProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new EipProjectTreeManager(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
        // All three style flags are false for AS, whereas the AH branch below passes a null
        // StyleParameters to the same constructor.
        SolsaVel.ProjectTreeManager.Ecat.StyleParameters TempStyleParameters = new SolsaVel.ProjectTreeManager.Ecat.StyleParameters(false, false, false);
        (stationBase as Station_AS).EcatProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new EcatProjectTreeManager((INetworkStation)stationBase, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper,TempStyleParameters);
      }
      else if (stationBase is Station_AH)
      {
        (stationBase as Station_AH).HWProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new HwProjectTreeManager_AH(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
        (stationBase as Station_AH).EipProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new EipProjectTreeManager(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
        (stationBase as Station_AH).EcatProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new EcatProjectTreeManager((INetworkStation)stationBase, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper, (SolsaVel.ProjectTreeManager.Ecat.StyleParameters) null);
      }
      else if (stationBase is Station_IFD)
        (stationBase as Station_IFD).HWProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new HwProjectTreeManager_IFD(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
      else
      {
        // Station_QUAMEVIK is the last family accepted; any other StationBase, including null, throws
        // NotImplementedException before any manager is assigned.
        if (!(stationBase is Station_QUAMEVIK))
          throw new NotImplementedException();
        (stationBase as Station_QUAMEVIK).HWProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new HwProjectTreeManager_QUAMEVIK(stationBase, stations, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper);
        
        // QUAMEVIK gets a hardware tree and an EtherCAT tree but no Ethernet/IP manager, and its
        // EtherCAT style uses all-false flags, the same as AS.
        styleParameters = new SolsaVel.ProjectTreeManager.Ecat.StyleParameters(false, false, false);
        (stationBase as Station_QUAMEVIK).EcatProjectTreeManager = (IProjectTreeManager.IProjectTreeManager) new EcatProjectTreeManager((INetworkStation)stationBase, projectTreeCustomNodeList, getDiagramControlManager, externalSoftwareHelper, styleParameters);
      }
    }
  }
}
