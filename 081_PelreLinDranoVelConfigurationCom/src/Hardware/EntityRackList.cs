/*
 * Wraps an observable collection of EntityRack. The constructor starts it empty, and the public
 * setter lets callers replace it.
 */
using System.Collections.ObjectModel;
namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class EntityRackList 
    {
        public ObservableCollection<EntityRack> entityRackList { get; set; }
        public EntityRackList(CommonHWinfo hwInfo)
        {
            entityRackList = new ObservableCollection<EntityRack>();
        }
    }
}
