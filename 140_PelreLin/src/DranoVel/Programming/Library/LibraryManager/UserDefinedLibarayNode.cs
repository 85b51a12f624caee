/*
 * Provides a library node whose NodeType is fixed to its own type.
 */
namespace PelreLin.DranoVel.Programming.Library.LibraryManager
{
    /// <summary>
    /// 讀取User Defined Project中 Library-folder下的東西。給user使用的
    /// </summary>
    public class UserDefinedLibarayNode : PLCLibraryItem
    {
        private object datatype = typeof(UserDefinedLibarayNode);

        public UserDefinedLibarayNode()
        {
        }
        #region Override
        public override object NodeType
        {
            get { return datatype; }
            // The setter discards the value, so NodeType always reports this class.
            set { }
        }
        #endregion
    }
}
