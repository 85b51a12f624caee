using System;
using System.Linq;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CornerCommProcessMgr;
using PelreLin.DranoVel.Programming.Compilation.IspSystem.InitialValue;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Function.TagConfiguration;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// The download image of a project's initial values (137): the global variables' initial values are
    /// written as the controller's register text, and the header carries the CRC32 of the tables and the
    /// CRC16 of the header (CrcLib stand-in).
    /// </summary>
    public class InitialValueDownloadTests
    {
        [Fact]
        public void ImageHoldsTheInitialValuesAndTheirChecksums()
        {
            byte[] five = Image("5");
            byte[] six = Image("6");

            string text = Encoding.ASCII.GetString(five);
            Assert.Contains("D100,1,0x0005;", text);
            Assert.Contains("M0,1,0x01;", text);
            // CRC32 of the tables at 12..15 and CRC16 of the header at 30..31 follow the values.
            Assert.NotEqual(five.Skip(12).Take(4), six.Skip(12).Take(4));
            Assert.NotEqual(five.Skip(30).Take(2), six.Skip(30).Take(2));
            Assert.Equal(five.Skip(32), Image("5").Skip(32));
        }

        [Fact]
        public void AnEightByteValueIsNotSentAsA32BitValue()
        {
            var ratio = new Variable("Ratio", new ElementaryType(ElementaryDataType.LREAL), VarScope.VAR_GLOBAL) { Address = "D200", InitialValue = new SimpleValue { Value = "1.5" } };

            string text = Encoding.ASCII.GetString(Image("5", ratio));
            Assert.Contains("D100,1,0x0005;", text);
            Assert.DoesNotContain("D200", text);
        }

        [Fact]
        public void RealInitialValueKeepsItsDecimalPointInACommaCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                string text = Encoding.ASCII.GetString(Image("5", new Variable("Ratio", new ElementaryType(ElementaryDataType.REAL), VarScope.VAR_GLOBAL) { Address = "D200", InitialValue = new SimpleValue { Value = "1.5" } }));
                // 1.5 as an IEEE single is 0x3FC00000, low word first; read as 15 it would be 0x41700000.
                Assert.Contains("D200,2,0x0000,0x3FC0;", text);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        private static byte[] Image(string speed, params Variable[] more)
        {
            var project = new ProgrammingProject(new PouManager(), new DutManager(), new GlobalVarManager(), new TaskManager(), new FbInstanceManager(8), new InterfaceManager(), null, null);
            project.GlobalVarManager.InitialGlobalVariableWorkSheet("GlobalVariable", GlobalVarSheetType.Default);
            var sheet = project.GlobalVarManager.GlobalVarWorkSheetList.Single();
            sheet.AddVariable(new Variable("Speed", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_GLOBAL) { Address = "D100", InitialValue = new SimpleValue { Value = speed } });
            sheet.AddVariable(new Variable("Run", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_GLOBAL) { Address = "M0", InitialValue = new SimpleValue { Value = "TRUE" } });
            foreach (var variable in more)
            {
                sheet.AddVariable(variable);
            }
            var manager = new CornerCommProcessMgr(new Link());
            return new NewDownloadInitialValue(new Sizer(), project, manager, null).GenerateDownloadInitialValueByteArray();
        }

        /// <summary>Sizes of the elementary types on the controller (INT 2 bytes, DINT/REAL 4, LREAL 8).</summary>
        private class Sizer : ITagTypeSizer
        {
            public ProgrammingProject ProgrammingProject { get; set; }
            public int GetTypeSizeInBytes(BaseType baseType)
            {
                var t = (baseType as ElementaryType).DataType;
                return t == ElementaryDataType.INT || t == ElementaryDataType.WORD || t == ElementaryDataType.UINT ? 2 : t == ElementaryDataType.LREAL ? 8 : 4;
            }
            public int GetTypeSizeInBytes(string name, BaseType baseType) => GetTypeSizeInBytes(baseType);
            public int GetTypeSizeInWords(BaseType baseType) => (GetTypeSizeInBytes(baseType) + 1) / 2;
            public bool IsBoolType(BaseType baseType) => (baseType as ElementaryType)?.DataType == ElementaryDataType.BOOL;
            public bool IsKindOfType(BaseType baseType, ElementaryDataType datatype) => (baseType as ElementaryType)?.DataType == datatype;
            public Offset GetOffSet(string name, StructType type, string member) => throw new NotSupportedException();
            public Offset GetOffSet(StructType type, string member) => throw new NotSupportedException();
            public int GetSpecialTagSupportTypeByteSizeOPCUA(BaseType baseType) => throw new NotSupportedException();
            public Offset GetOffSet(POU fb, string member) => throw new NotSupportedException();
        }

        internal class Link : IProcessManagerConfiguration
        {
            public int SlaveID => 1;
            public ushort SerialNumber => 0;
            public PelreLin.DranoVel.Communication.Setup.IModbusSetup ModbusSetup => null;
            public bool IsCommgrInstalled => false;
            public bool IsCommgrRunning => false;
            public bool IsDeviceMatched => false;
            public string CustomDeviceName => "PLC";
            public PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor.ExtMonDataTypeConfig ExtMonDataTypeConfig => null;
            public event EventHandler Connected { add { } remove { } }
            public event Action CommgrConnected { add { } remove { } }
            public event Action CommgrDisconnected { add { } remove { } }
            public event Action<bool> DeviceMatchedResultChanged { add { } remove { } }
            public bool CheckDeviceMatched() => false;
            public VerifyCommgrResultType VerifyCommgrCommunication() => VerifyCommgrResultType.VERIFY_COMM_OK;
        }
    }
}
