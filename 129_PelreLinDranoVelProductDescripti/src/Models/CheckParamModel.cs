/*
 * Checkbox parameter model whose multilingual label is looked up on each read from the root's
 * CheckParList by ParamId.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class CheckParamModel : ParamModel, ICheckBox
    {
        public CheckParamModel(ParameterModel parameter,
            int paramId) : base(parameter, paramId)
        {
        }

        /// <summary>
        /// CheckBox的显示文本字典（多语言）
        /// </summary>
        public Dictionary<LanguageType, string> LabelNames
        {
            get
            {
                var result = ParameterRoot.CheckParList.Find(f => f.ParamId == ParamId);
                // When no entry matches, the result is null rather than an empty dictionary, so
                // callers must check for null.
                if (result == null)
                    return null;
                // Builds the label map from the matched entry's "Name" values.
                return Utility.GetMultiLangDict(result, "Name");
            }
        }
    }
}
