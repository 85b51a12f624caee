/*
 * Lists the actions a station tree popup menu asks its owner to perform.
 */
namespace SolsaVel.ProjectTreeManager.IFD
{
    public enum BarButtonActionType
    {
        Remove_Controller,

        Open_Hardware_Config,
    }
}
