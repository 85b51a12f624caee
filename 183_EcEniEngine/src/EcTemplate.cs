using System.CodeDom;
using System.CodeDom.Compiler;
using EcEniEngine.Pack;

namespace EcEniEngine
{
    internal class EcTemplate
    {
        public EcTemplate()
        {
        }
    }
}
