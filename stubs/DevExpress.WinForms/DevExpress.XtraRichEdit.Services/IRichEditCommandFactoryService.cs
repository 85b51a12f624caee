// Stand-in for DevExpress XtraRichEdit: creates the editor's commands by id.
using DevExpress.XtraRichEdit.Commands;

namespace DevExpress.XtraRichEdit.Services
{
    public interface IRichEditCommandFactoryService
    {
        RichEditCommand CreateCommand(RichEditCommandId id);
    }
}
