using System.Linq;
using DeviceSim;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.IfdSeries;
using SolsaVel.DescriptionFile.DdfParameter;
using Xunit;
using ParameterInfo = SolsaVel.DescriptionFile.Structure.ParameterInfo;

namespace Network.Tests
{
    /// <summary>
    /// The IFD communication (201) uploads the parameters that the DDF's read list names, from the
    /// first parameter's address to the end of the last one, out of a Modbus TCP device stand-in.
    /// </summary>
    public class IfdUploadTests
    {
        private sealed class ReadList : IParamRW
        {
            public ushort Id => 1;
            public string Name => "Parameters";
            public string ReadFunc => "03";
            public string WriteFunc => "10";
            public string AreaCode => "0";
            public string Address => "0x0200";
            public string ParamNo { get; set; }
            public string Checksum => "";
            public string WriteLimit => "";
        }

        private static DdfParameterValue Parameter(ushort id, string address, string size) =>
            new DdfParameterValue(new ParameterInfo { Id = id, Address = address, Type = "u16", Size = size, Field = "3", FieldAttr = "0", Max = "0xFFFF", Min = "0x0000", Default = "0x0000" }, "0x0000", false);

        [Fact]
        public void UploadReadsTheParametersOfTheReadList()
        {
            using (var device = new ModbusTcpDevice())
            {
                device.Identification[1] = "IFD-0613";
                device.Identification[5] = "IFD6530";
                for (int i = 0; i < 4; i++)
                    device[0x200 + i] = (ushort)(0xA0 + i);
                var ifd = new IfdSeries(ModbusMaster.GetModbusTCP(1, "127.0.0.1", device.Port, 1000, 1));
                // Parameters 1 (one word at 0x200) to 2 (one word at 0x202): three words with the gap.
                var upload = new IfdStructureUpload("0613", "IFD6530", new[] { Parameter(1, "0x0200", "1"), Parameter(2, "0x0202", "1") },
                    new IParamRW[] { new ReadList { ParamNo = "1-2" } }, new IDataExchange[0]);

                Assert.True(ifd.Upload(1, upload, null, out var info, new ReferenceBool()), ifd.GetLastErrorMessage());
                var read = info.CpuSlotInfo.ParameterInfoList.Single();
                Assert.Equal(0x200u, read.BeginAddr);
                Assert.Equal(new ushort[] { 0xA0, 0xA1, 0xA2 }, read.DataList);
            }
        }
    }
}
