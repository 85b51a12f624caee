/*
 * Declares what graph objects share: a local integer id and a GUID, a size, a position and an
 * IsUseGlobalId flag, with XML handling inherited from IXMLObject; two small interfaces add a
 * single input connection point or an observable list of them.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.GraphObject
{
    public enum StorageModifierType
    {
        none,
        set,
        reset,
        jump,
        placer,
        not
    }

    public interface IBaseGraphObject : IXMLObject
    {
        int LocalId { get; set; }
        System.Guid GlobalId { get; set; }
        int Height { get; set; }
        int Width { get; set; }
        Position GraphPosition { get; set; }
        bool IsUseGlobalId { get; set; }
    }

    public interface IConnectionPointIn
    {
        ConnectionPointIn ConnectionIn { get; set; }
    }

    public interface IConnectionPointIns
    {
        System.Collections.ObjectModel.ObservableCollection<ConnectionPointIn> ConnectionInList { get; set; }
    }
}
