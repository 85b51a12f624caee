using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using PelreLin.DranoVel.PositionPlanTable.Model;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

/// <summary>
/// The position plan table (125): a table edited through its rows is saved to XML and loaded
/// back; a legacy table file is imported through UnZip (221), which the manager starts as
/// "UnZipISPFile\UnZip.exe" from the working folder.
/// </summary>
public class PositionPlanTableTests : IDisposable
{
    private readonly string tempDir = Path.Combine(Path.GetTempPath(), "ppt-" + Guid.NewGuid().ToString("N"));

    public PositionPlanTableTests()
    {
        Directory.CreateDirectory(tempDir);
    }

    public void Dispose()
    {
        Directory.Delete(tempDir, true);
        File.Delete(tempDir + "\\WriteLines.txt");
        File.Delete(tempDir + "\\Out.txt");
    }

    private PositionPlanTableManager NewManager()
    {
        return new PositionPlanTableManager(new GlobalVarManager(), new NoAddresses(), null, tempDir);
    }

    [Fact]
    public void EditedTableIsSavedAndLoadedBack()
    {
        var table = NewManager();
        var axis1 = table.AxisUnitItem.Axis1Define;
        axis1.UserInputVal = 10;
        axis1.PLCActPulseNum = 1000;
        axis1.UserInputUnit = "mm";
        axis1.AxisOutput = OutputMode.CCW;
        axis1.IsEnable = true;
        var step = new SingleAxis
        {
            ItemNumber = 1, AxisNum = Axis.Axis1, AddressModeChoies = AddressMode.AbsolutePosition,
            GoalPosition = 250, GoalVelocity = 5000, InitialVelocity = 100, AccelerationTime = 200,
            DecelerationTime = 300, AfterAction = ActionEnd.Continue, NextStep = 2
        };
        table.PositionItem.AxisList.Add(step);
        step.GoalPosition = 300;

        var loaded = NewManager();
        loaded.LoadFile(table.SaveOritationToXML());

        var back = Assert.Single(loaded.PositionItem.AxisList);
        Assert.Equal(300, back.GoalPosition);
        Assert.Equal(Axis.Axis1, back.AxisNum);
        Assert.Equal(AddressMode.AbsolutePosition, back.AddressModeChoies);
        Assert.Equal(5000, back.GoalVelocity);
        Assert.Equal(ActionEnd.Continue, back.AfterAction);
        Assert.Equal(2, back.NextStep);
        Assert.Equal(OutputMode.CCW, back.OutPutMode);
        Assert.Equal("mm", loaded.AxisUnitItem.Axis1Define.UserInputUnit);
        Assert.Equal(1000, loaded.AxisUnitItem.Axis1Define.PLCActPulseNum);
    }

    [Fact]
    public void LegacyTableIsImportedThroughUnZip()
    {
        string text = string.Join("\r\n",
            "Axis2_UserInputValue=5", "Axis2_UserInputUnit=um", "Axis2_PulseValue=500", "Axis2_Output=1",
            "<Orientation_Table>", "<Orientation_Item>",
            "IsUsed=1", "IDStr=T7", "AxisCtrlMod=1", "AxisID=2", "AddressMode=2", "ObjPosition=1234",
            "ObjVelocity=800", "StopVelocity=10", "AccTime=50", "DecTime=60", "FinishAct=0", "NextID=0",
            "</Orientation_Item>", "</Orientation_Table>");
        byte[] packed;
        using (var buffer = new MemoryStream())
        {
            using (var gzip = new GZipStream(buffer, CompressionMode.Compress))
            {
                byte[] raw = Encoding.Default.GetBytes(text);
                gzip.Write(raw, 0, raw.Length);
            }
            packed = buffer.ToArray();
        }
        var file = new byte[256 + packed.Length];
        Encoding.ASCII.GetBytes("PNT").CopyTo(file, 0);
        BitConverter.GetBytes(101u).CopyTo(file, 16);
        BitConverter.GetBytes((uint)packed.Length).CopyTo(file, 248);
        BitConverter.GetBytes(256u).CopyTo(file, 252);
        packed.CopyTo(file, 256);
        string legacy = Path.Combine(tempDir, "old.pnt");
        File.WriteAllBytes(legacy, file);

        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        var table = NewManager();
        table.LoadIspFile(legacy);

        // UnZip writes the unpacked table beside the manager's temporary files; when it exits the
        // manager reads it and hands it to the UI dispatcher (Dispatcher.Invoke, which Mono's
        // WindowsBase does not implement), so the test takes that last hop itself.
        string unpacked = tempDir + "\\Out.txt";
        for (int i = 0; i < 600 && !File.Exists(unpacked); i++)
        {
            Thread.Sleep(100);
        }
        Thread.Sleep(500);
        table.IspTransferDesigner(new LoadPntFile(unpacked, new GlobalVarManager(), new NoAddresses(), null));

        var step = Assert.Single(table.PositionItem.AxisList);
        Assert.Equal(7, step.ItemNumber);
        Assert.Equal(Axis.Axis2, step.AxisNum);
        Assert.Equal(1234, step.GoalPosition);
        Assert.Equal(800, step.GoalVelocity);
        Assert.Equal("um", table.AxisUnitItem.Axis2Define.UserInputUnit);
        Assert.Equal(500, table.AxisUnitItem.Axis2Define.PLCActPulseNum);
    }

    [Fact]
    public void UploadedTableKeepsAFractionalPositionAndTheFlagM0()
    {
        var table = NewManager();
        var axis1 = table.AxisUnitItem.Axis1Define;
        axis1.UserInputVal = 10;
        axis1.PLCActPulseNum = 1000;
        axis1.IsEnable = true;
        table.PositionItem.AxisList.Add(new SingleAxis
        {
            ItemNumber = 1, AxisNum = Axis.Axis1, AddressModeChoies = AddressMode.AbsolutePosition,
            GoalPosition = 12.5, GoalVelocity = 5000, InitialVelocity = 100, AccelerationTime = 200,
            DecelerationTime = 300, AfterAction = ActionEnd.Continue, CompleteFlag = "M0", NextStep = 0
        });

        // 12.5 units at 1000 pulses per 10 units go down as 1250 pulses; the flag M0 as 10000.
        var uploaded = NewManager();
        uploaded.DecodeForUpload(table.EncodeForDownload());

        var back = Assert.Single(uploaded.PositionItem.AxisList);
        Assert.Equal(12.5, back.GoalPosition);
        Assert.Equal("M0", back.CompleteFlag);
    }

    [Fact]
    public void LegacyLinesNamingRegistersAreKeptAsWritten()
    {
        var old = new LoadPntFile(new System.Collections.Generic.List<string>
        {
            "<Orientation_Table>", "<Orientation_Item>", "IsUsed=1", "IDStr=T1", "AxisID=1", "AddressMode=2",
            "ObjPosition=D100", "ObjVelocity=D102", "AccTime=D104", "</Orientation_Item>", "</Orientation_Table>"
        });

        Assert.Equal("D100", old.positionItem[0].ObjPositionString);
        Assert.Equal("D102", old.positionItem[0].ObjVelocityString);
        Assert.Equal("D104", old.positionItem[0].AccelerationTimeString);
    }

    /// <summary>A controller without device addresses: the tests' tables name no devices.</summary>
    private class NoAddresses : AddressManager
    {
        public override bool TryGetVarAddressNextValidate(Addressing addressing, out string address) { address = null; return false; }
        public override bool TryGetVarAddressPrevValidate(Addressing addressing, out string address) { address = null; return false; }
        public override bool ValidateAddressFormat(string addressString, out Addressing address) { address = null; return false; }
        public override bool ValidateAddressFormatInTag(string addressString, out Addressing address) { address = null; return false; }
        protected override bool ValidateDeviceOutOfRange(AddressInfo addressInfo, Addressing address, string addressString, BaseType dataType, bool isRetain) { return false; }
        protected override bool ValidateAddressRange(AddressInfo addressInfo, Addressing address, bool? isRetain = false) { return false; }
    }
}
