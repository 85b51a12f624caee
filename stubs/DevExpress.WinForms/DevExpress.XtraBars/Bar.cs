// Stand-in for DevExpress XtraBars: a toolbar or menu bar of a bar manager, shown as a tool strip in the dock control of its side.
namespace DevExpress.XtraBars
{
    public enum BarDockStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Standalone
    }

    [System.Flags]
    public enum BarCanDockStyle
    {
        None = 0,
        Floating = 1,
        Left = 2,
        Top = 4,
        Right = 8,
        Bottom = 16,
        Standalone = 32,
        All = 63
    }

    public enum BarAutoPopupMode
    {
        Default,
        All,
        OnlyMenu,
        None
    }

    public class Bar
    {
        bool visible = true;

        public Bar() { }

        public Bar(BarManager manager) { Manager = manager; }

        public BarManager Manager { get; internal set; }
        public string BarName { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
        public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
        public System.Drawing.Size FloatSize { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public BarOptions OptionsBar { get; } = new BarOptions();
        public System.Drawing.Point FloatLocation { get; set; }
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo();

        public bool Visible
        {
            get { return visible; }
            set { if (visible == value) return; visible = value; Manager?.BuildBars(); }
        }

        private int updateCount;

        /// <summary>Holds back rebuilding the bar until EndUpdate.</summary>
        public void BeginUpdate() => updateCount++;

        public void EndUpdate()
        {
            if (updateCount > 0 && --updateCount == 0) Manager?.BuildBars();
        }

        /// <summary>Takes every item off the bar.</summary>
        public void ClearLinks()
        {
            ItemLinks.Clear();
            LinksPersistInfo.Clear();
            if (updateCount == 0) Manager?.BuildBars();
        }

        public void Dispose() => ClearLinks();

        /// <summary>Where the bar stands in its row, in pixels from the row's start.</summary>
        public int Offset { get; set; }
    }

    public enum BarItemLinkAlignment
    {
        Default,
        Left,
        Right
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; } = true;
        public bool DrawBorder { get; set; } = true;
        public BarAutoPopupMode AutoPopupMode { get; set; }
        public int MinHeight { get; set; }
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }

        public bool DrawSizeGrip { get; set; }
    }
}
