using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// A DVP's PLC parameters as the "PLCParam.mv" file under the device folder keeps them: the text
    /// of each parameter by its id. Two sets hash alike when they hold the same values.
    /// </summary>
    public class PLCParameter
    {
        public SortedDictionary<string, string> Values { get; } = new SortedDictionary<string, string>();

        /// <summary>The file text: one "id=value" line per parameter.</summary>
        public string ToText()
        {
            return string.Join("\r\n", Values.Select(v => v.Key + "=" + v.Value));
        }
    }

    /// <summary>Reads the parameters of a DVP-ES3 as the device reports them (its parameter setting).</summary>
    public class ImpEs3
    {
        private readonly DVP device;

        public ImpEs3(DVP device)
        {
            this.device = device;
        }

        public PLCParameter ReadMVFile()
        {
            var parameter = new PLCParameter();
            var setting = device.ParameterSetting;
            if (setting != null)
            {
                foreach (var item in setting.TotalParameter.Values.SelectMany(items => items))
                {
                    parameter.Values[item.Id] = item.BufferValueText;
                }
            }
            return parameter;
        }
    }

    /// <summary>Imports the text of a "PLCParam.mv" file (DVP-ES2 format, "id=value" lines) without any dialog.</summary>
    public class ImpEs2
    {
        private readonly DVP device;

        public ImpEs2(DVP device)
        {
            this.device = device;
        }

        public PLCParameter NoUIImport(string text)
        {
            var parameter = new PLCParameter();
            foreach (var line in (text ?? string.Empty).Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    parameter.Values[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
            return parameter;
        }
    }

    public abstract partial class DVP
    {
        private string MVPlcParamFilePath => Path.Combine(PlcResource.ProjectDirectory ?? string.Empty, Name + "_Device", "PLCParam.mv");

        /// <summary>Writes the device's parameters into a new PLCParam.mv under the device folder.</summary>
        private void CreateMVFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(MVPlcParamFilePath));
            UpdateMVFile();
        }

        /// <summary>Writes the device's parameters over the PLCParam.mv under the device folder.</summary>
        private void UpdateMVFile()
        {
            System.IO.File.WriteAllText(MVPlcParamFilePath, new ImpEs3(this).ReadMVFile().ToText());
        }
    }
}

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class DownloadManager
    {
        /// <summary>
        /// Takes the parameters of a PLCParam.mv file into the parameter setting that is downloaded;
        /// ids the setting does not know are skipped.
        /// </summary>
        public void ImportPLCParam(string mvFilePath)
        {
            var imported = new PelreLin.DranoVel.PLC.ImpEs2(null).NoUIImport(PelreLin.DranoVel.Programming.Utility.Function.FileUtility.ReadProjectString(mvFilePath));
            foreach (var value in imported.Values)
            {
                var item = parameterSetting?.GetParameterById(value.Key);
                if (item != null)
                {
                    item.BufferValueText = value.Value;
                }
            }
        }
    }
}
