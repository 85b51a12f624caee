/*
 * Bit parameter model whose set list is rebuilt on every access by filtering the root parameter's
 * shared BitParSetList on this ParamId.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class BitParamModel : ParamModel
    {
        public BitParamModel(ParameterModel parameter,
            int paramId) : base(parameter, paramId)
        {
        }

        public List<SetModel> SetList => ParameterRoot.BitParSetList.Where(x => x.ParamId == ParamId).ToList();
    }
}
