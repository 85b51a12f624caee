/*
 * Set model for a combo box whose items are drawn from the parameter's shared item list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class ComboSetModel : SetModel, IComboBox
    {
        public ComboSetModel(ParameterModel parameter, int paramId, int setId)
            : base(parameter, paramId, setId) { }

        public List<ComboItemModel> ComboItemList
        {
            get
            {
                // An item belongs to this set only when both ParamId and SetId match; a new list
                // is built on each access.
                return ParameterRoot.BitComboSetItemList
                    .Where(w => w.ParamId == ParamId && w.SetId == SetId)
                    .ToList();
            }
        }
    }
}
