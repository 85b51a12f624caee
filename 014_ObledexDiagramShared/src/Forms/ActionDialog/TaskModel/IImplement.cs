/*
 * Single yes-or-no query. ViewControllerBase answers it from its task's Result.
 */
namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    public interface IImplement
    {
        bool ImplementResult();
    }
}
