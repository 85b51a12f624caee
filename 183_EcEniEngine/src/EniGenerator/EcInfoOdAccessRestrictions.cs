using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Single value indicating allowed states for mapping/write access EtherCAT features.
    /// </summary>
    internal enum EcInfoOdAccessRestrictions
    {
        /// <summary>
        /// Always readable!
        /// </summary>
        ENoRestrictions,

        /// <summary>
        /// Readable in Init and Preop    
        /// </summary>
        EPreOp,

        /// <summary>
        /// Readable in Init,Preop,Safeop 
        /// </summary>
        EPreOpSafeOp,

        /// <summary>
        /// Readable in Init,Preop,Safeop,Op    
        /// </summary>
        EPreOpOp,

        /// <summary>
        /// Readable in Init,Safeop 
        /// </summary>
        ESafeOp,

        /// <summary>
        /// Readable in Init,Safeop,Op  
        /// </summary>
        ESafeOpOp,

        /// <summary>
        /// Readable in Op
        /// </summary>
        EOp
    }
}
