/*
 * Combo-box parameter model whose items are filtered on each read from the root's ComboParItemList
 * by ParamId. Items flagged IsBitComboSetItem are excluded, and every read returns a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class ComboParamModel : ParamModel, IComboBox
    {
        public ComboParamModel(ParameterModel parameter,
            int paramId) : base(parameter, paramId)
        {
        }

        /// <summary>
        /// ComboBox列表项列表
        /// </summary>
        public List<ComboItemModel> ComboItemList => ParameterRoot.ComboParItemList.Where(w => w.ParamId == ParamId && !w.IsBitComboSetItem).ToList();
    }
}
