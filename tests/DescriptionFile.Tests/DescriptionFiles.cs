using System.IO;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// Small description files of each format, written by the tests.
    /// </summary>
    internal static class DescriptionFiles
    {
        public const string Eds =
            "[File]\nDescText = \"Adapter\";\nCreateDate = 01-01-2020;\nCreateTime = 12:00:00;\nRevision = 1.1;\n\n" +
            "[Device]\nVendCode = 799;\nVendName = \"Vendor B\";\nProdType = 12;\nProdTypeStr = \"Communications Adapter\";\n" +
            "ProdCode = 5;\nMajRev = 1;\nMinRev = 2;\nProdName = \"Adapter\";\nCatalog = \"AD-1\";\n\n" +
            "[Device Classification]\nClass1 = EtherNetIP;\n";

        public const string Esi = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo Version=""1.6"">
  <Vendor><Id>#x1DD</Id><Name>Vendor A</Name></Vendor>
  <Descriptions>
    <Groups><Group><Type>IO</Type><Name LcId=""1033"">IO Modules</Name></Group></Groups>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x100"" RevisionNo=""#x10001"">IO-Slave</Type>
        <Name LcId=""1033"">IO Slave 16DI</Name>
        <GroupType>IO</GroupType>
        <Fmmu>Inputs</Fmmu>
        <Sm StartAddress=""#x1000"" ControlByte=""#x00"" Enable=""1"">Inputs</Sm>
        <TxPdo Fixed=""1"" Sm=""0"">
          <Index>#x1a00</Index><Name>Inputs</Name>
          <Entry><Index>#x6000</Index><SubIndex>1</SubIndex><BitLen>16</BitLen><Name>DI</Name><DataType>UINT</DataType></Entry>
        </TxPdo>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        public const string Iodd = @"<?xml version=""1.0"" encoding=""utf-8""?>
<IODevice xmlns=""http://www.io-link.com/IODD/2010/10"">
  <ProfileHeader><ProfileRevision>1.1</ProfileRevision></ProfileHeader>
  <ProfileBody>
    <DeviceIdentity vendorId=""888"" vendorName=""Vendor C"" deviceId=""1234"">
      <VendorLogo name=""logo.png"" />
      <DeviceName textId=""TN_Name"" />
      <DeviceFamily textId=""TN_Family"" />
      <DeviceVariantCollection>
        <DeviceVariant productId=""DS-1"" deviceSymbol=""symbol.png"" deviceIcon=""icon.png""><Name textId=""TN_Name"" /><Description textId=""TN_Family"" /></DeviceVariant>
      </DeviceVariantCollection>
    </DeviceIdentity>
  </ProfileBody>
  <ExternalTextCollection>
    <PrimaryLanguage xml:lang=""en""><Text id=""TN_Name"" value=""Distance Sensor"" /><Text id=""TN_Family"" value=""Sensors"" /></PrimaryLanguage>
  </ExternalTextCollection>
</IODevice>";

        /// <summary>
        /// The three IO-Link standard definition files that the IODD parser needs in the data folder.
        /// </summary>
        public static void WriteIoddStandardDefinitions(string dataFolder)
        {
            var folder = Path.Combine(dataFolder, "Description File", "IODD", "Standard Definition");
            Directory.CreateDirectory(folder);
            foreach (var name in new[] { "IODD-StandardDefinitions1.1.xml", "IODD-StandardDefinitions1.0.1.xml", "IODD-StandardUnitDefinitions1.1.xml" })
            {
                File.WriteAllText(Path.Combine(folder, name), "<IODDStandardDefinitions />");
            }
        }

        public static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }
}
