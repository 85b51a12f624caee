/*
 * Groups a slave's configurable options by prefix: startup identity checks, identification check,
 * LRW disabling, watchdog overrides, reference-clock candidacy, SDO and state-transition timeouts,
 * mailbox size overrides and mailbox mode. The identification, watchdog and mailbox-size groups
 * each pair a bool switch with a matching Value property. Changes are announced through
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace SolsaVel.Network.EtherCAT.SlaveOptions
{
    public interface ISlaveOptions : INotifyPropertyChanged
    {
        //All in StartupChecking

        bool StartupChecking_CheckVendorId { get; set; }
        bool StartupChecking_CheckProductCode { get; set; }
        /// <summary>
        /// The revision check takes a rule rather than a bool, choosing which words of the revision
        /// are compared.
        /// </summary>
        RevisionNumberCheckType StartupChecking_CheckRevisionNumber { get; set; }
        bool StartupChecking_CheckSerialNumber { get; set; }

        //All in IdentificationChecking

        bool IdentificationChecking_CheckIdentification { get; set; }
        uint IdentificationChecking_CheckIdentificationValue { get; set; }

        //All in ProcessDataMode

        bool ProcessDataMode_DisableLrw { get; set; }


        //All in OverwriteWatchdog

        bool OverwriteWatchdog_SetMultiplier { get; set; }
        bool OverwriteWatchdog_SetPdiWatchdog { get; set; }
        bool OverwriteWatchdog_SetSmWatchdog { get; set; }
        uint OverwriteWatchdog_SetMultiplierValue { get; set; }
        uint OverwriteWatchdog_SetPdiWatchdogValue { get; set; }
        uint OverwriteWatchdog_SetSmWatchdogValue { get; set; }

        //All in DistributedClocks

        bool DistributedClocks_PotentialReferenceClock { get; set; }

        //All in Timeouts

        int Timeouts_SdoAccess { get; set; }
        int Timeouts_InitToPreOp { get; set; }
        /// <summary>
        /// One timeout covers both the PreOp-to-SafeOp and the SafeOp-to-Op transitions.
        /// </summary>
        int Timeouts_PreOpToSafeOp_SafeOpToOp { get; set; }
        /// <summary>
        /// Shared by the transitions back to PreOp and back to Init.
        /// </summary>
        int Timeouts_BackToPreOp_Init { get; set; }
        int Timeouts_OpToSafeOp { get; set; }

        //All in OverwriteMailboxSize

        bool OverwriteMailboxSize_OutputSize { get; set; }
        bool OverwriteMailboxSize_InputSize { get; set; }
        uint OverwriteMailboxSize_OutputSizeValue { get; set; }
        uint OverwriteMailboxSize_InputSizeValue { get; set; }

        //All in MailboxMode

        MailboxMode MailboxMode { get; set; }
        uint MailboxMode_CyclicPollingInterval { get; set; }
    }
}
