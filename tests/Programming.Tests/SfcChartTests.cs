using System.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.SFC;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using Xunit;

namespace Programming.Tests
{
    /// <summary>
    /// SFC editor (146): steps and transitions linked by the canvas' link data, and a branch line
    /// made when a second step is drawn onto a transition.
    /// </summary>
    public class SfcChartTests
    {
        public SfcChartTests()
        {
            // WPF registers the pack scheme of the items' icon addresses when it starts; Mono has no WPF.
            if (!System.UriParser.IsKnownScheme("pack"))
            {
                System.UriParser.Register(new System.GenericUriParser(System.GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
        }

        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => null;
        }

        private static SFCLineSourceData Link(SFCItemViewModelBase from, SFCItemViewModelBase to)
        {
            var data = new SFCLineSourceData(from, to, ConnectPointType.Out, ConnectPointType.In);
            data.LinkLineSourceData();
            return data;
        }

        [Fact]
        public void TwoStepsDrawnOntoOneTransitionMakeASimultaneousConvergence()
        {
            var s1 = new StepViewModel("S1");
            var t1 = new TransitionViewModel("T1");
            var old = Link(s1, t1);
            Assert.Same(t1, s1.GetLinkSFCItem(ConnectPointType.Out));

            var s2 = new StepViewModel("S2");
            // As the canvas does: the old link goes, and the line joins both steps and the transition.
            old.RemoveLineSource();
            var line = new LineViewModel(s2, s2.GetIndexFromType(ConnectPointType.Out), s1, s1.GetIndexFromType(ConnectPointType.Out), s2.PointOffset);
            line.InitUpdateLineSourceData();
            line.AddLinkItem(t1, t1.GetIndexFromType(ConnectPointType.In));

            Assert.Equal(DiversionLineType.SimultaneousConvergence, line.LineType);
            Assert.IsType<SimultaneousConvergence>(line.GraphObject);
            Assert.Equal(2, line.ItemCount);
            Assert.Same(t1, line.InOrOutItem);
            Assert.Equal(new[] { s2, s1 }, line.GetLinkSFCItemsWithoutInorOutItem().Cast<SFCItemViewModelBase>());
            Assert.Same(line, t1.GetLinkSFCItem(ConnectPointType.In));
        }

        [Fact]
        public void ALineLeftWithoutBranchesRemovesItself()
        {
            var t1 = new TransitionViewModel("T1");
            var t2 = new TransitionViewModel("T2");
            var line = new LineViewModel(t1, t1.GetIndexFromType(ConnectPointType.In), t2, t2.GetIndexFromType(ConnectPointType.In), 0);
            line.InitUpdateLineSourceData();
            LineViewModel removed = null;
            line.RemoveSelfEvent += l => removed = l;
            Assert.Equal(DiversionLineType.SelectionDivergence, line.LineType);

            t1.GetLineSourceData(t1.GetIndexFromType(ConnectPointType.In)).RemoveLineSource();
            Assert.Equal(1, line.ItemCount);
            Assert.Null(removed);
            t2.GetLineSourceData(t2.GetIndexFromType(ConnectPointType.In)).RemoveLineSource();
            Assert.Same(line, removed);
        }
    }
}
