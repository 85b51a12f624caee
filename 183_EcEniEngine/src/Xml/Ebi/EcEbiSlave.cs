/*
 * Models one slave node of an EBI file as a mutable data holder: scalar identity values, small
 * nested types for the previous port, hot-connect and DC data, and string-keyed dictionaries for
 * the remaining sections. The constructor creates every collection up front, so callers can add
 * entries straight away, while PreviousPort, HotConnectInfo and DcInfo stay null until assigned.
 * GetNodeName builds a display label from the station address or, if that is zero, from the index.
 */
using System;
using System.Collections.Generic;

namespace EcEniEngine.Xml.Ebi
{
    /// <summary>
    /// <para>
    /// Holds all the information regarding a slave node in a EBI file.
    /// </para>
    /// </summary>
    public class EcEbiSlave : EcEbiNode
    {
        public class SlavePreviousPort
        {
            public uint PhysAddr
            {
                get;
                set;
            }

            public string Port
            {
                get;
                set;
            }
        }

        internal class SlaveHotConnectInfo
        {
            public uint MemberCnt
            {
                get;
                set;
            }

            /// <summary>
            /// Nullable, so null can mark an ADO that was never set, whereas IdentificationValue
            /// defaults to 0 and cannot show that difference.
            /// </summary>
            public ushort? IdentificationAdo
            {
                get;
                set;
            }

            public ushort IdentificationValue
            {
                get;
                set;
            }
        }

        public class SlaveDcInfo
        {
            public string OperationMode
            {
                get;
                set;
            }
        }

        public uint Index { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public uint StationAddress { get; set; }
        public uint VendorId { get; set; }
        public uint ProductCode { get; set; }
        public uint RevisionNo { get; set; }
        public SlavePreviousPort PreviousPort { get; set; }
        /// <summary>
        /// Internal, matching its nested type, so only code in this assembly can read or set
        /// hot-connect data.
        /// </summary>
        internal SlaveHotConnectInfo HotConnectInfo { get; set; }
        public SlaveDcInfo DcInfo { get; set; }

        #region Generic Data Lists
        /// <summary>
        /// Each row is a dictionary of string keys to string values; the constructor makes all four
        /// collections empty, but the public setters still let a caller replace them, including
        /// with null.
        /// </summary>
        public class GenericDataList
        {
            public GenericDataList()
            {
                Settings = new Dictionary<string, string>();
                DataToAdd = new List<Dictionary<string, string>>();
                DataToRemove = new List<Dictionary<string, string>>();
                DataToEdit = new List<Dictionary<string, string>>();
            }

            public Dictionary<string, string> Settings { get; set; }
            public List<Dictionary<string, string>> DataToAdd { get; set; }
            public List<Dictionary<string, string>> DataToRemove { get; set; }
            public List<Dictionary<string, string>> DataToEdit { get; set; }
        }
        #endregion

        /// <summary>
        /// The private setters stop outside code from swapping these list objects, though their
        /// contents can still be changed freely.
        /// </summary>
        public GenericDataList Pdos { get; private set; }
        public GenericDataList PdoEntries { get; private set; }
        public GenericDataList AliasVariables { get; private set; }
        public GenericDataList ExcludePdos { get; private set; }
        public GenericDataList Mdp { get; private set; }
        public GenericDataList InitCmds { get; private set; }
        public GenericDataList SoeInitCmds { get; private set; }
        public GenericDataList CopyLinks { get; private set; }

        #region Eoe
        public Dictionary<string, string> Eoe { get; private set; }
        #endregion

        #region Advanced Settings
        public Dictionary<string, string> Settings { get; private set; }
        #endregion

        #region Type-Specific Data

        /// <summary>
        /// Unlike GenericDataList, Settings here is a list of dictionaries rather than a single
        /// dictionary, so it can hold several rows.
        /// </summary>
        public class TypeSpecificDataList
        {
            public TypeSpecificDataList()
            {
                Settings = new List<Dictionary<string, string>>();
                Inputs = new List<Dictionary<string, string>>();
                Outputs = new List<Dictionary<string, string>>();
            }

            public List<Dictionary<string, string>> Settings { get; set; }
            public List<Dictionary<string, string>> Inputs { get; set; }
            public List<Dictionary<string, string>> Outputs { get; set; }
        }

        public TypeSpecificDataList TypeSpecific { get; private set; }

        #endregion

        public EcEbiSlave()
        {
            Pdos = new GenericDataList();
            PdoEntries = new GenericDataList();
            AliasVariables = new GenericDataList();
            ExcludePdos = new GenericDataList();
            Mdp = new GenericDataList();
            InitCmds = new GenericDataList();
            SoeInitCmds = new GenericDataList();
            CopyLinks = new GenericDataList();
            Eoe = new Dictionary<string, string>();
            Settings = new Dictionary<string, string>();
            TypeSpecific = new TypeSpecificDataList();
        }

        /// <summary>
        /// Returns Name unchanged, which is null if Name was never assigned.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public override string GetNodeName()
        {
            // A station address of zero is treated as unset: with Index 3 and address 0 this
            // returns "Slave[3]", while address 1001 gives "Slave PhysAddr=1001" whatever the
            // index.
            if (StationAddress == 0)
                return string.Format("Slave[{0}]", Index);
            else
                return string.Format("Slave PhysAddr={0}", StationAddress);
        }
    }
}
