using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// An account and the setting that goes with it (the next parameter).
    /// </summary>
    internal sealed class Form_AccountIdentificationPlus : ParameterValuesForm
    {
        public Form_AccountIdentificationPlus(IDdfParameterValue account, IDdfParameterValue companion)
            : base(account, companion)
        {
        }
    }
}
