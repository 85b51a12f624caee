/*
 * Holds a line and column pair that the diff view uses as its tracked position. Empty offers a
 * fixed far-negative value, and SetPosition is the internal way to move an existing instance.
 */
namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class DiffViewPosition
    {
         /// <summary>
         /// Its large negative line and column lie outside any real document position.
         /// </summary>
         public static readonly DiffViewPosition Empty = new DiffViewPosition(-100000, -100000);
        private int _Line;
        private int _Column;

        #region property
        public int Column 
        {
            get { return _Column; }
            set
            {
                if (_Column != value)
                {
                    _Column = value;
                }
            }
        }
        public int Line 
        {
            get { return _Line; }
            set 
            {
                if (_Line != value)
                {
                    _Line = value;
                }
            } 
        }
        #endregion

        #region constructor
        public DiffViewPosition(int line, int column)
        {
            Line = line;
            Column = column;
        }
        #endregion constructor

        #region method
        internal void SetPosition(int line, int column)
        {
            Line = line;
        }
        #endregion
    }
}
