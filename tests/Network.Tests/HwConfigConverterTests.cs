using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.DescriptionFile.Repository.TableWrite;
using SolsaVel.Define.Enum;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using Xunit;

namespace Network.Tests
{
    /// <summary>
    /// The hardware configurator's project files (HW.dlhw, HW.ex and the ISPSoft ini) saved and
    /// loaded back through HwConfigConverter, as the network nodes of 036 and 209 call it.
    /// </summary>
    [Collection("ProgramData")]
    public class HwConfigConverterTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "HwConfigConverterTests", Guid.NewGuid().ToString("N"));

        static HwConfigConverterTests()
        {
            // The description database follows ProgramData; an empty folder gives an empty one.
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(Path.GetTempPath(), "HwConfigConverterTests", "ProgramData"));
        }

        public void Dispose()
        {
            DB.Database.DDF_W_Products.RemoveAll(x => x.Id == 901);
            DB.Database.DDF_W_UserDefines.RemoveAll(x => x.Id == 901);
            DB.Database.DDF_W_UserDefine_MachineCodes.RemoveAll(x => x.Id == 901);
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void AsDlhwSavedAndLoadedBackEqual()
        {
            var info = new HwDlhwInfo { DeviceType = DeviceType.AS300, HW_Check = "AB12", FileVersion = 2, RowCount = 1, OnlineCode = "07", SynchId = 3 };
            var block = new ModuleBlock { BlockNumber = "1", MaxParmInst = 2, Version = 5 };
            block.ParamList.Add(new Param { Param_N = 1, Value = "100", Type = "W", Size = 1, FieldType = FieldType.TextEdit_Decimal, Address = "D100", DataType = "WORD" });
            block.ParamList.Add(new Param { Param_N = 2, Value = "Line 1", Type = "S", Size = 16, FieldType = FieldType.STATION_NAME, Address = "D101", DataType = "STRING" });
            info.ModuleBlockList.Add(block);
            info.DeviceList.Add(new Device { Number = 1, RackNo = 1, PositionSide = ModulePosition.Bottom, SlotIndex = 0, ModuleName = "AS332T-A", ModuleId = 8193, ModuleVersion = 1, SyncId = 1, ModuleLabel = "cpu", Comment = "main" });
            info.DeviceList.Add(new Device { Number = 2, RackNo = 1, PositionSide = ModulePosition.Right, SlotIndex = 1, ModuleName = "AS16AM10N-A", ModuleId = 1025, ModuleVersion = 2, SyncId = 2,
                InputDataType = DataType.X, InputAddress = 0, InputLength = 16, OutputDataType = DataType.Y, OutputAddress = 0, OutputLength = 0, ModuleLabel = "in", Comment = "inputs" });
            info.SysCommentList.Add("first");
            var path = Path.Combine(folder, "HW", "HW.dlhw");

            var saved = HwConfigConverter.SaveHwDlhw(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = HwConfigConverter.LoadHwDlhw(DeviceType.AS300, path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            var back = loaded.ReturnValue;
            Assert.Equal(DeviceType.AS300, back.DeviceType);
            Assert.Equal(new object[] { "AB12", 2, "07", 3 }, new object[] { back.HW_Check, back.FileVersion, back.OnlineCode, back.SynchId });
            var param = Assert.Single(back.ModuleBlockList).ParamList;
            Assert.Equal(new[] { "100", "Line 1" }, param.ConvertAll(x => x.Value));
            Assert.Equal(FieldType.STATION_NAME, param[1].FieldType);
            Assert.Equal(2, back.DeviceList.Count);
            var module = back.DeviceList[1];
            Assert.Equal(new object[] { "AS16AM10N-A", 1025, ModulePosition.Right, (ushort)1, 16u, DataType.Y, "inputs" },
                new object[] { module.ModuleName, module.ModuleId, module.PositionSide, module.SlotIndex, module.InputLength, module.OutputDataType, module.Comment });
            Assert.Equal(ModulePosition.Bottom, back.DeviceList[0].PositionSide);
            Assert.Equal(new[] { "first" }, back.SysCommentList);
        }

        [Fact]
        public void AsDlhwOfVersion1LoadedSavedAndLoadedBack()
        {
            // Version 1 separates the fields with control character 11 and writes "_" for an empty text.
            var path = Path.Combine(folder, "HW", "HW.dlhw");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string Fields(params object[] values) => string.Join("\v", values);
            File.WriteAllLines(path, new[] { "[1]", "Param1=" + Fields("100", "W", 1, (int)FieldType.TextEdit_Decimal, "D100", "WORD"), "MaxParamInst=1", "Version=5",
                "[ModuleClass]", "HW_Check=AB12", "FileVersion=1", "ModuleInst=2",
                "Device1=" + Fields(1, 2, 0, "AS332T-A", 8193, 1, 1, 0, 0, 0, 0, 0, 0, "cpu", "_"),
                "Device2=" + Fields(1, 0, 1, "AS16AM10N-A", 1025, 2, 2, (int)DataType.X, 0, 16, (int)DataType.Y, 0, 0, "_", "inputs") });

            var loaded = HwConfigConverter.LoadHwDlhw(DeviceType.AS300, path);
            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.True(HwConfigConverter.SaveHwDlhw(loaded.ReturnValue, path).Result);
            var back = HwConfigConverter.LoadHwDlhw(DeviceType.AS300, path);

            Assert.True(back.Result, back.ErrorMessage);
            Assert.Equal("100", Assert.Single(Assert.Single(back.ReturnValue.ModuleBlockList).ParamList).Value);
            Assert.Equal(new[] { "AS332T-A", "AS16AM10N-A" }, back.ReturnValue.DeviceList.ConvertAll(x => x.ModuleName));
        }

        [Fact]
        public void ExSavedAndLoadedBackEqual()
        {
            var port = new HwExPortInfo { Index = 1, ProtocolType = ProtocolType.Ethernet, Mode = DataExchangeMode.AlwaysEnable };
            port.BlockList.Add(new HwExBlockInfo { Enabled = true, StationAddr = 2, RemoteIp = IPAddress.Parse("127.0.0.1"), DeviceTypeCode = DeviceType.AS_Series,
                InAddress = 100, OutAddress = 200, ReadAddress = 0x1000, WriteAddress = 0x2000, ReadAmount = 10, WriteAmount = 4,
                ReadFunctionCode = 3, WriteFunctionCode = 16, IntervalTime = 50, Timeout = 1000, AddrType = 1 });
            var info = new HwExInfo { DeviceType = DeviceType.AS, MasterDeviceType = "AS332T-A" };
            info.PortList.Add(port);
            var path = Path.Combine(folder, "HW.ex");

            var saved = HwConfigConverter.SaveHwEx(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = HwConfigConverter.LoadHwExForAs(DeviceType.AS, path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal("AS332T-A", loaded.ReturnValue.MasterDeviceType);
            var backPort = Assert.Single(loaded.ReturnValue.PortList);
            Assert.Equal(new object[] { (ushort)1, ProtocolType.Ethernet, DataExchangeMode.AlwaysEnable }, new object[] { backPort.Index, backPort.ProtocolType, backPort.Mode });
            var b = Assert.Single(backPort.BlockList);
            Assert.Equal(new object[] { true, 2u, "127.0.0.1", DeviceType.AS_Series, 100u, 200u, 0x1000u, 0x2000u, (ushort)10, (ushort)4, (ushort)3, (ushort)16, 50u, (ushort)1000, (ushort)1 },
                new object[] { b.Enabled, b.StationAddr, b.RemoteIp.ToString(), b.DeviceTypeCode, b.InAddress, b.OutAddress, b.ReadAddress, b.WriteAddress,
                    b.ReadAmount, b.WriteAmount, b.ReadFunctionCode, b.WriteFunctionCode, b.IntervalTime, b.Timeout, b.AddrType });
        }

        [Fact]
        public void IspSoftIniOfAnAhCpuSavedAndLoadedBack()
        {
            // The description database knows the CPU code E001 as an AH500 CPU.
            DB.Database.DDF_W_Products.Add(new DDF_W_Product { Id = 901, VersionId = 901, ProdSeries = "AH500", ProdCode = "AHCPU530-EN" });
            DB.Database.DDF_W_UserDefines.Add(new DDF_W_UserDefine { Id = 901, VersionId = 901 });
            DB.Database.DDF_W_UserDefine_MachineCodes.Add(new DDF_W_UserDefine_MachineCode { Id = 901, UserDefineId = 901, Code = "E001", Type = MachineCodeType.Cpu });
            var info = new IspSoftIniInfo { Language = "ENU", CPU = "E001", DeviceLabel = "Line1", DriverName = "Ethernet", TargetIp = "127.0.0.1", TargetPort = 502, TargetStation = 1, EthCardName = "eth0", EthCardMacAddress = "0" };
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 0, ModuleId = 0xE001, SynchId = 1, Ip1 = "127.0.0.1" });
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 2, ModuleId = 0x5881, SynchId = 2 });
            var path = Path.Combine(folder, "Line1.ini");

            var saved = HwConfigConverter.SaveIspSoftIni(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = HwConfigConverter.LoadIspSoftIni(path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            var back = loaded.ReturnValue;
            Assert.Equal(new object[] { "E001", "Line1", "127.0.0.1", 502 }, new object[] { back.CPU, back.DeviceLabel, back.TargetIp, back.TargetPort });
            Assert.Equal(new[] { "1/0/0xE001/127.0.0.1", "1/2/0x5881/" },
                back.SlotInfoList.ConvertAll(x => x.BID + "/" + x.SID + "/0x" + x.ModuleId.ToString("X") + "/" + x.Ip1));
            Assert.Equal("en-US", HwConfigConverter.GetIspSoftIniLanguage(path).ReturnValue);
        }

        [Fact]
        public void IspSoftIniModuleOnASecondRackKeepsItsSlot()
        {
            DB.Database.DDF_W_Products.Add(new DDF_W_Product { Id = 901, VersionId = 901, ProdSeries = "AH500", ProdCode = "AHCPU530-EN" });
            DB.Database.DDF_W_UserDefines.Add(new DDF_W_UserDefine { Id = 901, VersionId = 901 });
            DB.Database.DDF_W_UserDefine_MachineCodes.Add(new DDF_W_UserDefine_MachineCode { Id = 901, UserDefineId = 901, Code = "E001", Type = MachineCodeType.Cpu });
            var info = new IspSoftIniInfo { Language = "ENU", CPU = "E001", DeviceLabel = "Line1", DriverName = "Ethernet", TargetIp = "127.0.0.1", TargetPort = 502, TargetStation = 1, EthCardName = "eth0", EthCardMacAddress = "0" };
            info.SlotInfoList.Add(new HwSlotInfo { BID = 1, SID = 0, ModuleId = 0xE001, SynchId = 1 });
            info.SlotInfoList.Add(new HwSlotInfo { BID = 2, SID = 3, ModuleId = 0x5881, SynchId = 2 });
            var path = Path.Combine(folder, "Line1.ini");

            var saved = HwConfigConverter.SaveIspSoftIni(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = HwConfigConverter.LoadIspSoftIni(path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal(new[] { "1/0/0xE001", "2/3/0x5881" }, loaded.ReturnValue.SlotInfoList.ConvertAll(x => x.BID + "/" + x.SID + "/0x" + x.ModuleId.ToString("X")));
        }

        [Fact]
        public void AhHwWithAGapInModuleNumbersLoadsEveryModuleBack()
        {
            var info = new HwHwInfo { DeviceType = DeviceType.AH500, CpuSlotInfo = new HwSlotInfo { ModuleId = 0xE001 } };
            info.ModuleList.Add(new Module { Number = 1, BID = 1, SID = 1, ModuleName = "AH16AM10N-5A", ModuleId = 0x5881 });
            info.ModuleList.Add(new Module { Number = 3, BID = 1, SID = 2, ModuleName = "AH16AN01T-5A", ModuleId = 0x5882 });
            var path = Path.Combine(folder, "HW.hw");

            var saved = HwConfigConverter.SaveHwHw(info, path);
            Assert.True(saved.Result, saved.ErrorMessage);
            var loaded = HwConfigConverter.LoadHwHw(DeviceType.AH500, path);

            Assert.True(loaded.Result, loaded.ErrorMessage);
            Assert.Equal(new[] { "AH16AM10N-5A", "AH16AN01T-5A" }, loaded.ReturnValue.ModuleList.ConvertAll(x => x.ModuleName));
        }

        [Fact]
        public void MissingIniFailsNamingThePath()
        {
            var path = Path.Combine(folder, "none.ini");

            var result = HwConfigConverter.GetIspSoftIniLanguage(path);

            Assert.False(result.Result);
            Assert.Contains(path, result.ErrorMessage);
        }
    }
}
