/*
 * Builds a two-entry selection list offering 128 and 256, then preselects the entry whose text
 * equals the given element count.
 */
using PelreLin.Plc.Corner.Motion.ECam.Model;
using PelreLin.Component.Common.UI.ViewModel;
using System.Linq;
using CommonViewModel = PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.ECam.UI.DialogViewModel
{
    internal class VM_GraphicComboPar_Element : CommonViewModel.VM_GraphicComboParEx
    {
        private uint _element;

        internal VM_GraphicComboPar_Element(uint element)
        {
            this._element = element;
            ushort num = 0;
            ComboParList.Add(new CommonViewModel.VM_GraphicComboParItem { Id = (num++), Index = "128", Name = "128" });
            ComboParList.Add(new CommonViewModel.VM_GraphicComboParItem { Id = (num++), Index = "256", Name = "256" });

            // Matching is by string: an element of 256 selects the second item (Id 1), and any
            // value other than 128 or 256 finds no item, so CurrentValue gets FirstOrDefault's
            // default.
            CurrentValue = ComboParList.FirstOrDefault(x => x.Index.Equals(this._element.ToString()));
        }
    }
}
