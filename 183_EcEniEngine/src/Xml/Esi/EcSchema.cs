using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DraneZa.Logger;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// The XML schemas that the engine validates its input files against, read from the schema
    /// folder of the file I/O. Callers try the sets in turn; an empty set means that no schema file
    /// of that kind is installed, and the file is read without validation.
    /// </summary>
    public class EcSchema
    {
        public enum ESchemaType
        {
            EDefault,
            EConfig,
            EInput,
            EDiag,
            EObjectDictionary
        }

        private static EcSchema _instance;

        public static EcSchema Instance
        {
            get { return _instance ?? (_instance = new EcSchema()); }
        }

        private readonly Dictionary<ESchemaType, XmlSchemaSet[]> _schemas = new Dictionary<ESchemaType, XmlSchemaSet[]>();

        private static string GetFileName(ESchemaType type)
        {
            switch (type)
            {
                case ESchemaType.EConfig: return "EtherCATConfig.xsd";
                case ESchemaType.EInput: return "EniBuilderConfig.xsd";
                case ESchemaType.EDiag: return "EtherCATDiag.xsd";
                case ESchemaType.EObjectDictionary: return "EtherCATDict.xsd";
                default: return "EtherCATInfo.xsd";
            }
        }

        public XmlSchemaSet[] GetSchema(ESchemaType type)
        {
            XmlSchemaSet[] sets;
            if (_schemas.TryGetValue(type, out sets))
                return sets;

            var set = new XmlSchemaSet();
            Stream stream = EcEniFile.GlobalIoManager != null ? EcEniFile.GlobalIoManager.GetReadSchemaStream(GetFileName(type)) : null;
            if (stream != null)
            {
                try
                {
                    set.Add(null, XmlReader.Create(stream));
                    set.Compile();
                }
                catch (Exception e)
                {
                    LogManager.GlobalLogger.LogException("EcSchema.GetSchema", e);
                    set = new XmlSchemaSet();
                }
                finally
                {
                    EcEniFile.GlobalIoManager.ReleaseStream(stream);
                }
            }

            sets = new[] { set };
            _schemas[type] = sets;
            return sets;
        }
    }
}
