using System.IO;
using Xunit;

public class TagTransferTests
{
    static readonly string Exe = Tool.Exe("208_HWTagtransfer", "HW_Tag_transfer.exe");

    [Fact]
    public void CompressThenDecompressGivesTheTextBack()
    {
        string dir = Tool.TempDir();
        string text = Path.Combine(dir, "tags.txt"), packed = Path.Combine(dir, "tags.gz"), back = Path.Combine(dir, "back.txt");
        File.WriteAllText(text, "X0,Start\r\nY0,Lamp\r\n");

        Assert.Equal(1, Tool.Run(Exe, "compress", text, packed).Code);
        Assert.Equal(2, Tool.Run(Exe, "decompress", packed, back).Code);
        Assert.Equal("X0,Start\r\nY0,Lamp\r\n", File.ReadAllText(back));
    }

    [Fact]
    public void ExitCodeTellsAFailureFromTheMode()
    {
        string dir = Tool.TempDir();
        string missing = Path.Combine(dir, "missing.txt"), output = Path.Combine(dir, "out");

        var compress = Tool.Run(Exe, "compress", missing, output);
        Assert.Equal(255, compress.Code); // -1
        Assert.Contains("missing.txt", compress.Out);
        Assert.Equal(255, Tool.Run(Exe, "decompress", missing, output).Code);
        Assert.False(File.Exists(output));
        Assert.Equal(3, Tool.Run(Exe, "pack", missing, output).Code);
        Assert.Equal(0, Tool.Run(Exe, "compress", missing).Code);
    }
}
