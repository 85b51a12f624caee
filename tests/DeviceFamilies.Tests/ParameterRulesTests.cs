using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.BackupRestore;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using Xunit;

namespace DeviceFamilies.Tests
{
    /// <summary>
    /// The rules beneath the devices' parameter setting and backup/restore selection (126): a value
    /// the user types, a parameter association, and the tri-state backup tree.
    /// </summary>
    public class ParameterRulesTests
    {
        private class NoTexts : ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        /// <summary>A parameter as a description file gives it: field type, limits and the typed text.</summary>
        private class Parameter : ParameterItemBase
        {
            private readonly FieldType fieldType;
            private readonly string minimum;
            private readonly string maximum;

            public Parameter(FieldType fieldType, string minimum, string maximum)
            {
                this.fieldType = fieldType;
                this.minimum = minimum;
                this.maximum = maximum;
            }

            public override FieldType FieldType => fieldType;
            public override string MinimumText => minimum;
            public override string MaximumText => maximum;
            public override string DefaultValueText => "0";
        }

        static ParameterRulesTests()
        {
            // The program's language manager with no texts, unless another test has set one: messages show their keys.
            ILanguageManager current = null;
            try
            {
                current = UIFrameworkManager.LanguageManager;
            }
            catch (Exception)
            {
            }
            if (current == null)
            {
                var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
                languageManager.AddResource(new NoTexts());
                UIFrameworkManager.LanguageManager = languageManager;
            }
        }

        [Fact]
        public void ASignedValueWithAMinusBetweenItsDigitsIsAFormatError()
        {
            var parameter = new Parameter(FieldType.Word, "-100", "100");

            Assert.True(parameter.BufferValueTextPreCheck("1-2", out string message));
            Assert.Equal("CMS_PAR_EDIT_WRONGFORMAT", message);
        }

        [Fact]
        public void AnInnerAssociationHoldsForAValueBetweenItsLowAndHighBounds()
        {
            var source = new Parameter(FieldType.Int16, "0", "100") { BufferValueText = "15" };
            var inner = new AssociationGroup { SrcValueText1 = "10", SrcValueText2 = "20", Condition = AssociationCondition.Between };
            var outer = new AssociationGroup { SrcValueText1 = "10", SrcValueText2 = "20", Condition = AssociationCondition.NotBetween };

            Assert.True(ParametersUnitLib.NeedUpdateParameterByAssociCondition(inner, source));
            Assert.False(ParametersUnitLib.NeedUpdateParameterByAssociCondition(outer, source));
        }

        [Fact]
        public void UnselectingOneItemKeepsTheOtherItemsOfItsGroupSelected()
        {
            // The backup tree: the device, a group of two items and a group of one.
            var root = new BackupRestoreItem { Name = "Device" };
            var first = new BackupRestoreItem { Name = "Group1", ParentNode = root };
            var second = new BackupRestoreItem { Name = "Group2", ParentNode = root };
            var a = new BackupRestoreItem { Name = "A", ParentNode = first };
            var b = new BackupRestoreItem { Name = "B", ParentNode = first };
            var c = new BackupRestoreItem { Name = "C", ParentNode = second };
            root.ChildItems = new List<BackupRestoreItem> { first, second };
            first.ChildItems = new List<BackupRestoreItem> { a, b };
            second.ChildItems = new List<BackupRestoreItem> { c };
            root.IsSelected = false;

            a.IsSelected = true;
            b.IsSelected = true;
            b.IsSelected = false;

            Assert.True(a.IsSelected);
            Assert.Null(first.IsSelected);
            Assert.Null(root.IsSelected);
            Assert.False(c.IsSelected);
        }
    }
}
