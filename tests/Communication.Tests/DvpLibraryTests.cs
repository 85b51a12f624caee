using System.IO;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.ProjectFile.Latest;
using Xunit;

namespace Communication.Tests
{
    /// <summary>The API library of a DVP controller that is not of the ES3 series (DVP.InitialLibraryFunction).</summary>
    public class DvpLibraryTests
    {
        [Fact]
        public void Es2ControllerReadsTheDvpApiIndex()
        {
            const string code = "0x00003E52";
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "Programming", "Resource", "DVP_Series");
            Directory.CreateDirectory(Path.Combine(folder, "ES2"));
            foreach (string language in new[] { "ENG", "CHT", "CHS" })
            {
                File.WriteAllText(Path.Combine(folder, "ES2", "ES2_CMT_" + language + ".xml"), "<AddressComments />");
            }
            File.WriteAllText(Path.Combine(folder, "APIIndex_DVP_en_us.txt"), "[MOV](MOV_Instruction)\n");
            DvpEs3.Install(ProductClassCode.Plc, code, DvpEs3.Ddf().Replace("DVP-ES3", "DVP-ES2").Replace(DvpEs3.Code, code));

            var plc = Assert.IsType<DVP_ES3>(Plc.Tests.AsPlc.NewDevice(code, "1.00"));

            Assert.True(plc.LibraryFunction.ApiLibraryManager.TryGetProgrammingAPIManualKeyByName("MOV", out string key));
            Assert.Equal("MOV_Instruction.htm", key);
        }
    }
}
