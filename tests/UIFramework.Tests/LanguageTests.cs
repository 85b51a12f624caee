using System;
using System.Globalization;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace UIFramework.Tests
{
    public class LanguageTests
    {
        /// <summary>A language resource of fixed strings per culture, as the MEF-exported resources are.</summary>
        private class Resource : ILanguageResource
        {
            private readonly string baseName;
            private readonly string key;
            private readonly string english;
            private readonly string chinese;

            public Resource(string baseName, string key, string english, string chinese)
            {
                this.baseName = baseName;
                this.key = key;
                this.english = english;
                this.chinese = chinese;
            }

            public CultureInfo CurrentCulture { get; set; } = new CultureInfo("en-US");

            public string BaseName => baseName;

            public string GetString(string name)
            {
                return name != key ? null : CurrentCulture.Name == "zh-TW" ? chinese : english;
            }
        }

        [Fact]
        public void ChangingTheLanguageSwitchesTheStringsAndTellsTheSubscribers()
        {
            var manager = new LanguageManager();
            manager.AddResource(new Resource("Common", "BOP_OK", "OK", "確定"));
            int changed = 0;
            manager.LanguageChanged += (s, e) => changed++;

            Assert.Equal("OK", manager.GetString(" BOP_OK "));
            manager.ChangeLanguage("zh-TW", false);

            Assert.Equal(1, changed);
            Assert.Equal("zh-TW", manager.CurrentCulture.Name);
            Assert.Equal("確定", manager.GetString("BOP_OK"));
        }

        [Fact]
        public void UnknownKeysAndOtherResourcesFallBackToTheKey()
        {
            var manager = new LanguageManager();
            manager.AddResource(new Resource("Common", "BOP_OK", "OK", "確定"));

            Assert.Equal("BOP_NONE", manager.GetString(" BOP_NONE "));
            Assert.Equal(string.Empty, manager.GetString("  "));
            Assert.Equal("BOP_OK", manager.GetString("BOP_OK", "Other"));
            Assert.Equal("OK", manager.GetString("BOP_OK", "common"));
        }

        [Fact]
        public void ProjectSubscribersAreDroppedAndOthersKept()
        {
            var manager = new LanguageManager();
            manager.AddResource(new Resource("Common", "BOP_OK", "OK", "確定"));
            int application = 0, project = 0;
            manager.LanguageChanged += (s, e) => application++;
            manager.KeepNonPrjLanguageChangedEvent();
            manager.LanguageChanged += (s, e) => project++;

            manager.ClearPrjLanguageChangedEvent();
            manager.ChangeLanguage("en-US", false);

            Assert.Equal(1, application);
            Assert.Equal(0, project);
        }
    }
}
