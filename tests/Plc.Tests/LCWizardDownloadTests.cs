using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeviceSim;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.PLC.Function.Communication;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using Xunit;

namespace Plc.Tests
{
    /// <summary>
    /// The wizard's download (its Download button: LCWizardManager.ExecuteDownloadLCModule) syncs the wizard's values back
    /// into the module's parameters, then goes through LCCommunication and 123's HWModuleManager to
    /// ASHWCommunicationManager.Event_LCWizard_ModuleDownload, which builds the controller's module settings from the main
    /// rack (ConvVirtualRackToPhyModule) and hands them to 065's module-setting download (0x4257) on the controller
    /// stand-in; 065's module-setting upload (0x4258) reads them back (the wizard's own upload of the settings block hands
    /// its values to WPF's dispatcher, ASLCCommunicationManager.cs:198, which Mono lacks).
    /// </summary>
    public class LCWizardDownloadTests
    {
        [Fact]
        public void TheWizardsSettingsGoIntoTheModuleSettingsTheControllerIsSent()
        {
            var plc = AsPlc.NewController();
            LCWizardJoinTests.InstallLoadCellModule();
            var rack = plc.HardwareConfiguration.GetModuleSettingManager().VirtualRackList.MainRack;
            rack.AddModuleOnAddModuleIcon(AddModuleManager.CreateModuleByPartNumber("AS324MT-A"));
            var lc = AddModuleManager.CreateModuleByPartNumber("AS02LC-A");
            rack.AddModuleOnAddModuleIcon(lc);
            var wizard = plc.HardwareConfiguration.GetHWModuleManager().GetLCWizardManagerByModuleID(lc.ID);
            var groups = wizard.LCResource.AllLCParameterDicts;
            groups[0][0].BufferValueText = "20";     // CH1 filter
            groups[1][1].BufferValueText = "150000"; // CH1 first calibration weight

            // The download command's first step, the handler HWModuleManager gives the wizard.
            var sync = (Func<List<ILCParameterItem>, bool>)typeof(LCWizardManager).GetField("SyncDataBackOnClosed", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizard);
            Assert.True(sync(groups.SelectMany(g => g.Value).ToList()));

            // The module beside the CPU, its settings in parameter order, big-endian.
            var module = ((HWCommunicationManager)plc.HardwareConfiguration.HWCommunicationManager).ConvVirtualRackToPhyModule(rack, 0).Single();
            Assert.Equal(1, module.SlotNo);
            Assert.Equal(new byte[] { 0, 20, 0, 0, 0, 2, 0, 2, 0x49, 0xF0 }, module.ParameterData.PackUserData().Take(10));

            using (var controller = new AsModuleSettingController(unitId: 1) { CpuCode = ((PlcCommunication)plc.Communication).SerialNumber })
            using (var host = new CommgrHost())
            {
                LCWizardModuleTransferTests.Connect(plc, host, controller);
                Assert.True(new ASLCCommunicationManager(wizard.LCResource).Download(out bool matched, out string message), message);
                Assert.Equal(module.ParameterData.PackUserData(), controller.Settings[Tuple.Create(1, 1)]);

                var manager = OnlineAs.ResourceOf(plc).Communication.ProcessManager;
                var uploads = new BlockingCollection<Tuple<IOModuleDataInfo, ResultStatus>>();
                manager.OnFinishModuleSettingUploadEvent += (info, status) => uploads.Add(Tuple.Create(info, status));
                manager.ExeControllerUploadModuleSetting();
                Assert.True(uploads.TryTake(out var upload, 10000));
                Assert.Equal(ResultStatus.Success, upload.Item2);
                Assert.Equal(module.ParameterData.PackUserData(), upload.Item1.CPUModuleList[0].ParameterData.Raw);
            }
        }
    }
}
