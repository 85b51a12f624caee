using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Master configuration
    /// </summary>
    internal class EcDependencyMaster
    {
        /// <summary>
        /// The configuration of the master device
        /// </summary>
        public EcConfigDevice Configuration { get; set; }

        /// <summary>
        /// The mailbox states
        /// </summary>
        public EcDependencyMailboxStates MailboxStates { get; set; }

        /// <summary>
        /// Ethernet Over Ethercat slaves
        /// </summary>
        public EcDependencyEoE EoE { get; set; }

        /// <summary>
        /// User init commands
        /// </summary>
        public List<EcDependencyInitCommand> InitCommands { get; protected set; }
            
        /// <summary>
        /// Predefined init commands are built here with three retries when there are no settings,
        /// so the list is never empty after construction.
        /// </summary>
        public EcDependencyMaster(EcConfigDevice cfg)
        {
            // store information
            this.Configuration = cfg;
            
            this.InitCommands = new List<EcDependencyInitCommand>();
            uint maxExecRetries = 3;
            if ((cfg != null) && (null != cfg.Settings))
            {
                maxExecRetries = cfg.Settings.InitCmdsRetries;
            }
            // insert predefined init commands at first
            foreach (var cmd in EcDependencyInitCommand.CreatePredefinedMasterInitCmds(maxExecRetries))
            {
                InitCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Update the master configuration regarding to there dependencies
        /// </summary>
        public void Update()
        {
            // Without settings, Update returns early and leaves the init commands from the
            // constructor as they are.
            if( (null == this.Configuration ) || (null == this.Configuration.Settings ) )
                return;
            
            // The list is rebuilt rather than appended to, so calling Update more than once does
            // not duplicate the predefined commands.
            this.InitCommands.Clear();
            // insert predefined init commands at first
            foreach (var cmd in EcDependencyInitCommand.CreatePredefinedMasterInitCmds(
                Configuration.Settings.InitCmdsRetries))
            {
                InitCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Mailbox states update
        /// </summary>
        /// <param name="mboxStateBitCnt"> The mailbox state bit count</param>
        public void UpdateMailboxStates(uint mboxStateBitCnt)
        {
            // A bit count of zero removes the mailbox states area entirely, so nothing is written
            // for it.
            if (0 != mboxStateBitCnt)
            {
                if (null == MailboxStates)
                {
                    MailboxStates = new EcDependencyMailboxStates();
                }
                MailboxStates.Count = mboxStateBitCnt;
                // The start address is fixed and is reapplied on every call.
                MailboxStates.StartAddr = 0x09000000;

            }
            else
            {
                MailboxStates = null;
            }
        }
        /// <summary>
        /// EoE updatte
        /// </summary>
        /// <param name="eoeVirtualSwitchPortCnt">Count of virtual ports</param>
        public void UpdateEoe(uint eoeVirtualSwitchPortCnt)
        {
            if (0 != eoeVirtualSwitchPortCnt)
            {
                if (null == EoE)
                {
                    EoE = new EcDependencyEoE();
                    
                }
                // Init is called before the additions so that repeated calls do not pile up; this
                // relies on Init resetting MaxPorts and MaxFrames.
                EoE.Init();
                EoE.MaxPorts += eoeVirtualSwitchPortCnt;
                // Twenty frames are added for each virtual port, for example 4 ports add 80
                // frames.
                EoE.MaxFrames += 20 * eoeVirtualSwitchPortCnt;
            }
            else
            {
                EoE = null;
            }
        }
    }
}
