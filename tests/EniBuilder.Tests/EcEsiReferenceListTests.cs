using System.IO;
using Xunit;

namespace EniBuilder.Tests
{
    /// <summary>
    /// Info reference files handed to the engine are found by their own name, also after the
    /// engine converts the list for the ESI parser.
    /// </summary>
    public class EcEsiReferenceListTests
    {
        [Fact]
        public void A_reference_finds_its_own_file_before_one_whose_name_ends_the_same()
        {
            Stream other = new MemoryStream(), exact = new MemoryStream(), inDir = new MemoryStream();
            var given = new EcEniEngine.EcEsiReferenceList();
            given.Add("MyModules.xml", other);
            given.Add("Modules.xml", exact);
            given.Add("XIo.xml", other);
            given.Add("Sub/Io.xml", inDir);

            var list = EcEniEngine.Xml.Esi.EcEsiReferenceList.Convert(given);

            Assert.Same(exact, list["Modules.xml"]);
            Assert.Same(inDir, list["Io.xml"]);
        }
    }
}
