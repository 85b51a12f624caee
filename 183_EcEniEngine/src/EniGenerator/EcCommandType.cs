using System;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// The InitCmd's are defined to work together with InitCmd Type (Hex or MNEMONIC).
    /// </summary>
    internal enum EcCommandType
    {
        /// <summary>
        /// Nop
        /// </summary>
        ENop = 0,

        /// <summary>
        /// Aprd APRD - Auto Increment Physical Read            
        /// </summary>
        EAprd,

        /// <summary>
        /// Apwr APWR - Auto Increment Physical Write           
        /// </summary>
        EApwr,

        /// <summary>
        /// Aprw APRW - Auto Increment Physical Read/Write      
        /// </summary>
        EAprw,

        /// <summary>
        /// Fprd FPRD - Configured Address Physical Read        
        /// </summary>
        EFprd,

        /// <summary>
        /// Fpwr FPWR - Configured Address Physical Write       
        /// </summary>
        EFpwr,

        /// <summary>
        /// Fprw FPRW - Configured Address Physical Read/Write  
        /// </summary>
        EFprw,

        /// <summary>
        /// Brd BRD  - Broadcast Read                           
        /// </summary>
        EBrd,

        /// <summary>
        /// Bwr BWR  - Broadcast Write                          
        /// </summary>
        EBwr,

        /// <summary>
        /// Brw BRW  - Broadcast Read/Write                     
        /// </summary>
        EBrw,

        /// <summary>
        /// Lrd LRD  - Logical Memory Read                      
        /// </summary>
        ELrd,

        /// <summary>
        /// Lwr LWR  - Logical Memory Write                     
        /// </summary>
        ELwr,

        /// <summary>
        /// Lrw LRW  - Logical Memory Read/Write                
        /// </summary>
        ELrw,

        /// <summary>
        /// Armw ARMW - Auto-Increment Physical Read Multiple Write
        /// </summary>
        EArmw,

        /// <summary>
        /// Frmw FRMW - Configured Address Physical Read Multiple Write
        /// </summary>
        EFrmw
    }
}
