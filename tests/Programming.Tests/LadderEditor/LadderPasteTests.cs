using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.GraphicLangModel.Modules.NetworkContinuousPaste;
using PelreLin.DranoVel.Programming.LadderEditor;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using Xunit;

namespace Programming.Tests.LadderEditor
{
    /// <summary>
    /// The ladder editor's (139) paste path: the pasted networks are checked against the place they go to, and
    /// a continuous paste makes copies whose addresses move on by their offsets.
    /// </summary>
    public class LadderPasteTests
    {
        private class NoTexts : PelreLin.DranoVel.UIFramework.Globalization.ILanguageResource
        {
            public System.Globalization.CultureInfo CurrentCulture { get; set; } = new System.Globalization.CultureInfo("en-US");
            public string BaseName => "Common";
            public string GetString(string name) => name;
        }

        private static XElement CopiedRung()
        {
            var languageManager = new PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager();
            languageManager.AddResource(new NoTexts());
            PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager = languageManager;
            return XElement.Parse("<networks><ldNetwork><contact><variable>X0</variable></contact><coil><variable>Y0</variable></coil></ldNetwork></networks>");
        }

        [Fact]
        public void CopiedRungWithCoil_PastesIntoAProgram_ButNotIntoATransitionBody()
        {
            var refused = new List<string>();
            Assert.True(LadderEditorLanguageValidity.CheckPasteContentValidity(new[] { CopiedRung() }, refused, false, false));
            Assert.Empty(refused);

            // A transition body holds only contacts: the coil is named as the refused element.
            Assert.False(LadderEditorLanguageValidity.CheckPasteContentValidity(new[] { CopiedRung() }, refused, false, true));
            Assert.Equal(new[] { "PRG_CoilOutput" }, refused);
        }

        [Fact]
        public void ContinuousPaste_MovesEachAddressByItsOffsetPerCopy_AndStopsAtAnAddressBelowZero()
        {
            var manager = new NetworkContinuousPasteManager(CopiedRung(), null) { PastingTimes = "3", BatchOffset = "2" };
            manager.SyncNetworkParamOffsets();
            Assert.Equal(new[] { "X0", "Y0" }, manager.ParamOffsets.Select(p => p.Param));

            Assert.Equal(CheckPastedNetworkElementState.Valid, manager.TryGetValidPasteNetworkElements(out List<XElement> copies, out NetworkParamOffset invalid));
            Assert.Equal(new[] { "X2 Y2", "X4 Y4", "X6 Y6" }, copies.Select(n => string.Join(" ", n.Descendants("variable").Select(v => v.Value))));

            manager.ParamOffsets[1].Offset = "-1";
            Assert.Equal(CheckPastedNetworkElementState.FindInvalidWhenPasting, manager.TryGetValidPasteNetworkElements(out copies, out invalid));
            Assert.Equal("Y0", invalid.Param);
            Assert.Equal(1, manager.PastingTimesForFindingInvalid);
        }
    }
}
