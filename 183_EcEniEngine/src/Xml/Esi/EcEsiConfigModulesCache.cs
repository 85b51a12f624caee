using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using DraneZa;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// Cache of all module definitions available.
	/// </summary>
	public class EcEsiConfigModulesCache
	{
		/// <summary>
		/// Keyed by the Key attribute of each Modules node; a duplicate key makes loading throw.
		/// </summary>
		internal Dictionary<string, EcEsiInfoModuleTypeList> ModulesCache { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EcEsiConfigModulesCache"/> class.
		/// </summary>
		public EcEsiConfigModulesCache()
		{
			ModulesCache = new Dictionary<string, EcEsiInfoModuleTypeList>();
		}

		/// <summary>
		/// Store all configuration to a xml writer.
		/// </summary>
		public void SaveConfiguration(XmlWriter writer)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "SaveConfiguration: writer is null!")) return;

			// Local modules
			if (ModulesCache.Count > 0)
			{
				writer.WriteStartElement("ModulesCache");
				{
					foreach (var modCachePair in ModulesCache)
					{
						var modType = modCachePair.Value;
						modType.SerializeToXml(writer);
					}
				}
				writer.WriteEndElement();
			}
		}

        /// <summary>
        /// Load all configuration from a xml reader.
        /// </summary>
        public void LoadConfiguration(EcEsiSerializationInfo serInfo, XPathNavigator cacheNode)
        {
			// The cache is cleared before the null check, so a bad call still leaves it empty.
			ModulesCache.Clear();

	        if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && cacheNode != null, "LoadConfiguration: serInfo or cacheNode is null!")) return;

            var modulesNodes = cacheNode.Select("Modules");
			while (modulesNodes.MoveNext())
            {
				var modulesNode = modulesNodes.Current;
                Debug.Assert(modulesNode != null, "modulesNode != null");
				var moduleKey = modulesNode.GetAttribute("Key", "");
                // A Modules node without a key is logged and skipped rather than failing the whole
                // load.
                if (moduleKey == String.Empty)
				{
					DraneZa.Logger.LogManager.GlobalLogger.LogInternal("Expected attribute Engine/ModulesCache/Modules@Key");
					continue;
				}

	            var lst = new EcEsiInfoModuleTypeList(moduleKey);
				lst.DeserializeXml(serInfo, modulesNode);

				// Add throws on a repeated key, stopping the load with earlier entries kept.
				ModulesCache.Add(moduleKey, lst);
            }
        }
	}

	#region References

	/// <summary>
	/// Represent a reference to a ESI file.
	/// </summary>
	public class EcEsiReference
	{
        /// <summary>
        /// Reference from xml navigation.
        /// </summary>
		public XPathNavigator XmlNode;

        /// <summary>
        /// Reference to EDS Object Dictionary.
        /// </summary>
		public EcEsiInfoOd EdsOd;

        /// <summary>
        /// The filename.
        /// </summary>
		public string Filename;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
		{
			return Filename;
		}
	}
	#endregion
}
