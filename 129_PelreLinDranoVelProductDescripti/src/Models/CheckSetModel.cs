/*
 * Set model for a check box whose label names are read per language.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class CheckSetModel : SetModel, ICheckBox
    {
        public CheckSetModel(ParameterModel parameter, int paramId, int setId)
            : base(parameter, paramId, setId)
        { }

        /// <summary>
        /// Recomputed on every access from the "LabelName" entries.
        /// </summary>
        public Dictionary<LanguageType, string> LabelNames => this.GetMultiLangDict("LabelName");
    }
}
