/*
 * Derives a slave's mailbox layout and protocol sections from its mailbox information and writes
 * them as a Mailbox element. Update finds the first mailbox-out and mailbox-in sync managers for
 * Send and Recv and applies configured size overrides and the poll period. It then reads the
 * bootstrap areas from EEPROM data and creates, refreshes or drops each protocol object to match
 * the information. GenerateXml writes whatever Update left, so it must follow it.
 */
using System.Xml;

using DraneZa;

namespace EcEniEngine
{
    internal class EcDependencyMailbox
    {
        public EcInfoMailbox Information            { get; set; }

        public EcDependencyMailboxSendInfo Send { get; set; }
        public EcDependencyMailboxRecvInfo Recv { get; set; }

        public EcDependencyMailboxSendInfo BootstrapSend { get; set; }
        public EcDependencyMailboxRecvInfo BootstrapRecv { get; set; }

        public EcDependencyMailboxCoE CoE { get; set; }
        public EcDependencyMailboxSoE SoE { get; set; }
        public EcDependencyMailboxAoE AoE { get; set; }
        public EcDependencyMailboxEoE EoE { get; set; }
        public EcDependencyMailboxFoE FoE { get; set; }
        public EcDependencyMailboxVoE VoE { get; set; }


        /// <summary>
        /// Send and Recv always exist; the bootstrap and protocol objects are created by Update
        /// only when the information provides them.
        /// </summary>
        public EcDependencyMailbox(EcInfoMailbox info)
        {
            Information = info;
            Recv = new EcDependencyMailboxRecvInfo();
            Send = new EcDependencyMailboxSendInfo();
        }
        public void Update()
        {
            var App = Information.Configuration.ConfigurationDevice.EniEngine;
            var cfgSettings = Information.Configuration.Settings;
            var slaveInfo = Information.Configuration.Information;
            var syncManagers  = slaveInfo.SyncManagers;
            var idx = EcInfoSyncManager.LookupFirstOf(syncManagers, EcSyncManagerType.EMboxOut);

            // Without both mailbox sync managers an error is reported and Update returns early,
            // leaving Send, Recv, bootstrap and protocol objects as they were.
            if (idx == -1)
            {
                App.Notify(EcEniEngineCode.EErrNoMailboxOutSyncMgrConfigured, Information.Configuration.Settings.PhysAddr);
                return;
            }

            var idx2 = EcInfoSyncManager.LookupFirstOf(syncManagers, EcSyncManagerType.EMboxIn);
            if (idx2 == -1)
            {
                App.Notify(EcEniEngineCode.EErrNoMailboxInSyncMgrConfigured, Information.Configuration.Settings.PhysAddr);
                return;
            }

            Send.Start = syncManagers[idx].StartAddress;
            // A sync manager without a default size gives a length of 0.
            Send.Length = syncManagers[idx].DefaultSize ?? 0;

            Recv.Start = syncManagers[idx2].StartAddress;
            Recv.Length = syncManagers[idx2].DefaultSize ?? 0;

            // consider mailbox size overwrites if set in configuration
            if (cfgSettings.MailBoxOutputSize != null)
            {
                Send.Length = (uint)cfgSettings.MailBoxOutputSize;
                // An overridden send length can reach into the receive area, so Recv is moved to
                // start right after it. Example: Send.Start 0x1000 with override 0x100 ends at
                // 0x1100, so a Recv.Start of 0x1080 becomes 0x1100, while one at or beyond 0x1100
                // is left alone.
                if(Recv.Start < (Send.Start + Send.Length))
                {
                    Recv.Start = Send.Start + Send.Length;
                }
            }
            if (cfgSettings.MailBoxInputSize != null)
            {
                // The input size override only changes Recv.Length and never moves either area.
                Recv.Length = (uint)cfgSettings.MailBoxInputSize;
            }

            // Cleared on every Update, so PollTime is written only in polling mode, with the
            // configured period.
            Recv.PollTime = null;

            if (cfgSettings.MailboxStateMode == EcMboxStateModeType.EPolling)
            {
                Recv.PollTime = cfgSettings.MailboxPollPeriod;
            }
                        
            // fill bootstrap if available
            var eeprom = slaveInfo.Eeprom;
            if (eeprom != null && eeprom.BootStrap != null)
            {
                if(BootstrapSend == null)
                    BootstrapSend = new EcDependencyMailboxSendInfo();
                // BootStrap is read as four little-endian 16-bit words: bytes 2n and 2n+1 are the
                // low and high byte of word n, and words 0 to 3 are send start, send length,
                // receive start and receive length. Example: bytes 0x00 and 0x10 at positions 0
                // and 1 give a send start of 0x1000. At least 8 bytes are needed.
                BootstrapSend.Start  = (uint)(eeprom.BootStrap[(0 * 2) + 1] << 8) | eeprom.BootStrap[(0 * 2) + 0];
                BootstrapSend.Length = (uint)(eeprom.BootStrap[(1 * 2) + 1] << 8) | eeprom.BootStrap[(1 * 2) + 0];
                
                if(BootstrapRecv == null)
                    BootstrapRecv = new EcDependencyMailboxRecvInfo();
                BootstrapRecv.Start  = (uint)(eeprom.BootStrap[(2 * 2) + 1] << 8) | eeprom.BootStrap[(2 * 2) + 0];
                BootstrapRecv.Length = (uint)(eeprom.BootStrap[(3 * 2) + 1] << 8) | eeprom.BootStrap[(3 * 2) + 0];
            }
            else
            {
                // Without EEPROM bootstrap data both areas are dropped, so GenerateXml omits the
                // BootStrap element.
                BootstrapSend = null;
                BootstrapRecv = null;
            }

            // Each protocol follows one pattern: an existing object is reused and refreshed, a
            // missing one is created from the information, and it is set to null when the
            // information has none.
            if(Information.CoE != null)
            {
                if (CoE == null)
                {
                    CoE = new EcDependencyMailboxCoE(Information.CoE);
                }
                CoE.Update();
            }
            else
            {
                CoE = null;
            }

            if(Information.SoE != null)
            {
                if (SoE == null)
                {
                    SoE = new EcDependencyMailboxSoE(Information.SoE);
                }
                SoE.Update();
            }
            else
            {
                SoE = null;
            }

            if (Information.AoE != null)
            {
                if (AoE == null)
                {
                    AoE = new EcDependencyMailboxAoE(Information.AoE);
                }
                AoE.Update();
            }
            else
            {
                AoE = null;
            }

            if(Information.EoE != null)
            {
                if (EoE == null)
                {
                    EoE = new EcDependencyMailboxEoE(Information.EoE);
                }
                EoE.Update();
            }
            else
            {
                EoE = null;
            }

            if (Information.FoE != null)
            {
                if (FoE == null)
                {
                    FoE = new EcDependencyMailboxFoE(Information.FoE);
                }
                FoE.Update();
            }
            else
            {
                FoE = null;
            }

            if (Information.VoE != null)
            {
                if (VoE == null)
                {
                    VoE = new EcDependencyMailboxVoE(Information.VoE);
                }
                VoE.Update();
            }
            else
            {
                VoE = null;
            }
        }
        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("Mailbox");
            // The DataLinkLayer attribute is written only when the information sets it.
            if(Information.DataLinkLayer.HasValue)
                writer.WriteAttributeString("DataLinkLayer", Information.DataLinkLayer.Value ? "true" : "false");
            Send.GenerateXml(writer);
            Recv.GenerateXml(writer);

            if(BootstrapSend != null)
            {
                writer.WriteStartElement("BootStrap");
                BootstrapSend.GenerateXml(writer);
                // BootstrapRecv is not checked here; Update always sets or clears it together with
                // BootstrapSend.
                BootstrapRecv.GenerateXml(writer);
                writer.WriteEndElement();
            }
        
            // Protocol names are listed in the order AoE, EoE, CoE, SoE, FoE, VoE, while the
            // detail elements below follow CoE, SoE, AoE, EoE, FoE, VoE.
            if(AoE != null)
            {
                writer.WriteElementString("Protocol", "AoE");
            }
            if (EoE != null)
            {
                writer.WriteElementString("Protocol", "EoE");
            }            
            if (CoE != null)
            {
                writer.WriteElementString("Protocol", "CoE");
            }
            if (SoE != null)
            {
                writer.WriteElementString("Protocol", "SoE");
            }
            if (FoE != null)
            {
                writer.WriteElementString("Protocol", "FoE");
            }
            if (VoE != null)
            {
                writer.WriteElementString("Protocol", "VoE");
            }



            if(CoE != null)
            {
                CoE.GenerateXml(writer);
            }

            if (SoE != null)
            {
                SoE.GenerateXml(writer);
            }
         
            if(AoE != null)
            {
                AoE.GenerateXml(writer);
            }
            if (EoE != null)
            {
                EoE.GenerateXml(writer);
            }
            if (FoE != null)
            {
                FoE.GenerateXml(writer);
            }
            if (VoE != null)
            {
                VoE.GenerateXml(writer);
            }
            writer.WriteEndElement(); // Mailbox
        }
    }
}
