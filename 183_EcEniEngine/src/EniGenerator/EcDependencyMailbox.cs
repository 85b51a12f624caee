using System;
using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Addresses and Sizes of Process Memory
    /// </summary>
    internal class EcDependencyMailbox
    {
        /// <summary>
        /// Information of the Mailbox
        /// </summary>
        public EcInfoMailbox Information { get; set; }
        
        /// <summary>
        /// The configured send mailbox information
        /// </summary>
        public EcDependencyMailboxSendInfo Send { get; set; }

        /// <summary>
        /// The configured receive mailbox information
        /// </summary>
        public EcDependencyMailboxRecvInfo Recv { get; set; }

        /// <summary>
        /// The configured send mailbox information in Boot-State
        /// </summary>
        public EcDependencyMailboxSendInfo BootstrapSend { get; set; }

        /// <summary>
        /// The configured receive mailbox information in Boot-State
        /// </summary>
        public EcDependencyMailboxRecvInfo BootstrapRecv { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol COE
        /// </summary>
        public EcDependencyMailboxCoe Coe { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol SoE
        /// </summary>
        public EcDependencyMailboxSoe Soe { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol AoE
        /// </summary>
        public EcDependencyMailboxAoe Aoe { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol EoE
        /// </summary>
        public EcDependencyMailboxEoe Eoe { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol FoE
        /// </summary>
        public EcDependencyMailboxFoe Foe { get; set; }

        /// <summary>
        /// Dependency information for mailbox protocol VoE
        /// </summary>
        public EcDependencyMailboxVoe Voe { get; set; }

        /// <summary>
        /// Recv and Send start zeroed so the object is usable before Update runs; the Boot-State
        /// pair and the protocol entries stay null until Update fills them.
        /// </summary>
        public EcDependencyMailbox(EcInfoMailbox info)
        {
            this.Information = info;
            this.Recv = new EcDependencyMailboxRecvInfo();
            this.Send = new EcDependencyMailboxSendInfo(); // as default no mailbox, process data only
        }

        /// <summary>
        /// Calculate the send and receive mailbox addresses and sizes of given slave.
        /// ENI-EngineConfiguration must be loaded at this moment one
        /// </summary>
        public void Update()
        {
            // These lookups assume the configuration chain is fully wired; a null link anywhere
            // throws here rather than reporting a notification.
            EcEniEngineApp app = this.Information.Configuration.ConfigurationDevice.EniEngine;
            
            EcConfigSlaveSettings si = this.Information.Configuration.Settings;
            EcInfoSlave sy = this.Information.Configuration.Information;
            
            // sync managers of the slave
            List<EcInfoSyncManager> lstSyncMans = sy.SyncManagers;
            
            // the first sync manager tagged with mail box out
            int idxSyncManRecv = EcInfoSyncManager.LookupFirstOf(lstSyncMans, EcSyncManagerType.EMboxOut);
            // A missing mailbox sync manager only raises a notification and returns early, so
            // Send, Recv, the Boot-State addresses and every protocol entry keep whatever values
            // they held before.
            if( idxSyncManRecv == -1 ) // no mailbox out sync manager found -> warning
            {
                // we have nothing to do  here, no mailbox out
                app.Notify(EcEniEngineCode.EErrNoMailboxOutSyncMgrConfigured, Information.Configuration.Settings.PhysAddr);
                return;
            }
            
            int idxSyncManSend = EcInfoSyncManager.LookupFirstOf(lstSyncMans, EcSyncManagerType.EMboxIn);
            if( idxSyncManSend == -1 ) // no mailbox in sync manager -> warning
            {
                // we have nothing to do here, no mailbox in
                app.Notify(EcEniEngineCode.EErrNoMailboxInSyncMgrConfigured, Information.Configuration.Settings.PhysAddr);
                return;
            }

            // The send mailbox takes the EMboxOut sync manager and the receive mailbox takes
            // EMboxIn, so Send and Recv are named from this side's view, not the sync manager's.
            this.Send.Start = lstSyncMans[idxSyncManRecv].StartAddress;
            // A missing DefaultSize becomes zero here, and that zero stays unless the settings
            // override it below.
            this.Send.Length = lstSyncMans[idxSyncManRecv].DefaultSize.GetValueOrDefault(); // default value in ETG.2000

            this.Recv.Start = lstSyncMans[idxSyncManSend].StartAddress;
            this.Recv.Length = lstSyncMans[idxSyncManSend].DefaultSize.GetValueOrDefault();  // default value in ETG.2000
            
            // If the user set up 'MailBoxOutputSize' we use exactly this value
            if( si.MailBoxOutputSize.HasValue )
            {
                // Moving Recv.Start past the send area keeps the two buffers apart, for example
                // send 0x1000 with length 0x200 pushes a receive start of 0x1100 to 0x1200. Only
                // the output size override triggers this check; an input size override never moves
                // either start.
                this.Send.Length = si.MailBoxOutputSize.Value;
                // receive mailbox must not overlap the send mailbox
                if (Recv.Start < Send.Start + Send.Length)
                    this.Recv.Start = Send.Start + Send.Length;
            }
                
            // If the user set up 'MailBoxInputSize' we use exactly this value
            if( si.MailBoxInputSize.HasValue )
                this.Recv.Length = si.MailBoxInputSize.Value;

            // per default no polling message box state polling
            this.Recv.PollTime = null;
            // if the user request polling message box state polling
            if( si.MailboxStateMode == EcMboxStateModeType.EPolling )
            {
                // PollTime is set only in polling mode; in every other mode it stays null, which
                // means no polling.
                this.Recv.PollTime = si.MailboxPollPeriod;
            }
            
            // update boot state addresses (only available for CoE based slaves)
            EcInfoEeprom eeprom = sy.Eeprom;
            // BootStrap must hold at least 8 bytes, or the indexing below throws.
            if( eeprom != null && eeprom.BootStrap != null )
            {
                if( this.BootstrapSend == null )
                    this.BootstrapSend = new EcDependencyMailboxSendInfo();

                // Each value is read as a little-endian 16-bit word, for example bytes 0x00, 0x10
                // give 0x1000. Bytes 0 to 3 give the send start and length.
                this.BootstrapSend.Start = (uint) (((eeprom.BootStrap[1] << 8) | (eeprom.BootStrap[0])) & 0xffff);
                this.BootstrapSend.Length = (uint) (((eeprom.BootStrap[3] << 8) | (eeprom.BootStrap[2])) & 0xffff);

                if( this.BootstrapRecv == null )
                    this.BootstrapRecv = new EcDependencyMailboxRecvInfo();

                // Bytes 4 to 7 give the receive start and length in the same low-byte-first order.
                this.BootstrapRecv.Start = (uint) (((eeprom.BootStrap[5] << 8) | (eeprom.BootStrap[4])) & 0xffff);
                this.BootstrapRecv.Length = (uint) (((eeprom.BootStrap[7] << 8) | (eeprom.BootStrap[6])) & 0xffff);
            }
            else // no boot settings
            {
                // Both Boot-State entries are cleared together, so they are either both set or
                // both null.
                this.BootstrapSend = null;
                this.BootstrapRecv = null;
            }

            // mailbox protocol CoE
            if( this.Information.Coe != null )
            {
                // An existing protocol entry is kept and refreshed rather than rebuilt, so state
                // it holds survives repeated Update calls. The same pattern is used for each
                // protocol below.
                if( this.Coe == null )
                    this.Coe = new EcDependencyMailboxCoe( this.Information.Coe );
                this.Coe.Update();
            }
            else
            {
                // Clearing the entry when the protocol is absent stops a stale one from a previous
                // Update being written out.
                this.Coe = null;
            }
            
            // mailbox protocol SoE
            if( this.Information.Soe != null )
            {
                if( this.Soe == null )
                    this.Soe = new EcDependencyMailboxSoe( this.Information.Soe );
                this.Soe.Update();
            }
            else
            {
                this.Soe = null;
            }
            
            // mailbox protocol AoE
            if( this.Information.Aoe != null )
            {
                if( this.Aoe == null )
                    this.Aoe = new EcDependencyMailboxAoe( this.Information.Aoe );
                this.Aoe.Update();
            }
            else
            {
                this.Aoe = null;
            }
            
            // mailbox protocol EoE
            if( this.Information.Eoe != null )
            {
                if( this.Eoe == null )
                    this.Eoe = new EcDependencyMailboxEoe( this.Information.Eoe );
                this.Eoe.Update();
            }
            else
            {
                this.Eoe = null;
            }
            
            // mailbox protocol FoE
            if( this.Information.Foe != null )
            {
                if( this.Foe == null )
                    this.Foe = new EcDependencyMailboxFoe( this.Information.Foe );
                this.Foe.Update();
            }
            else
            {
                this.Foe = null;
            }
            
            // mailbox protocol VoE
            if( this.Information.Voe != null )
            {
                if( this.Voe == null )
                    this.Voe = new EcDependencyMailboxVoe( this.Information.Voe );
                this.Voe.Update();
            }
            else
            {
                this.Voe = null;
            }
        }
    }

    /// <summary>
    /// Address and size of the mailbox area this side sends into.
    /// </summary>
    internal class EcDependencyMailboxSendInfo
    {
        /// <summary>
        /// Start address
        /// </summary>
        public uint Start { get; set; }

        /// <summary>
        /// Size in byte
        /// </summary>
        /// <remarks>
        /// For Mailbox this value must be greater than zero
        /// </remarks>
        public uint Length { get; set; }
    }

    /// <summary>
    /// Address and size of the mailbox area this side reads from, with its polling settings.
    /// </summary>
    internal class EcDependencyMailboxRecvInfo
    {
        /// <summary>
        /// Start address
        /// </summary>
        public uint Start { get; set; }

        /// <summary>
        /// Size in byte
        /// </summary>
        public uint Length { get; set; }

        /// <summary>
        /// Poll time in ms, use value null to indicate no polling
        /// </summary>
        public uint? PollTime { get; set; }

        /// <summary>
        /// Status bit address
        /// </summary>
        public uint? StatusBitAddr { get; set; }
    }
}
