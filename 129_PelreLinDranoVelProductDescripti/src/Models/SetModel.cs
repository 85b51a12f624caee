/*
 * Describes one set within a parameter, identified by ParamId and SetId and tied to the
 * ParameterModel passed in. Its ParameterType is not stored but is read from the owning parameter
 * through ParameterRoot.GetParam(ParamId) on every access, so the root must contain that ParamId.
 */
using System;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class SetModel : ParamBase
    {
        public SetModel(ParameterModel parameter, int paramId, int setId)
        {
            ParameterRoot = parameter;
            ParamId = paramId;
            SetId = setId;
        }

        public override ParameterType ParameterType
        {
            get
            {
                return ParameterRoot.GetParam(ParamId).ParameterType;
            }
        }

        public int SetId
        {
            get;
            protected set;
        }

        /// <summary>
        /// 位元
        /// </summary>
        public string BitAttr
        {
            get;
            internal set;
        }

        #region SpecialCase

        /// <summary>
        /// Set Name
        /// </summary>
        internal string LabelName
        {
            get;
            set;
        }

        /// <summary>
        /// Language variants of LabelName, read and written only inside this assembly.
        /// </summary>
        internal string LabelName_CHS
        {
            get;
            set;
        }

        internal string LabelName_CHT
        {
            get;
            set;
        }

        #endregion
    }
}
