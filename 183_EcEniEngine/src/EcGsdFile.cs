/*
 * Parses GSD file bytes with the gateway GsdParser, then copies its results into this object: a
 * few header values, a module list and parameter data entries. Parse is the public entry point and
 * only delegates to ParseGsdFile. ParseGsdFile runs the parser, then walks its GsdEntries, Modules
 * and PrmData in that order, calling GetEnum to fill each parameter's enum text from PrmValues.
 * Any exception in these steps is logged and becomes an error message that carries the parser's
 * current line number.
 */
using System;
using System.Xml.XPath;
using EcEniEngine;

namespace EcEniEngine
{
  /// <summary>
  /// Represents a parsed GSD file.
  /// </summary>
  public class EcGsdFile
  {
    public class Module
    {
      public string Name { get; set; }
      public string ModuleReference { get; set; }
      public string Config { get; set; }
    }

    public class PrmDataEntry
    {
        public Int32 Id { get; set; }
        public string Name { get; set; }
        public Int32 TextRef { get; set; }
        public string Type { get; set; }
        public Int32 Value { get; set; }
        public string BitStart { get; set; }
        public string EnumValues { get; set; }
    }

    public uint IdentNumber { get; set; }
    public byte MaxDiagDataLen { get; set; }
    public byte MaxInitiatePduLength { get; set; }
    public ushort C1ResponseTimeout { get; set; }

    public Module[] Modules { get; set; }
    public PrmDataEntry[] PrmData { get; set; }
    /// <summary>
    /// Holds the GsdParser instance, typed as object; it is set only after ParseGsd returns without
    /// throwing.
    /// </summary>
    internal object Parser { get; set; }

    public static bool Parse(byte[] bytes, out EcGsdFile gsdContent, out string gsdErrMsg)
    {
      return ParseGsdFile(bytes, out gsdContent, out gsdErrMsg);
    }


    /// <summary>
    /// Parses a GSD file.
    /// </summary>
    /// <param name="bytes">The content of the GSD file.</param>
    /// <param name="gsdContent">If the parse succeeds is the content of the GSD file; null otherwise.</param>
    /// <param name="gsdErrMsg">Error message if failed, null if successful.</param>
    /// <returns>True if successful; false otherwise.</returns>
    private static bool ParseGsdFile(byte[] bytes, out EcGsdFile gsdContent, out string gsdErrMsg)
    {
      gsdContent = null;
      gsdErrMsg = null;

      // Created before the try block so the catch handler can still read its LineNumber.
      var gsdParser = new EcEniGatewayEl6731.GsdParser();

      try
      {
        gsdContent = new EcGsdFile();

        gsdParser.ParseGsd(bytes);

        gsdContent.Parser = gsdParser;

        // Copy the data to the content object
        foreach (var entry in gsdParser.GsdEntries)
        {
          // Keys must match exactly, unknown keys are ignored, and a repeated key overwrites the
          // earlier value. Ident_Number is read as hex and the rest as decimal; a value too big
          // for byte or ushort throws and ends the parse in the catch.
          if (entry.Key.Equals("Ident_Number"))
            gsdContent.IdentNumber = EcXmlUtility.ParseHexUInt32(entry.Value, null, null);
          else if (entry.Key.Equals("Max_Diag_Data_Len"))
            gsdContent.MaxDiagDataLen = byte.Parse(entry.Value);
          else if (entry.Key.Equals("Max_Initiate_PDU_Length"))
            gsdContent.MaxInitiatePduLength = byte.Parse(entry.Value);
          else if (entry.Key.Equals("C1_Response_Timeout"))
            gsdContent.C1ResponseTimeout = ushort.Parse(entry.Value);
        }

        gsdContent.Modules = new Module[gsdParser.Modules.Count];
        for (int count = 0; count < gsdParser.Modules.Count; count++)
        {
            Module mod = new Module();
            // Each parser module is a list of strings: item 1 is the name, 2 the reference and 3
            // the config. A list with fewer than four items throws here.
            mod.Name = gsdParser.Modules[count][1];
            mod.ModuleReference = gsdParser.Modules[count][2];
            mod.Config = gsdParser.Modules[count][3];
            // For an "Ext_" config, the item just before an "EndModule" token becomes the config.
            // The loop does not stop, so the last such token wins; for example, [.., "Ext_x",
            // "0x10", "EndModule"] gives Config "0x10".
            if (mod.Config != null && mod.Config.StartsWith("Ext_"))
            {
                for (int i = 3; i < gsdParser.Modules[count].Count; i++)
                {
                    if (gsdParser.Modules[count][i].Equals("EndModule"))
                    {
                        mod.Config = gsdParser.Modules[count][i - 1];
                    }
                }
            }
            // If item 3 is already EndModule, the module has only one value, at index 2. That
            // value moves into Config, and ModuleReference becomes "0".
            if (mod.Config != null && mod.Config.Equals("EndModule"))
            {
                mod.Config = mod.ModuleReference;
                mod.ModuleReference = "0";
            }

            gsdContent.Modules[count] = mod;
        }

        gsdContent.PrmData = new PrmDataEntry[gsdParser.PrmData.Count];
        for (int i = 0; i < gsdParser.PrmData.Count; i++)
        {
            PrmDataEntry pre = new PrmDataEntry();
            pre.Id = gsdParser.PrmData[i].Id;
            pre.Name = gsdParser.PrmData[i].Name;
            pre.TextRef = gsdParser.PrmData[i].TextRef;
            pre.Type = gsdParser.PrmData[i].Type;
            pre.Value = gsdParser.PrmData[i].Value;
            pre.BitStart = gsdParser.PrmData[i].BitStart;
            // Only a positive text reference is looked up; zero or a negative value leaves
            // EnumValues null.
            pre.EnumValues = (gsdParser.PrmData[i].TextRef > 0 ? GetEnum(gsdParser, gsdParser.PrmData[i].TextRef) : null);
            gsdContent.PrmData[i] = pre;
        }

        return true;
      }
      catch (Exception ex)
      {
        DraneZa.Logger.LogManager.GlobalLogger.LogException("EcGsdFile.ParseGsdFile", ex);
        // For example, "Bad value (Line=12)".
        gsdErrMsg = string.Format("{0} (Line={1})", ex.Message, gsdParser.LineNumber);
        return false;
      }
    }

    /// <summary>
    /// Scans every PrmValues list whose item 1 converts to the reference number. From index 2 it
    /// appends items up to the first one starting with "End", adding ";" after each. For example,
    /// [_, "3", "0 Off", "1 On", "EndPrmText"] yields "0 Off;1 On;". With no match the result is
    /// empty, and several matches are joined. A non-numeric item 1 throws, which ParseGsdFile
    /// catches.
    /// </summary>
    private static string GetEnum(EcEniGatewayEl6731.GsdParser gsdParser, Int32 refer)
    {
        string enums = String.Empty;
        foreach (var variable in gsdParser.PrmValues)
        {
            if (Convert.ToInt32(variable[1]) == refer)
            {
                int c = 2;
                while(!variable[c].StartsWith("End"))
                {
                    enums = enums + variable[c] + ";";
                    c++;
                }
            }
        }
        return enums;
    }
  }
}
