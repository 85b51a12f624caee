/*
 * Exposes a secret string and a way to reset it.
 */
using System.Security;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings
{
    public interface ICredential
    {
        string Secret { get; }

        void ResetCredential();
    }
}
