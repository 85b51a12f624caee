using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The monitor table (143) of an AS controller online: a register added to the table is read
    /// through the controller's monitor adaptor (072) and communication manager (065) from the
    /// controller stand-in, and the row shows the value the controller holds.
    /// </summary>
    public class MonitorTableTests
    {
        [Fact]
        public void ARegisterAddedToTheTableShowsTheValueTheControllerHolds()
        {
            using (var online = new OnlineAs())
            {
                var plc = online.Plc;
                online.Controller["D100"] = 1234;
                // As AS.InitialPlcOnlineManager gives the device its monitor adaptor.
                plc.DeviceInfoObject.MonitorAdaptor = new MonitorAdaptor { AddressManager = plc.AddressFunction.AddressManager, CommunicationProcessMgr = plc.CommunicationProcessMgr };
                // The device's programming project, as the AS device makes it (the table's rows refer to it).
                var project = (ProgrammingProject)typeof(PLCDeviceBase).GetMethod("CreateProgrammingProject", BindingFlags.NonPublic | BindingFlags.Instance, null, System.Type.EmptyTypes, null).Invoke(plc, null);
                var monitorTable = new MonitorTable(project);
                // The application's command manager (its menus' commands) is the one the container gives.
                var container = Caliburn.Micro.IoC.GetInstance;
                Caliburn.Micro.IoC.GetInstance = (type, key) => type == typeof(PelreLin.DranoVel.UIFramework.Commands.ICommandManager) ? PelreLin.DranoVel.UIFramework.UIFrameworkManager.CommandManager : container(type, key);
                // The table's view model, as MonitorViewManager.CreateView wires it.
                var table = new MonitorTableViewModel(plc.DeviceInfoObject)
                {
                    ProgrammingProject = project,
                    AddressManager = plc.AddressFunction.AddressManager,
                    MonitorTable = monitorTable.MonitorItemList,
                    VarSubCmtManager = project.VarSubCmtManager ?? new VarSubCmtManager(project, false),
                };
                Caliburn.Micro.IoC.GetInstance = container;
                plc.DeviceInfoObject.MonitorAdaptor.RegisterObserver(table);

                // The add dialog's confirm with the register "D100" typed in.
                var row = new MonitorItem(project, table.UndoableActionManager) { Address = "D100", DisplayFormat = DisplayFormat.Decimal };
                table.OnMonitorTable(new List<MonitorItem> { row });
                Assert.Same(row, Assert.Single(table.MonitorTable));

                // As AS.Online's SetToOnline.
                plc.DeviceInfoObject.IsMonitorable = true;
                plc.DeviceInfoObject.IsOnline = true;
                Assert.True(SpinWait.SpinUntil(() => row.Value == "1234", 10000), "row shows: " + row.Value);

                online.Controller["D100"] = 77;
                Assert.True(SpinWait.SpinUntil(() => row.Value == "77", 10000), "row shows: " + row.Value);
                plc.DeviceInfoObject.IsOnline = false;
            }
        }
    }
}
