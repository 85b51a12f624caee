using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using OscilloscopeBase.Communication;
using OscilloscopeBase.Communication.ProtocolProcess;
using OscilloscopeBase.CustomizedException;
using OscilloscopeBase.General;
using OscilloscopeBase.Utilities;
using Prj_DataTracer.Model;
using Xunit;

namespace DataTracer.Tests
{
    /// <summary>The error replies, the request checksum, the CPU check and the saved trigger condition.</summary>
    [Collection("controller")]
    public class RuleTests : ScopeTestBase
    {
        private readonly DataTracerProtocol protocol = new DataTracerProtocol();

        public RuleTests() : base(false)
        {
        }

        [Fact]
        public void ControllerErrorAndBrokenLinkBecomeScopeExceptions()
        {
            ScopeApException error = Assert.Throws<ScopeApException>(() => protocol.ParseFunc42xxAct8004Resp(Exchange(protocol.GenFunc42xxAct8004ReqPacket())));
            Assert.Equal("DT_PROTOCOL_205_ERR", error.Message);

            TcpListener unused = new TcpListener(IPAddress.Loopback, 0);
            unused.Start();
            ScopeComMgr.ComMgrServerPort = ((IPEndPoint)unused.LocalEndpoint).Port;
            unused.Stop();
            error = Assert.Throws<ScopeApException>(() => protocol.ParseFunc42xxAct8000Resp(Exchange(protocol.GenFunc42xxAct8000ReqPacket(DataTracerProtocol.TracerActionOrState.Act_GetTracerState))));
            Assert.Equal(ScopeDTracerLangMsgKey.DT_PROTOCOL_CONNECT_ERR, error.LangMsgKey);
        }

        [Fact]
        public void RequestChecksumMakesTheByteSumZero()
        {
            byte[] request = protocol.GenFunc42xxAct8001ReqPacket(new uint[] { 0x1001 }, null, new uint[] { 400 });
            int sum = request.Take(request.Length - 2).Sum(b => b) + (request[request.Length - 2] << 8) + request[request.Length - 1];
            Assert.Equal(0, sum & 0xFFFF);
        }

        [Fact]
        public void CpuInfoReplyGivesModuleAndVersion()
        {
            Controller.CpuModuleNo = (ushort)OscilloscopeBase.Model.DataClass.PLC_MACHINE_ID.AHCPU560_EN2;
            Controller.CpuModuleVersion = 0x2010;
            RespDataFor0x4229 data = new RespDataFor0x4229();
            Assert.True(AHPacketHandler_0x4229.GetInstance().ParsingResp(Exchange(AHPacketHandler_0x4229.GetInstance().GenReq(1).Packet), ref data));
            Assert.Equal(Controller.CpuModuleNo, data.CpuModuleNo);
            Assert.Equal(0x2010, data.CpuModuleVersion);
        }

        [Fact]
        public void TriggerConditionSavesAndLoads()
        {
            TracerTriggerCondition condition = new TracerTriggerCondition();
            condition.SetNumericTypeCondition(DeviceInfo.DeviceDataType.Float, TracerTriggerCondition.NumericCompareOp.ClosedInterval, 1.5, 2.5);
            Assert.Equal(0, condition.CompareTo(TracerTriggerCondition.GetInstanceFromIniConfig(condition.ToString())));
            Assert.Equal("Ini File Error", Assert.Throws<Exception>(() => TracerTriggerCondition.GetInstanceFromIniConfig("3,4,1.5")).Message);
        }

        [Fact]
        public void TriggerConditionSavesAndLoadsUnderACommaDecimalCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                TracerTriggerCondition condition = new TracerTriggerCondition();
                condition.SetNumericTypeCondition(DeviceInfo.DeviceDataType.Float, TracerTriggerCondition.NumericCompareOp.ClosedInterval, 1.5, 2.5);
                Assert.Equal(0, condition.CompareTo(TracerTriggerCondition.GetInstanceFromIniConfig(condition.ToString())));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
