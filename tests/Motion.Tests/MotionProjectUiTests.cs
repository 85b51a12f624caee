using System;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Motion.Project.BaseProject;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Project.Instance;
using PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework;
using Xunit;

/// <summary>
/// The motion project's axis list (115): the add-axis dialog model puts a new axis sheet into the
/// project under a free name; a name the project already holds is refused.
/// </summary>
public class MotionProjectUiTests
{
    public MotionProjectUiTests()
    {
        var languageManager = new LanguageManager();
        languageManager.AddResource(new NoTexts());
        languageManager.ChangeLanguage("en-US", false);
        UIFrameworkManager.LanguageManager = languageManager;
    }

    [Fact]
    public void AddAxisDialogAddsASheetUnderAFreeName()
    {
        var project = new MotionProject(new AxesVarManager(), new MotionFactory());
        AxesVarWorkSheet added = null;

        var dialog = new AddAxesVarWorkSheetViewModel(project, new KeyWordManager(), 3);
        dialog.AddAxesVarWorkSheet += s => added = s;
        dialog.Comment = "feed axis";
        Assert.True(dialog.CanConfirm());
        dialog.ConfirmCommand.Execute(null);

        Assert.NotNull(added);
        Assert.Same(added, Assert.Single(project.AxesVarManager.AxesVarWorkSheetList));
        Assert.Equal(3u, added.AxesID);
        Assert.EndsWith("_1", added.Name);
        Assert.Equal("feed axis", added.Comment);

        var second = new AddAxesVarWorkSheetViewModel(project, new KeyWordManager(), 4);
        Assert.EndsWith("_2", second.NewItemName);
        second.NewItemName = added.Name;
        Assert.False(second.CanConfirm());
        Assert.NotEqual(string.Empty, second["NewItemName"]);
    }

    [Fact]
    public void ShowingAnotherSheetKeepsEverySheetOfTheProject()
    {
        var project = new MotionProject(new AxesVarManager(), new MotionFactory());
        new AddAxesVarWorkSheetViewModel(project, new KeyWordManager(), 1).ConfirmCommand.Execute(null);
        new AddAxesVarWorkSheetViewModel(project, new KeyWordManager(), 2).ConfirmCommand.Execute(null);
        var sheets = project.AxesVarManager.AxesVarWorkSheetList;
        var list = new AxesVarListViewModel { AxesVarManager = project.AxesVarManager };

        list.CurrentAxesVarWorkSheet = sheets[0];
        list.CurrentAxesVarWorkSheet = sheets[1];

        Assert.Equal(2, sheets.Count);
        Assert.Equal(new[] { 1u, 2u }, new[] { sheets[0].AxesID, sheets[1].AxesID });
    }

    [Fact]
    public void TheNextAxisNumberSkipsAnEtherCatAxisAtZero()
    {
        var project = new MotionProject(new AxesVarManager(), new MotionFactory());
        project.AxesVarManager.AddAxesVarWorkSheet(new MotionFactory().GetEtherCATAxis("EcatAxis", PelreLin.DranoVel.Motion.Definition.AxesType.RealAxis, "1"));
        new AddAxesVarWorkSheetViewModel(project, new KeyWordManager(), 1).ConfirmCommand.Execute(null);

        Assert.Equal(2u, MotionFactory.GetLogicAsixID(project.AxesVarManager.AxesVarWorkSheetList));
    }

    private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
    {
        public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
        public string BaseName => "Common";
        public string GetString(string name) => null;
    }
}
