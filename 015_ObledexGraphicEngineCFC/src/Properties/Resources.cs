namespace Obledex.GraphicEngine.CFC.Properties
{
    using System.Drawing;

    /// <summary>
    /// The editor's images. The pictures are not in the source tree: each name gives a blank
    /// placeholder of the icon size (16x16, the *_32x32 ones 32x32).
    /// </summary>
    public static class Resources
    {
        private static Bitmap Blank(int size) => new Bitmap(size, size);

        /// <summary>A blank 16x16 icon, built as an icon file in memory.</summary>
        private static Icon BlankIcon()
        {
            const int size = 16;
            int xorSize = size * size * 4, andSize = size * 4, imageSize = 40 + xorSize + andSize;
            var stream = new System.IO.MemoryStream();
            var w = new System.IO.BinaryWriter(stream);
            w.Write((short)0); w.Write((short)1); w.Write((short)1);
            w.Write((byte)size); w.Write((byte)size); w.Write((byte)0); w.Write((byte)0);
            w.Write((short)1); w.Write((short)32); w.Write(imageSize); w.Write(22);
            w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)32);
            w.Write(0); w.Write(xorSize + andSize); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            w.Write(new byte[xorSize + andSize]);
            stream.Position = 0;
            return new Icon(stream);
        }

        public static Icon BOP_Bookmark => BlankIcon();

        public static Bitmap BOP_Copy => Blank(16);

        public static Bitmap BOP_Cut => Blank(16);

        public static Icon BOP_DataType => BlankIcon();

        public static Bitmap BOP_Delete => Blank(16);

        public static Bitmap BOP_GeneralSetting => Blank(16);

        public static Bitmap BOP_Paste => Blank(16);

        public static Bitmap CMS_Lock => Blank(16);

        public static Bitmap Icons_16x16_SharpReport_Function => Blank(16);

        public static Bitmap Method => Blank(16);

        public static Bitmap NameSpace => Blank(16);

        public static Bitmap PRG_CFC_AddInput => Blank(16);

        public static Bitmap PRG_CFC_AddOutput => Blank(16);

        public static Bitmap PRG_CFC_AddPin => Blank(16);

        public static Bitmap PRG_CFC_AutoArrange => Blank(16);

        public static Bitmap PRG_CFC_EN => Blank(16);

        public static Bitmap PRG_CFC_Falling => Blank(16);

        public static Bitmap PRG_CFC_Falling_NonActive => Blank(16);

        public static Bitmap PRG_CFC_Negate => Blank(16);

        public static Bitmap PRG_CFC_RemovePin => Blank(16);

        public static Bitmap PRG_CFC_Rising => Blank(16);

        public static Bitmap PRG_CFC_RisingFalling => Blank(16);

        public static Bitmap PRG_CFC_Rising_NonActive => Blank(16);

        public static Bitmap PRG_CFC_SetReset => Blank(16);

        public static Bitmap PRG_ContactNO => Blank(16);

        public static Icon PRG_DataType => BlankIcon();

        public static Icon PRG_Function => BlankIcon();

        public static Bitmap PRG_FunctionBlock => Blank(16);

        public static Icon PRG_GlobalVar => BlankIcon();

        public static Icon PRG_Instruction_Wizard => BlankIcon();

        public static Icon PRG_Instruction_Wizard_Highlight => BlankIcon();

        public static Icon PRG_Keyword => BlankIcon();

        public static Bitmap PRG_Label => Blank(16);

        public static Bitmap PRG_LineComment => Blank(16);

        public static Icon PRG_LocalVar => BlankIcon();

        public static Icon PRG_SFC => BlankIcon();

        public static Icon PRG_ShowHideallDeviceComment => BlankIcon();

        public static Icon PRG_activeCFC => BlankIcon();

        public static Icon PRG_activeLD => BlankIcon();

        public static Bitmap PRG_activeST => Blank(16);

        public static Bitmap _150 => Blank(16);

        public static Bitmap _151 => Blank(16);

        public static Bitmap _152 => Blank(16);

        public static Bitmap _153 => Blank(16);

        public static Bitmap _154 => Blank(16);

        public static Bitmap _155 => Blank(16);

        public static Bitmap _156 => Blank(16);

        public static Bitmap _157 => Blank(16);

        public static Bitmap _158 => Blank(16);

        public static Bitmap _160 => Blank(16);

        public static Bitmap _161 => Blank(16);

        public static Bitmap _162 => Blank(16);

        public static Bitmap _163 => Blank(16);

        public static Bitmap _165 => Blank(16);

        public static Bitmap _166 => Blank(16);

        public static Bitmap array_16 => Blank(16);

        public static Bitmap redo_16x16 => Blank(16);

        public static Bitmap redo_32x32 => Blank(32);

        public static Bitmap technology_16x16 => Blank(16);

        public static Bitmap technology_32x32 => Blank(32);

        public static Bitmap undo_16x16 => Blank(16);

        public static Bitmap undo_32x32 => Blank(32);
    }
}
