using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules.Option;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The options dialog's OK saves every option page into the designer's option file
    /// (OptionManager.Save(App.DesignerOptionFileName)); the next start reads it back into the
    /// pages found by their path and name.
    /// </summary>
    public class OptionsTests
    {
        /// <summary>An option page holding one setting, as the environment page holds the language.</summary>
        private class Page : IOptionEditorViewModel
        {
            public Page(string path, string name, string value) { PagePath = path; PageName = name; Value = value; }
            public string PageName { get; }
            public string PagePath { get; }
            public string Value;
            public void SaveChanges() { }
            public void CancelChanges() { }
            public void AppendXml(XElement source) => source.Add(new XAttribute("Value", Value));
            public void LoadXml(XElement source) => Value = source.Attribute("Value")?.Value;
            public void SetDefault() { }
        }

        private static Page[] pages;

        static OptionsTests()
        {
            var others = IoC.GetAllInstances;
            IoC.GetAllInstances = type => type == typeof(IOptionEditorViewModel) ? pages : others(type);
        }

        [Fact]
        public void OptionsAreSavedAndReadBackIntoTheirPages()
        {
            string path = Path.Combine(Path.GetTempPath(), "OptionsTests", Guid.NewGuid().ToString("N") + ".xml");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var manager = new OptionManager();
            pages = new[] { new Page("BOP_Environment", "BOP_General", "zh-TW"), new Page("PRG_SET_PROGRAMMING", "PRG_SET_COMPILER", "Strict") };
            manager.Save(path);

            // The next start: same pages with their defaults, and one page that another version had not.
            pages = new[] { new Page("BOP_Environment", "BOP_General", "en-US"), new Page("PRG_SET_PROGRAMMING", "PRG_SET_COMPILER", "Normal"), new Page("BOP_Environment", "BOP_Theme", "Light") };
            manager.Open(path);
            Assert.Equal(new[] { "zh-TW", "Strict", "Light" }, pages.Select(x => x.Value));

            // A missing option file leaves the pages as they are.
            manager.Open(path + ".missing");
            Assert.Equal("zh-TW", pages[0].Value);
        }
    }
}
