namespace EcEniEngine
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Gateway of a EL6731 slave: used when the slave matches the EL6731 description of the slave XML data.
    /// </summary>
    public class EcEniGatewayEl6731 : EcEniGateway
    {
        public static bool IsSupportedGateway(EcEniSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "IsSupportedGateway: slave is null!")) return false;

            if (!EcEniEngineDefaults.IsSupported(EcEniEngineDefaults.EGatewaySlave.EEl6731)) return false;
            var item = EcEniSlaveXml.XmlData.GetItem(slave);
            return item != null && item.Type == "EL6731";
        }

        internal EcEniGatewayEl6731(EcEniSlave slave)
            : base(slave)
        {
        }

        public override string ToTreeName()
        {
            return "EL6731";
        }

        /// <summary>
        /// Reads a PROFIBUS device description (GSD) text: its "Key = Value" lines, its modules,
        /// its user parameter definitions (ExtUserPrmData) and their value texts (PrmText).
        /// </summary>
        public class GsdParser
        {
            public class PrmDataItem
            {
                public Int32 Id { get; set; }
                public string Name { get; set; }
                public Int32 TextRef { get; set; }
                public string Type { get; set; }
                public Int32 Value { get; set; }
                public string BitStart { get; set; }
            }

            public List<KeyValuePair<string, string>> GsdEntries { get; } = new List<KeyValuePair<string, string>>();
            public List<List<string>> Modules { get; } = new List<List<string>>();
            public List<PrmDataItem> PrmData { get; } = new List<PrmDataItem>();
            public List<List<string>> PrmValues { get; } = new List<List<string>>();
            public int LineNumber { get; private set; }

            public void ParseGsd(byte[] bytes)
            {
                string[] lines = Encoding.Default.GetString(bytes).Replace("\r", "").Split('\n');
                List<string> block = null;
                PrmDataItem prm = null;
                string pending = "";
                for (LineNumber = 1; LineNumber <= lines.Length; LineNumber++)
                {
                    string line = lines[LineNumber - 1];
                    int comment = line.IndexOf(';');
                    if (comment >= 0) line = line.Substring(0, comment);
                    line = pending + line.Trim();
                    if (line.EndsWith("\\")) { pending = line.TrimEnd('\\') + " "; continue; }
                    pending = "";
                    if (line.Length == 0) continue;

                    int eq = line.IndexOf('=');
                    string key = (eq >= 0 ? line.Substring(0, eq) : line).Trim();
                    string value = eq >= 0 ? line.Substring(eq + 1).Trim() : "";
                    if (key.Equals("Module", StringComparison.OrdinalIgnoreCase))
                    {
                        block = new List<string> { "Module" };
                        int q = value.IndexOf('"', 1);
                        block.Add(value.Substring(1, q - 1));
                        block.Add(value.Substring(q + 1).Trim());
                        Modules.Add(block);
                    }
                    else if (key.Equals("PrmText", StringComparison.OrdinalIgnoreCase))
                    {
                        block = new List<string> { "PrmText", value };
                        PrmValues.Add(block);
                    }
                    else if (key.Equals("ExtUserPrmData", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] parts = value.Split(new[] { ' ' }, 2);
                        prm = new PrmDataItem { Id = Convert.ToInt32(parts[0]), Name = parts.Length > 1 ? parts[1].Trim().Trim('"') : "" };
                        PrmData.Add(prm);
                    }
                    else if (key.StartsWith("End", StringComparison.OrdinalIgnoreCase))
                    {
                        if (block != null) block.Add(key);
                        block = null;
                        prm = null;
                    }
                    else if (prm != null)
                    {
                        if (key.Equals("Prm_Text_Ref", StringComparison.OrdinalIgnoreCase))
                            prm.TextRef = Convert.ToInt32(value);
                        else
                        {
                            // "Type(BitStart) Default Range", e.g. "Bit(0) 1 0-1" or "UnsignedN 10 0-255"
                            string[] parts = key.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            int open = parts[0].IndexOf('(');
                            prm.Type = open >= 0 ? parts[0].Substring(0, open) : parts[0];
                            prm.BitStart = open >= 0 ? parts[0].Substring(open + 1).TrimEnd(')') : null;
                            if (parts.Length > 1) prm.Value = Convert.ToInt32(parts[1]);
                        }
                    }
                    else if (block != null)
                        block.Add(line);
                    else if (eq >= 0)
                        GsdEntries.Add(new KeyValuePair<string, string>(key, value.Trim('"')));
                }
            }
        }
    }
}
