using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Menu;
using PelreLin.DranoVel.Programming.Library.Project;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// Library manager (140): a project made into a user-defined library is written, encrypted, to
    /// the user's library folder and listed; removing it takes it off the list and deletes the file.
    /// </summary>
    public class UserLibraryTests
    {
        [Fact]
        public void ProjectIsGeneratedAsAUserLibraryListedAndRemoved()
        {
            string home = Path.Combine(Path.GetTempPath(), "userlib-" + Guid.NewGuid().ToString("N"));
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                var locals = new LocalVarWorkSheet();
                locals.AddVariable(new Variable("Value", new ElementaryType(ElementaryDataType.INT), VarScope.VAR_INPUT));
                var pouManager = new PouManager();
                pouManager.AddPou(new POU("Scale", PouType.FUNCTION, new Body(new STWorkSheet()), new PouInterface(locals)));
                var project = new ProgrammingProject(pouManager, new DutManager(), new GlobalVarManager(), new TaskManager(), null, new InterfaceManager(), null, null);
                project.ContentHeader = new ContentHeader("MotorLib");

                var libraries = new ProjectLibraryManager(() => null);
                libraries.AddUserDefinedLibraryProject(project);

                string file = Directory.GetFiles(home, "MotorLib_LIB.xml", SearchOption.AllDirectories).Single();
                Assert.Same(project, libraries.UserDefinedLibraryProjectList.Single());
                string xml = CryptionService.DecryptXml(file).ToString();
                Assert.Contains("Scale", xml);

                libraries.RemoveUserDefinedLibraryProject(project);

                Assert.Empty(libraries.UserDefinedLibraryProjectList);
                Assert.False(File.Exists(file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                if (Directory.Exists(home))
                {
                    Directory.Delete(home, true);
                }
            }
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        [Fact]
        public void VersionNodeMenuOffersProperties()
        {
            // The context menu of a function-block version in a user-defined library. WPF registers the pack
            // scheme of its icon address when it starts; Mono has no WPF.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
            var menu = new UserDefinedLibraryNodeMenuViewModel(null, null, null, Enumerable.Empty<ILibraryNodeItem>());

            Assert.Equal("PRG_W_PROPERTY", menu.ContextMenuCommands.Single().Key);
        }
    }
}
