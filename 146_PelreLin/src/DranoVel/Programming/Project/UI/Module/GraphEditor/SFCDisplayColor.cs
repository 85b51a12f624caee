/*
 * Holds the colours used to draw SFC items in the editor, online, running, selected, comment and
 * text states, both as WPF colours and as solid brushes. The brush constructor keeps the given
 * brushes and reads their colours. The colour constructor keeps the colours and builds new brushes
 * through Init. The parameterless constructor builds brushes from the default colours. No
 * constructor sets the transparent and online-background brushes or the page, item-background and
 * transparent colours, so these keep their initial values.
 */
extern alias Util149;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCDisplayColor
    {
        public SolidColorBrush EditorBrush { get; private set; }
        public SolidColorBrush OnlineBrush { get; private set; }
        public SolidColorBrush RunBrush { get; private set; }
        public SolidColorBrush SelectedBrush { get; private set; }
        public SolidColorBrush CommentBrush { get; private set; }
        public SolidColorBrush TextBrush { get; private set; }
        public SolidColorBrush TransparentBrush { get; private set; } = Brushes.Transparent;
        public SolidColorBrush OnlineBackgroundBrush { get; private set; } = Brushes.White;

        public Color EditorColor { get; private set; } = Colors.Blue;
        public Color OnlineColor { get; private set; } = Colors.Black;
        /// <summary>
        /// The default run colour comes from the GREEN entry of the shared colour pattern, copied
        /// into a new Color value.
        /// </summary>
        public Color RunColor { get; private set; } = WpfBrushToDrawingColor(Util149::PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(Util149::PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.GREEN));
        public Color SelectedColor { get; private set; } = Colors.YellowGreen;
        public Color CommentColor { get; private set; } = Colors.Green;
        public Color TextColor { get; private set; } = Colors.Black;

        public Color OnlinePageColor { get; private set; } = Colors.LightGray;
        public Color OnlineItemBackgroundColor { get; private set; } = Colors.White;

        public Color TransparentColor { get; private set; } = Colors.Transparent;


        public SFCDisplayColor(SolidColorBrush editorBrush, SolidColorBrush onlineBrush, SolidColorBrush runBrush, SolidColorBrush selectedBrush, SolidColorBrush textBrush, SolidColorBrush commentBrush)
        {
            EditorBrush = editorBrush;
            OnlineBrush = onlineBrush;
            RunBrush = runBrush;
            SelectedBrush = selectedBrush;
            TextBrush = textBrush;
            CommentBrush = commentBrush;

            // The colours are snapshots taken now; the brushes are kept as passed in, so a later
            // change to a brush's colour is not reflected in these Color properties.
            EditorColor = editorBrush.Color;
            OnlineColor = onlineBrush.Color;
            RunColor = runBrush.Color;
            SelectedColor = selectedBrush.Color;
            TextColor = textBrush.Color;
            CommentColor = CommentBrush.Color;
        }

        public SFCDisplayColor(Color editorColor, Color onlineColor, Color runColor, Color selectedColor, Color textColor, Color commentColor)
        {
            EditorColor = editorColor;
            OnlineColor = onlineColor;
            RunColor = runColor;
            SelectedColor = selectedColor;
            CommentColor = commentColor;
            TextColor = textColor;

            // Init runs after all six colours are assigned, so each new brush matches its colour.
            Init();
        }

        public SFCDisplayColor()
        {
            Init();
        }

        private void Init()
        {
            EditorBrush = new SolidColorBrush(EditorColor);
            OnlineBrush = new SolidColorBrush(OnlineColor);
            RunBrush = new SolidColorBrush(RunColor);
            SelectedBrush = new SolidColorBrush(SelectedColor);
            TextBrush = new SolidColorBrush(TextColor);
            CommentBrush = new SolidColorBrush(CommentColor);
        }

        private static System.Windows.Media.Color WpfBrushToDrawingColor(System.Windows.Media.SolidColorBrush br)
        {
            // Copies the colour channel by channel, so the result has the same ARGB values as the
            // brush's colour.
            return System.Windows.Media.Color.FromArgb(br.Color.A, br.Color.R, br.Color.G, br.Color.B);
        }
    }
}
