using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace EcEniEngine.EniGenerator
{
    internal enum EcVersionCheckType : int
    {
        ENone,
        EEq,
        ELwEq,
        EHwEq,
        EEqOrG,
        ELwEqHwEqOrG,
        EHwEqLwEqOrG
    }
}
