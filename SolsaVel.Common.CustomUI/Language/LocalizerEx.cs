using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Localization;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The captions of the dock panels' own buttons and menus; the panels' texts stand as they are.
    /// </summary>
    public class DockManagerLocalizerEx : DockManagerLocalizer
    {
    }
}

namespace SolsaVel.Common.CustomUI.Language
{
    /// <summary>
    /// The captions of the document manager's own menus; the documents' texts stand as they are.
    /// </summary>
    public class DocumentManagerLocalizerEx : DocumentManagerLocalizer
    {
    }

    /// <summary>
    /// The captions of the bars' own menus; the bar items' texts stand as they are.
    /// </summary>
    public class BarLocalizerEx : BarLocalizer
    {
    }
}
