/*
 * Fills a combo list with the axis types reported by the manager and selects the first one. Each
 * entry gets a sequential Id starting at 0, the type's first tuple value as text in Index, and its
 * second value as Name.
 */
using PelreLin.Component.Motion.Axis.Model;
using System.Linq;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicComboPar_TypeSelect : VM_GraphicComboParEx
    {
        protected IAxisPoolManager Manager;

        #region Constructor
        public VM_GraphicComboPar_TypeSelect(IAxisPoolManager axisManager)
        {
            this.Manager = axisManager;

            var types = Manager.Properties.GetAxisTypes();
            ushort index = 0;

            foreach (var item in types)
            {
                // Example: the third type returned gets Id 2, whatever its own type value is.
                var newItem = new VM_GraphicComboParItem()
                {
                    Id = index++,    //它是UI自建的ID，線性自動成長有序數字
                    Index = item.Item1.ToString(),
                    Name = item.Item2
                };

                ComboParList.Add(newItem);
            }
            // First throws when GetAxisTypes returns no types.
            CurrentValue = ComboParList.First();

        }
        #endregion
    }
}
