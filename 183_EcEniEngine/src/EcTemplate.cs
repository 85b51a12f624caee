/*
 * Declares an internal class that holds no state and whose constructor does nothing.
 */
using System.CodeDom;
using System.CodeDom.Compiler;

namespace EcEniEngine
{
    internal class EcTemplate
    {
        public EcTemplate()
        {
        }
    }
}
