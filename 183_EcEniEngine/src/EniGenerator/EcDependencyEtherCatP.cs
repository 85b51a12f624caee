using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Estimates supply (Us) and peripheral (Up) voltages and currents per slave along each chain
    /// fed from one supply. The results are stored on each slave's dependency object.
    /// </summary>
    class EcDependencyEtherCatP
    {
        public double ActualVoltageUs { get; set; }
        public double ActualVoltageUp { get; set; }
        public double ActualCurrentUs { get; set; }
        public double DisplayCurrentUs { get; set; }
        public double ActualCurrentUp { get; set; }
        public double DisplayCurrentUp { get; set; }
        /// <summary>
        /// Runs once per supply slave, so a device with several supplies yields one chain per
        /// supply. Chains are handled in the order of configDevice.Slaves.
        /// </summary>
        public static void Calculate(EcConfigDevice configDevice)
        {
            //create a list of all power supplies
            List<EcConfigSlave> powerSupplySlaves = configDevice.Slaves.Where(slave => slave.Information.PowerSupplyUs == true).ToList(); ;

            //iterate over all power supplies
            foreach (EcConfigSlave supplySlave in powerSupplySlaves)
            {
                //create a list of all slaves that are currently powered by the current power supply
                List<EcConfigSlave> powerSuppliedSlaves = new List<EcConfigSlave>();
                // This relies on configDevice.Slaves being in cable order: a chain is the supply
                // followed by the EtherCatp slaves after it, up to the next slave that is not one.
                foreach (EcConfigSlave slave in configDevice.Slaves)
                {
                    //all slaves (incl. the supply) get added to the list
                    if (slave.Settings.PhysAddr == supplySlave.Settings.PhysAddr)
                    {
                        // The supply always comes first in the list, so index 0 holds the supply
                        // and its UserVoltageUs/Up is read as the source voltage.
                        powerSuppliedSlaves.Add(slave);
                    }
                    //or if there are already slaves added, all slaves that are EtherCatp Devices get added
                    else if (powerSuppliedSlaves.Count >= 1)
                    {
                        if (slave.Information.EtherCatpSupported == true && slave.Information.PowerSupplyUs == false)
                        {
                            powerSuppliedSlaves.Add(slave);
                        }
                        //if there are slaves and a slave is no EtherCatp Device -> the slave is a power supply and ends the list
                        else
                        {
                            // The break ends the scan at the first non-EtherCatp slave or the next
                            // supply. Slaves after it belong to another chain or to none.
                            break;
                        }
                    }
                }
                //calculate the necessary input voltage by iteration
                double deviation = CalculateVoltageUs(powerSuppliedSlaves, true); //first iteration for prechecks and to get good initial value, returns deviation after calculation
                // Zero means the first pass saw the voltage collapse. Iterating would not
                // converge, so the zeroed values from that pass are kept.
                if (!deviation.Equals(0)) //precheck (0 if the voltage has dropped)
                {
                    // Each pass recomputes the currents from the voltages of the previous pass. It
                    // stops once the last slave's voltage moved by 0.01 V or less, in either
                    // direction.
                    do //from this point precise value calculation is performed
                    {
                        deviation = CalculateVoltageUs(powerSuppliedSlaves, false);
                    } while (Math.Abs(deviation) > 0.01);
                }
                //input voltage has been calculated now and all slaves in the list have been handled 

                //repeat this procedure for all slaves in the upstream direction
                deviation = CalculateVoltageUp(powerSuppliedSlaves, true);
                if (!deviation.Equals(0))
                {
                    do
                    {
                        deviation = CalculateVoltageUp(powerSuppliedSlaves, false);
                    } while (Math.Abs(deviation) > 0.01);
                }
                //all slaves in the network have been handled after this point
            }//all power supplies have been handled after this point
        }
        
        /// <summary>
        /// Makes one fixed-point pass over a chain whose first entry is the supply. It returns the
        /// change in the last slave's voltage since the previous pass, or 0 if the voltage fell
        /// below zero anywhere. A pass only converges if it is repeated.
        /// </summary>
        public static double CalculateVoltageUs(List<EcConfigSlave> suppliedSlaves, bool firstTime)
        {
            bool voltageDropsUs = false;
            // This reads element 0 without a check, so an empty list throws. Calculate never
            // passes an empty list, because the supply is always added.
            double userVoltageUs = suppliedSlaves[0].Information.UserVoltageUs;

            //first iteration, set the voltage in all slaves
            if (firstTime)
            {
                // Seeding every slave with the supply voltage gives the power calculation below a
                // nonzero divisor on the first pass.
                foreach (EcConfigSlave slave in suppliedSlaves)
                {
                    slave.Dependency.EtherCatP.ActualVoltageUs = userVoltageUs;
                }
            }
            //start iteration by calculating all currents in all slaves
            double load = 0;
            // The order of this loop does not change any result, because each slave's current
            // depends only on its own voltage from the last pass.
            foreach (EcConfigSlave slave in suppliedSlaves.AsEnumerable<EcConfigSlave>().Reverse())
            {
                //power supply passes it through current
                if (slave.Information.PowerSupplyUs)
                {
                    // The supply slave only adds its own CurrentUs. It is not converted from
                    // power, so its voltage is not used here.
                    slave.Dependency.EtherCatP.ActualCurrentUs = slave.Information.CurrentUs;
                }
                else
                {
                    if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.ESwRegulator)
                    {
                        // The load is taken as power. The own current is scaled to a 24 V
                        // equivalent, so 0.1 A with LoadUs 2 gives 24*0.1+2 = 4.4 W.
                        load = 24 * slave.Information.CurrentUs + slave.Information.LoadUs; //can't include efficiency factor, results in different load with lower current seen in next slave, must give a real value
                    }
                    else if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.ELdo)
                    {
                        // Here LoadUs acts as a current, so the power grows with the local
                        // voltage: 0.5 A at 23 V adds 11.5 W.
                        load = 24 * slave.Information.CurrentUs + slave.Information.LoadUs * slave.Dependency.EtherCatP.ActualVoltageUs;
                    }
                    else if (slave.Information.CurrentTypeUs == EcInfoSlave.CurrentTypes.EResistor)
                    {
                        if (slave.Information.LoadUs != 0)
                        {
                            // Here LoadUs acts as a resistance, giving power V²/R: 24 V across 48
                            // Ω adds 12 W. A zero value is read as no resistive load, which avoids
                            // dividing by zero.
                            load = 24 * slave.Information.CurrentUs + slave.Dependency.EtherCatP.ActualVoltageUs * slave.Dependency.EtherCatP.ActualVoltageUs / slave.Information.LoadUs;
                        }
                        else
                        {
                            load = 24 * slave.Information.CurrentUs;
                        }
                    }
                    // Current is power divided by the local voltage. If a slave sits at 0 V from a
                    // collapsed pass, this gives infinity or NaN, and that value carries into the
                    // sum.
                    slave.Dependency.EtherCatP.ActualCurrentUs = load / slave.Dependency.EtherCatP.ActualVoltageUs;
                }
            }
            //all currents are calculated, calculate sum over all currents
            double sumCurrentUs = suppliedSlaves.Sum(slave => slave.Dependency.EtherCatP.ActualCurrentUs);
            //currents don't change through the network -> according to ohm you can calculate the voltage drop over the line from slave to slave
            EcConfigSlave prevSlave = null;
            double portResistance = 0;
            double cableResistance_temp;
            double prevVoltageUs = 0;
            // This walks the chain from the supply outward. The voltage at each slave is the
            // previous voltage minus the remaining downstream current times the link resistance.
            foreach (EcConfigSlave slave in suppliedSlaves)
            {
                //bus has broken once or current is negative because of unphysical load values
                if (voltageDropsUs == true)
                {
                    // Once a slave has collapsed, every slave after it is shown as dead, at 0 V
                    // and 0 A.
                    slave.Dependency.EtherCatP.ActualVoltageUs = 0;
                    slave.Dependency.EtherCatP.DisplayCurrentUs = 0;
                    prevSlave = slave;
                }
                //power supply
                else if (slave.Information.PowerSupplyUs)
                {
                    //calculate the voltage drop over the internal lines resistance
                    double supplyLineResistance = 0;
                    // The supply feed resistance is length/cross-section*0.035. For example, 10 m
                    // on 2.5 mm² gives 0.14 Ω. An unlisted gauge string, like "0 [mm²]", adds no
                    // drop.
                    switch (slave.Information.WireGauge)
                    {
                        case "0 [mm²]":
                            break;
                        case "0.75 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 0.75 * 0.035;
                            break;
                        case "1 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 1 * 0.035;
                            break;
                        case "1.5 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 1.5 * 0.035;
                            break;
                        case "2.5 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 2.5 * 0.035;
                            break;
                        case "4 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 4 * 0.035;
                            break;
                        case "6 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 6 * 0.035;
                            break;
                        case "10 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 10 * 0.035;
                            break;
                        case "16 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 16 * 0.035;
                            break;
                    }
                    slave.Dependency.EtherCatP.ActualVoltageUs = userVoltageUs - sumCurrentUs * supplyLineResistance;
                    slave.Dependency.EtherCatP.DisplayCurrentUs = sumCurrentUs;
                    // The remaining current is reduced by the supply's own current before it flows
                    // into the next slave.
                    sumCurrentUs -= slave.Information.CurrentUs;
                    prevSlave = slave;
                }
                //ordinary slave
                else
                {
                    //regular line corresponds to 1m of the supply line -> calc voltage drop according to ohm (from actualCurrent of the previous slave)
                    if (prevSlave != null)
                    {
                        // The outgoing port resistance comes from the neighbour upstream. If the
                        // port is not B, C or D, the value from the last slave handled is kept.
                        switch (slave.Settings.PreviousPort.Port)//calculate inboundResistances
                        {
                            case EcPortNumber.EPortB:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortB].ResistanceUs;
                                break;
                            case EcPortNumber.EPortC:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortC].ResistanceUs;
                                break;
                            case EcPortNumber.EPortD:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortD].ResistanceUs;
                                break;
                        }
                        //calculate cable resistance
                        if (slave.Information.WireGauge.Contains("22"))
                        {
                            cableResistance_temp = 0.11 * slave.Information.WireLength;
                        }
                        else
                        {
                            cableResistance_temp = 0.175 * slave.Information.WireLength;
                        }
                        double resistance = slave.Information.Ports[(int)EcPortNumber.EPortA].ResistanceUs + portResistance + cableResistance_temp;
                        // This keeps the voltage from the last pass so the change can be returned
                        // as the convergence measure.
                        prevVoltageUs = slave.Dependency.EtherCatP.ActualVoltageUs;
                        slave.Dependency.EtherCatP.ActualVoltageUs = prevSlave.Dependency.EtherCatP.ActualVoltageUs - sumCurrentUs * resistance;
                        // A negative voltage means the chain cannot carry this load. The voltage
                        // is clamped to 0 and every later slave is marked dead.
                        if (slave.Dependency.EtherCatP.ActualVoltageUs < 0)
                        {//voltageDrop
                            slave.Dependency.EtherCatP.ActualVoltageUs = 0;
                            slave.Dependency.EtherCatP.DisplayCurrentUs = 0;
                            prevSlave = slave;
                            voltageDropsUs = true;;
                        }
                        else
                        {//standard case
                            // For example, if this slave was at 22.40 V and is now at 22.38 V,
                            // this holds 0.02. Only the value from the last reached slave is
                            // returned.
                            prevVoltageUs = prevVoltageUs - slave.Dependency.EtherCatP.ActualVoltageUs;
                            slave.Dependency.EtherCatP.DisplayCurrentUs = sumCurrentUs;
                            sumCurrentUs = sumCurrentUs - slave.Dependency.EtherCatP.ActualCurrentUs;
                            prevSlave = slave;
                        }
                    }
                }
            }            
            return voltageDropsUs ? 0 : prevVoltageUs;
        }

        /// <summary>
        /// This is the same scheme as CalculateVoltageUs for the peripheral rail. Here the supply
        /// is not treated separately in the current loop, and its current is zeroed on the first
        /// pass.
        /// </summary>
        public static double CalculateVoltageUp(List<EcConfigSlave> suppliedSlaves, bool firstTime)
        {
            bool voltageDropsUp = false;
            double userVoltageUp = suppliedSlaves[0].Information.UserVoltageUp;

            //first iteration, set the voltage in all slaves
            if (firstTime)
            {
                foreach (EcConfigSlave slave in suppliedSlaves)
                {
                    slave.Dependency.EtherCatP.ActualVoltageUp = userVoltageUp;
                    slave.Dependency.EtherCatP.ActualCurrentUp = 0;
                }
            }
            //start iteration by calculating all currents in all slaves
            double load = 0;
            foreach (EcConfigSlave slave in suppliedSlaves.AsEnumerable<EcConfigSlave>().Reverse())
            {
                if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.ESwRegulator)
                {
                    // For a switching regulator, LoadUp is used directly as power, with no 24
                    // V-scaled own current as on the Us rail.
                    load = slave.Information.LoadUp;
                }
                else if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.ELdo)
                {
                    // For an LDO, LoadUp acts as a current, so the power is LoadUp times the local
                    // Up voltage.
                    load = slave.Information.LoadUp * slave.Dependency.EtherCatP.ActualVoltageUp;
                }
                else if (slave.Information.CurrentTypeUp == EcInfoSlave.CurrentTypes.EResistor)
                {
                    if (slave.Information.LoadUp != 0)
                    {
                        // For a resistor, LoadUp acts as a resistance, giving power V²/R. A zero
                        // value is treated as no load.
                        load = slave.Dependency.EtherCatP.ActualVoltageUp * slave.Dependency.EtherCatP.ActualVoltageUp / slave.Information.LoadUp;
                    }
                    else
                    {
                        load = 0;
                    }
                }
                
                // This is computed for the supply too, so the supply's own Up load counts toward
                // the chain total.
                slave.Dependency.EtherCatP.ActualCurrentUp = load / slave.Dependency.EtherCatP.ActualVoltageUp;
            }
            //all currents are calculated, calculate sum over all currents
            double sumCurrentUp = suppliedSlaves.Sum(slave => slave.Dependency.EtherCatP.ActualCurrentUp);
            //currents don't change through the network -> according to ohm you can calculate the voltage drop over the line from slave to slave
            EcConfigSlave prevSlave = null;
            double portResistance = 0;
            double nextVoltageUp = 0;
            double cableResistance_temp;
            foreach (EcConfigSlave slave in suppliedSlaves)
            {
                //bus has broken once or current is negative because of unphysical load values
                if (voltageDropsUp == true)
                {
                    slave.Dependency.EtherCatP.ActualVoltageUp = 0;
                    slave.Dependency.EtherCatP.DisplayCurrentUp = 0;
                }
                //power supply
                else if (slave.Information.PowerSupplyUp == true)
                {
                    //calculate the voltage drop over the internal lines resistance
                    double supplyLineResistance = 0;
                    // The supply feed resistance uses the same table as the Us rail: length /
                    // cross-section * 0.035.
                    switch (slave.Information.WireGauge)
                    {
                        case "0 [mm²]":
                            break;
                        case "0.75 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 0.75 * 0.035;
                            break;
                        case "1 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 1 * 0.035;
                            break;
                        case "1.5 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 1.5 * 0.035;
                            break;
                        case "2.5 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 2.5 * 0.035;
                            break;
                        case "4 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 4 * 0.035;
                            break;
                        case "6 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 6 * 0.035;
                            break;
                        case "10 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 10 * 0.035;
                            break;
                        case "16 [mm²]":
                            supplyLineResistance = slave.Information.WireLength / 16 * 0.035;
                            break;
                    }
                    slave.Dependency.EtherCatP.ActualVoltageUp = userVoltageUp - sumCurrentUp * supplyLineResistance;
                    slave.Dependency.EtherCatP.DisplayCurrentUp = sumCurrentUp;
                    // The remaining current is reduced by the supply's own current before it flows
                    // into the next slave.
                    sumCurrentUp -= slave.Dependency.EtherCatP.ActualCurrentUp;
                    prevSlave = slave;
                }
                //ordinary slave
                else
                {
                    //regular line corresponds to 1m of the supply line -> calc voltage drop according to ohm (from actualCurrent of the previous slave)
                    if (prevSlave != null)
                    {
                        // The outgoing port Up resistance comes from the upstream neighbour. For
                        // any other port, the previous value is reused.
                        switch (slave.Settings.PreviousPort.Port)
                        {
                            case EcPortNumber.EPortB:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortB].ResistanceUp;
                                break;
                            case EcPortNumber.EPortC:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortC].ResistanceUp;
                                break;
                            case EcPortNumber.EPortD:
                                portResistance = prevSlave.Information.Ports[(int)EcPortNumber.EPortD].ResistanceUp;
                                break;
                        }
                        //calculate cable resistance
                        if (slave.Information.WireGauge.Contains("22"))
                        {
                            cableResistance_temp = 0.11 * slave.Information.WireLength;
                        }
                        else
                        {
                            cableResistance_temp = 0.175 * slave.Information.WireLength;
                        }
                        double resistance = slave.Information.Ports[(int)EcPortNumber.EPortA].ResistanceUp + portResistance + cableResistance_temp;
                        // This keeps the voltage from the last pass for the convergence measure
                        // that is returned.
                        nextVoltageUp = slave.Dependency.EtherCatP.ActualVoltageUp;
                        slave.Dependency.EtherCatP.ActualVoltageUp = prevSlave.Dependency.EtherCatP.ActualVoltageUp - sumCurrentUp * resistance;
                        if (slave.Dependency.EtherCatP.ActualVoltageUp < 0)
                        {//voltageDrop
                            slave.Dependency.EtherCatP.ActualVoltageUp = 0;
                            slave.Dependency.EtherCatP.DisplayCurrentUp = 0;
                            // After a collapse, prevSlave stays on the last live slave, and every
                            // later slave is forced to 0 by the first branch.
                            voltageDropsUp = true;
                        }
                        else
                        {//standard case
                            nextVoltageUp = nextVoltageUp - slave.Dependency.EtherCatP.ActualVoltageUp;
                            slave.Dependency.EtherCatP.DisplayCurrentUp = sumCurrentUp;
                            sumCurrentUp = sumCurrentUp - slave.Dependency.EtherCatP.ActualCurrentUp;
                            prevSlave = slave;
                        }

                    }
                    
                }
            }
            return voltageDropsUp ? 0 : nextVoltageUp;
        }
    }
}
