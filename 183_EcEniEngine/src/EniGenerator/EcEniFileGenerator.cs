/*
 * Builds an in-memory ENI file model from one configured device and its computed Dependency data:
 * master settings and init commands, one EcEniSlave per configured slave, the cyclic tasks with
 * their frames and commands, and the input and output process image. Each part is built by copying
 * fields from the dependency and information objects. The private static Convert methods map each
 * source init command, PDO, PDO entry and sync manager to its ENI counterpart, casting enums
 * across by numeric value. The ECompatibleToEniSpecV100 layout flag is read in several places to
 * decide whether newer fields, such as the potential reference clock and the validate type and
 * sign, are filled. The class holds no fields, so every call returns a new, independent file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using Pdo = EcEniEngine.Xml.Eni.EcEniPdo;
using PdoType = EcEniEngine.Xml.Eni.EcEniPdoType;
using PdoEntry = EcEniEngine.Xml.Eni.EcEniPdoEntry;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    using EcEniEngine.Xml.Eni;

    /// <summary>
    /// Stateless: with no fields, one instance can build files for any number of devices, and calls
    /// cannot affect each other.
    /// </summary>
    internal class EcEniFileGenerator
    {
        /// <summary>
        /// Builds the whole file in one pass. device.Settings and device.Dependency, with its
        /// Master, ProcessImage and CyclicTasks, are dereferenced without null checks, so they must
        /// be set. Slaves are gathered in a local list and attached to the file only after the
        /// cyclic tasks and process image are filled.
        /// </summary>
        public EcEniFile Generator(EcConfigDevice device)
        {
            EcEniFile file = new EcEniFile();
            // The same flag is read again for DC data and inside ConvertInitCmd, so the file-level
            // marker matches which fields are left out.
            file.CompatibleToEniSpecV100 = device.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100);

            // create xml file
            EcEniMaster master = new EcEniMaster();
            master.Description = device.Description;
            master.SourceMacAddress = device.SourceMacAddress;
            master.EtherTypeUdp = device.Settings.EtherTypeUdp;
            // Master, slave and hot-connect init commands all go through ConvertInitCmd, which
            // needs the device for its compatibility check. ToList builds the list at once, so
            // later changes to the source commands do not reach the file.
            master.InitCommands = (from c in device.Dependency.Master.InitCommands select ConvertInitCmd(device, c)).ToList();

            // Each configured property becomes one name/value entry in source order; duplicate
            // names are copied as they are.
            foreach (var el in device.Settings.Properties.Properties)
            {
                var managerProperty = new EcEniMasterProperty()
                {
                    Name = el.Name,
                    Value = el.Value
                };
                master.Properties.Add(managerProperty);
            }

            // The master is attached before the optional MailboxStates and EoE blocks, which write
            // through the same reference, so they still end up in the file.
            file.Master = master;

            // master sdo info
            if (device.Dependency.Master.MailboxStates != null)
            {
                // Created only when the dependency has mailbox states, so without them the element
                // stays null rather than empty.
                master.MailboxStates = new EcEniMailboxStates();
                master.MailboxStates.StartAddr = device.Dependency.Master.MailboxStates.StartAddr;
                master.MailboxStates.Count = device.Dependency.Master.MailboxStates.Count;
            }

            // eoe info
            if (device.Dependency.Master.EoE != null)
            {
                // Likewise, EoE limits are written only when the master dependency defines them.
                master.EoE = new EcEniEoE();
                master.EoE.MaxPorts = device.Dependency.Master.EoE.MaxPorts;
                master.EoE.MaxFrames = device.Dependency.Master.EoE.MaxFrames;
                master.EoE.MaxMacs = device.Dependency.Master.EoE.MaxMacs;
            }

            // One EcEniSlave per configured slave, in device order; it becomes file.Slaves at the
            // end of Generator.
            var deviceDb = new List<EcEniSlave>();
            foreach (EcConfigSlave slave in device.Slaves)
            {
                EcEniSlave eniSlave = new EcEniSlave();

                // The ENI name comes from the user-set custom name in the settings, not from the
                // device information.
                eniSlave.Name = slave.Settings.CustomName;
                eniSlave.PhysAddr = slave.Settings.PhysAddr;
                eniSlave.AutoIncrementAddress = slave.Dependency.AutoIncrementAddress;
                eniSlave.Physics = slave.Information.Physics;
                eniSlave.VendorId = slave.Id.VendorId;
                eniSlave.ProductCode = slave.Information.ProductCode;
                // A missing revision number is written as 0.
                eniSlave.RevisionNo = slave.Information.RevisionNo ?? 0;
                eniSlave.SerialNo = slave.Information.SerialNo;
                eniSlave.Invisible = slave.Information.Invisible;
                eniSlave.IdentificationActive = slave.Information.IdentificationActive;
                // IdentValue is turned into text and parsed as uint. Null gives 0, while text that
                // is not a plain unsigned number throws FormatException or OverflowException and
                // aborts the whole generation.
                eniSlave.IdentificationValue = slave.Information.IdentValue != null ? uint.Parse(slave.Information.IdentValue.ToString()) : 0;
                eniSlave.IdentificationAdo = slave.Information.IdentificationAdo;

                // init commands
                eniSlave.InitCommands = (from c in slave.Dependency.InitCommands select ConvertInitCmd(device, c)).ToList();
               
                // required for ET1100 devices with modular devices
                if (slave.Settings.HasPreviousPort && slave.Settings.PreviousPort != null)
                {
                    // Built only when the slave both claims a previous port and has one set.
                    // Otherwise PreviousPort is left untouched.
                    EcEniPreviousPort previousPort = new EcEniPreviousPort();
                    previousPort.PhysAddr = slave.Settings.PreviousPort.PhysAddr;

                    // Ports C and D map to their ENI values, and every other port value falls back
                    // to port B. For example, EPortD gives EcEniPortNumber.EPortD, and any other
                    // value gives EPortB.
                    if (slave.Settings.PreviousPort.Port == EcPortNumber.EPortC)
                    {
                        previousPort.EniPort = EcEniPortNumber.EPortC;
                    }
                    else if (slave.Settings.PreviousPort.Port == EcPortNumber.EPortD)
                    {
                        previousPort.EniPort = EcEniPortNumber.EPortD;
                    }
                    else
                    {
                        previousPort.EniPort = EcEniPortNumber.EPortB;
                    }

                    eniSlave.PreviousPort = previousPort;
                }
                
                // process data
                eniSlave.ProcessData.PdoList = (from pdo in slave.Dependency.ProcessData.PdoList select ConvertPdo(pdo)).ToList();
                // The sync manager keeps only the indices of its PDOs, so it is linked to the
                // PdoList converted above by index, not by object reference.
                eniSlave.ProcessData.SyncManagers = (from syncManager in slave.Dependency.ProcessData.SyncManagers select ConvertSyncManager(syncManager)).ToList();
                
                // Send and receive layouts are copied segment by segment as bit start and bit
                // length pairs, in their original order.
                foreach (var item in slave.Dependency.ProcessData.SendLayout)
                {
                    EcEniProcessDataLayout layout = new EcEniProcessDataLayout
                    {
                        BitStart = item.BitStart,
                        BitLength = item.BitLength
                    };
                    eniSlave.ProcessData.SendLayout.Add(layout);
                }

                // Same copy for the receive direction. The two lists are never merged.
                foreach (var item in slave.Dependency.ProcessData.RecvLayout)
                {
                    EcEniProcessDataLayout layout = new EcEniProcessDataLayout
                    {
                        BitStart = item.BitStart,
                        BitLength = item.BitLength
                    };
                    eniSlave.ProcessData.RecvLayout.Add(layout);
                }

                // mailbox
                if (slave.Dependency.Mailbox != null)
                {
                    // The mailbox element exists only when the dependency has one, and each of its
                    // parts is likewise added only when its source is non-null.
                    EcEniMailbox mailbox = new EcEniMailbox();

                    mailbox.DataLinkLayer = slave.Dependency.Mailbox.Information.DataLinkLayer;

                    if (slave.Dependency.Mailbox.Send != null)
                    {
                        // The send area gets only start and length. The receive area below also
                        // gets the poll time and status bit address.
                        mailbox.Send = new EcEniMailboxSendInfo();
                        mailbox.Send.Start = slave.Dependency.Mailbox.Send.Start;
                        mailbox.Send.Length = slave.Dependency.Mailbox.Send.Length;
                    }

                    if (slave.Dependency.Mailbox.Recv != null)
                    {
                        mailbox.Recv = new EcEniMailboxRecvInfo();
                        mailbox.Recv.Start = slave.Dependency.Mailbox.Recv.Start;
                        mailbox.Recv.Length = slave.Dependency.Mailbox.Recv.Length;
                        mailbox.Recv.PollTime = slave.Dependency.Mailbox.Recv.PollTime;
                        mailbox.Recv.StatusBitAddr = slave.Dependency.Mailbox.Recv.StatusBitAddr;
                    }

                    // The bootstrap areas follow the same pattern as the normal send and receive
                    // areas.
                    if (slave.Dependency.Mailbox.BootstrapSend != null)
                    {
                        mailbox.BootstrapSend = new EcEniMailboxSendInfo();
                        mailbox.BootstrapSend.Start = slave.Dependency.Mailbox.BootstrapSend.Start;
                        mailbox.BootstrapSend.Length = slave.Dependency.Mailbox.BootstrapSend.Length;
                    }

                    if (slave.Dependency.Mailbox.BootstrapRecv != null)
                    {
                        mailbox.BootstrapRecv = new EcEniMailboxRecvInfo();
                        mailbox.BootstrapRecv.Start = slave.Dependency.Mailbox.BootstrapRecv.Start;
                        mailbox.BootstrapRecv.Length = slave.Dependency.Mailbox.BootstrapRecv.Length;
                        mailbox.BootstrapRecv.PollTime = slave.Dependency.Mailbox.BootstrapRecv.PollTime;
                        mailbox.BootstrapRecv.StatusBitAddr = slave.Dependency.Mailbox.BootstrapRecv.StatusBitAddr;
                    }

                    if (slave.Dependency.Mailbox.Coe != null)
                    {
                        var coe = slave.Dependency.Mailbox.Coe;
                        // CoE commands are converted first, and the reordering below works on this
                        // converted list, not on the dependency's.
                        mailbox.Coe = new EcEniMailboxCoe();
                        mailbox.Coe.CoeInitCommands = (from c in coe.CoEInitCommands select ConvertCoeInitCmd(c)).ToList();
                        
                        // required for EL6751 devices, please insert download PDO after load PDO mapping
                        if (slave.Information.Type == "EL6751" || slave.Information.Type == "EL6751-0010")
                        {
                            // Matches fixed commands whose comment starts with "download pdo" and
                            // ends with " index". The match is case-sensitive and skips null
                            // comments.
                            var pdoMappingCoeInitCmd = (from c in mailbox.Coe.CoeInitCommands where (c.Fixed == true && c.Comment != null && c.Comment.StartsWith("download pdo") == true && c.Comment.EndsWith(" index") == true) select c).ToList();
                            // Removing and then re-adding moves the matches to the tail while
                            // keeping their relative order and the order of the rest. For example,
                            // A, P1, B, P2 becomes A, B, P1, P2.
                            if(pdoMappingCoeInitCmd.Count > 0)
                            {
                                // Remove all load pdo initcommands
                                foreach(var item in pdoMappingCoeInitCmd)
                                    mailbox.Coe.CoeInitCommands.Remove(item);

                                // Add all load pdo initcommands to end of list
                                foreach(var item in pdoMappingCoeInitCmd)
                                    mailbox.Coe.CoeInitCommands.Add(item);
                            }                        
                        }

                        // coe profile
                        var profile0 = slave.EsiInformation.FirstProfile;
                        // Only the first profile from the ESI information is used. Without one,
                        // the CoE part has no profile.
                        if (profile0 != null)
                        {
                            EcEniCoeProfile coeProfile = new EcEniCoeProfile();

                            if(profile0.ProfileNo != EcEsiInfoProfileNo.Empty)
                            {
                                // In ESI file only ChannelCount, profileNo and AddInfo attributes are defined.
                                // We assume that the channel count describes n channels that are all of one single type
                                // defined by the ProfileNo.Value.
                                // Since every channel could have a unique AddInfo, we set the AddInfo from the
                                // ESI file, only for the first channel.
                                uint channelCnt = (profile0.ChannelCount)??1;

                                // The list is created before the loop, so a ChannelCount of 0
                                // still leaves an empty, non-null list, and the profile is
                                // attached below.
                                coeProfile.ChannelInfo = new List<EcEniCoeProfileChannelInfo>();

                                for(int i=0; i < channelCnt; i++)
                                {
                                    // ProfileNo is the helper's name for the enum value parsed as
                                    // int, so that name must be numeric or int.Parse throws. Each
                                    // entry gets profile0.AddInfo, or 0 when it is missing. For
                                    // example, ChannelCount 3 yields three identical entries.
                                    EcEniCoeProfileChannelInfo channelInfo = new EcEniCoeProfileChannelInfo()
                                    {
                                        ProfileNo = int.Parse(EcEsiInfoProfileNoHelper.GetName(profile0.ProfileNo)),
                                        AddInfo = profile0.AddInfo??0
                                    };

                                    coeProfile.ChannelInfo.Add(channelInfo);
                                }
                            }
                            else
                            {
                                // ChannelInfo exists, read it
                                if (profile0.ChannelInfo != null && profile0.ChannelInfo.Count > 0)
                                {
                                    // Reached only when ProfileNo is Empty. A null or empty
                                    // ChannelInfo list leaves coeProfile.ChannelInfo null, so no
                                    // profile is attached.
                                    coeProfile.ChannelInfo = new List<EcEniCoeProfileChannelInfo>();

                                    foreach (EcEsiInfoProfileChannelInfo channel in profile0.ChannelInfo)
                                    {
                                        // Each ESI channel maps one to one with its own profile
                                        // number, an AddInfo defaulting to 0, and a display name
                                        // resolved by EcEsiText.Get.
                                        EcEniCoeProfileChannelInfo channelInfo = new EcEniCoeProfileChannelInfo()
                                        {
                                            ProfileNo = int.Parse(EcEsiInfoProfileNoHelper.GetName(channel.ProfileNo)),
                                            AddInfo = channel.AddInfo ?? 0,
                                            DisplayName = EcEsiText.Get(channel.DisplayName)
                                        };

                                        coeProfile.ChannelInfo.Add(channelInfo);
                                    }
                                }
                            }

                            // At least one channel needed, otherwise no profile added
                            if (coeProfile.ChannelInfo != null)
                                mailbox.Coe.Profile = coeProfile;
                        }
                    }

                    // SoE, AoE, EoE, FoE and VoE are each added only when the dependency has them
                    // and the slave's own ConfigurationDevice has not disabled that protocol. The
                    // check uses slave.ConfigurationDevice, not the device argument.
                    if(slave.Dependency.Mailbox.Soe != null && !slave.ConfigurationDevice.Settings.IsProtocolDisabled(EcEniDevice.EProtocols.ESoe))
                    {
                        var soe = slave.Dependency.Mailbox.Soe;
                        mailbox.Soe = new EcEniMailboxSoe();
                        mailbox.Soe.SoEInitCommands = (from c in soe.SoEInitCommands select ConvertSoeInitCmd(c)).ToList();
                    }

                    if(slave.Dependency.Mailbox.Aoe != null && !slave.ConfigurationDevice.Settings.IsProtocolDisabled(EcEniDevice.EProtocols.EAoe))
                    {
                        var aoe = slave.Dependency.Mailbox.Aoe;
                        mailbox.Aoe = new EcEniMailboxAoe();
                        // AoE is the only protocol part here that also carries an address value,
                        // NetId, besides its commands.
                        mailbox.Aoe.NetId = aoe.NetId;
                        mailbox.Aoe.AoeInitCommands = (from c in aoe.AoEInitCommands select ConvertAoeInitCmd(c)).ToList();
                    }

                    if(slave.Dependency.Mailbox.Eoe != null && !slave.ConfigurationDevice.Settings.IsProtocolDisabled(EcEniDevice.EProtocols.EEoe))
                    {
                        var eoe = slave.Dependency.Mailbox.Eoe;
                        mailbox.Eoe = new EcEniMailboxEoe();
                        mailbox.Eoe.EoeInitCommands = (from c in eoe.EoEInitCommands select ConvertEoeInitCmd(c)).ToList();
                    }

                    if(slave.Dependency.Mailbox.Foe != null && !slave.ConfigurationDevice.Settings.IsProtocolDisabled(EcEniDevice.EProtocols.EFoe))
                    {
                        // FoE and VoE carry no data; only their presence is written.
                        mailbox.Foe = new EcEniMailboxFoe();
                    }

                    if(slave.Dependency.Mailbox.Voe != null && !slave.ConfigurationDevice.Settings.IsProtocolDisabled(EcEniDevice.EProtocols.EVoe))
                    {
                        mailbox.Voe = new EcEniMailboxVoe();
                    }

                    eniSlave.Mailbox = mailbox;
                }

                if (slave.Dependency.HotConnect != null)
                {
                    // Starts from the configured member count. When the slave is found in its
                    // device's list, the count becomes the number of visible slaves among the
                    // GroupMemberCnt entries starting at this slave. For example, a count of 3
                    // with an invisible second member gives 2.
                    uint groupMemberCnt = slave.Dependency.HotConnect.Settings.GroupSettings.GroupMemberCnt;
                    int idx = slave.ConfigurationDevice.Slaves.IndexOf(slave);
                    if (idx != -1) // cannot happen
                    {
                        groupMemberCnt = 0;
                        for (int i = 0;
                             i < slave.Dependency.HotConnect.Settings.GroupSettings.GroupMemberCnt;
                             i++)
                        {
                            var member = slave.ConfigurationDevice.Slaves[idx + i];
                            // Invisible members are skipped, so they do not count toward the
                            // written group size.
                            if (member.Information.Invisible) continue;
                            ++groupMemberCnt;
                        }
                    }
                    // Hot-connect identify commands use ConvertInitCmd like the master and slave
                    // init commands.
                    eniSlave.HotConnect = new EcEniHotConnect();
                    
                    eniSlave.HotConnect.Name = slave.Dependency.HotConnect.Settings.GroupSettings.Name;
                    eniSlave.HotConnect.GroupMemberCnt = groupMemberCnt;
                    // The group name is copied as it is, and only the member count above is
                    // adjusted.
                    eniSlave.HotConnect.IdentifyInitCommands = (from c in slave.Dependency.HotConnect.IdentifyInitCommands select ConvertInitCmd(device, c)).ToList();
                }

                // Both branches copy the same DC fields. They differ only in how
                // PotentialReferenceClock is set while the V100 layout flag is off; with the flag
                // on, it keeps its default.
                if (slave.Dependency.Dc != null)
                {
                    // Taken when the slave lacks DC support or DC is disabled. In this case an
                    // invisible slave is never marked as a potential reference clock.
                    if (!slave.Information.DcSupported || !slave.Dependency.Dc.DcEnabled())
                    {
                        eniSlave.Dc = new EcEniDc();
                        eniSlave.Dc.DcEnabled = slave.Dependency.Dc.DcEnabled();
                        eniSlave.Dc.DcSupported = slave.Information.DcSupported;
                        eniSlave.Dc.ReferenceClock = slave.Dependency.Dc.ReferenceClock;

                        eniSlave.Dc.CycleTime0 = slave.Dependency.Dc.CycleTime0;
                        eniSlave.Dc.CycleTime1 = slave.Dependency.Dc.CycleTime1;
                        eniSlave.Dc.ShiftTime = slave.Dependency.Dc.ShiftTime;
                        eniSlave.Dc.ReferenceClock = slave.Dependency.Dc.ReferenceClock;
                        if (!device.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
                        {
                            if (!slave.Information.Invisible)
                            {
                                eniSlave.Dc.PotentialReferenceClock = slave.Information.Dc.ActivatedAsPotentialRefClock;
                            }
                            else
                            {
                                eniSlave.Dc.PotentialReferenceClock = false;
                            }
                        }
                    }
                    else
                    {
                        // DC is supported and enabled here, so the potential reference clock flag
                        // is copied from the slave information whether or not the slave is
                        // visible.
                        eniSlave.Dc = new EcEniDc();
                        eniSlave.Dc.DcEnabled = slave.Dependency.Dc.DcEnabled();
                        eniSlave.Dc.DcSupported = slave.Information.DcSupported;
                        eniSlave.Dc.ReferenceClock = slave.Dependency.Dc.ReferenceClock;

                        eniSlave.Dc.CycleTime0 = slave.Dependency.Dc.CycleTime0;
                        eniSlave.Dc.CycleTime1 = slave.Dependency.Dc.CycleTime1;
                        eniSlave.Dc.ShiftTime = slave.Dependency.Dc.ShiftTime;

                        if (!device.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
                        {
                            eniSlave.Dc.PotentialReferenceClock = slave.Information.Dc.ActivatedAsPotentialRefClock;
                        }                                                                                             
                    }
                }

                // Added even when no optional part was filled, so every configured slave appears
                // in the file.
                deviceDb.Add(eniSlave);
            }

            // Cyclic Info
            file.CyclicTasks = new List<EcEniCyclicTask>();
            // One EcEniCyclicTask per dependency task, in order, written into the fresh list
            // created just above.
            foreach (EcDependencyCyclicTask dependTask in device.Dependency.CyclicTasks)
            {
                EcEniCyclicTask task = new EcEniCyclicTask();

                // With task settings, the cycle time starts from the device's cycle time and
                // frequency and is then updated with the task's own values. Without settings, the
                // device configuration's cycle time in microseconds is used directly.
                if (dependTask.Settings != null)
                {
                    task.Comment = dependTask.Settings.Comment;

                    EcEniDevice.CycleTimeInfo cycleTimeDevice = new EcEniDevice.CycleTimeInfo(dependTask.DeviceConfig.Settings.CycleTimeUs, dependTask.DeviceConfig.Settings.CycleFrequency);
                    cycleTimeDevice.Update(dependTask.Settings.CycleTime, dependTask.Settings.CycleFrequency);

                    task.CycleTime = cycleTimeDevice.CycleTimeUs;
                    
                    // Priority and TaskId are copied only when set, so otherwise the task keeps
                    // its defaults.
                    if (dependTask.Settings.Priority != null)
                    {
                        task.Priority = dependTask.Settings.Priority;
                    }
                    
                    if (dependTask.Settings.TaskId != null)
                    {
                        task.TaskId = dependTask.Settings.TaskId;
                    }
                }
                else
                {
                    task.CycleTime = dependTask.DeviceConfig.CycleTimeUs;
                }

                // Frames and their commands keep the dependency order, since each frame is filled
                // and then appended.
                foreach (EcDependencyFrame dependFrame in dependTask.Frames)
                {
                    var frame = new EcEniCyclicFrame();

                    foreach (EcDependencyCommand dependCmd in dependFrame.Commands)
                    {
                        var frameCmd = new EcEniCyclicCommand();

                        // Finds the first master sync unit that owns a command equal under == to
                        // this one. Every unit is scanned for every command.
                        var msu = device.Dependency.ProcessImage.Configuration.Dependency.MasterSyncUnits.FirstOrDefault(m => m.Commands.Any(c => c.Command == dependCmd));
                        if (msu != null)
                        {
                            // For example, SyncUnitId 2 and name Axis give " MSU Id 2: Axis ",
                            // leading and trailing spaces included.
                            frameCmd.MsuComment = string.Format(" MSU Id {0}: {1} ", msu.Settings.SyncUnitId, msu.Settings.Name);
                        }

                        // Each state is cast by numeric value, so EcStateType and EcEniStateType
                        // must share their numbering. The same holds for the Cmd cast below.
                        foreach (EcStateType st in dependCmd.State)
                            frameCmd.State.Add((EcEniStateType)st);

                        frameCmd.Comment = dependCmd.Comment;
                        frameCmd.Cmd = (EcEniCommandType)dependCmd.Cmd;
                        frameCmd.Addr = dependCmd.Addr;
                        frameCmd.Adp = dependCmd.Adp;
                        frameCmd.Ado = dependCmd.Ado;
                        frameCmd.Data = dependCmd.Data;
                        frameCmd.DataLength = dependCmd.DataLength;
                        frameCmd.Cnt = dependCmd.Cnt;
                        frameCmd.InputOffs = dependCmd.InputOffs;
                        frameCmd.OutputOffs = dependCmd.OutputOffs;

                        // Copy infos are copied in order as bit size, source bit offset and
                        // destination bit offset triples.
                        foreach (var cpy in dependCmd.CopyInfos)
                        {
                            EcEniCopyInfo copyInfo = new EcEniCopyInfo()
                            {
                                BitSize = cpy.BitSize,
                                SrcBitOffs = cpy.SrcBitOffs,
                                DstBitOffs = cpy.DstBitOffs
                            };
                            frameCmd.CopyInfos.Add(copyInfo);
                        }

                        frame.Commands.Add(frameCmd);
                    }

                    task.Frames.Add(frame);
                }

                file.CyclicTasks.Add(task);
            }

            // The byte sizes come from the process image itself, not from the variables generated
            // below.
            file.ProcessImage.ImageInByteSize = device.Dependency.ProcessImage.GetImageInByteSize();
            file.ProcessImage.ImageOutByteSize = device.Dependency.ProcessImage.GetImageOutByteSize();

            file.ProcessImage.Inputs = new List<EcEniProcessVariable>();
            // Inputs and outputs are each generated into a fresh list, because
            // GenerateProcessImageXml appends without clearing.
            GenerateProcessImageXml(device.Dependency.ProcessImage, EcPdoType.EInput, file.ProcessImage.Inputs);

            file.ProcessImage.Outputs = new List<EcEniProcessVariable>();
            GenerateProcessImageXml(device.Dependency.ProcessImage, EcPdoType.EOutput, file.ProcessImage.Outputs);

            // Attached last, after all slaves are converted.
            file.Slaves = deviceDb;

            return file;
        }

        /// <summary>
        /// Asks the process image for the variables of one direction and appends them, in the
        /// returned order, to the given list. The list is not cleared first.
        /// </summary>
        private void GenerateProcessImageXml(EcDependencyProcessImage processImage, EcPdoType type, List<EcEniProcessVariable> eniVariables)
        {
            List<EcDependencyProcessImage.Variable> variables = processImage.GenerateVariables(type);
            
            foreach (var p in variables)
            {
                var v = new EcEniProcessVariable()
                {
                    Name = p.Name,
                    BitLen = p.BitLen,
                    Comment = p.Comment,
                    Datatype = p.Datatype,
                    BitOffs = p.BitOffs
                };

                eniVariables.Add(v);
            }
        }

        #region Convert Methodes

        /// <summary>
        /// Converts one sync manager. Most values come from its Information, while Index,
        /// Configuration and PdoList come from the dependency object.
        /// </summary>
        private static EcEniSyncManager ConvertSyncManager(EcDependencySyncManager syncManager)
        {
            EcEniSyncManager eniSyncManager = new EcEniSyncManager();

            eniSyncManager.Type = (EcEniSyncManagerType)syncManager.Information.Type;
            // Null and 0 are treated the same and written as null. For example, 128 stays 128 and
            // 0 becomes null.
            eniSyncManager.DefaultSize = (syncManager.Information.DefaultSize != null && syncManager.Information.DefaultSize != 0) ? syncManager.Information.DefaultSize : null;
            eniSyncManager.MinSize = syncManager.Information.MinSize;
            eniSyncManager.MaxSize = syncManager.Information.MaxSize;
            eniSyncManager.Virtual = syncManager.Information.Virtual;
            eniSyncManager.StartAddress = syncManager.Information.StartAddress;
            // The control byte is derived from both the configuration and the information, so it
            // can differ from the ESI default.
            eniSyncManager.ControlByte = EcInfoSyncManager.GetControlByte(syncManager.Configuration, syncManager.Information);
            // A missing Enable is written as false.
            eniSyncManager.Enable = syncManager.Information.Enable ?? false;
            eniSyncManager.Index = syncManager.Index;
            // Only the PDO indices are kept, matching the Index values written by ConvertPdo.
            eniSyncManager.PdoList = (from p in syncManager.PdoList select p.Index).ToList();

            return eniSyncManager;
        }

        /// <summary>
        /// Converts one PDO together with its entries. All values come from Information except Su
        /// and the entry list.
        /// </summary>
        private static Pdo ConvertPdo(EcDependencyPdo pdo)
        {
            Pdo eniPdo = new Pdo();

            // The cast keeps the numeric value, so the two PDO type enums must share their
            // numbering.
            eniPdo.Type = (PdoType)pdo.Information.Type;
            eniPdo.Name = pdo.Information.Name;
            eniPdo.Fixed = pdo.Information.Fixed;
            eniPdo.Mandatory = pdo.Information.Mandatory;
            eniPdo.Virtual = pdo.Information.Virtual;
            eniPdo.Sm = pdo.Information.Sm;
            // Su is taken from the dependency PDO, not from its Information.
            eniPdo.Su = pdo.Su;
            eniPdo.Index = pdo.Information.Index;
            // Excluded PDOs are written as their indices only.
            eniPdo.Exclude = (from e in pdo.Information.Exclude select e.Index).ToList();
            eniPdo.PdoEntries = (from entry in pdo.PdoEntries select ConvertPdoEntry(entry)).ToList();

            return eniPdo;
        }

        /// <summary>
        /// Converts one PDO entry by copying its Information fields one to one.
        /// </summary>
        private static PdoEntry ConvertPdoEntry(EcDependencyPdoEntry pdoEntry)
        {
            PdoEntry eniPdoEntry = new PdoEntry();

            eniPdoEntry.Name = pdoEntry.Information.Name;
            eniPdoEntry.Comment = pdoEntry.Information.Comment;
            eniPdoEntry.Index = pdoEntry.Information.Index;
            eniPdoEntry.Subindex = pdoEntry.Information.Subindex;
            eniPdoEntry.BitLen = pdoEntry.Information.BitLen;
            eniPdoEntry.Datatype = pdoEntry.Information.Datatype;
            eniPdoEntry.DScale = pdoEntry.Information.DScale;
            // Swap data is cast by numeric value into the ENI enum.
            eniPdoEntry.SwapData = (EcEniPdoEntrySwapDataType)pdoEntry.Information.SwapData;

            return eniPdoEntry;
        }

        /// <summary>
        /// Converts a CoE init command. Every value except Timeout is read from Information.
        /// </summary>
        private static EcEniCoeInitCommand ConvertCoeInitCmd(EcDependencyCoeInitCommand initCmd)
        {
            EcEniCoeInitCommand eniInitCmd = new EcEniCoeInitCommand();

            eniInitCmd.Fixed = initCmd.Information.Fixed;
            eniInitCmd.CompleteAccess = initCmd.Information.CompleteAccess;
            eniInitCmd.Ccs = initCmd.Information.Ccs;
            // Transitions are cast one by one, keeping their order.
            eniInitCmd.Transition = (from trans in initCmd.Information.Transition select (EcEniTransitionType)trans).ToList();
            eniInitCmd.Index = initCmd.Information.Index;
            eniInitCmd.SubIndex = initCmd.Information.SubIndex;
            eniInitCmd.Data = initCmd.Information.Data;
            eniInitCmd.Comment = initCmd.Information.Comment;
            eniInitCmd.Timeout = initCmd.Timeout;

            return eniInitCmd;
        }

        /// <summary>
        /// Converts an SoE init command. Fixed, Timeout, OpCode, Elements and Attribute come from
        /// the command itself, and the rest from its Information.
        /// </summary>
        private static EcEniSoeInitCommand ConvertSoeInitCmd(EcDependencySoeInitCommand initCmd)
        {
            EcEniSoeInitCommand eniInitCmd = new EcEniSoeInitCommand();

            eniInitCmd.Fixed = initCmd.Fixed;
            eniInitCmd.Chn = initCmd.Information.Chn;
            eniInitCmd.Disabled = initCmd.Information.Disabled;
            eniInitCmd.Transition = (from trans in initCmd.Information.Transition select (EcEniTransitionType)trans).ToList();
            eniInitCmd.Idn = initCmd.Information.Idn;
            eniInitCmd.Data = initCmd.Information.Data;
            eniInitCmd.Comment = initCmd.Information.Comment;
            eniInitCmd.Timeout = initCmd.Timeout;
            eniInitCmd.OpCode = (EcEniSoeOpCode)initCmd.OpCode;
            eniInitCmd.Elements = (EcEniSoeElementFlags)initCmd.Elements;
            eniInitCmd.Attribute = initCmd.Attribute;

            return eniInitCmd;
        }

        /// <summary>
        /// Converts an AoE init command: fixed flag, transitions, data and comment from
        /// Information, and timeout from the command.
        /// </summary>
        private static EcEniAoeInitCommand ConvertAoeInitCmd(EcDependencyAoeInitCommand initCmd)
        {
            EcEniAoeInitCommand eniInitCmd = new EcEniAoeInitCommand();
            eniInitCmd.Fixed = initCmd.Information.Fixed;
            eniInitCmd.Transition = (from trans in initCmd.Information.Transition select (EcEniTransitionType)trans).ToList();
            eniInitCmd.Data = initCmd.Information.Data;
            eniInitCmd.Comment = initCmd.Information.Comment;
            eniInitCmd.Timeout = initCmd.Timeout;

            return eniInitCmd;
        }

        /// <summary>
        /// Converts an EoE init command the same way and also casts the frame type.
        /// </summary>
        private static EcEniEoeInitCommand ConvertEoeInitCmd(EcDependencyEoeInitCommand initCmd)
        {
            EcEniEoeInitCommand eniInitCmd = new EcEniEoeInitCommand();
            eniInitCmd.Fixed = initCmd.Information.Fixed;
            eniInitCmd.Transition = (from trans in initCmd.Information.Transition select (EcEniTransitionType)trans).ToList();
            eniInitCmd.EniEoeFrameType = (EEniEoeFrameType)initCmd.Information.EoeFrameType;
            eniInitCmd.Data = initCmd.Information.Data;
            eniInitCmd.Comment = initCmd.Information.Comment;
            eniInitCmd.Timeout = initCmd.Timeout;
            return eniInitCmd;
        }

        /// <summary>
        /// Converts a generic init command. The device is needed only for the V100 flag that
        /// decides whether validate type and sign are written.
        /// </summary>
        private static EcEniInitCommand ConvertInitCmd(EcConfigDevice device, EcDependencyInitCommand initCmd)
        {
            EcEniInitCommand eniInitCmd = new EcEniInitCommand();

            eniInitCmd.BeforeSlave = initCmd.BeforeSlave;
            eniInitCmd.Comment = initCmd.Comment;
            
            eniInitCmd.Transition = (from trans in initCmd.Transition select (EcEniTransitionType)trans).ToList();
            
            eniInitCmd.Retries = initCmd.Retries;
            eniInitCmd.Comment = initCmd.Comment;
            eniInitCmd.Addr = initCmd.Addr;
            eniInitCmd.Adp = initCmd.Adp;
            eniInitCmd.Ado = initCmd.Ado;
            eniInitCmd.Cmd = (EcEniCommandType)initCmd.Cmd;
            eniInitCmd.Cnt = initCmd.Cnt;
            // Data and DataLength are exclusive: with data, only the bytes are set; without, only
            // the length.
            if (initCmd.Data != null)
                eniInitCmd.Data = initCmd.Data;
            else
                eniInitCmd.DataLength = initCmd.DataLength;

            // Only ECycle and EFrame carry over, and any other Requires value becomes EUndefined.
            if (initCmd.Requires == EcRequiresType.ECycle)
                eniInitCmd.Requires = EcEniRequiresType.ECycle;
            else if (initCmd.Requires == EcRequiresType.EFrame)
                eniInitCmd.Requires = EcEniRequiresType.EFrame;
            else
                eniInitCmd.Requires = EcEniRequiresType.EUndefined;
            
            eniInitCmd.Timeout = initCmd.Timeout;

            // Validate data, mask and timeout are always copied. Type and Signed are added only
            // when the V100 compatibility flag is off.
            if (initCmd.Validate != null)
            {
                eniInitCmd.Validate = new EcEniValidate()
                {
                    Data = initCmd.Validate.Data,
                    DataMask = initCmd.Validate.DataMask,
                    Timeout = initCmd.Validate.Timeout
                };

                if (!device.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
                {
                    eniInitCmd.Validate.Type = initCmd.Validate.Type;
                    eniInitCmd.Validate.Signed = initCmd.Validate.Signed;
                }
            }
            
            return eniInitCmd;

        }

        #endregion
    }
}
