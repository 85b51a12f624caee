/*
 * Writes a plain-text report of a device's process-data configuration: a summary of settings and
 * counts, each slave's send and receive layouts and FMMU init commands, every cyclic frame
 * command, and the input and output process-image variable tables. Generator reads the optional
 * arguments into the instance's settings. It can temporarily swap the device's process image for
 * an EcPdiLayoutSimple layout and recompute dependencies, then calls Save, then puts the previous
 * process image back and recomputes again. Save reads everything through device.Dependency, so the
 * report reflects whichever process image is active at that moment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EcEniEngine.EniGenerator
{
    internal class EcPdiFileGenerator
    {
        /// <summary>
        /// Holds the options parsed from the argument strings; PdiLayoutName starts as "default",
        /// which leaves the device's current process image in place.
        /// </summary>
        private class Settings
        {
            public string PdiLayoutName { get; set; }

            public Settings()
            {
                PdiLayoutName = "default";
            }
        }

        /// <summary>
        /// One settings object lives as long as the generator, so a layout name set by one call
        /// stays in effect for a later call whose arguments do not set it again.
        /// </summary>
        private readonly Settings _settings = new Settings();

        public EcPdiFileGenerator()
        {
        }

        /// <summary>
        /// Returns false when argument parsing fails or the layout name is neither "default" nor
        /// "simple"; in the second case the process image has not been replaced and no file is
        /// written. Otherwise the report is written to filename and true is returned.
        /// </summary>
        public bool Generator(EcConfigDevice device, string filename, string[] args = null)
        {
            if (!ParseArgs(args))
            {
                return false;
            }

            // Stays null for the "default" layout, which is what later tells the method that there
            // is nothing to restore.
            EcDependencyProcessImage pi = null;
            if (!_settings.PdiLayoutName.Equals("default"))
            {
                // Backup current pi and change to requested pi
                pi = device.Dependency.ProcessImage;
                // Only "simple" is accepted here; the comparison is exact and case-sensitive.
                if (_settings.PdiLayoutName.Equals("simple"))
                    device.Dependency.ProcessImage = new EcPdiLayoutSimple(device);
                else
                    return false;

                // Update device
                device.UpdateDependencies();
            }

            Save(device, filename);

            // Restore pi
            if (pi != null)
            {
                // The saved image is put back and dependencies are recomputed a second time,
                // because the earlier UpdateDependencies call ran against the swapped layout.
                device.Dependency.ProcessImage = pi;
                device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Scans every argument for the PdiLayoutName= prefix; other arguments are ignored, and a
        /// null array counts as success.
        /// </summary>
        private bool ParseArgs(string[] args)
        {
            if (args == null)
            {
                return true;
            }

            foreach (string arg in args)
            {
                if (arg.StartsWith("PdiLayoutName="))
                {
                    // Split keeps the text between the first and second '=' characters, so
                    // "PdiLayoutName=simple" yields "simple"; if the argument repeats, the last
                    // one wins.
                    _settings.PdiLayoutName = arg.Split('=')[1];
                }
            }

            return true;
        }

        /// <summary>
        /// Builds the whole report in memory and then writes it with File.WriteAllText, which
        /// creates the file or replaces an existing one. The sections come in a fixed order:
        /// overview, slaves, cyclic tasks, input image, output image.
        /// </summary>
        private void Save(EcConfigDevice device, string filename)
        {
            var pdiFile = new StringBuilder();

            pdiFile.AppendLine("===========");
            pdiFile.AppendLine("Overview");
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine();
            pdiFile.AppendLine(String.Format("ByteAlignProcessImage ............ {0}", device.Settings.ByteAlignProcessImage));
            pdiFile.AppendLine(String.Format("ProcessImageFrameAlign ........... {0}", device.Settings.ProcessImageFrameAlign));
            pdiFile.AppendLine(String.Format("ProcessImageLayout ............... {0}", device.Settings.ProcessImageLayout));
            pdiFile.AppendLine(String.Format("WordAlignEthercatDatagrams ....... {0}", device.Settings.WordAlignEthercatDatagrams));
            pdiFile.AppendLine(String.Format("CyclicFrameLayout ................ {0}", device.Settings.CyclicFrameLayout));
            pdiFile.AppendLine(String.Format("RemoveDcNopCommand ............... {0}", device.Settings.RemoveDcNopCommand));
            pdiFile.AppendLine(String.Format("DcMode ........................... {0}", device.Settings.Dc.DcMode));
            pdiFile.AppendLine(String.Format("AddDcCommandsBeforePdCommands .... {0}", EcEniEngineDefaults.AddDcCommandsBeforeProcessDataCommands));
            pdiFile.AppendLine(String.Format("CompatibilityMode ................ {0}", EcEniEngineDefaults.CompatibilityMode));
            pdiFile.AppendLine(String.Format("CyclicTasks ...................... {0}", device.Settings.CyclicTasks.Count));
            pdiFile.AppendLine(String.Format("TraceVariables ................... {0}", device.Settings.TraceVariables.Count));
            pdiFile.AppendLine(String.Format("MasterSyncUnits .................. {0}", device.Settings.MasterSyncUnits.Count));
            pdiFile.AppendLine(String.Format("S2S CopyLinks .................... {0}", device.SlaveToSlaveCopyLinks.Count));
            // Totals the per-slave copy links across all slaves, unlike the line above, which
            // counts only the device-level list.
            pdiFile.AppendLine(String.Format("CopyLinks ........................ {0}", device.Slaves.Sum(s => s.Settings.SlaveToSlaveCopyLinks.Count)));
            // These three lines count slaves rather than sum values: each slave contributes 1 when
            // its flag holds, so three slaves with UseLrw set and two without print 3.
            pdiFile.AppendLine(String.Format("UseLrw ........................... {0}", device.Slaves.Sum(s => s.Settings.UseLrw ? 1 : 0)));
            pdiFile.AppendLine(String.Format("Groups ........................... {0}", device.Slaves.Sum(s => s.Settings.GroupSettings.GroupMemberCnt > 0 ? 1 : 0)));
            pdiFile.AppendLine(String.Format("Pinned Groups .................... {0}", device.Slaves.Sum(s => s.Settings.GroupSettings.PinGroup ? 1 : 0)));

            pdiFile.AppendLine();
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine("Slaves");
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine();

            foreach (var slave in device.Slaves)
            {
                pdiFile.AppendLine(slave.Settings.CustomName);
                pdiFile.AppendLine("  Settings:");
                pdiFile.AppendLine(String.Format("    PhysAddr:    {0}", slave.Settings.PhysAddr));
                pdiFile.AppendLine(String.Format("    AutoIncAddr: {0}", slave.Dependency.AutoIncrementAddress));

                // Indices come from IndexOf, which returns the first matching entry, so each
                // printed index is the entry's position as long as the list holds no repeated
                // reference.
                foreach (var txLayout in slave.Dependency.ProcessData.SendLayout)
                {
                    pdiFile.AppendLine(String.Format("  SendLayout[{0}]", slave.Dependency.ProcessData.SendLayout.IndexOf(txLayout)));
                    pdiFile.AppendLine(String.Format("    BitStart:  {0}", txLayout.BitStart));
                    pdiFile.AppendLine(String.Format("    BitLength: {0}", txLayout.BitLength));
                }

                foreach (var rxLayout in slave.Dependency.ProcessData.RecvLayout)
                {
                    pdiFile.AppendLine(String.Format("  RecvLayout[{0}]", slave.Dependency.ProcessData.RecvLayout.IndexOf(rxLayout)));
                    pdiFile.AppendLine(String.Format("    BitStart:  {0}", rxLayout.BitStart));
                    pdiFile.AppendLine(String.Format("    BitLength: {0}", rxLayout.BitLength));
                }

                // FMMU setup is recognised only by an init-command comment that begins with "set
                // fmmu "; the Data of those commands is decoded below and must hold at least eight
                // bytes.
                var fmmus = slave.Dependency.InitCommands.Where(c => c.Comment != null && c.Comment.StartsWith("set fmmu ")).ToList();
                if (fmmus.Count > 0)
                {
                    pdiFile.AppendLine("  Fmmus:");
                    foreach (var c in fmmus)
                    {
                        // Bytes 0 to 3 form a little-endian logical address and bytes 4 to 5 a
                        // little-endian length; Data starting 00 10 00 00 40 00 prints as
                        // 0x00001000 and 64.
                        var logAddr = ((uint)c.Data[3] << 24) | ((uint)c.Data[2] << 16) | ((uint)c.Data[1] << 8) | c.Data[0];
                        var logLen = ((uint)c.Data[5] << 8) | c.Data[4];
                        var logStartBit = c.Data[6];
                        var logEndBit = c.Data[7];
                        pdiFile.AppendLine(String.Format("    Fmmu[{0}]", fmmus.IndexOf(c)));
                        pdiFile.AppendLine(String.Format("      Comment:             {0}", c.Comment != null ? c.Comment : "-"));
                        pdiFile.AppendLine(String.Format("      LogicalStartAddress: 0x{0:X8}", logAddr));
                        pdiFile.AppendLine(String.Format("      ByteLength:          {0}", logLen));
                        pdiFile.AppendLine(String.Format("      LogicalStartBit:     {0}", logStartBit));
                        pdiFile.AppendLine(String.Format("      LogicalEndBit:       {0}", logEndBit));

                    }
                }
            }

            pdiFile.AppendLine();
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine("CyclicTasks");
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine();

            foreach (var cyclicTask in device.Dependency.CyclicTasks)
            {
                // A task without settings or without a TaskId is listed as task "0".
                var taskid = cyclicTask.Settings != null && cyclicTask.Settings.TaskId != null ? cyclicTask.Settings.TaskId : "0";

                pdiFile.AppendLine(String.Format("Task: {0}", taskid));
                foreach (var frame in cyclicTask.Frames)
                {
                    pdiFile.AppendLine(String.Format("  Frame[{0}]", cyclicTask.Frames.IndexOf(frame)));
                    foreach (var command in frame.Commands)
                    {
                        pdiFile.AppendLine(String.Format("    Cmd[{0}]", frame.Commands.IndexOf(command)));

                        // Searches the master sync units reached through the process image's
                        // configuration for the first one that holds this exact command; a command
                        // outside every sync unit gets no MSU line.
                        EcDependencyMasterSyncUnit msu = device.Dependency.ProcessImage.Configuration.Dependency.MasterSyncUnits.FirstOrDefault(m =>
                         m.Commands.Any(c => c.Command == command));
                        if (msu != null)
                        {
                            pdiFile.AppendLine(String.Format("      MSU Id:     {0} {1}", msu.Settings.SyncUnitId, msu.Settings.Name));
                        }

                        // Each state is followed by ", ", so two states print as "A, B, " and an
                        // empty list prints nothing after the label.
                        pdiFile.AppendLine(String.Format("      State:      {0}", command.State.Aggregate("", (c, e) => { return c + e.ToString() + ", "; })));
                        pdiFile.AppendLine(String.Format("      Comment:    {0}", command.Comment ?? ""));
                        pdiFile.AppendLine(String.Format("      Cmd:        {0}", command.Cmd));
                        // Null addresses print as zero because GetValueOrDefault substitutes the
                        // default of the underlying type.
                        pdiFile.AppendLine(String.Format("      Addr:       0x{0:X8}", command.Addr.GetValueOrDefault()));
                        pdiFile.AppendLine(String.Format("      Ado:        0x{0:X4}", command.Ado.GetValueOrDefault()));
                        pdiFile.AppendLine(String.Format("      Adp:        0x{0:X4}", command.Adp.GetValueOrDefault()));
                        pdiFile.AppendLine(String.Format("      DataLength: {0}", command.DataLength));
                        pdiFile.AppendLine(String.Format("      Cnt:        {0}", command.Cnt));
                        pdiFile.AppendLine(String.Format("      InputOffs:  {0}", command.InputOffs));
                        pdiFile.AppendLine(String.Format("      OutputOffs: {0}", command.OutputOffs));
                        if (command.CopyInfos.Count > 0)
                        {
                            pdiFile.AppendLine("      CopyInfo:");
                            foreach (var copy in command.CopyInfos)
                            {
                                pdiFile.AppendLine(String.Format("        Src={0,4} Dst={1,4} Size={2,4}", copy.SrcBitOffs, copy.DstBitOffs, copy.BitSize));
                            }
                        }
                    }
                }
            }

            pdiFile.AppendLine();
            pdiFile.AppendLine("===========");
            // The input and output tables share one helper and differ only in the EcPdoType
            // passed, with the byte size of each image given in its heading.
            pdiFile.AppendLine(String.Format("ProcessImage (IN, {0} bytes)", device.Dependency.ProcessImage.GetImageInByteSize()));
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine();

            GenerateProcessImageXml(device.Dependency.ProcessImage, EcPdoType.EInput, pdiFile);

            pdiFile.AppendLine();
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine(String.Format("ProcessImage (OUT, {0} bytes)", device.Dependency.ProcessImage.GetImageOutByteSize()));
            pdiFile.AppendLine("===========");
            pdiFile.AppendLine();

            GenerateProcessImageXml(device.Dependency.ProcessImage, EcPdoType.EOutput, pdiFile);

            File.WriteAllText(filename, pdiFile.ToString());
        }

        /// <summary>
        /// Writes one row per variable that GenerateVariables returns for the given direction: the
        /// bit offset right-aligned in 7 columns, the bit length in 6, then the name. The header
        /// row uses the same format string so its labels line up with the values.
        /// </summary>
        private void GenerateProcessImageXml(EcDependencyProcessImage processImage, EcPdoType type, StringBuilder pdiFile)
        {
            List<EcDependencyProcessImage.Variable> variables = processImage.GenerateVariables(type);

            pdiFile.AppendLine(String.Format("{1,7} {2,6} {0}", "Name", "BitOffs", "BitLen"));
            foreach (var variable in variables)
            {
                pdiFile.AppendLine(String.Format("{1,7} {2,6} {0}", variable.Name, variable.BitOffs, variable.BitLen));
            }
        }
    }
}
