/*
 * Writes AutomationML (CAEX) project files from a flat list of AMLElementModel entries.
 * SaveCaexProject and SaveFlatHirarchy both start with InitializeAML, which writes an empty CAEX
 * file and adds writer metadata to it. They then reload that file through the class model, build
 * an instance hierarchy from the entries and save to the same path. Entries are handled in list
 * order, so a "Project" entry has to come before the groups and devices that attach to elements
 * created earlier. The public helpers in the region each wrap a single append on a library, class,
 * attribute or hierarchy, and AssignDataType picks an attribute's XML Schema type from its name.
 */
using System.Collections.Generic;
using CAEX_ClassModel;
using PelreLin.DIAStudio.AMLParser;
using PelreLin.DranoVel.AMLParser.Model;
using System;
using Dalnezo.Types;
using System.Xml.Linq;
using System.Reflection;

namespace PelreLin.DranoVel.AMLParser
{
    /// <summary>
    /// Builds CAEX documents through the Dalnezo class model and adds writer metadata through LINQ
    /// to XML; every Create/Add method appends a new child to the node it is given and returns it.
    /// </summary>
    public class AmlWriter : IAmlWriter
    {

        public void LinkElementToClass(ref SystemUnitFamilyType systemUnitClass, TypeBase element) { }

        public void SetChangeMode(ref InstanceHierarchyType insHierarchy) { }

        /// <summary>
        /// Appends a root internal element to an instance hierarchy and sets its name and ID; both
        /// save methods use it for the project element, passing the entry's own ElementID.
        /// </summary>
        public InternalElementType CreateInsHierarchyElement(ref InstanceHierarchyType insHierarchy, string name,  string id, string desc, bool isDevice)
        {
            InternalElementType ie = insHierarchy.InternalElement.Append();
            ie.Name.Value = name;

            ie.ID.Value = id;
            return ie;
        }
        /// <summary>
        /// Nests a new internal element inside another one; only when isDevice is true does it
        /// first add the four device attributes through CreateSUCAttributes, which in this class
        /// happens just for the device elements made by SaveFlatHirarchy.
        /// </summary>
        public InternalElementType CreateInsHierarchyElement(ref InternalElementType insHierarchy, string name, string id, string desc, bool isDevice)
        {
            InternalElementType ie = insHierarchy.InternalElement.Append();
            if (isDevice) CreateSUCAttributes(ref ie);
            ie.Name.Value = name;

            ie.ID.Value = id;
            return ie;
        }

        public RoleRequirementsType CreateRoleRequirement(ref InternalElementType intElem, RoleFamilyType roleClass)
        {
            RoleRequirementsType rr = intElem.RoleRequirements.Append();

            return rr;
        }

        public RevisionType CreateRevision(ref InternalElementType intElem, Dalnezo.Types.DateTime dateTime, string author)
        {
            return null;
        }

        /// <summary>
        /// Appends an attribute to a system unit class and sets its name and the data type that
        /// AssignDataType chooses for that name.
        /// </summary>
        public AttributeType CreateSUCInstanceAttribute(ref SystemUnitFamilyType intElem, string name, string value, string unit)
        {

            AttributeType attrib = intElem.Attribute.Append();
            attrib.Name.Value = name;
            AssignDataType(name, value, attrib);

            return attrib;
        }

        /// <summary>
        /// Adds one AdditionalInformation element under the given root with the writer fields from
        /// AMLWriterInfo, today's date from ToShortDateString in the current culture, and fileName
        /// as both project title and project ID.
        /// </summary>
        private void CreateNode(XElement writer, string xmlFilePath, string fileName)
        {

            writer.Add(new XElement("AdditionalInformation",
                 new XElement("WriterName", AMLWriterInfo.WriterName),
                 new XElement("WriterID",AMLWriterInfo.WriterID),
                 new XElement("WriterVendor", AMLWriterInfo.WriterVendor),
                 new XElement("WriterVendorURL", AMLWriterInfo.WriterVendorURL),
                 new XElement("WriterVersion", AMLWriterInfo.WriterVersion),
                 new XElement("WriterRelease", AMLWriterInfo.WriterRelease),
                 new XElement("LastWritingDateTime", System.DateTime.Now.ToShortDateString()),
                 new XElement("WriterProjectTitle", fileName),
                 new XElement("WriterProjectID", fileName)));

            // Because writer is the CAEXFile root element, saving it writes the whole document and
            // replaces the file at xmlFilePath.
            writer.Save(xmlFilePath);
        }

        private void CreateSystemUnitClasses(CAEXDocument refDocument, IAmlWriter amlWriter)
        {

            var systemUnitClassLibr = AddSystemUnitClassLib(ref refDocument, "AutomationProjectSystemUnitClassLib");

            var SUC_PLC = AddSystemUnitClass(ref systemUnitClassLibr, "SUC PLC");
            var SUC_DI = AddSystemUnitClass(ref systemUnitClassLibr, "SUC DI");
            var SUC_CPU = AddSystemUnitClass(ref systemUnitClassLibr, "SUC CPU");
            List<SystemUnitFamilyType> sucClassLst = new List<SystemUnitFamilyType>
            {
                SUC_PLC,
                SUC_DI,
                SUC_CPU
            };

            foreach (SystemUnitFamilyType suc in sucClassLst)
            {
                SystemUnitFamilyType suc1 = suc;
                var AttributeNames = new string[] { "TypeName", "PositionNumber", "BuiltIn", "TypeIdentifier" };
                foreach (string st in AttributeNames)
                {
                    var ATT = CreateSUCInstanceAttribute(ref suc1, st, "20", "t");
                }
            }
        }

        /// <summary>
        /// Marks the element as supporting a role class by path; for example folder "Device" yields
        /// "AutomationProjectConfigurationRoleClassLib/Device".
        /// </summary>
        private void CreateSupportedClasses(InternalElementType intElem, string folder)
        {
            SupportedRoleClassType refClass = intElem.SupportedRoleClass.Append();
            refClass.RefRoleClassPath.Value = "AutomationProjectConfigurationRoleClassLib/" + folder;
        }

        /// <summary>
        /// Adds TypeName, PositionNumber, BuiltIn and TypeIdentifier in that order, which
        /// AssignDataType types as xs:string, xs:int, xs:boolean and xs:string.
        /// </summary>
        private void CreateSUCAttributes( ref InternalElementType intElem)
        {
            CreateIEInstanceAttribute(ref intElem, "TypeName", "None", "t");
            CreateIEInstanceAttribute(ref intElem, "PositionNumber", "None", "t");
            CreateIEInstanceAttribute(ref intElem, "BuiltIn", "None", "t");
            CreateIEInstanceAttribute(ref intElem, "TypeIdentifier", "None", "t");
        }

        /// <summary>
        /// Works like CreateSUCInstanceAttribute but on an internal element: the attribute gets a
        /// name and a data type derived from that name.
        /// </summary>
        private AttributeType CreateIEInstanceAttribute(ref InternalElementType intElem, string name, string value, string unit)
        {
            AttributeType attrib = intElem.Attribute.Append();
            attrib.Name.Value = name;
            AssignDataType(name, value, attrib);
            return attrib;
        }

        /// <summary>
        /// Only the name decides the type: "PositionNumber" gives xs:int, "BuiltIn" gives
        /// xs:boolean, and "TypeName", "TypeIdentifier" or any other name falls to xs:string; a
        /// null name also reaches the default branch, since a string switch matches no case on
        /// null.
        /// </summary>
        private static void AssignDataType(string name, string value, AttributeType att)
        {
            switch (name)
            {
                case "TypeName":
                    att.AttributeDataType.Value = "xs:string";
                    break;
                case "PositionNumber":
                    att.AttributeDataType.Value = "xs:int";
                    break;
                case "BuiltIn":
                    att.AttributeDataType.Value = "xs:boolean";
                    break;
                default:
                    att.AttributeDataType.Value = "xs:string";
                    break;
            }
        }

        /// <summary>
        /// Creates a fresh CAEX document and saves it to filePath, then reopens the file with LINQ
        /// to XML to append the metadata block under the CAEXFile root and save it again; both save
        /// methods rely on this file existing when they reload it.
        /// </summary>
        public void InitializeAML(string filePath)
        {

            CAEXDocument refDocument = CAEXDocument.New_CAEXDocument();
            refDocument.SaveToFile(filePath, true);

            XDocument document = XDocument.Load(filePath);
            XElement writer = document.Element("CAEXFile");

            // The project title is the file name without folder or extension, so "out/Plant.aml"
            // gives "Plant".
            string FilePath = System.IO.Path.GetFileNameWithoutExtension(filePath);
            CreateNode(writer, filePath, FilePath);
        }

        public string GetAMLParserVersion()
        {
            try
            {
                Assembly assmb = Assembly.GetExecutingAssembly();
                Version ver = assmb.GetName().Version;
                //Returning Major and Minor version
                return string.Format("{0}.{1:0}", ver.Major, ver.Minor);
            }

            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a nested tree: each "Project" entry adds an instance hierarchy plus a root
        /// element placed in the first hierarchy; each "Group" nests under the project or group
        /// element created most recently; every other entry nests under the first group. For
        /// [Project "Plant.ap", Group "G1", Group "G2", Device "D1"], G1 sits under Plant, G2 under
        /// G1, and D1 under G1.
        /// </summary>
        public void SaveCaexProject(string filePath, List<AMLElementModel> elementsList)
        {
            // With no entries nothing is written, not even the empty file; a null list throws at
            // Count.
            if (elementsList.Count <= 0) return;

            InitializeAML(filePath);


            // Reloads through the class model the file InitializeAML just wrote, so the new
            // elements are added to the file as it left it.
            var caexDocument = CAEXDocument.LoadFromFile(filePath);
            List<InstanceHierarchyType> instanceHierarchyList = new List<InstanceHierarchyType>();
            var ieElemntsLst = new List<InternalElementType>();

            // Collects groups and devices in creation order; index 0 is the first group and stays
            // there because later items are only appended.
            var depElemntsLst = new List<InternalElementType>();

            foreach (var amlElement in elementsList)
            {
                if (amlElement.ElementType == "Project")
                {
                    // Only the text before the first dot names the hierarchy and the root, so
                    // "Plant.ap15" gives "Plant"; a name without a dot is used whole.
                    var name = amlElement.ElementName.Split('.');
                    instanceHierarchyList.Add(AddInstanceHierarchy(ref caexDocument, name[0]));
                    var insHierarchy = instanceHierarchyList[0];
                    ieElemntsLst.Add(CreateInsHierarchyElement(ref insHierarchy, name[0], amlElement.ElementID, amlElement.Description, false));
                    CreateSupportedClasses(ieElemntsLst[ieElemntsLst.Count - 1], "AutomationProject");
                }
                else if (amlElement.ElementType == "Group")
                {
                    // Groups and devices get a new random GUID as ID, so their IDs differ on every
                    // save, while the project keeps its ElementID.
                    var groupId = Guid.NewGuid();
                    // Taking the last created element is what nests each group inside the previous
                    // group; a Group before any Project throws ArgumentOutOfRangeException on
                    // index -1.
                    var insHierarchy = ieElemntsLst[ieElemntsLst.Count - 1];
                    ieElemntsLst.Add(CreateInsHierarchyElement(ref insHierarchy, amlElement.ElementName,  groupId.ToString(), amlElement.Description, false));
                    CreateSupportedClasses(ieElemntsLst[ieElemntsLst.Count - 1], "DeviceUserFolder");
                    // The group itself is also recorded as a possible parent for devices.
                    depElemntsLst.Add(ieElemntsLst[ieElemntsLst.Count - 1]);
                }
                else
                {
                    var deviceId = Guid.NewGuid();
                    // A device entry before any group throws ArgumentOutOfRangeException, because
                    // depElemntsLst is still empty.
                    var insHierarchy = depElemntsLst[0];
                    depElemntsLst.Add(CreateInsHierarchyElement(ref insHierarchy, amlElement.ElementName, deviceId.ToString(), amlElement.Description, false));
                }
            }

            string[] stdArray; string stPram; string stSelfContents = string.Empty;
            foreach (var amlElement in elementsList)
            {
                if (amlElement.ParentContentID == null) continue;
                if (amlElement.ParentContentID.Contains(":"))
                {
                    stdArray = amlElement.ParentContentID.Split(':');
                    stPram = stdArray[0];

                    foreach (string st in stdArray)
                    {
                        if (stPram == st) continue;
                        stSelfContents = stSelfContents + ":" + st;
                    }

                    foreach (var element in depElemntsLst)
                    {
                    }

                }
            }

            // Writes the built document back to the same path.
            caexDocument.SaveToFile(filePath, true);
        }

        /// <summary>
        /// Builds a shallow tree: each "Project" adds a hierarchy and root as in SaveCaexProject,
        /// every "Group" goes straight under the first project element, and other entries are
        /// skipped in this first pass and handled in the second.
        /// </summary>
        public void SaveFlatHirarchy(string filePath, List<AMLElementModel> elementsList)
        {
            if (elementsList.Count <= 0) return;

            InitializeAML(filePath);

            var caexDocument = CAEXDocument.LoadFromFile(filePath);
            List<InstanceHierarchyType> instanceHierarchyList = new List<InstanceHierarchyType>();
            var ieElemntsLst = new List<InternalElementType>();
            foreach (var amlElement in elementsList)
            {
                if (amlElement.ElementType == "Project")
                {
                    var name = amlElement.ElementName.Split('.');
                    instanceHierarchyList.Add(AddInstanceHierarchy(ref caexDocument, name[0]));
                    var insHierarchy = instanceHierarchyList[0];
                    ieElemntsLst.Add(CreateInsHierarchyElement(ref insHierarchy, name[0], amlElement.ElementID, amlElement.Description, false));
                    CreateSupportedClasses(ieElemntsLst[ieElemntsLst.Count - 1], "AutomationProject");
                }
                else if (amlElement.ElementType == "Group")
                {
                    var groupId = Guid.NewGuid();
                    // Index 0 is the first project element, so all groups become siblings; a Group
                    // before any Project throws ArgumentOutOfRangeException.
                    var insHierarchy = ieElemntsLst[0];
                    ieElemntsLst.Add(CreateInsHierarchyElement(ref insHierarchy, amlElement.ElementName,  groupId.ToString(), amlElement.Description, false));
                    CreateSupportedClasses(ieElemntsLst[ieElemntsLst.Count - 1], "DeviceUserFolder");
                }
                else continue;
            }

            // For every entry, a device element with the four device attributes and a "Device"
            // role class is created under each project or group element whose ToString() equals
            // the entry's ParentContentID; an entry that matches several elements gets one copy
            // under each, and entries with a null ParentContentID are passed over.
            foreach (var amlElement in elementsList)
            {
                foreach (var element in ieElemntsLst)
                {
                    if (amlElement.ParentContentID != null && amlElement.ParentContentID.ToString() == element.ToString())
                    {
                        var deviceId = Guid.NewGuid();
                        var insHierarchy = element;
                        // devElement is not added to ieElemntsLst, which keeps the enclosing
                        // foreach valid; adding to a list while enumerating it would throw
                        // InvalidOperationException.
                        var devElement = CreateInsHierarchyElement(ref insHierarchy, amlElement.ElementName,  deviceId.ToString(), amlElement.Description, true);
                        CreateSupportedClasses(devElement, "Device");
                    }
                }
            }

            caexDocument.SaveToFile(filePath, true);
        }
        #region AML Writer
        /// <summary>
        /// Returns a new empty CAEX document; SaveCaexDocument writes it out.
        /// </summary>
        public CAEXDocument CreateCaexDocument()
        {
            CAEXDocument doc = CAEXDocument.New_CAEXDocument();
            return doc;
        }

        /// <summary>
        /// None of the ref parameters in this class are reassigned, so callers keep the same object
        /// and reach the appended child through it.
        /// </summary>
        public SystemUnitClassLibType AddSystemUnitClassLib(ref CAEXDocument caexDoc, string libraryName)
        {
            SystemUnitClassLibType suclibtype = caexDoc.CAEXFile.SystemUnitClassLib.Append();
            suclibtype.Name.Value = libraryName;
            return suclibtype;
        }

        public SystemUnitFamilyType AddSystemUnitClass(ref SystemUnitClassLibType sucLibrary, string sucName)
        {
            SystemUnitFamilyType sufl = sucLibrary.SystemUnitClass.Append();
            sufl.Name.Value = sucName;
            return sufl;
        }

        public InternalElementType AddInternalElement(ref SystemUnitFamilyType systemUnitClass, string elementName)
        {
            InternalElementType ielm = systemUnitClass.InternalElement.Append();
            ielm.Name.Value = elementName;
            return ielm;
        }

        /// <summary>
        /// The library call creates an instance of the class, and the text of its node is then set
        /// to className.
        /// </summary>
        public TypeBase CreateClassInstance(ref SystemUnitFamilyType systemUnitClass, string className)
        {
            TypeBase tb = systemUnitClass.CreateClassInstance();
            tb.Node.InnerText = className;
            return tb;
        }

        public RoleClassLibType AddRoleClassLib(ref CAEXDocument caexDoc, string libraryName)
        {
            RoleClassLibType rcl = caexDoc.CAEXFile.RoleClassLib.Append();
            rcl.Name.Value = libraryName;
            return rcl;
        }

        public RoleFamilyType AddRoleClass(ref RoleClassLibType rcLibrary, string rcName)
        {
            RoleFamilyType rclass = rcLibrary.RoleClass.Append();
            rclass.Name.Value = rcName;
            return rclass;
        }

        /// <summary>
        /// Same as the two-argument overload, but also sets the role class ID.
        /// </summary>
        public RoleFamilyType AddRoleClass(ref RoleClassLibType rcLibrary, string rcName, string ID)
        {
            RoleFamilyType rclass = rcLibrary.RoleClass.Append();
            rclass.Name.Value = rcName;
            rclass.ID.Value = ID;
            return rclass;
        }

        /// <summary>
        /// Unlike the instance-attribute helpers, this also stores the value; the data type still
        /// comes from the name alone.
        /// </summary>
        public AttributeType AddRoleClassAttribute(ref RoleFamilyType roleFamily, string name, string value)
        {
            AttributeType att = roleFamily.Attribute.Append();
            att.Name.Value = name;
            att.Value = value;
            AssignDataType(name, value, att);
            return att;
        }

        public InstanceHierarchyType AddInstanceHierarchy(ref CAEXDocument caexDoc, string hierarchyName)
        {
            InstanceHierarchyType ihtype = caexDoc.CAEXFile.InstanceHierarchy.Append();
            ihtype.Name.Value = hierarchyName;
            return ihtype;
        }

        /// <summary>
        /// The interface's four-argument form appends a root element with a name and an ID, like
        /// the five-argument overload that the save methods use.
        /// </summary>
        public InternalElementType CreateInsHierarchyElement(ref InstanceHierarchyType insHierarchy, string name, string id, string desc)
        {
            InternalElementType ie = insHierarchy.InternalElement.Append();
            ie.Name.Value = name;

            ie.ID.Value = id;
            return ie;
        }

        public string GetCAEXelementPath(ref InternalElementType intElem)
        {
            return null;
        }

        /// <summary>
        /// Sets name, value and unit but leaves AttributeDataType untouched, unlike the helpers
        /// that go through AssignDataType.
        /// </summary>
        public AttributeType CreateInstanceAttribute(ref InternalElementType intElem, string name, string value, string unit)
        {
            AttributeType attrib = intElem.Attribute.Append();
            attrib.Name.Value = name; attrib.Value = value;
            attrib.Unit.Value = unit;
            return attrib;
        }
                
        public RevisionType CreateRevision(ref InternalElementType intElem, System.DateTime dateTime, string author)
        {
            return null;
        }

        /// <summary>
        /// Writes the in-memory document to filePath with the same save call that the save methods
        /// use.
        /// </summary>
        public void SaveCaexDocument(ref CAEXDocument doc, string filePath)
        {
            doc.SaveToFile(filePath, true);
        }
        #endregion
    }
}
