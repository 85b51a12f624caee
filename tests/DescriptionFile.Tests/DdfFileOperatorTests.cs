using System;
using System.IO;
using System.Linq;
using FileManager;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using Xunit;

namespace DescriptionFile.Tests
{
    /// <summary>
    /// The file manager's install list of a CPU description file that names two racks: the file is
    /// listed as an error while one rack is neither installed nor picked with it.
    /// </summary>
    [Collection("ProgramData")]
    public class DdfFileOperatorTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "DdfFileOperator." + Guid.NewGuid().ToString("N"));

        public DdfFileOperatorTests()
        {
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
        }

        public void Dispose()
        {
            foreach (var folder in new[] { root, SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH }.Where(Directory.Exists))
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Writes a description file of an AH device, as the file manager reads it, and gives its path.</summary>
        private string Ddf(string code, string type, string function, string userDefine)
        {
            string ddf = $@"<DDF><Product><OrigVersion FWVer=""1.00"">
<ProdIdent VendorCode=""0x01"" ProdClass=""PLC"" ProdSeries=""AH"" ProdType=""{type}"" ProdCode=""0x{code}"" CheckUnit=""0"" ProdaliasLen=""0"" />
<ProdDescr ProdFuncName=""{function}"" ProdDescrName=""{type}"" ProdBriefName=""{type}"" /><ProdAppear ProdWidth=""1"" /><InstallLimit MaxRack=""7"" /><DataExch MaxParamToD=""0"" />
</OrigVersion></Product>
<Parameter><OrigVersion FWVer=""1.00""><Param><Param-4 Name=""Mode"" Type=""u16"" Size=""1"" Field=""3"" Max=""0x0002"" Min=""0x0000"" Default=""0x0000"" Address=""0x0001"" FieldAttr=""0x0000"" CmdAttr=""0x0000"" /></Param></OrigVersion></Parameter>
<UserDefine><PLC><OrigVersion FWVer=""1.00"">{userDefine}<MachineCode /><Mode><Item Id=""2"" Name=""NormalModuleOnAHBasedBoard"" GroupAttr="""" /><Item Id=""3"" Name=""NormalModule"" GroupAttr="""" /></Mode></OrigVersion></PLC></UserDefine></DDF>";
            var xml = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ddf));
            var count = xml.Count(c => c == 'I' || c == 'a' || c == 'n');
            var path = Path.Combine(root, "files", "0001" + code + ".ddf");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "0.6\n" + xml.Insert(count, count.ToString()));
            return path;
        }

        private static string[] ErrorRows(FileManagerForm form, params string[] files)
        {
            form.SetFileOperator(FileManagerEnum.FileType.DDF);
            form.FileOperator.UpdateProgress = value => { };
            form.FileOperator.FileList.AddRange(files);
            form.FileOperator.CreateInstallTreeList(form.treeList1, form.ModuleInUsedList, out _);
            return form.treeList1.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().SelectMany(node => node.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>())
                .Select(node => (ViewModuleBase)form.treeList1.GetDataRecordByNode(node)).Where(row => row.ViewModuleType == ViewModuleType.ErrorGroup).Select(row => row.Name).ToArray();
        }

        [Fact]
        public void ACpuIsListedAsAnErrorOnlyWhileOneOfItsRacksIsMissing()
        {
            string mainRack = Ddf("00005B73", "AHBP03M-C", "MBD_XD", "");
            string cpu = Ddf("00005A73", "AHCPU500-EN", "CPU", @"<SupportBackplane><Item Id=""1"" BackplaneId=""00005B73"" CommunicationRackId=""0005"" IsDefault=""1"" IsMain=""1"" /><Item Id=""2"" BackplaneId=""00005B74"" CommunicationRackId=""0005"" IsDefault=""0"" IsMain=""0"" /></SupportBackplane>");
            using (var form = new FileManagerForm(new FileManagerInformation()))
            {
                var import = DiaReader.ImportDescriptionFromFilePath(FileTypeCode.DDF, Ddf("00005B74", "AHBP03E-C", "EBD", ""));
                Assert.True(import.Result, import.ErrorMessage);
                // The main rack is missing everywhere; the expansion rack, named last, is installed.
                string error = ErrorRows(form, cpu).Single();
                Assert.Contains("000100005B73.ddf", error);
                Assert.DoesNotContain("5B74", error);
                // Picked with the main rack, the CPU is offered for install.
                Assert.Empty(ErrorRows(form, cpu, mainRack));
            }
        }
    }
}
