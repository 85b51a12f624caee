/*
 * Reads the command-line options into a ProgramSettings, sets up the shared EniBuilder instance,
 * loads a configuration file, builds a device from it and writes the ENI file it names. Program
 * passes itself to Init as the error handler, and HandleEniEngineNotification logs each engine
 * code by its range and counts errors. Startup checks that count after device generation. Any
 * failed step makes the process exit with code 1.
 */
using System;
using EcEniEngine;
using EcEniEngine.Xml.Ebi;
using DraneZa;
using Logger = DraneZa.Logger;


namespace EniBuilder
{
    public class ProgramSettings
    {
        public string ConfigFileName { get; set; }
        public string AppDataDirectory { get; set; }
        public bool NoEbiSchema { get; set; }
        public bool IgnoreRevision { get; set; }
        public string LogLevel { get; set; }
        public uint? ProcessImageLayout { get; set; }
        public string EsiPath { get; set; }
        public string EsiCacheFilePath { get; set; }
        /// <summary>
        /// When no arguments are given, the config file defaults to config.xml and the data
        /// directory to the install directory.
        /// </summary>
        public ProgramSettings()
        {
            ConfigFileName = "config.xml";
            AppDataDirectory = EcDefaultFileIo.GetInstallDir();
        }
    }

    class Program : EcEniFile.IErrorHandler
    {
        /// <summary>
        /// Count of error-level notifications, those with a code of 400 or more. Startup resets it
        /// just before generating the device and checks it right after.
        /// </summary>
        uint errors;

        /// <summary>
        /// The first argument is always the config file name. Later arguments are matched
        /// case-sensitively, by exact text or by prefix, and anything unknown is ignored. The
        /// method always returns true.
        /// </summary>
        private bool ParseCmdLine(ProgramSettings settings, string[] args)
        {
            if (args.Length == 0)
            {
                return true;
            }
            
            settings.ConfigFileName = args[0];
            
            if (args.Length > 1)
            {
                foreach (string arg in args)
                {
                    // This skips any argument whose text matches the first one, not just the first
                    // position.
                    if (arg == args[0]) // Ignore config file name, handled elsewhere
                        continue;
                    if (arg.StartsWith("/APPDATA="))
                    {
                        settings.AppDataDirectory = arg.Substring("/APPDATA=".Length);
                    }
                    if (arg.Equals("/INDENTXMLFILES"))
                    {
                        EcEniEngineDefaults.IndentXmlFiles = true;
                    }
                    if (arg.Equals("/NOEBISCHEMA"))
                    {
                        settings.NoEbiSchema = true;
                    }
                    if (arg.Equals("/ALLOWDUPLICATENAMES"))
                    {
                        EcEniEngineDefaults.AllowDuplicateNames = true;
                    }
                    if (arg.Equals("/IGNOREREVISION"))
                    {
                        settings.IgnoreRevision = true;
                    }
                    if (arg.StartsWith("/LOGLEVEL="))
                    {
                        settings.LogLevel = arg.Substring("/LOGLEVEL=".Length);
                    }
                    if (arg.StartsWith("/PROCESSIMAGELAYOUT="))
                    {
                        // A non-numeric value such as /PROCESSIMAGELAYOUT=abc throws from
                        // uint.Parse and is not caught here.
                        settings.ProcessImageLayout = uint.Parse(arg.Substring("/PROCESSIMAGELAYOUT="
                            .Length));
                    }
                    if (arg.StartsWith("/EsiPath="))
                    {
                        settings.EsiPath = arg.Substring("/EsiPath="
                            .Length);
                    }
                    if (arg.StartsWith("/EsiCacheFilePath="))
                    {
                        settings.EsiCacheFilePath = arg.Substring("/EsiCacheFilePath="
                            .Length);
                    }
                }
            }

            return true;
        }
        private bool Startup(string[] args)
        {
            Console.WriteLine(EniBuilder.CmdLineVersionInfo);

            var settings = new ProgramSettings();

            if (!ParseCmdLine(settings, args))
            {
                return false;
            }

            // Init runs before SetLogLevel and LoadEsiCache, which both go through the instance it
            // sets up.
            EniBuilder.Instance.Init(settings.AppDataDirectory, settings.EsiPath, settings.EsiCacheFilePath, this);

            if (!string.IsNullOrEmpty(settings.LogLevel))
            {
                EniBuilder.Instance.SetLogLevel(settings.LogLevel);
            }

            EniBuilder.Instance.LoadEsiCache();

            var ecEniBuilderConfig = new EcEniBuilderConfig();

            if (!ecEniBuilderConfig.LoadConfiguration(settings.ConfigFileName, settings.NoEbiSchema))
            {

                    return false;
            }

            // This is reset here so that only notifications raised during generation count. A
            // device returned together with any counted error is still treated as a failure.
            errors = 0;
            EcEniDevice device = EniBuilder.Instance.GenerateEniDevice(ecEniBuilderConfig, settings.IgnoreRevision);
            if (device == null || errors > 0)
            {
                return false; // Error in generating Device data
            }

            if (settings.ProcessImageLayout != null)
            {
                // The raw number is cast straight to the enum without a range check.
                device.SettingsData.ProcessImageLayout = (EcEniDevice.SettingsProcessImageLayout)settings.ProcessImageLayout;
                device.SettingsUpdate(device.SettingsData, false);
            }

            if (!device.GenerateEni(ecEniBuilderConfig.EniFileName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Codes 1 to 199 are dropped. Code 0 is logged as debug, 200 to 299 as info and 300 to 399
        /// as a warning. Codes of 400 or more are logged as errors and counted, so 450 adds one to
        /// errors while 250 only logs. The code's name is used as the format string for args.
        /// </summary>
        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            if (code != 0
                && (int)code < 200)
            {
                return;
            }

            switch (code)
            {
                case 0:
                    EniBuilder.Instance.Logger.LogMsg(Logger.LogLevel.EDebug, "EniEngine: " + string.Format(
                        EcEniEngineCodeHelper.GetName(code), args));
                    break;
                default:
                    if ((int)code >= 200
                        && (int)code < 300)
                    {
                        EniBuilder.Instance.Logger.LogMsg(Logger.LogLevel.EInfo, "EniEngine: " + string.Format(
                            EcEniEngineCodeHelper.GetName(code), args));
                        break;
                    }
                    if ((int)code >= 300
                        && (int)code < 400)
                    {
                        EniBuilder.Instance.Logger.LogMsg(Logger.LogLevel.EWarn, "EniEngine: " + string.Format(
                            EcEniEngineCodeHelper.GetName(code), args));
                        break;
                    }
                    EniBuilder.Instance.Logger.LogMsg(Logger.LogLevel.EError, "EniEngine: " + string.Format(
                        EcEniEngineCodeHelper.GetName(code), args));
                    errors++;
                    break;
            }
        }

        static void Main(string[] args)
        {
            var program = new Program();
            if (!program.Startup(args))
            {
                // On success ExitCode is left at its default of 0.
                Environment.ExitCode = 1;
            }
        }
    }

}
