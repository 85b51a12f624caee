using System.Linq;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// 160's tree node copy, as paste takes it: the clone of a node with children and grandchildren.
    /// </summary>
    public class TreeNodeCloneTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static TreeNodeCloneTests()
        {
            // A node translates its name through the program's language manager.
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : others(type, key);
        }

        [Fact]
        public void CloningANodeCopiesItsSubtreeOnceAndLeavesItsParentAlone()
        {
            var parent = new TreeNodeItem("Programs");
            var folder = new TreeNodeItem("Folder");
            var child = new TreeNodeItem("Main");
            parent.Nodes.Add(folder);
            folder.Nodes.Add(child);
            child.Nodes.Add(new TreeNodeItem("Local"));

            var clone = folder.Clone();

            Assert.Equal("Folder", clone.DisplayName);
            Assert.Same(folder, parent.Nodes.Single());
            Assert.Equal("Local", clone.Nodes.Single().Nodes.Single().DisplayName);
        }
    }
}
