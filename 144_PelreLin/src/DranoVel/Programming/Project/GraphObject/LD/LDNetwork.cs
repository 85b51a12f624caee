/*
 * Models one ladder-diagram network whose elements sit in two ordered lists, RootLink and OutLink,
 * alongside a title, label, comment, folding and bookmark flags and a vertical position.
 * AllRegisterUsageList walks both lists in order and gathers the address usages of their elements
 * into one list. While doing so it merges macro and block entries and numbers inline blocks.
 * FindBlockGuidFromPinID uses those usages to map a pin back to the element that owns it.
 * AppendXml writes the network with each element nested in list order. Order within each list
 * matters, because macros are matched to their neighbours by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class LDNetwork : BaseGraphObject, IGraphicLangAddressUsages, ILDObject
    {
        /// <summary>
        /// New networks start active; every other flag starts false.
        /// </summary>
        private bool active = true;
        private int executionOrderId;

        private string title = String.Empty;

        private FBD.Label label;
        private Comment comment;

        private bool isFoldingIn;
        private bool isShowComment;

        /// <summary>
        /// Ordered element lists, filled through AddLDObjectToRootLink and AddLDObjectToOutLink.
        /// Position within them drives both the usage merge and the pin lookup.
        /// </summary>
        private List<ILDObject> rootLink = new List<ILDObject>();
        private List<ILDObject> outLink = new List<ILDObject>();

        private bool bookMark;
        private double y;

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public bool IsFoldingIn
        {
            get { return isFoldingIn; }
            set { isFoldingIn = value; }
        }

        public bool IsShowComment
        {
            get { return isShowComment; }
            set { isShowComment = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public FBD.Label Label
        {
            get { return label; }
            set { label = value; }
        }

        public Comment Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public List<ILDObject> RootLink
        {
            get { return rootLink; }
        }

        public List<ILDObject> OutLink
        {
            get { return outLink; }
        }

        public double Y
        {
            get { return y; }
            set { y = value; }
        }

        public bool BookMark
        {
            get { return bookMark; }
            set { bookMark = value; }
        }


        /// <summary>
        /// Cache reused by AllRegisterUsageList: it is cleared and refilled on every read, so a
        /// list returned earlier changes its contents when the property is read again.
        /// </summary>
        private List<IGraphicLangAddressUsageInfo> registers;

        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                if (this.registers == null)
                {
                    this.registers = new List<IGraphicLangAddressUsageInfo>();
                }

                this.registers.Clear();
                // One counter serves both loops, so inline blocks are numbered from 1 across
                // RootLink and then OutLink. For example, two in RootLink get 1 and 2, and the
                // first in OutLink gets 3.
                int irblockInxdex = 0;
                if (this.rootLink.Count != 0)
                {
                    XElement tempptr = new XElement(PLCopenXMLTag.RootLink);
                    IGraphicLangAddressUsageInfo regInfo = null;
                    string blockName = string.Empty;
                    // Holds the entries last produced by the multi-entry path, so a Block that
                    // follows can rename them with its TypeName.
                    List<RegisterUsageInfo> reglist = new List<RegisterUsageInfo>();
                    foreach (ILDObject item in this.rootLink)
                    {
                        // Macros and blocks are merged: each macro starts a new entry, and a block
                        // with exactly one usage merges into the entry the preceding macro
                        // started.
                        if (item is InVariablesMarco || item is Block || item is OutVariablesMarco)
                        {
                            if (item is InVariablesMarco || item is OutVariablesMarco)
                            {
                                regInfo = new RegisterUsageInfo();
                            }
                            else if (item is Block)
                            {
                                // blockName stays set for later items in this list. Entries from
                                // the last multi-entry append are renamed; for example, a macro
                                // with three usages yields three entries that all take the name of
                                // the Block after it.
                                blockName = (item as Block).TypeName;
                                foreach (RegisterUsageInfo temp in reglist)
                                {
                                    temp.ObjectName = blockName;
                                }
                            }

                            List<IGraphicLangAddressUsageInfo> registers = GetRegister(item);
                            // Example: [InVariablesMarco with one usage, Block B with one usage,
                            // OutVariablesMarco with one usage] gives two entries. The first
                            // macro's entry is extended with B's addresses, takes B's ObjectID and
                            // the name B, and is already in the list, so it is not added again.
                            // The second macro gets its own entry, also named B.
                            if (registers != null && registers.Count == 1)
                            {
                                AppendRegistersInfo(item, ref regInfo, blockName);
                                if (!this.registers.Contains(regInfo))
                                {
                                    this.registers.Add(regInfo);
                                }
                            }
                            else
                            {
                                // With zero or several usages, each usage becomes its own entry; a
                                // null or empty usage list yields none and leaves reglist empty.
                                reglist = AppendRegistersInfoList(item, blockName);
                                this.registers.AddRange(reglist);
                            }
                        }
                        else
                        {
                            // Other elements contribute their usage lists as returned, and
                            // elements with no usage list are skipped.
                            List<IGraphicLangAddressUsageInfo> regInfoList = null;
                            regInfoList = GetRegister(item);
                            // InlineBlockIndex is written onto the very objects the element
                            // returned; no copy is made here.
                            if (item is InlineBlock && regInfoList != null)
                            {
                                irblockInxdex++;
                                foreach (IGraphicLangAddressUsageInfo reg in regInfoList)
                                {
                                    reg.InlineBlockIndex = irblockInxdex;
                                }
                            }

                            if (regInfoList != null)
                            {
                                this.registers.AddRange(regInfoList);
                            }
                        }
                    }
                }

                // Repeats the RootLink pass with its own blockName, regInfo and reglist, so a
                // block name seen in RootLink does not carry over; only the inline-block counter
                // continues.
                if (this.outLink.Count != 0)
                {
                    XElement tempptr = new XElement(PLCopenXMLTag.OutLink);
                    IGraphicLangAddressUsageInfo regInfo = null;
                    string blockName = string.Empty;
                    List<RegisterUsageInfo> reglist = new List<RegisterUsageInfo>();
                    foreach (ILDObject item in this.outLink)
                    {
                        if (item is InVariablesMarco || item is Block || item is OutVariablesMarco)
                        {
                            if (item is InVariablesMarco || item is OutVariablesMarco)
                            {
                                regInfo = new RegisterUsageInfo();
                            }
                            else if (item is Block)
                            {
                                blockName = (item as Block).TypeName;
                                foreach (RegisterUsageInfo temp in reglist)
                                {
                                    temp.ObjectName = blockName;
                                }

                            }
                            List<IGraphicLangAddressUsageInfo> registers = GetRegister(item);
                            // Unlike RootLink, a null register list here also takes the
                            // single-entry path once a macro has made an entry, where
                            // AppendRegistersInfo adds nothing but may still set the block name.
                            if (registers == null ? regInfo != null : registers.Count == 1)
                            {
                                AppendRegistersInfo(item, ref regInfo, blockName);
                                if (!this.registers.Contains(regInfo))
                                {
                                    this.registers.Add(regInfo);
                                }
                            }
                            else
                            {
                                reglist = AppendRegistersInfoList(item, blockName);
                                this.registers.AddRange(reglist);
                            }
                        }
                        else
                        {
                            List<IGraphicLangAddressUsageInfo> regInfoList = null;
                            regInfoList = GetRegister(item);
                            if (item is InlineBlock && regInfoList != null)
                            {
                                irblockInxdex++;
                                foreach (IGraphicLangAddressUsageInfo reg in regInfoList)
                                {
                                    reg.InlineBlockIndex = irblockInxdex;
                                }
                            }

                            if (regInfoList != null)
                            {
                                this.registers.AddRange(regInfoList);
                            }
                        }
                    }
                }

                return this.registers;
            }
        }

        /// <summary>
        /// Searches RootLink first, then OutLink, and returns Guid.Empty when neither matches. Any
        /// exception during the search, such as a macro at the edge of a list, is swallowed and
        /// also yields Guid.Empty.
        /// </summary>
        public Guid FindBlockGuidFromPinID(long pin)
        {
            Guid blockGuid = Guid.Empty;

            try
            {
                Guid tempGuid;
                if (IsFindBlockGuidFromPinID(pin, this.rootLink, out tempGuid))
                {
                    blockGuid = tempGuid;
                }
                else if (IsFindBlockGuidFromPinID(pin, this.outLink, out tempGuid))
                {
                    blockGuid = tempGuid;
                }
            }
            catch (Exception)
            {
            }

            return blockGuid;
        }

        /// <summary>
        /// Returns true for the first element that implements IGraphicLangAddressUsages and has a
        /// usage whose ObjectID equals pin. Contact, Coil and InlineBlock entries are never tested
        /// against pin; the loop moves past them.
        /// </summary>
        private bool IsFindBlockGuidFromPinID(long pin, List<ILDObject> LinkList, out Guid blockGuid)
        {
            for (int i = 0; i < LinkList.Count; i++)
            {
                if (LinkList[i] is IGraphicLangAddressUsages)
                {
                    if (LinkList[i] is Contact || LinkList[i] is Coil || LinkList[i] is InlineBlock)
                    {
                        blockGuid = LinkList[i].GlobalId;
                    }
                    else if (IsExistBlockGuidFromPinID(pin, LinkList[i] as IGraphicLangAddressUsages))
                    {
                        // A matching input macro reports the element after it and an output macro
                        // the element before it, so a macro's pin resolves to its adjacent block.
                        // A macro at the end of the list makes the index throw.
                        if (LinkList[i] is InVariablesMarco)
                        {
                            blockGuid =LinkList[i+1].GlobalId;
                        }
                        else if (LinkList[i] is OutVariablesMarco)
                        {
                            blockGuid = LinkList[i - 1].GlobalId;
                        }
                        else
                        {
                            blockGuid = LinkList[i].GlobalId;
                        }

                        return true;
                    }
                }
            }

            blockGuid = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Linear scan for pin. The property is read again for each index, and implementations such
        /// as InVariable's and this class's rebuild their list on every read.
        /// </summary>
        private bool IsExistBlockGuidFromPinID(long pin, IGraphicLangAddressUsages list)
        {
            if (list.AllRegisterUsageList != null)
            {
                for (int i = 0; i < list.AllRegisterUsageList.Count; i++)
                {
                    if (list.AllRegisterUsageList[i].ObjectID == pin)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Merges every usage of ldObject into the existing info: addresses are appended in order,
        /// while ObjectID, ObjectName and Obj end up taken from the last usage. A non-empty
        /// blockName then overrides the name. info must be non-null, since its Addresses is read
        /// directly.
        /// </summary>
        private void AppendRegistersInfo(ILDObject ldObject, ref IGraphicLangAddressUsageInfo info, string blockName)
        {
            List<IGraphicLangAddressUsageInfo> regs = GetRegister(ldObject);

            if (regs != null)
            {
                foreach (IGraphicLangAddressUsageInfo reg in regs)
                {
                    if (info.Addresses == null)
                    {
                        info.Addresses = new List<string>();
                    }

                    info.Addresses.AddRange(reg.Addresses);
                    info.ObjectID = reg.ObjectID;
                    info.ObjectName = reg.ObjectName;
                    info.Obj = reg.Obj;
                }
            }
            if (blockName != string.Empty) { info.ObjectName = blockName; }
        }
        /// <summary>
        /// Unlike AppendRegistersInfo, creates a fresh entry for each usage, each with its own new
        /// address list, and returns an empty list when the element has no usages.
        /// </summary>
        private List<RegisterUsageInfo> AppendRegistersInfoList(ILDObject ldObject, string blockName)
        {
            List<IGraphicLangAddressUsageInfo> regs = GetRegister(ldObject);
            List<RegisterUsageInfo> List = new List<RegisterUsageInfo>();
            if (regs != null)
            {
                foreach (IGraphicLangAddressUsageInfo reg in regs)
                {
                    RegisterUsageInfo regInfo = new RegisterUsageInfo();
                    if (regInfo.Addresses == null)
                    {
                        regInfo.Addresses = new List<string>();
                    }

                    regInfo.Addresses.AddRange(reg.Addresses);
                    regInfo.ObjectID = reg.ObjectID;
                    regInfo.ObjectName = reg.ObjectName;
                    regInfo.Obj = reg.Obj;

                    if (blockName != string.Empty) { regInfo.ObjectName = blockName; }

                    List.Add(regInfo);
                }
            }
            return List;
        }

        /// <summary>
        /// Returns null both for elements that do not implement IGraphicLangAddressUsages and for
        /// elements whose usage list is null.
        /// </summary>
        private List<IGraphicLangAddressUsageInfo> GetRegister(ILDObject ldObject)
        {
            var tempobj = ldObject as IGraphicLangAddressUsages;
            return tempobj?.AllRegisterUsageList;
        }

        public LDNetwork(int executionOrderId)
        {
            this.executionOrderId = executionOrderId;
        }

        /// <summary>
        /// Appends in call order. A macro has to be placed next to the block it belongs to, because
        /// the pin lookup uses neighbouring indexes.
        /// </summary>
        public void AddLDObjectToRootLink(ILDObject ldObject)
        {
            this.rootLink.Add(ldObject);
        }

        public void AddLDObjectToOutLink(ILDObject ldObject)
        {
            this.outLink.Add(ldObject);
        }

        /// <summary>
        /// Writes the network element: base info, then attributes, then the optional Label and
        /// Comment, then the RootLink and OutLink wrappers only when non-empty. IsUseGlobalId is
        /// pushed into the label, the comment and every child before each writes itself, and those
        /// objects keep that setting afterwards.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement networkElement = new XElement(PLCopenXMLTag.LDNetwork);

            AppendBaseGraphObjectXmlInfo(networkElement);

            networkElement.Add(new XAttribute(PLCopenXMLTag.ExecutionOrderID, Convert.ToString(this.executionOrderId)));
            networkElement.Add(new XAttribute(PLCopenXMLTag.Active, Convert.ToString(this.active).ToLower()));
            // IsShowComment, bookmark and Y use literal attribute names. XAttribute formats the
            // bool and the double in XML form, independent of culture.
            networkElement.Add(new XAttribute("IsShowComment", Convert.ToString(this.isShowComment).ToLower()));
            networkElement.Add(new XAttribute(PLCopenXMLTag.Title, this.title));
            networkElement.Add(new XAttribute(PLCopenXMLTag.IsFoldingIn, Convert.ToString(isFoldingIn).ToLower()));
            networkElement.Add(new XAttribute("bookmark", bookMark));
            networkElement.Add(new XAttribute("Y", this.y));

            if (this.label != null)
            {
                this.label.IsUseGlobalId = IsUseGlobalId;
                this.label.AppendXml(networkElement);
            }

            if (this.comment != null)
            {
                this.comment.IsUseGlobalId = IsUseGlobalId;
                this.comment.AppendXml(networkElement);
            }

            if (this.rootLink.Count != 0)
            {
                XElement rootLinkElement = new XElement(PLCopenXMLTag.RootLink);
                foreach (ILDObject ldObject in this.rootLink)
                {
                    ldObject.IsUseGlobalId = IsUseGlobalId;
                    ldObject.AppendXml(rootLinkElement);
                }

                networkElement.Add(rootLinkElement);
            }

            if (this.outLink.Count != 0)
            {
                XElement outLinkElement = new XElement(PLCopenXMLTag.OutLink);

                foreach (ILDObject ldObject in this.outLink)
                {
                    ldObject.IsUseGlobalId = IsUseGlobalId;
                    ldObject.AppendXml(outLinkElement);
                }

                networkElement.Add(outLinkElement);
            }

            source.Add(networkElement);
        }

        public override void ParseXml(XElement source)
        {
        }
    }
}
