using System;
using System.Linq;
using System.Collections.Generic;

namespace EcEniEngine
{
    /// <summary>
    /// This class implements the calculation of the power supply situation of an EtherCAT segment
    /// </summary>
    internal class EcDependencyEtherCatP
    {
    
        #region Calculation of power situation

        /// <summary>
        /// Calculates power dependencies for the whole process image.
        /// </summary>
        /// <param name="processImage">the process image</param>
        public void Calculate(EcDependencyProcessImage processImage)
        {
            // loop through all power supply EtherCAT Terminals (EL9510, EL9410)
            foreach (var suppliedEtherCatSegment in processImage.Configuration.Slaves.Where(slave => slave.Information.PowerSupplyUs).ToList())
            {
                // Collects the supply terminal itself plus the EtherCAT P slaves that follow it in
                // configuration order.
                var suppliedSlaves = new List<EcConfigSlave>();

                // loop through all slaves of the EtherCAT segment suppliedEtherCatSegment
                foreach (var slave in processImage.Configuration.Slaves)
                {
                    // The supply terminal is matched by physical address, so it is always the
                    // first entry of the list.
                    if (slave.Settings.PhysAddr == suppliedEtherCatSegment.Settings.PhysAddr)
                    {
                        suppliedSlaves.Add(slave);
                    }
                    else
                    {
                        // Slaves before the supply terminal are skipped until the terminal has
                        // been found.
                        if (suppliedSlaves.Count < 1)
                        {
                            continue;
                        }

                        // exit loop if the slave is not an EtherCAT P slave or if it is a power supply slave
                        if ((!slave.Information.EtherCatpSupported) || (slave.Information.PowerSupplyUs))
                        {
                            // The segment ends at the first slave that is not EtherCAT P capable
                            // or that is itself a supply, so that supply starts its own segment.
                            break;
                        }

                        suppliedSlaves.Add(slave);
                    }
                }

                // The first pass seeds every slave with the source voltage; later passes reuse the
                // voltages of the previous pass.
                var ret = CalculateVoltageUs(suppliedSlaves, true);

                // A result of exactly 0 means either a voltage breakdown or no voltage change, and
                // no iteration is run then.
                if (!ret.Equals(0))
                {
                    do
                    {
                        // Repeats until the voltage change of the last computed slave is 0.01 or
                        // less; a breakdown returns 0 and also ends the loop.
                        ret = CalculateVoltageUs(suppliedSlaves, false);
                    } while (Math.Abs(ret) > 0.01);
                }

                // The Up potential is solved independently of Us, using the same iteration scheme.
                ret = CalculateVoltageUp(suppliedSlaves, true);

                if (!ret.Equals(0))
                {
                    do
                    {
                        ret = CalculateVoltageUp(suppliedSlaves, false);
                    } while (Math.Abs(ret) > 0.01);
                }
            }
        }
    
        /// <summary>
        /// Calculates all the different voltages and currents, starting from the power source 
        /// going straight backwards in the direction of the supplied slaves.
        /// Calculation of the voltages and currents for the potential drop (supply system) are done
        /// </summary>
        /// <param name="suppliedSlaves">list of slaves</param>
        /// <param name="firstTime">indicates if function is called for the first time</param>
        /// <returns></returns>
        public double CalculateVoltageUs(List<EcConfigSlave> suppliedSlaves, bool firstTime)
        {
            // Set once a slave's voltage falls below zero; every slave after it is then forced to
            // 0 V and 0 A.
            var utDead = false;


            // store the user voltage of the power source
            var userVoltageUs = suppliedSlaves[0].Information.UserVoltageUs;


            // Only the first pass overwrites the voltages, because the load currents below depend
            // on the voltages of the previous pass.
            if (firstTime)
            {
                foreach (var slave in suppliedSlaves)
                {
                    slave.Dependency.ActualVoltageUs = userVoltageUs;
                }
            }


            // loop: calculate the actual current for each slave

            var tmpSlaveLoadCurrent = 0.0;

            // Currents are computed from the far end back toward the source; each step uses only
            // the slave's own values.
            foreach (var slave in suppliedSlaves.AsEnumerable().Reverse().ToList())
            {
                // current of the power source is the maximum of all slaves directly connected to the power supply system
                if (slave.Information.PowerSupplyUs)
                {
                    // A supply slave takes its configured current directly and skips the load
                    // model.
                    slave.Dependency.ActualCurrentUs = slave.Information.CurrentUs;
                    continue;
                }

                if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.EPower)
                {
                    // Power-type load: the current is P/U, where P = 24 V * CurrentUs + LoadUs,
                    // e.g. (24*0.1+2.4)/24 = 0.2 A.
                    tmpSlaveLoadCurrent = 24 * slave.Information.CurrentUs + slave.Information.LoadUs;
                }

                // calculate the current for a slave with a LDO (Low Drop Out) as load
                else if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.ELdo)
                {
                    // LDO load: LoadUs is multiplied by the voltage, so after the division by the
                    // voltage it contributes a constant current.
                    tmpSlaveLoadCurrent = 24 * slave.Information.CurrentUs + slave.Information.LoadUs * slave.Dependency.ActualVoltageUs;
                }

                // calculate the current for a slave with a resistance as load
                else if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.EResistor)
                {
                    // Resistor load: LoadUs is treated as ohms (U²/R), and a zero resistance is
                    // left out so there is no division by zero.
                    tmpSlaveLoadCurrent = (slave.Information.LoadUs == 0) ? 24 * slave.Information.CurrentUs : 24 * slave.Information.CurrentUs + slave.Dependency.ActualVoltageUs * slave.Dependency.ActualVoltageUs / slave.Information.LoadUs;
                }

                // Divides by the previous voltage; a slave left at 0 V after a breakdown gives an
                // infinite or NaN current on the next pass.
                slave.Dependency.ActualCurrentUs = (tmpSlaveLoadCurrent / slave.Dependency.ActualVoltageUs);
            }

            // the complete current flow through the supply system is equivalent to the sum of all actual currents
            
            var suppliedSystemCurrent = suppliedSlaves.Sum(slave => slave.Dependency.ActualCurrentUs);

            // Holds the upstream neighbour, which gives both the feeding voltage and the
            // resistance of the outgoing port.
            EcConfigSlave tmpSlave = null;

            var powerCableCurrent = 0.0;
            var tmpVoltage = 0.0;

            // loop: calculate the actual voltage for each slave, starting from the power source

            foreach (var slave in suppliedSlaves)
            {
                // loop is running even if we have voltage breakdown because of all slaves to have actual voltage set to 0 to avoid mistakes
                if (utDead)
                {
                    slave.Dependency.ActualVoltageUs = 0;
                    slave.Dependency.DisplayCurrentUs = 0;
                    // The upstream reference keeps advancing even while the voltage has collapsed.
                    tmpSlave = slave;

                    continue;
                }

                // voltage of the power source is permanent (no dependency to the actual voltage)
                if (slave.Information.PowerSupplyUs)
                {
                    // An unknown or "0 [mm²]" gauge leaves the feed cable resistance at zero, so
                    // there is no drop.
                    var resistance = 0.0;

                    // calculate the resistance of the cable
                    switch (slave.Information.WireGauge)
                    {
                        case "0.75 [mm²]":
                            // Resistance = length / cross-section * 0.035, e.g. 10 / 1.5 * 0.035 ≈
                            // 0.233 Ω.
                            resistance = slave.Information.WireLength / 0.75 * 0.035;
                            break;

                        case "1 [mm²]":
                            resistance = slave.Information.WireLength / 1.0 * 0.035;
                            break;

                        case "1.5 [mm²]":
                            resistance = slave.Information.WireLength / 1.5 * 0.035;
                            break;

                        case "2.5 [mm²]":
                            resistance = slave.Information.WireLength / 2.5 * 0.035;
                            break;

                        case "4 [mm²]":
                            resistance = slave.Information.WireLength / 4.0 * 0.035;
                            break;

                        case "6 [mm²]":
                            resistance = slave.Information.WireLength / 6.0 * 0.035;
                            break;

                        case "10 [mm²]":
                            resistance = slave.Information.WireLength / 10.0 * 0.035;
                            break;

                        case "16 [mm²]":
                            resistance = slave.Information.WireLength / 16.0 * 0.035;
                            break;
                        case "0 [mm²]":
                            // already initialized
                            break;
                    }

                    // calculation of actual voltage as the user voltage minus voltage drop through the cable
                    slave.Dependency.ActualVoltageUs = userVoltageUs - suppliedSystemCurrent * resistance;

                    // display current is equal to supplied system current
                    slave.Dependency.DisplayCurrentUs = suppliedSystemCurrent;

                    // new supplied system current is the former supplied system current minus the current of the power source
                    suppliedSystemCurrent = suppliedSystemCurrent - slave.Information.CurrentUs;

                    // The supply's own configured current is subtracted before the downstream
                    // slaves are handled.
                    tmpSlave = slave;
                }

                else if (tmpSlave != null)
                {
                    // resistance of the port of the previous slave the slave is connected to
                    switch (slave.Settings.PreviousPort.Port)
                    {
                        case EcPortNumber.EPortB:
                            // Ports[1..3] map to ports B to D; on port A or any other value the
                            // resistance from the previous iteration is kept.
                            powerCableCurrent = tmpSlave.Information.Ports[1].ResistanceUs;
                            break;
                        case EcPortNumber.EPortC:
                            powerCableCurrent = tmpSlave.Information.Ports[2].ResistanceUs;
                            break;
                        case EcPortNumber.EPortD:
                            powerCableCurrent = tmpSlave.Information.Ports[3].ResistanceUs;
                            break;
                    }

                    // The "22" gauge cable scales with length, e.g. 0.11 * 5 = 0.55 Ω.
                    var cableResistance = 0.11 * slave.Information.WireLength;

                    if (!slave.Information.WireGauge.Contains("22"))
                    {
                        // Other gauges also scale with the length.
                        cableResistance = 0.175 * slave.Information.WireLength;
                    }

                    // The path resistance is this slave's input port plus the upstream output port
                    // plus the cable.
                    var powerAllCable = slave.Information.Ports[0].ResistanceUs + powerCableCurrent + cableResistance;
                    
                    // helper voltage
                    tmpVoltage = slave.Dependency.ActualVoltageUs;

                    // calculation of the actual voltage as the former actual voltage minus voltage drop through all required cables
                    slave.Dependency.ActualVoltageUs = tmpSlave.Dependency.ActualVoltageUs - suppliedSystemCurrent * powerAllCable;

                    // check for voltage breakdown 
                    if (slave.Dependency.ActualVoltageUs < 0)
                    {
                        // A negative result is clamped to 0 and marks every following slave as
                        // dead.
                        slave.Dependency.ActualVoltageUs = 0;
                        slave.Dependency.DisplayCurrentUs = 0;
                        tmpSlave = slave;

                        // This makes the method return 0, which stops the outer iteration.
                        utDead = true;

                        continue;
                    }

                    // calculation of the voltage change
                    tmpVoltage = tmpVoltage - slave.Dependency.ActualVoltageUs;

                    // display current is equal to the present supplied system current
                    slave.Dependency.DisplayCurrentUs = suppliedSystemCurrent;

                    // new supplied system current is equal to the former supplied system current minus the actual current of the slave
                    suppliedSystemCurrent = suppliedSystemCurrent - slave.Dependency.ActualCurrentUs;

                    tmpSlave = slave;
                }
            }

            // check for voltage breakdown (returns 0 if utDead is true)

            if (utDead)
            {
                return 0;
            }

            // The voltage change of the last slave that was calculated, used by the caller as the
            // convergence measure.
            return tmpVoltage;
        }
         



        /// <summary>
        /// Calculates all the different voltages and currents, starting from the power source 
        /// going straight backwards in the direction of the supplied slaves.
        /// Dependencies are calculated for up potential
        /// </summary>
        /// <param name="suppliedSlaves">list of slaves</param>
        /// <param name="firstTime">indicates if function is called for the first time</param>
        /// <returns></returns>
        public double CalculateVoltageUp(List<EcConfigSlave> suppliedSlaves, bool firstTime)
        {
            // Unlike the Us pass, a slave is not clamped again after a breakdown here, and
            // tmpSlave stays on the last live slave.
            var utDead = false;

            // store the user voltage of the power source
            var userVoltageUp = suppliedSlaves[0].Information.UserVoltageUp;

            // Currents are also reset to 0 on the first pass, unlike the Us calculation.
            if (firstTime)
            {
                foreach (var slave in suppliedSlaves)
                {
                    slave.Dependency.ActualVoltageUp = userVoltageUp;
                    // The Up load models leave out the 24 V base term that the Us models use.
                    slave.Dependency.ActualCurrentUp = 0;
                }
            }

            // loop: calculate the actual current for each slave

            var tmpSlaveLoadCurrent = 0.0;

            // There is no supply special case here, so the supply slave's current also comes from
            // its load type.
            foreach (var slave in suppliedSlaves.AsEnumerable().Reverse().ToList())
            {
                // calculate the current for a slave with a load 

                if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.EPower)
                {
                    // Power load: the current is LoadUp divided by the voltage.
                    tmpSlaveLoadCurrent = slave.Information.LoadUp;
                }

                // calculate the current for a slave with a LDO (Low Drop Out) as load
                else if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.ELdo)
                {
                    tmpSlaveLoadCurrent = slave.Information.LoadUp * slave.Dependency.ActualVoltageUp;
                }

                // calculate the current for a slave with a resistance as load
                else if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.EResistor)
                {
                    // A zero resistance means no load current.
                    tmpSlaveLoadCurrent = (slave.Information.LoadUp == 0) ? 0 : slave.Dependency.ActualVoltageUp * slave.Dependency.ActualVoltageUp / slave.Information.LoadUp;
                }

                // A 0 V slave from an earlier breakdown leads to a division by zero here.
                slave.Dependency.ActualCurrentUp = tmpSlaveLoadCurrent / slave.Dependency.ActualVoltageUp;
            }


            // the complete current flow is equivalent to the sum of all actual currents

            var suppliedSystemCurrent = suppliedSlaves.Sum(slave => slave.Dependency.ActualCurrentUp);

            // Only a PowerSupplyUp slave starts the chain; until one is found, the other slaves
            // are not updated.
            EcConfigSlave tmpSlave = null;

            var powerCableCurrent = 0.0;
            var returnVoltage = 0.0;

            // loop: calculate the actual voltage for each slave, starting from the power source

            foreach (var slave in suppliedSlaves)
            {
                if (utDead)
                {
                    slave.Dependency.ActualVoltageUp = 0;
                    slave.Dependency.DisplayCurrentUp = 0;

                    continue;
                }

               
                // voltage of the power source is permanent (no dependency to the actual voltage)
                if (slave.Information.PowerSupplyUp)
                {
                    var resistance = 0.0;

                    // calculation of the resistance of the cable
                    switch (slave.Information.WireGauge)
                    {
                        case "0.75 [mm²]":
                            resistance = slave.Information.WireLength / 0.75 * 0.035;
                            break;

                        case "1 [mm²]":
                            resistance = slave.Information.WireLength / 1.0 * 0.035;
                            break;

                        case "1.5 [mm²]":
                            resistance = slave.Information.WireLength / 1.5 * 0.035;
                            break;

                        case "2.5 [mm²]":
                            resistance = slave.Information.WireLength / 2.5 * 0.035;
                            break;

                        case "4 [mm²]":
                            resistance = slave.Information.WireLength / 4.0 * 0.035;
                            break;

                        case "6 [mm²]":
                            resistance = slave.Information.WireLength / 6.0 * 0.035;
                            break;

                        case "10 [mm²]":
                            resistance = slave.Information.WireLength / 10.0 * 0.035;
                            break;

                        case "16 [mm²]":
                            resistance = slave.Information.WireLength / 16.0 * 0.035;
                            break;
                        case "0 [mm²]":
                            // already initialized
                            break;
                    }


                    // actual voltage is  user voltage minus voltage drop through the cable
                    slave.Dependency.ActualVoltageUp = userVoltageUp - suppliedSystemCurrent * resistance;

                    // display current is equal to the present supplied system current
                    slave.Dependency.DisplayCurrentUp = suppliedSystemCurrent;

                    // new supplied system current is the former supplied system current minus the current of the power source
                    suppliedSystemCurrent = suppliedSystemCurrent - slave.Dependency.ActualCurrentUp;

                    tmpSlave = slave;
                }

                else if (tmpSlave != null)
                {
                    // resistance of the port of the previous slave the slave is connected to
                    switch (slave.Settings.PreviousPort.Port)
                    {
                        case EcPortNumber.EPortB:
                            powerCableCurrent = tmpSlave.Information.Ports[1].ResistanceUp;
                            break;
                        case EcPortNumber.EPortC:
                            powerCableCurrent = tmpSlave.Information.Ports[2].ResistanceUp;
                            break;
                        case EcPortNumber.EPortD:
                            powerCableCurrent = tmpSlave.Information.Ports[3].ResistanceUp;
                            break;
                    }

                    // The same cable formula as Us: "22" scales with length, other gauges also
                    // scale with the length.
                    var cableResistance = 0.11 * slave.Information.WireLength;

                    if (!slave.Information.WireGauge.Contains("22"))
                    {
                        cableResistance = 0.175 * slave.Information.WireLength;
                    }

                    // resistance of the power path is sum of the slave, power cable and cable resistance
                    var powerAllCable = slave.Information.Ports[0].ResistanceUp + powerCableCurrent + cableResistance;

                    // help voltage
                    returnVoltage = slave.Dependency.ActualVoltageUp;

                    // calculation of the actual voltage as the former actual voltage minus voltage drop through all required cables
                    slave.Dependency.ActualVoltageUp = tmpSlave.Dependency.ActualVoltageUp - suppliedSystemCurrent * powerAllCable;

                    // check for voltage breakdown 
                    if (slave.Dependency.ActualVoltageUp < 0)
                    {
                        slave.Dependency.ActualVoltageUp = 0;
                        slave.Dependency.DisplayCurrentUp = 0;
                        
                        // tmpSlave is not advanced on a breakdown; the remaining slaves are zeroed
                        // by the check at the top of the loop.
                        utDead = true;
                    }

                    else
                    {
                        // calculation of the voltage change
                        returnVoltage = returnVoltage - slave.Dependency.ActualVoltageUp;

                        // display current is equal to the present supplied system current
                        slave.Dependency.DisplayCurrentUp = suppliedSystemCurrent;

                        // new supplied system current is equal to the former supplied system current minus the actual current of the slave
                        suppliedSystemCurrent = suppliedSystemCurrent - slave.Dependency.ActualCurrentUp;

                        tmpSlave = slave;
                    }
                }
            }


            // check for voltage breakdown (returnVoltage returns 0 if utDead is true)
            if (utDead)
            {
                return 0;
            }

            // The last computed voltage change; 0 is also returned on a breakdown.
            return returnVoltage;
        }
    #endregion
    }
}
