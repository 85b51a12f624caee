namespace EcEniEngine.EniGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using EcEniEngine.Xml.Esi;

    /// <summary>
    /// a EsiModuleType element of a EC-Master-Info file
    /// </summary>
    internal class EcInfoModuleType
    {
        #region Properties

        /// <summary>
        /// reference to the parent list
        /// </summary>
        public EcInfoModuleTypeList ModuleList { get; private set; }

        /// <summary>
        /// Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// ModuleIdent
        /// </summary>
        public uint ModuleIdent { get; set; }

        /// <summary>
        /// ModuleClass
        /// </summary>
        public string ModuleClass { get; set; }

        /// <summary>
        /// ModulePdoGroup
        /// </summary>
        public uint ModulePdoGroup { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// RxPdo
        /// </summary>
        public List<EcInfoPdo> RxPdo { get; set; }

        /// <summary>
        /// TxPdo
        /// </summary>
        public List<EcInfoPdo> TxPdo { get; set; }

        /// <summary>
        /// SafetyParaMapping
        /// </summary>
        public List<EcInfoPdo> SafetyParaMapping { get; set; }

        /// <summary>
        /// CoEInitCommands
        /// </summary>
        public List<EcInfoCoeInitCommand> CoEInitCommands { get; set; }

        /// <summary>
        /// Gets or sets the module profile.
        /// </summary>
        /// <value>
        /// The profile.
        /// </value>
        public EcEsiInfoProfile Profile { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the dc op mode.
        /// </summary>
        /// <value>
        /// The name of the dc op mode.
        /// </value>
        public string DcOpModeName { get; set; }

        /// <summary>
        /// Gets or sets the module icon (16X14).
        /// </summary>
        /// <value>
        /// The image data.
        /// </value>
        public byte[] ImageData16X14 { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EcInfoModuleType"/> class.
        /// </summary>
        /// <param name="modulesList">The modules list.</param>
        public EcInfoModuleType(EcInfoModuleTypeList modulesList)
        {
            // Keeps the owning list so a module type can reach its siblings; it is set only here.
            this.ModuleList = modulesList;
            // Starts with an empty list so a type that is never deserialized still enumerates no
            // commands instead of failing on null.
            this.CoEInitCommands = new List<EcInfoCoeInitCommand>();
        }

        /// <summary>
        /// Returns the name of the module
        /// </summary>
        public override string ToString()
        {
            // Null until DeserializeXml has run, so a fresh instance shows no text.
            return this.Name;
        }

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="modNode">The mod node.</param>
        /// <returns>true, when successful</returns>
        public bool DeserializeXml(EcSerializationInfo serInfo, EcEsiInfoModuleType modNode)
        {

            this.Type = modNode.Type;
            this.ModuleIdent = modNode.ModuleIdent;
            this.ModuleClass = modNode.ModuleClass;
            this.ModulePdoGroup = modNode.ModulePdoGroup;

            // The name is resolved through serInfo rather than copied, so Name and ToString depend
            // on the text lookup done here.
            this.Name = EcEsiText.Get(serInfo, modNode.Name);
            this.RxPdo = EcInfoPdo.DeserializeXml(serInfo, modNode.RxPdo);
            this.TxPdo = EcInfoPdo.DeserializeXml(serInfo, modNode.TxPdo);
            this.SafetyParaMapping = EcInfoPdo.DeserializeXml(serInfo, modNode.SafetyParaMapping);

            // Replaces the empty list made by the constructor. A null CoEInitCommands on the
            // source node makes Select throw, so a node without startup commands must carry an
            // empty collection.
            this.CoEInitCommands = modNode.CoEInitCommands.Select<EcEsiInfoCoeInitCommand, EcInfoCoeInitCommand>(EcInfoMailboxCoe.Convert).ToList();


            // Profile and the icon bytes are taken as the same references held by the source node,
            // so changes made through either side show in both.
            this.Profile = modNode.Profile;
            this.DcOpModeName = modNode.DcOpModeName;
            this.ImageData16X14 = modNode.ImageData16X14;

            // Always returns true; a failure in any conversion above surfaces as an exception
            // rather than a false result.
            return true;
        }
    }
}
