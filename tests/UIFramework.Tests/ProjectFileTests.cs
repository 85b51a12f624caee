using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The project file as the shell (182, BribeLorProject) joins 099's classes: a new project is a
    /// solution with one project, written inside the `.diade` file's Application element, closed,
    /// opened again and saved under another name.
    /// </summary>
    public class ProjectFileTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static ProjectFileTests()
        {
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : others(type, key);
        }

        private readonly string root = Path.Combine(Path.GetTempPath(), "ProjectFileTests", Guid.NewGuid().ToString("N"));

        // BribeLorProject.Save: the Application element holds the solution (its tree and bookmarks
        // are the shell's own and left out here).
        private static void Save(ISolution solution, string path)
        {
            var solutionElement = new XElement(Solution.NodeName);
            solution.AppendXml(solutionElement);
            new XDocument(new XElement("Application", new XAttribute("Name", "BribeLor"), solutionElement)).Save(path);
        }

        [Fact]
        public void ANewProjectIsSavedClosedReopenedAndSavedAs()
        {
            // BribeLorProject.Create.
            string path = Path.Combine(root, "Line1", "Line1.diade");
            var manager = new SolutionManager();
            var solution = new Solution();
            solution.ChangePath(path);
            manager.Solution = solution;
            var project = new Project { ProjectAuthor = "Ann", ProjectCompany = "Contoso", ProjectDescription = "Packing line" };
            project.ChangePath(path);
            project.DeviceOperationManager = new DeviceOperationManager(project);
            solution.Projects.Add(project);
            Assert.Same(project, solution.CurrentProject);

            // A folder of a device no longer in the project goes at the save; a parameter backup stays.
            Directory.CreateDirectory(Path.Combine(root, "Line1", "RemovedDevice"));
            Directory.CreateDirectory(Path.Combine(root, "Line1", "ParameterBackupRestore"));
            Save(solution, path);
            Assert.Equal(new[] { "ParameterBackupRestore" }, Directory.GetDirectories(Path.Combine(root, "Line1")).Select(Path.GetFileName));
            Assert.False(project.IsModified);

            // Close (BribeLorProject.Close).
            manager.CloseAllProject();
            manager.CloseSolution();
            Assert.False(manager.IsExistProject);

            // Open: the solution is read from the Application element, its project from its folder.
            var reopened = new Solution(path);
            manager.Solution = reopened;
            Assert.True(manager.IsExistProject);
            var opened = (Project)reopened.CurrentProject;
            Assert.Equal(new[] { "Line1.diade", "Ann", "Contoso", "Packing line" },
                new[] { opened.FileName, opened.ProjectAuthor, opened.ProjectCompany, opened.ProjectDescription });
            Assert.Equal(Path.Combine(root, "Line1"), opened.Directory.TrimEnd(Path.DirectorySeparatorChar));
            Assert.False(opened.IsModified);

            // Save as (SaveAsProjectCommandHandler): the project and the solution move to the new file.
            string newPath = Path.Combine(root, "Line2", "Line2.diade");
            Directory.CreateDirectory(Path.GetDirectoryName(newPath));
            opened.ChangePath(newPath);
            reopened.ChangePath(newPath);
            Save(reopened, newPath);
            Assert.True(File.Exists(path));
            IProject copy = new Solution(newPath).CurrentProject;
            Assert.Equal("Line2.diade", copy.FileName);
            Assert.Equal(Path.Combine(root, "Line2"), copy.Directory.TrimEnd(Path.DirectorySeparatorChar));
        }

        // The new-device dialog (182's SelectDeviceViewModel) names the devices through the
        // project's DeviceOperationManager.
        [Fact]
        public void TheNewDeviceDialogNamesDevicesInSequence()
        {
            var devices = new DeviceOperationManager(new Project());

            Assert.Equal("AS332T_1", devices.GetDefaultDeviceName("AS332T"));
            Assert.Equal("TempController_1", devices.GetDefaultDeviceName("DTC Temperature Controller"));
            var names = new ObservableCollection<string>();
            Assert.Equal(string.Empty, devices.CheckInvalidDeviceName(ref names, "PLC_5", 3));
            Assert.Equal(new[] { "PLC_5", "PLC_6", "PLC_7" }, names);
            Assert.Equal("BOP_ERROR_DEVICE_SPECIAL_CHARACTERS", devices.CheckInvalidDeviceName(ref names, "PLC/1"));
            Assert.Equal("CMS_ERROR_1_DEVICE_NULL", devices.CheckInvalidDeviceName(ref names, " "));
        }

        [Fact]
        public void AFileThatIsNotAProjectIsRefused()
        {
            // BribeLorProject.LoadXml shows its format message on this exception.
            Directory.CreateDirectory(root);
            string path = Path.Combine(root, "Notes.diade");
            File.WriteAllText(path, "not a project");
            Assert.Throws<XmlException>(() => new Solution(path));
        }
    }
}
