using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

/// <summary>
/// Writes firmware images as the firmware build makes them: an "ImgFile" XML whose CPU parts are
/// boot tables in Intel HEX, with the CPU1 part encrypted under the kind's key name.
/// </summary>
static class FirmwareImage
{
    public static readonly ushort[] Fpga = { 0x1234, 0xABCD, 0x0F0F, 0x8001 };

    /// <summary>A boot table: key 0x08AA, 8 reserved words, entry point, blocks (size, address high, low, data), size 0.</summary>
    public static byte[] BootTable(params (uint Address, ushort[] Words)[] blocks)
    {
        List<ushort> words = new List<ushort> { 0x08AA, 0, 0, 0, 0, 0, 0, 0, 0, 0x0008, 0x2000 };
        foreach (var block in blocks)
        {
            words.Add((ushort)block.Words.Length);
            words.Add((ushort)(block.Address >> 16));
            words.Add((ushort)block.Address);
            words.AddRange(block.Words);
        }
        words.Add(0);
        return words.SelectMany(BitConverter.GetBytes).ToArray();
    }

    public static string IntelHex(byte[] data)
    {
        StringBuilder text = new StringBuilder();
        for (int offset = 0; offset < data.Length; offset += 16)
        {
            byte[] record = data.Skip(offset).Take(16).ToArray();
            byte[] line = new byte[] { (byte)record.Length, (byte)(offset >> 8), (byte)offset, 0 }.Concat(record).ToArray();
            byte sum = (byte)-line.Sum(b => b);
            text.Append(':').Append(BitConverter.ToString(line).Replace("-", "")).Append(sum.ToString("X2")).Append("\r\n");
        }
        return text.Append(":00000001FF\r\n").ToString();
    }

    public static byte[] Cpu1(ushort deviceId) => BootTable(
        (0x80000u, new ushort[] { 0xD1D1, 0xD2D2 }),
        (0x81FFCu, new[] { deviceId }),
        (0x82000u, new ushort[] { 0x1111, 0x2222, 0x3333 }));

    public static byte[] Cpu2 => BootTable((0x80000u, new ushort[] { 0x4444, 0x5555 }));

    public static byte[] Loader => BootTable((0x8000u, new ushort[] { 0x7777 }));

    /// <summary>Writes an image of the kind (A3, B3, V3, H3, E3) for the device ID and returns its path.</summary>
    public static string Write(string folder, string kind, ushort deviceId, string extension = null, byte[] cpu1Table = null)
    {
        XmlDocument doc = new XmlDocument();
        XmlElement root = doc.CreateElement("ImgFile");
        doc.AppendChild(root);
        root.SetAttribute("Version", "2.0");
        root.SetAttribute("DfuModel", kind + "_E");
        root.SetAttribute("FpgaType", "1");
        root.SetAttribute("FpgaZoneSize", "0x20000");
        Add(root, "CPU1_LOADER", Loader);
        Add(root, "CPU2_LOADER", Loader);
        foreach (string cpu1 in kind == "H3" ? new[] { "CPU1", "CPU1_28388" } : new[] { "CPU1" })
        {
            XmlElement element = Add(root, cpu1, cpu1Table ?? Cpu1(deviceId));
            element.SetAttribute("DFU1", "0x80000-0x81FFF");
            element.SetAttribute("FW", "0x82000-0xBFFFB");
            element.SetAttribute("FW_STAMP", "0xBFFFC-0xBFFFF");
            element.SetAttribute("CPU2_STAMP", "0xBFFF8-0xBFFFB");
            element.SetAttribute("FPGA_STAMP", "0xBFFF4-0xBFFF7");
        }
        Add(root, "CPU2", Cpu2);
        XmlElement fpga = doc.CreateElement("FPGA");
        root.AppendChild(fpga);
        Add(fpga, "ZONE0", Fpga.SelectMany(BitConverter.GetBytes).ToArray());

        using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
        {
            des.Key = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray();
            EncryptedXml encryptedXml = new EncryptedXml(doc);
            encryptedXml.AddKeyNameMapping(kind, des);
            XmlElement cpu1 = (XmlElement)root.SelectSingleNode("CPU1");
            EncryptedData data = new EncryptedData
            {
                Type = EncryptedXml.XmlEncElementUrl,
                EncryptionMethod = new EncryptionMethod(EncryptedXml.XmlEncTripleDESUrl),
            };
            data.KeyInfo.AddClause(new KeyInfoName(kind));
            data.CipherData.CipherValue = encryptedXml.EncryptData(cpu1, des, false);
            EncryptedXml.ReplaceElement(cpu1, data, false);
        }
        string path = Path.Combine(folder, "drive." + (extension ?? kind.ToLower() + (kind == "V3" ? "3" : "6")));
        doc.Save(path);
        return path;
    }

    private static XmlElement Add(XmlElement parent, string name, byte[] data)
    {
        XmlElement element = parent.OwnerDocument.CreateElement(name);
        element.InnerText = IntelHex(data);
        parent.AppendChild(element);
        return element;
    }
}
