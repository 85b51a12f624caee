using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using EcEniEngine.Xsd.Esi;
using EcEniEngine.Xsd.Generated;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// EcEsiFile.LoadContent on binary ESI content: what SaveContent writes loads, other types are not built.
    /// </summary>
    public class EcEsiFileBinaryTests
    {
        [Serializable]
        public class NotEsi
        {
            public static bool Built;

            [OnDeserialized]
            private void Done(StreamingContext context) { Built = true; }
        }

        private static byte[] Serialize(object graph)
        {
            using (var ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, graph);
                return ms.ToArray();
            }
        }

        [Fact]
        public void Binary_content_loads_the_esi_classes_and_builds_no_other_type()
        {
            var info = new EtherCATInfo
            {
                InfoReference = new[] { "a.xml" },
                Descriptions = new EtherCATInfoDescriptions
                {
                    Devices = new[]
                    {
                        new EtherCATInfoDescriptionsDevice
                        {
                            GroupType = "IO",
                            Eeprom = new DeviceTypeEeprom
                            {
                                Items = new object[] { new byte[] { 1, 2 }, 256 },
                                ItemsElementName = new[] { ItemsChoiceType2.Data, ItemsChoiceType2.ByteSize }
                            }
                        }
                    }
                }
            };
            var file = new EcEsiFile();
            Assert.True(file.LoadContent(Serialize(info), true));
            Assert.Equal(Serialize(info), file.SaveContent(true));

            NotEsi.Built = false;
            Assert.False(new EcEsiFile().LoadContent(Serialize(new NotEsi()), true));
            Assert.False(NotEsi.Built);
        }
    }
}
