using System;
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Project;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The recent-projects list of the start page (099): an opened project goes first and becomes
    /// the latest one, a deleted one leaves the list, an example project is not listed.
    /// </summary>
    public class RecentProjectsTests
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "RecentProjectsTests", Guid.NewGuid().ToString("N"));

        public RecentProjectsTests()
        {
            // The list lies in the user's application data, the examples in ProgramData: both in this run's folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
            Environment.SetEnvironmentVariable("ProgramData", Path.Combine(root, "ProgramData"));
        }

        private static string NewProjectFile(string folder, string name)
        {
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name + ".diade");
            File.WriteAllText(path, "<Application />");
            return path;
        }

        [Fact]
        public void OpenedProjectsComeFirstAndADeletedOneLeavesTheList()
        {
            string line1 = NewProjectFile(Path.Combine(root, "Projects", "A"), "Line1");
            string line2 = NewProjectFile(Path.Combine(root, "Projects", "B"), "Line2");

            RecentlyProjectHelper.UpdateRecentProjects(line1, "");
            RecentlyProjectHelper.UpdateRecentProjects(line2, "");
            RecentlyProjectHelper.UpdateRecentProjects(line1, "");
            Assert.Equal(new[] { "Line1", "Line2" }, RecentlyProjectHelper.GetRecentProjects().Select(x => x.ProjectName));
            Assert.Equal(Path.GetDirectoryName(line1), RecentlyProjectHelper.GetMostRecentProject().ProjectPath);

            RecentlyProjectHelper.UpdateRecentProjects("", line2);
            Assert.Equal(new[] { "Line1" }, RecentlyProjectHelper.GetRecentProjects().Select(x => x.ProjectName));
            Assert.Equal("Line1", RecentlyProjectHelper.GetMostRecentProject().ProjectName);
        }

        [Fact]
        public void AnExampleProjectIsNotListed()
        {
            string example = NewProjectFile(Path.Combine(root, "ProgramData", "DIAStudio", "Example", "Conveyor"), "Conveyor");

            RecentlyProjectHelper.UpdateRecentProjects(example, "");

            Assert.Empty(RecentlyProjectHelper.GetRecentProjects());
        }
    }
}
