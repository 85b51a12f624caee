using System.Text;
using DevExpress.XtraEditors.Repository;

namespace SolsaVel.ViewModel.ParameterControl.Base
{
    /// <summary>
    /// The text editor of a string parameter: the text, typed or pasted, may take at most
    /// MaxByteLength bytes in the parameter's encoding (so a two-byte encoding holds half as many
    /// characters).
    /// </summary>
    public class PasteHandlerRepositoryItemTextEdit : RepositoryItemTextEdit
    {
        private Encoding _encoding = Encoding.Default;
        private uint _maxByteLength;

        public Encoding Encoding
        {
            get => _encoding;
            set
            {
                _encoding = value ?? Encoding.Default;
                UpdateMaxLength();
            }
        }

        public uint MaxByteLength
        {
            get => _maxByteLength;
            set
            {
                _maxByteLength = value;
                UpdateMaxLength();
            }
        }

        private void UpdateMaxLength()
        {
            MaxLength = (int)(_maxByteLength / (uint)System.Math.Max(1, _encoding.GetByteCount("A")));
        }
    }
}
