/*
 * Assigns each configured slave its dependency state in one pass, computes the process-data layout
 * through the shared calculators, and later lists the image variables for one direction. Generate
 * updates the master, then gives each slave an auto-increment address, a mailbox status bit and a
 * no-PDI update, and collects the slaves. Next it sets the reference clock, splits commands, sizes
 * sync units, calculates EtherCAT P, updates every slave with its PDI and patches working
 * counters, copy infos, trace variables and PDO sync units. GenerateVariables reads the slave list
 * that Generate filled, so it needs Generate to have run first.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    internal class EcPdiLayoutSimple : EcDependencyProcessImage
    {
        public EcPdiLayoutSimple(EcConfigDevice cfg)
            : base(cfg)
        {
        }


        /// <summary>
        /// Generation of process layout.
        /// </summary>
        /// <returns>Returns true if successful.</returns>
        public override bool Generate()
        {
            // The master dependency is updated first; its mailbox-state and EoE parts are
            // completed only at the very end, once the counts gathered in the slave loop are
            // known.
            EcDependencyEni dep = Configuration.Dependency;
            dep.Master.Update();


            // Update slaves.
            Int32 aiIdx = 0;
            // Two separate counters: mbStateBitCnt counts slaves whose ESI has a mailbox-state
            // FMMU and is handed to the master at the end, while mbStateBitAddr hands out
            // consecutive status bit addresses only to mailbox slaves configured for EMboxState
            // mode.
            UInt32 mbStateBitCnt = 0;
            UInt32 mbStateBitAddr = 0;
            UInt32 eoeVsBitCnt = 0;
            foreach (EcConfigSlave slave in Configuration.Slaves)
            {
                EcDependencySlave slaveDep = slave.Dependency;

                // Count the slaves with mailbox state.                
                if (EcInfoFmmu.LookupFirstOf(slave.Information.Fmmus, EcFmmuType.EMboxstate) != -1)
                {
                    mbStateBitCnt++;
                }

                // Count the slaves with EoE virtual switch port detection enabled.                
                if (slave.Information.MailboxSupported && slave.Information.Mailbox.Eoe != null && slave.Information.Mailbox.Eoe.VirtualSwitchPortEnabled)
                {
                    eoeVsBitCnt++;
                }

                if (!slaveDep.Configuration.Information.Invisible)
                {
                    // Visible slaves get descending auto-increment addresses by post-decrement, so
                    // the first gets 0, the second -1 and the third -2; invisible slaves are
                    // skipped and do not use up an address.
                    slaveDep.AutoIncrementAddress = aiIdx--;
                }
                slaveDep.UpdateNoPdi();

                if (slaveDep.Configuration.Information.MailboxSupported)
                {
                    if (slaveDep.Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EMboxState)
                    {
                        // Each EMboxState slave takes the next bit, e.g. 0, 1, 2 for three such
                        // slaves; other mailbox slaves get null so no old address remains, and
                        // slaves without mailbox support are left untouched.
                        slaveDep.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = mbStateBitAddr++;
                    }
                    else
                    {
                        slaveDep.Configuration.Dependency.Mailbox.Recv.StatusBitAddr = null;
                    }
                }

                // The dependency list is filled in configuration order, and the later steps and
                // GenerateVariables walk it in that order.
                Configuration.Dependency.Slaves.Add(slaveDep);
            }

            // Calculate input and output size for master and slave dependency object.
            EcDependencyDc.SetReferenceClock(Configuration);
            // Command splitting runs unless the layout feature EDisableCommandSplitting is set;
            // the sync-unit sizes are calculated after it in either case.
            if (!Configuration.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.EDisableCommandSplitting))
            {
                EcPdiCmdSplitting.SplitCommands(Configuration);
            }
            EcPdiMsu.CalculateSize(Configuration);

            // Calc and set EtherCat P.
            EcDependencyEtherCatP.Calculate(Configuration);

            // Update slave with pdi.
            foreach (EcDependencySlave slaveDep in Configuration.Dependency.Slaves)
            {
                // Update slave.
                slaveDep.UpdateWithPdi();
            }


            // Working counters, copy links and PDO sync units are finalized only after every slave
            // has its PDI; copy infos go through patching, duplicate filtering and merging in that
            // sequence.
            EcPdiWkc.RecalcWkc(Configuration);
            EcPdiCopyInfo.PatchCopyLinks(Configuration);
            EcPdiCopyInfo.FilterDuplicateCopyInfos(Configuration);
            EcPdiCopyInfo.MergeCopyInfos(Configuration);
            EcPdiS2SInCycle.PatchTraceVariables(Configuration);
            EcPdiMsu.PatchSyncUnitsOfPdos(Configuration);

            // Update master.
            dep.Master.UpdateMailboxStates(mbStateBitCnt);
            dep.Master.UpdateEoe(eoeVsBitCnt);


            // No path in this method returns false.
            return true;
        }


        /// <summary>
        /// Generates the variables list.
        /// </summary>
        /// <returns>
        /// A list of variables.
        /// </returns>
        public override List<Variable> GenerateVariables(EcPdoType type)
        {
            var varList = new List<Variable>();

            foreach (EcDependencySlave slaveDep in Configuration.Dependency.Slaves)
            {
                foreach (EcDependencyPdo pdo in slaveDep.ProcessData.PdoList)
                {
                    // Only PDOs of the requested direction are listed, and a PDO without an
                    // assigned sync manager (Sm unset) counts as unused and is skipped.
                    if (pdo.Information.Type != type)
                    {
                        continue;
                    }

                    // Just step if pdo is unused
                    if (!pdo.Information.Sm.HasValue)
                    {
                        continue;
                    }

                    GenerateVariablesOfPdo(pdo, varList);
                }
            }

            // Trace variables are listed only for the output direction, after all PDO variables,
            // with their bit offset taken from the dependency object.
            if (type == EcPdoType.EOutput)
            {
                foreach (EcDependencyTraceVariable traceVar in Configuration.Dependency.TraceVariables)
                {
                    var variable = new Variable
                                       {
                                           Name = traceVar.Settings.Name,
                                           Datatype = traceVar.Settings.DataType,
                                           BitLen = traceVar.Settings.BitSize,
                                           BitOffs = traceVar.BitOffset
                                       };

                    varList.Add(variable);
                }
            }

            foreach (EcDependencySlave slaveDep in Configuration.Dependency.Slaves)
            {
                foreach (EcDependencyVariableAlias alias in slaveDep.AliasList)
                {
                    var isOutput = type == EcPdoType.EOutput;

                    // Aliases come last and are matched on IsOutput: for EOutput only output
                    // aliases, for any other type only non-output aliases; so the result order is
                    // PDO variables, trace variables, aliases.
                    if ((isOutput && alias.Information.IsOutput) || (!isOutput && !alias.Information.IsOutput))
                    {
                        var variable = new Variable
                                           {
                                               Name = alias.Name,
                                               Datatype = alias.Information.DataType,
                                               BitLen = alias.Information.BitSize,
                                               BitOffs = alias.Offset
                                           };

                        varList.Add(variable);
                    }
                }
            }

            return varList;
        }
    }
}
