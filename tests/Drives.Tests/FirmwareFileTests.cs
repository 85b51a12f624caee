using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obledex.Communication.Protocol;
using Obledex.Interface;
using Obledex.IO;
using Obledex.Solradex.Dfu;
using RalleTix;
using Xunit;

/// <summary>The rules beneath the firmware update: images, boot tables, sectors and the drive's frames.</summary>
public class FirmwareFileTests
{
    public FirmwareFileTests()
    {
        Ui.AsProgram("RalleTix.exe");
    }

    [Fact]
    public void IntelHexGivesTheDataOfDataRecordsOnly()
    {
        string text = ":0400000001020304F2\r\n:020000040008F2\r\n:02000400AABB95\r\n:00000001FF\r\n";
        Assert.Equal("01020304AABB", IntelHexHelper.GetDataOnly(text));
        Assert.Equal(new byte[] { 1, 2, 3, 4, 0xAA, 0xBB }, IntelHexHelper.ConvertDataZoneToByteArray(text));
    }

    [Fact]
    public void DeviceIdsAreReadLittleEndianAfterTheirPattern()
    {
        int id = 0;
        Assert.True(IntelHexHelper.GetInt16FromTiBootText("01000800FC1F3412FFFF", "(?<=01000800FC1F)\\w{8}", ref id));
        Assert.Equal(0x1234, id);
        Assert.True(IntelHexHelper.GetInt32FromTiBootText("02000800FC1F78563412", "(?<=02000800FC1F)\\w{8}", ref id));
        Assert.Equal(0x12345678, id);
        id = 7;
        Assert.False(IntelHexHelper.GetInt16FromTiBootText("0100080000203412", "(?<=01000800FC1F)\\w{8}", ref id));
        Assert.Equal(7, id);
    }

    [Fact]
    public void ABootTableSplitsIntoItsBlocksAndFirmwareKeepsOnlyFlash()
    {
        string text = FirmwareImage.IntelHex(FirmwareImage.BootTable((0x8000u, new ushort[] { 0x7777 }), (0x82000u, new ushort[] { 0x1111, 0x2222 })));
        TiBootText table = new TiBootText();

        table.Parse(text);
        Assert.Equal("08000020", table.EntryPointText);
        Assert.Equal(new uint[] { 0x8000, 0x82000 }, table.SectionList.Select(s => s.Address));
        Assert.Equal("010000000080" + "7777", table.SectionList[0].Text);

        table.Parse(text, true);
        Assert.Equal(new uint[] { 0x82000 }, table.SectionList.Select(s => s.Address));
        Assert.Equal("020008000020" + "11112222", table.SectionList[0].Text);
    }

    [Fact]
    public void ABootTableWithTheWrongKeyOrCutShortIsRefused()
    {
        byte[] data = FirmwareImage.BootTable((0x82000u, new ushort[] { 0x1111, 0x2222 }));
        TiBootText table = new TiBootText();
        Assert.Throws<FormatException>(() => table.Parse(FirmwareImage.IntelHex(data.Skip(2).ToArray())));
        Assert.Throws<FormatException>(() => table.Parse(FirmwareImage.IntelHex(data.Take(data.Length - 6).ToArray())));
    }

    [Theory]
    [InlineData("0x80000-0x81FFF", 0, 1)]
    [InlineData("0x82000-0xBFFFB", 1, 13)]
    [InlineData("0x82000-0x83FFF, 0x88000-0x8A000", 1, 4)]
    public void SectorRangesGiveTheFirstSectorAndTheCount(string text, int index, int length)
    {
        SectorParser.Parse(text, out List<StartEndSector> sectors);
        Assert.Equal(index, SectorParser.Index);
        Assert.Equal(length, SectorParser.Length);
        Assert.Equal(text.Split(',').Length, sectors.Count);
    }

    [Fact]
    public void AnImageWithoutItsDeviceIdIsRefused()
    {
        string folder = Path.Combine(Path.GetTempPath(), "ralletix-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try
        {
            string image = FirmwareImage.Write(folder, "B3", 1, null, FirmwareImage.BootTable((0x82000u, new ushort[] { 0x1111 })));
            MainController controller = new MainController(null);
            controller.CreateDfuModel("B3");
            DfuException error = Assert.Throws<DfuException>(() => controller.LoadImgFile(image));
            Assert.Equal("Device Id in the img file does not exist.", error.Message);
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void DriveFramesCarryACrcAndMayArriveInPieces()
    {
        HctlProtocol protocol = new HctlProtocol(1, null, false, false, 1000);
        protocol.Encode(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01 }, out byte[] request);
        Assert.Equal(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0x84, 0x0A }, request);

        byte[] answer = { 0x01, 0x03, 0x02, 0x00, 0x05, 0x78, 0x47 };
        Assert.Equal(ResultType.WaitNextPacket, protocol.Decode(answer, 4, out _, out _, out _));
        Assert.Equal(ResultType.OK, protocol.Decode(answer.Skip(4).ToArray(), 3, out byte[] frame, out _, out int length));
        Assert.Equal(answer.Take(5), frame);
        Assert.Equal(5, length);

        answer[4] = 0x06;
        Assert.Equal(ResultType.NoPacket, protocol.Decode(answer, answer.Length, out _, out _, out _));
        Assert.Equal(ResultType.Exception, protocol.Decode(new byte[] { 0x01, 0x83, 0x02, 0xC0, 0xF1 }, 5, out _, out _, out _));
    }
}
