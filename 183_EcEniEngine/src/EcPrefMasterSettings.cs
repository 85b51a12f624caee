/*
 * Holds master-level settings as a list of name and value string pairs.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine
{
    class EcMasterProperty
    {
        public String Name;
        public String Value;
    }
    
    class EcConfigMasterSettings
    {
        public IList<EcMasterProperty> Properties = new List<EcMasterProperty>();
    }
}
