using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Representation屬性。
    /// </summary>
    public class Display : IDisplay
    {
        #region Public Constructors

        /// <summary>
        /// Display 的建構式。
        /// </summary>
        public Display()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        ///Display的slot圖標右上角文字標示。例：SlotId=4時，此文字為40。ex。A0
        /// </summary>
        public string Label { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public string Lable { get; set; }
    }
}
