using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Project.Function.Eip;
using PelreLin.DranoVel.Programming.Project.Function.Opcua;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// The tag tables that a download sends (144): a 32-byte header, then one 64-byte record per variable whose
    /// name field holds 41 bytes.
    /// </summary>
    public class TagTableDownloadTests
    {
        [Fact]
        public void ALongVariableNameIsCutToItsFieldInTheTagTables()
        {
            string name = new string('A', 70);
            var vars = new ObservableCollection<Variable> { new Variable(name, new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL) { Address = "D100" } };

            var opcua = new OpcuaTagData(new IspVarTypeSizer());
            opcua.GenerateOpcuaCodeDataBuf(vars);
            var eip = new TagData(new IspVarTypeSizer());
            eip.GenerateEipCodeDataBuf(vars, new ObservableCollection<Variable>());

            foreach (byte[] table in new[] { opcua.CodeData, eip.CodeData })
            {
                Assert.Equal(32 + 64, table.Length);
                Assert.Equal(name.Substring(0, 41), Encoding.ASCII.GetString(table, 32, 41));
                Assert.Equal(0, table[32 + 41]);
            }
        }
    }
}
