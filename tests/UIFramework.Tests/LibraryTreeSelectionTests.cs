using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace UIFramework.Tests
{
    /// <summary>
    /// The library tree of the file manager (130): a category's tick box follows its series.
    /// </summary>
    public class LibraryTreeSelectionTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        static LibraryTreeSelectionTests()
        {
            // A category translates its labels through the program's language manager.
            var languageManager = new LanguageManager();
            languageManager.AddResource(new NoTexts());
            var others = IoC.GetInstance;
            IoC.GetInstance = (type, key) => type == typeof(ILanguageManager) ? languageManager : others(type, key);
        }

        [Fact]
        public void UncheckingOneSeriesLeavesTheCategoryMixedAndTheOthersChecked()
        {
            var category = new Category(FileFormat.EDS_CANopen, "Vendor");
            var first = new Series(category, "First", false);
            var second = new Series(category, "Second", false);
            category.SeriesList.Add(first);
            category.SeriesList.Add(second);

            category.IsSelected = true;
            Assert.True(first.IsSelected);
            Assert.True(second.IsSelected);

            first.IsSelected = false;
            Assert.Null(category.IsSelected);
            Assert.True(second.IsSelected);
        }
    }
}
