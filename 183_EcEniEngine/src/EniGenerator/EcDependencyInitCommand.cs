using System;
using System.Collections.Generic;
using EcEniEngine.Xml.Esi;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// InitCmd container class providing mechanisms to generate/process ENI InitCmds
    /// </summary>
    internal class EcDependencyInitCommand
    {
        #region CONSTANTS

        /// <summary>
        /// Marks an invalid address.
        /// </summary>
        public const int InvalidAddr = -1;

        /// <summary>
        /// AL init state.
        /// </summary>
        public const byte AlctlInitMask = 0x01;

        /// <summary>
        /// AL preop state.
        /// </summary>
        public const byte AlctlPreopMask = 0x02;

        /// <summary>
        /// AL Protocol type 'bootstrap'.
        /// </summary>
        public const byte AlctlBootMask = 0x03;

        /// <summary>
        /// AL safeop state.
        /// </summary>
        public const byte AlctlSafeopMask = 0x04;

        /// <summary>
        /// AL op state.
        /// </summary>
        public const byte AlctlOpMask = 0x08;
        /// <summary>
        /// Error indication bit of the AL control and status bytes. It sits above the state bits
        /// 0x01 to 0x08.
        /// </summary>
        public const byte AlctlErrindMask = 0x10;

        #endregion

        /// <summary>
        /// List of transitions this InitCmd should be executed.
        /// <para>Corresponds with "Transition" in Eni Slave/InitCmds/InitCmd node if set.</para>
        /// </summary>
        public List<EcTransitionType> Transition
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "BeforeSlave" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public bool? BeforeSlave
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Comment" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public string Comment
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Requires" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public EcRequiresType Requires
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Cmd" in Eni Slave/InitCmds/InitCmd node.
        /// </summary>
        public EcCommandType Cmd
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Adp" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint? Adp
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Ado" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint? Ado
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Addr" in Eni Slave/InitCmds/InitCmd node.
        /// </summary>
        public uint Addr
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Data" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public byte[] Data
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "DataLength" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint DataLength
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Cnt" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint? Cnt
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Retries" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint? Retries
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Validate" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public EcDependencyValidate Validate
        {
            get; set;
        }

        /// <summary>
        /// Corresponds with "Timeout" in Eni Slave/InitCmds/InitCmd node if set.
        /// </summary>
        public uint? Timeout
        {
            get; set;
        }


        /// <summary>
        /// Creates a list of ENI Master init cmds, which are written to Master element not each slave.
        /// </summary>
        /// <param name="initCmdsRetries">The number of retries to write all init commands.</param>
        /// <returns>Array of hard coded, pre defined ENI init commands.</returns>
        public static EcDependencyInitCommand[] CreatePredefinedMasterInitCmds(uint initCmdsRetries)
        {
            // The array size must match the highest index filled below plus one. Adding a command
            // without growing the array throws IndexOutOfRangeException.
            EcDependencyInitCommand[] returnValue = new EcDependencyInitCommand[12];

            // The first two commands use Retries = 0, independent of initCmdsRetries. All the
            // later ones use the caller's retry count.
            returnValue[0] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "read slave count",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBrd,
                Adp = 0,
                Ado = 0x130,
                Data = new byte[2],
                Retries = 0
            };

            returnValue[1] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "read slave count",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBrd,
                Adp = 0,
                Ado = 0x130,
                Data = new byte[2],
                Retries = 0
            };

            returnValue[2] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "enable ECAT IRQ",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x200,
                Data = new byte[] { 0x04, 0x00 },
                Retries = initCmdsRetries
            };

            returnValue[3] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "clear configured addresses",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x10,
                Data = new byte[2],
                Retries = initCmdsRetries
            };

            returnValue[4] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "clear crc register",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x300,
                Data = new byte[8],
                Retries = initCmdsRetries
            };

            // Clear fmmu is the only command that runs on several transitions: every transition
            // back to init and the init-to-preop transition. All the others run only on
            // init-to-preop.
            returnValue[5] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { 
                    EcTransitionType.EIp, 
                    EcTransitionType.EPi, 
                    EcTransitionType.EBi, 
                    EcTransitionType.ESi, 
                    EcTransitionType.EOi },
                BeforeSlave = true,
                Comment = "clear fmmu",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x600,
                DataLength = 256,
                Retries = initCmdsRetries
            };

            returnValue[6] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "clear sm",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x800,
                DataLength = 256,
                Retries = initCmdsRetries
            };

            returnValue[7] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "clear dc system time",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x910, 
                DataLength = 32,
                Retries = initCmdsRetries
            };

            returnValue[8] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "clear dc cycle cfg",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x981,
                Data = new byte[1],
                Retries = initCmdsRetries
            };

            returnValue[9] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "reset dc speed",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x930,
                Data = new byte[] { 0x00, 0x10 },
                Retries = initCmdsRetries
            };

            returnValue[10] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "configure dc filter",
                Requires = EcRequiresType.ECycle, //ok
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x934,
                Data = new byte[] { 0x00, 0x0c },
                Retries = initCmdsRetries
            };

            returnValue[11] = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
                BeforeSlave = true,
                Comment = "en/disable second physical address",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EBwr,
                Adp = 0,
                Ado = 0x103,
                Data = new byte[1],
                Retries = initCmdsRetries
            };

            return (returnValue);
        }
    }
}
