/*
 * Holds a keyed, visible-or-hidden group of EIP parameter items, where visibility can be changed
 * only by this class or subclasses after construction.
 */
using PelreLin.DranoVel.UIFramework;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class EIPParameterCategory : UIViewModelBase
    {
        public bool IsVisible { get; protected set; }
        public IEnumerable<EIPParameterItem> ChildItems { get; set; }

        public EIPParameterCategory(string nameKeyString, bool isVisible, IEnumerable<EIPParameterItem> item)
        {
            Key = nameKeyString;
            this.IsVisible = isVisible;
            // A null item sequence becomes an empty list, so ChildItems is not null right after
            // construction.
            if (item == null)
                ChildItems = new List<EIPParameterItem>();
            else
                ChildItems = item;            
        }
    }
}
