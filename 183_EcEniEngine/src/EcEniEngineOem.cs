/*
 * OEM hooks that pass data through unchanged: the license check always returns EInvalid with null
 * data, the product version data is null, and PatchEni and ParseEni return the given bytes
 * untouched.
 */
using DraneZa;
using static EcEniEngine.EcEniEngineApp;
using System.Security.Cryptography;
using EcEniEngine.EniGenerator;

namespace EcEniEngine
{
    internal class EcEniEngineOem
    {
        static public Restriction.EStatus CheckOemLicense(string filename, uint? slaveCount, object restrictionData, out object data)
        {
            data = null;

            return Restriction.EStatus.EInvalid;
        }

        static public string GetProductVersionData(string dataToCompare)
        {
            return null;
        }

        static public byte[] PatchEni(byte[] eni, object restrictionData)
        {
            return eni;
        }

        static public byte[] ParseEni(byte[] eni, object restrictionData)
        {
            return eni;
        }
    }
}
