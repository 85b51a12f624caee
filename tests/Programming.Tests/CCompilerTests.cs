using System;
using System.Collections.Generic;
using System.IO;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.Compilation;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// The native C compilation of an AS project (103's GNU_C_Compiler), wired by handlers as the
    /// AS device (123) binds them: the C global variables placed in the D exchange area, and the
    /// function address table read from the linker's map with the ROM and RAM limits checked.
    /// </summary>
    public class CCompilerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "CCompilerTests", Guid.NewGuid().ToString("N")) + "/";

        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        public CCompilerTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : null;
        }

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static Variable Var(string name, string type, string address = "")
        {
            Assert.True(new VarTypeParser().TryGetVariableTableType(type, out BaseType baseType), type);
            return new Variable(name, baseType, VarScope.VAR_GLOBAL) { Address = address };
        }

        [Fact]
        public void GlobalVariablesArePlacedFirstFitInTheExchangeArea()
        {
            var compiler = new GNU_C_Compiler(folder);
            compiler.IsValidAutoVarAddressInTagEvent += address => true;
            // A tag of the project holds D1.
            compiler.ExamIfSpaceHasBeenUsedEvent += (address, force) => address == "D1" ? 1 : 0;
            var variables = new List<Variable> { Var("speed", "INT"), Var("count", "DINT"), Var("run", "BOOL"), Var("table", "ARRAY[0..2] OF REAL"), Var("fixedOne", "INT", "D500") };
            var errors = new List<ErrorMessage>();
            var allocated = new Dictionary<string, string>();

            Assert.True(compiler.Allocate_C_GlobalTable(variables, 0, 999, ref errors, ref allocated));

            Assert.Equal(new[] { "D0", "D2", "D4.0", "D5", "D500" }, variables.ConvertAll(x => x.Address));
            Assert.Equal("D2", allocated["count"]);
            Assert.Equal(6, compiler.AllocatedAddress["D5"]);
            Assert.Empty(errors);

            // An area of 8 words has no room left for the array.
            var again = new List<Variable> { Var("speed", "INT"), Var("count", "DINT"), Var("run", "BOOL"), Var("table", "ARRAY[0..2] OF REAL") };
            Assert.False(compiler.Allocate_C_GlobalTable(again, 0, 7, ref errors, ref allocated));
            var error = Assert.Single(errors);
            Assert.Equal(new object[] { "0500.0310", "table", 4 }, new object[] { error.ErrorCode, error.ErrorItem, error.Line });
        }

        [Fact]
        public void FunctionAddressesAreReadFromTheLinkerMapAndSizesChecked()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(folder + "test.map", new[]
            {
                "Memory Configuration",
                " *(.text*)",
                " .text          0xffd00100       0x80 Motor.o",
                "                0xffd00120                Motor",
                " .text          0xffd00200       0x40 Valve.o",
                "                0xffd00210                Valve",
            });
            File.WriteAllBytes(folder + GNU_C_Compiler.c_BinCodeFileName, new byte[300]);
            File.WriteAllBytes(folder + GNU_C_Compiler.c_BinDataFileName, new byte[40]);
            string savedMap = null;
            long rom = 0, ram = 0;
            var compiler = new GNU_C_Compiler(folder);
            compiler.IsGNU_C_SourceCodeLockedEvent += () => false;
            compiler.Add_CFakePouForAddressMapInfoEvent += (lang, name, content) => { savedMap = name + ":" + content; return null; };
            compiler.SetGNU_C_BIN_FILE_ROM_UsageEvent += size => { rom = size; return true; };
            compiler.GetGNU_C_BIN_FILE_ROM_UsageEvent += () => rom;
            compiler.SetGNU_C_Resource_GlobalVariableUsageEvent += size => { ram = size; return true; };
            compiler.GetGNU_C_Resource_GlobalVariableUsageEvent += () => ram;
            compiler.C_ROM_MAX_SIZEEvent += () => 1024;
            compiler.C_RAM_MAX_SIZEEvent += () => 32;
            compiler.SetPouNameList(new List<string> { "Motor", "Valve" });
            var errors = new List<ErrorMessage>();

            Assert.False(compiler.CreateCcodeFunctionName2AddressMapFromMapFile(folder, folder, ref errors));

            Assert.Equal("FFD00120", compiler.AddressMapParser.AddressMapTable["Motor"]);
            Assert.Equal("C_ADDRESS_MAP:Motor FFD00120\r\nValve FFD00210\r\n", savedMap);
            Assert.Equal(new[] { "Motor FFD00120", "Valve FFD00210" }, File.ReadAllLines(folder + GNU_C_Compiler.C_AddressMapTableFileName));
            Assert.Equal(new long[] { 300, 40 }, new[] { rom, ram });
            // 40 bytes of data do not fit the 32 bytes of RAM the controller gives C code.
            Assert.Equal("0500.0311", Assert.Single(errors).ErrorCode);
        }
    }
}
