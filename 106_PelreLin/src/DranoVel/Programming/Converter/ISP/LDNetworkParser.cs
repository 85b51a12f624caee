/*
 * Converts one ladder (LD) network from an XML export into an LDNetwork object graph, then passes
 * it to a ladder code reader that fills the given worksheet. ParsingLDNetwork walks the network's
 * children in order. PROPERTIES builds the network, and root-link and out-link nodes are then
 * mapped one by one through ParsingLDNode into contacts, coils, blocks, macros and region
 * commands. Before each node is mapped, MacroBlockChecker may rewrite TYPE text in the source XML
 * so that variable macros next to functions point the right way. Every created object draws its id
 * from the shared LocalIdManager, which is reset for each network.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// MEF exports the parser under its own type, and composition uses the importing constructor
    /// below to inject the LocalIdManager.
    /// </summary>
    [Export(typeof(LDNetworkParser))]
    public class LDNetworkParser
    {
        /// <summary>
        /// Supplies the local id of each node, label and comment; ParsingLDNetwork resets its count
        /// at the start of each network.
        /// </summary>
        private LocalIdManager localIdManager;

        /// <summary>
        /// Names are matched against each node's TYPE text by Enum.TryParse, which is case
        /// sensitive here and also accepts numeric text, so member order fixes which number means
        /// which type. Members with no case in ParsingLDNode reach its default case and throw.
        /// </summary>
        private enum LDNodeType
        {
            ROOT,
            CT01,
            CT02,
            CT03,
            CT04,
            HORI,
            MACRO,
            FBMACRO,
            FBLK,
            FUNC,
            OPER,
            VIN,
            VOUT,
            COIL,
            COIN,
            COIS,
            COIR,
            RTN,
            JUMP,
            HEAD,
            NULL,
            OUT,
            ASSIGN_L,
            ASSIGN_R,
            NP,
            PN,
            INV,
            FBNP,
            FBPN,
            MPSMACRO,
            MPSROOT,
            RTN_FUNC,
            INLINE_ST,
            CT05,
            CT06,
        }

        [ImportingConstructor]
        public LDNetworkParser(LocalIdManager localIdManager)
        {
            this.localIdManager = localIdManager;
        }

        /// <summary>
        /// Created lazily on the first ParsingLDNetwork call and reused for later networks.
        /// </summary>
        private CodeReaderBase codeReader;

        /// <summary>
        /// PROPERTIES must come before the link elements, because it creates the network that the
        /// link parsers add to. Any other child name aborts the whole network with a
        /// ConvertErrorException.
        /// </summary>
        public void ParsingLDNetwork(XElement ldNetworkElement, ICodeWorkSheet codeWorkSheet)
        {
            // Ids start again from the manager's reset point, so label, comment and node ids are
            // only distinct within one network.
            localIdManager.ResetIdCount();

            LDNetwork ldNetwork = null;

            foreach(XElement ldDrawObject in ldNetworkElement.Elements())
            {
                switch(ldDrawObject.Name.LocalName)
                {
                    case "PROPERTIES":
                        ldNetwork = ParsingProperties(ldDrawObject);
                        break;
                    case "B_ROOTLINK":
                        ParsingRootLink(ldDrawObject, ldNetwork);
                        break;
                    case "B_OUTLINK":
                        ParsingOutLink(ldDrawObject, ldNetwork);
                        break;
                    default:
                        throw new ConvertErrorException("Invalid LD Network");
                }
            }

            if(codeReader == null)
            {
                codeReader = new LadderCodeReader();
            }

            // AppendXml writes into a parent element, so a throwaway root is used. The LD network
            // element is then taken back out by its PLCopen tag and handed on as XML text.
            var tempXml = new XElement("root");
            ldNetwork.AppendXml(tempXml);
            // The worksheet is cast with as, so a worksheet of another type reaches the reader as
            // null.
            codeReader.ReadLadderWorkSheet(tempXml.Element(PLCopenXMLTag.LDNetwork).ToString().ToString(), codeWorkSheet as LDWorkSheet);
        }

        /// <summary>
        /// A ConvertErrorException in a single root-link node is logged and that node is skipped,
        /// while the rest of the link is still built.
        /// </summary>
        private void ParsingRootLink(XElement rootLinkElement, LDNetwork network)
        {
            // Counts every element position, failed ones included, so MacroBlockChecker always
            // inspects the true neighbour.
            int index = 0;
            foreach(XElement ldNodeElement in rootLinkElement.Elements())
            {
                IEnumerable<ILDObject> ldObjects = null;
                try
                {
                    // Runs first because it may rewrite this node's own TYPE, which ParsingLDNode
                    // reads next.
                    MacroBlockChecker(rootLinkElement.Elements(), ldNodeElement, index);
                    // ToList forces the lazy iterator to run inside the try. Without it, a
                    // ConvertErrorException would surface later in the foreach below, outside the
                    // catch.
                    ldObjects = ParsingLDNode(ldNodeElement).ToList();
                }
                catch(ConvertErrorException ex)
                {
                    LogService.Error(ex.Message, ex);
                }

                if(ldObjects != null)
                {
                    foreach(var ldObject in ldObjects)
                    {
                        network.AddLDObjectToRootLink(ldObject);
                    }
                }

                index++;
            }

            // Once all nodes are added, each block whose type name is INV is collapsed, together
            // with its neighbours, into one inv region command.
            if (network.RootLink?.Any(x => (x as Block)?.TypeName == "INV") == true)
            {
                IEnumerable<ILDObject> items = network.RootLink?.Where(x => (x as Block)?.TypeName == "INV");

                // Index 계산 !! ( 리스트는 계속 변하므로 )
                List<int> indexList = new List<int>();
                foreach (ILDObject item in items)
                {
                    indexList.Add(network.RootLink.IndexOf(item));
                }

                // Works from the last INV back to the first, so removals never shift positions
                // still to be handled. Each step removes four items starting one before the INV
                // (the item before it, the block and the two after it) and inserts one command
                // there. Example: INV at 3 and 8 gives range 7–10 replaced first, then 2–5.
                for (int i = indexList.Count - 1; i >= 0; i--)
                {
                    int curIdx = indexList[i] - 1;
                    network.RootLink.RemoveRange(curIdx, 4);

                        network.RootLink.Insert(curIdx, new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.inv));
                }
            }
        }

        /// <summary>
        /// Unlike the root link, any exception here is not caught and ends the whole network parse.
        /// </summary>
        private void ParsingOutLink(XElement outLinkElement, LDNetwork network)
        {
            int index = 0;
            foreach(XElement ldNodeElement in outLinkElement.Elements())
            {
                MacroBlockChecker(outLinkElement.Elements(), ldNodeElement, index);

                // The iterator is lazy, so nodes are mapped, and may throw, only as the foreach
                // below pulls them.
                var ldObjects = ParsingLDNode(ldNodeElement);
                foreach(var ldObject in ldObjects)
                {
                    network.AddLDObjectToOutLink(ldObject);
                }

                index++;
            }
        }

        /// <summary>
        /// Fixes up variable-macro direction around a function block by rewriting TYPE in the
        /// source XML. A VIN directly after a FUNC becomes VOUT. A VOUT directly before a FUNC
        /// becomes VIN. Nothing is rewritten when the current node is the last one.
        /// </summary>
        private void MacroBlockChecker(IEnumerable<XElement> Elements,  XElement currentElement, int currentIndex)
        {
            LDNodeType nodeTypeValue;

            // A TYPE that does not parse leaves the XML untouched, and ParsingLDNode later rejects
            // that node.
            if(Enum.TryParse(currentElement.Element("TYPE").Value, out nodeTypeValue))
            {
                if(nodeTypeValue == LDNodeType.FUNC && currentIndex + 1 < Elements.Count())
                {
                    LDNodeType nextNodeTypeValue;
                    // If the next TYPE does not parse, the out value stays at the default ROOT, so
                    // nothing is rewritten.
                    Enum.TryParse(Elements.ElementAt(currentIndex + 1).Element("TYPE").Value, out nextNodeTypeValue);
                    if(nextNodeTypeValue == LDNodeType.VIN)
                    { 
                        // The source element itself changes, so when the caller's loop reaches
                        // that node it is already read as VOUT.
                        Elements.ElementAt(currentIndex + 1).Element("TYPE").Value = LDNodeType.VOUT.ToString();
                    }
                }
                else if(nodeTypeValue == LDNodeType.VOUT && currentIndex + 1 < Elements.Count())
                {
                    LDNodeType nextNodeTypeValue;
                    Enum.TryParse(Elements.ElementAt(currentIndex + 1).Element("TYPE").Value, out nextNodeTypeValue);
                    if(nextNodeTypeValue == LDNodeType.FUNC)
                    {
                        // Here the current node is changed. This takes effect only because callers
                        // run this check before ParsingLDNode reads the same element.
                        Elements.ElementAt(currentIndex).Element("TYPE").Value = LDNodeType.VIN.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Runs as an iterator, so nothing is created or thrown until the result is enumerated.
        /// Every handled type yields exactly one object.
        /// </summary>
        private IEnumerable<ILDObject> ParsingLDNode(XElement ldNode)
        {
            LDNodeType nodeTypeValue;

            if(Enum.TryParse(ldNode.Element("TYPE").Value, out nodeTypeValue))
            {
                switch(nodeTypeValue)
                {
                    // The six contact types map to plain, negated, falling, rising, inverse-rising
                    // and inverse-falling contacts, each taking its variable from DEV_NAME.
                    case LDNodeType.CT01:                       
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value
                        };
                        break;
                    case LDNodeType.CT02:
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,         
                            Negated = true
                        };
                        
                        break;
                    case LDNodeType.CT03:
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            EdgeModifier = EdgeModifierType.falling
                        };
                        break;
                    case LDNodeType.CT04:
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            EdgeModifier = EdgeModifierType.rising
                        };
                        //LDNodeType.CT05 : ISP app 에서 rising edge contact
                        //LDNodeType.CT06 : ISP app 에서 falling edge contact
                        break;
                    case LDNodeType.CT05:
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            EdgeModifier = EdgeModifierType.inverse_rising
                        };

                        break;
                    case LDNodeType.CT06:
                        yield return new Contact(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            EdgeModifier = EdgeModifierType.inverse_falling
                        };

                        break;
                    // Coils follow the same pattern: COIL is plain, COIN negated, COIR reset and
                    // COIS set.
                    case LDNodeType.COIL:
                        yield return new Coil(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value
                        };
                        break;
                    case LDNodeType.COIN:
                        yield return new Coil(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            Negated = true
                        };
                        break;
                    case LDNodeType.COIR:
                        yield return new Coil(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            StorageModifier = StorageModifierType.reset
                        };
                        break;
                    case LDNodeType.COIS:
                        yield return new Coil(localIdManager.GetLocalId())
                        {
                            Variable = ldNode.Element("DEV_NAME").Value,
                            StorageModifier = StorageModifierType.set
                        };
                        break;
                    // NULL and ROOT placeholders both yield an EmptyObject, so they still add one
                    // item to the link.
                    case LDNodeType.NULL:
                        yield return new EmptyObject();
                        break;
                    case LDNodeType.ROOT:
                        yield return new EmptyObject();
                        break;
                    // LNK_C and LNK_L give the macro's column and row counts. Non-numeric text
                    // makes Convert.ToInt32 throw a FormatException rather than a
                    // ConvertErrorException.
                    case LDNodeType.MACRO:                                                 
                        yield return new Macro(MacroType.normal)
                        {
                            ColumnCount = Convert.ToInt32(ldNode.Element("LNK_C").Value),
                            RowCount = Convert.ToInt32(ldNode.Element("LNK_L").Value)
                        };
                        break;
                    // FBMACRO carries no sizes, unlike the normal and mps macros.
                    case LDNodeType.FBMACRO:
                        yield return new Macro(MacroType.fb);
                        break;
                    case LDNodeType.MPSMACRO:
                        yield return new Macro(MacroType.mps)
                        {
                            ColumnCount = Convert.ToInt32(ldNode.Element("LNK_C").Value),
                            RowCount = Convert.ToInt32(ldNode.Element("LNK_L").Value)
                        };
                        break;
                    // Each direct VAR_NAME child becomes one input variable, in document order.
                    // Other children are ignored, and blank names are still added.
                    case LDNodeType.VIN:
                        InVariablesMarco inVMacro = new InVariablesMarco();                                               
                        foreach(XElement varElement in ldNode.Elements())
                        {
                            if(varElement.Name == "VAR_NAME")
                            {
                                var vString = varElement.Value;
                                if (!string.IsNullOrWhiteSpace(vString))
                                {
                                    // Decimal commas become points only when the result is an IEC
                                    // floating-point literal: "1,5" becomes "1.5", while "A,B"
                                    // stays as written.
                                    if (vString.Contains(",") && Utilities.IsIecFloatingPoint(vString.Replace(",", ".")))
                                    {
                                        vString = vString.Replace(",", ".");
                                    }
                                }
                                inVMacro.AddInVariable(new InVariable(localIdManager.GetLocalId()) { Expression = vString });
                            }
                        }
                        yield return inVMacro;
                        break;
                    // Mirrors VIN but builds output variables.
                    case LDNodeType.VOUT:
                        OutVariablesMarco outVMacro = new OutVariablesMarco();                        
                        foreach(XElement varElement in ldNode.Elements())
                        {
                            if(varElement.Name == "VAR_NAME")
                            {
                                var vString = varElement.Value;
                                if (!string.IsNullOrWhiteSpace(vString))
                                {
                                    if (vString.Contains(",") && Utilities.IsIecFloatingPoint(vString.Replace(",", ".")))
                                    {
                                        vString = vString.Replace(",", ".");
                                    }
                                }
                                outVMacro.AddOutVariable(new OutVariable(localIdManager.GetLocalId()) { Expression = vString });
                            }
                        }
                        yield return outVMacro;
                        break;
                    // NP, PN and INV become region commands without a variable, while FBNP and
                    // FBPN also take DEV_NAME.
                    case LDNodeType.NP:
                        yield return new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.np);
                        break;
                    case LDNodeType.PN:
                        yield return new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.pn);
                        break;
                    case LDNodeType.FBNP:
                        yield return new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.fb_np) { Variable = ldNode.Element("DEV_NAME").Value};
                        break;
                    case LDNodeType.FBPN:
                        yield return new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.fb_pn) { Variable = ldNode.Element("DEV_NAME").Value };
                        break;
                    case LDNodeType.INV:
                        yield return new RegionLogicCommand(localIdManager.GetLocalId(), RegionLogicCommandType.inv);
                        break;
                    // FBLK, FUNC and OPER all become blocks typed by SYMB. Only FBLK sets an
                    // instance name from DEV_NAME, and only FUNC reads API_NUM.
                    case LDNodeType.FBLK:
                        yield return new Block(localIdManager.GetLocalId(), ldNode.Element("SYMB").Value) 
                        { InstanceName = ldNode.Element("DEV_NAME").Value };
                        break;
                    case LDNodeType.FUNC:
                        yield return new Block(localIdManager.GetLocalId(), ldNode.Element("SYMB").Value)
                        {
                            ApiNum = Convert.ToInt32(ldNode.Element("API_NUM").Value),
                        };
                        break;
                    case LDNodeType.OPER:
                        yield return new Block(localIdManager.GetLocalId(), ldNode.Element("SYMB").Value)
                        {
                        };
                        break;
                    // HORI nodes are represented by a VerticalLine object.
                    case LDNodeType.HORI:
                        yield return new VerticalLine();
                        break;
                    // Members with no case here, such as RTN, JUMP or INLINE_ST, throw with the
                    // member name as the message.
                    default:
                        throw new ConvertErrorException(nodeTypeValue.ToString());
                    
                }
                yield break;
            }

            // Reached only when the TYPE text matches no enum member.
            throw new ConvertErrorException("Wrong LD Node Type!");
        }

        /// <summary>
        /// NET_ID, NET_LABEL, NET_ACTIVE and the Comment child must be present, while NET_FOLD and
        /// NET_BOOKMARK default to false when absent. Flags go through Convert.ToBoolean, which
        /// expects true/false text.
        /// </summary>
        private LDNetwork ParsingProperties(XElement propertiesElement)
        {
            int netId = Convert.ToInt32(propertiesElement.Attribute("NET_ID").Value);
            string label = propertiesElement.Attribute("NET_LABEL").Value;
            // A colon is appended to a non-blank label, so "LOOP" becomes "LOOP:". Blank labels
            // and labels already ending in ":" are kept as they are.
            string transformedLabel = (!string.IsNullOrWhiteSpace(label) && !label.EndsWith(":")) ? label + ":" : label;
            bool active = Convert.ToBoolean(propertiesElement.Attribute("NET_ACTIVE").Value);
            bool isFolding = propertiesElement.Attribute("NET_FOLD") != null ? Convert.ToBoolean(propertiesElement.Attribute("NET_FOLD").Value) : false;
            string comment = propertiesElement.Element("Comment").Value;
            bool bookmark = propertiesElement.Attribute("NET_BOOKMARK") != null ? Convert.ToBoolean(propertiesElement.Attribute("NET_BOOKMARK").Value) : false;

            LDNetwork network = new LDNetwork(netId);
            network.Active = active;
            network.IsFoldingIn = isFolding;
            network.BookMark = bookmark;
            // Label and comment objects are created only for non-empty text. When PROPERTIES comes
            // first, they take the first ids after the reset.
            if(transformedLabel != string.Empty)
            {
                Label networklabel = new Label(localIdManager.GetLocalId(), transformedLabel);
                network.Label = networklabel;
            }
            if(comment != string.Empty)
            {
                Comment networkComment = new Comment(localIdManager.GetLocalId());
                networkComment.Content = comment;
                network.Comment = networkComment;
            }

            return network;
        }
    }
}
