/*
 * Keeps one shared EniBuilder, created on first access, whose Init derives ESI, binary, EMI, cache
 * and log locations from an application data directory, builds an EcEniFile from them and then
 * starts logging.
 */
using System.Collections.Generic;
using EcEniEngine;
using static EcEniEngine.EcEniFile;
using PelreLin.DranoVel.Network.EtherCAT;
using System.IO;

namespace PelreLin.DIAStudio.Network.EtherCAT
{
	public class EniBuilder : EniBuilderBase
	{
		#region singletonise
		private static EniBuilder _instance;

		protected EniBuilder()
		{
		}

		public static EniBuilder Instance
		{
			// The first read creates the instance and every later read returns that same object.
			get { return _instance ?? ( _instance = new EniBuilder() );}
		}
		#endregion

		public static string LogFileName = "EniBuilder.log";

		public static string CmdLineVersionInfo => EcEniEngineApp.GetCmdLineVersionInfo( "EniBuilder" );

		public void Init(IEnumerable<string> esiFiles
			, string appDataDir
			, string esiPath
			, string esiCacheFilePath
			, IErrorHandler errorHandler)
		{
			// Blank esiPath or esiCacheFilePath fall back under appDataDir; for example,
			// appDataDir "data" gives EsiPath "data/EtherCAT/" on a '/' system, with a trailing
			// separator.
			DeltaEsiFileIo dataIo = new DeltaEsiFileIo( esiFiles ) { EsiPath    = string.IsNullOrWhiteSpace( esiPath ) ? Path.Combine( appDataDir, "EtherCAT" ) + Path.DirectorySeparatorChar : esiPath
																   , EsiBinPath = Path.Combine(appDataDir, "EtherCAT_bin") + Path.DirectorySeparatorChar
																   , EmiPath    = Path.Combine(appDataDir, "EMI") + Path.DirectorySeparatorChar
																   , EsiCacheFilename = string.IsNullOrWhiteSpace( esiCacheFilePath )
																						? Path.Combine( appDataDir, "ESICache.xml" )
																						: esiCacheFilePath
																   , LogFileName = Path.Combine(appDataDir, LogFileName)
			};

			EniFile = new EcEniFile( errorHandler, dataIo );

			// Called last, once EniFile has been assigned.
			InitLogger();
		}
	}
}
