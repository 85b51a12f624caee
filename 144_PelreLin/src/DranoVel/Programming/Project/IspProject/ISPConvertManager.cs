/*
 * Turns ISP or PLCopen XML into a flat, ordered list of IspConvertData items. Parse first copies
 * the XML into a tree of ExpandoObjects and lists, where each element object carries its local
 * name under "Name" and an "IsCreate" flag set to false. LoadData then walks that tree depth-first
 * and passes each element name and its object to the GetConvertData callback, keeping every result
 * that is neither null nor NoDefinedData. "IsCreate" is shared by both passes and stops a node
 * from being converted a second time. A null result, or a BranchData marked isSpacialCase, sets
 * IsXmlParserError on the first item when that item is a NetWorkData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.IspProject
{
    public class ISPConvertManager
    {
        /// <summary>
        /// str is an element name or "outLink", source is the element's expando (null for
        /// "outLink"), and block is the last Block returned earlier in the same child list.
        /// </summary>
        public delegate IspConvertData GetConvertDataEvent(string str, ExpandoObject source, Block block = null);
        /// <summary>
        /// When this is null, both entry points still walk the tree but return an empty list.
        /// </summary>
        public GetConvertDataEvent GetConvertData;

        /// <summary>
        /// Malformed XML is not caught here: the exception from XElement.Load reaches the caller.
        /// </summary>
        public List<IspConvertData> GetGraphicDataFromISPXml(String networkxml)
        {
            return AutoParseStringToProgramming(networkxml);
        }

        public List<IspConvertData> GetGraphicDataFromOpenPLCOpenXml(XElement doc)
        {
            return AutoParseDocToProgramming(doc);
        }


        private List<IspConvertData> AutoParseStringToProgramming(String _xmlData)
        {
            var convertToObjs = new List<IspConvertData>();

            // The string is re-encoded as UTF-8 and read back so that XElement.Load can parse it
            // from a stream.
            using (var chngData = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(_xmlData))))
            {
                XElement xEl = XElement.Load(chngData);

                dynamic dynObj = new ExpandoObject();
                // dynObj ends up with one property, keyed by the root element's name, whose value
                // is the root's expando.
                Parse(dynObj, xEl);

                LoadData("Root", dynObj, convertToObjs);
            }

            return convertToObjs;
        }

        private List<IspConvertData> AutoParseDocToProgramming(XElement doc)
        {
            var convertToObjs = new List<IspConvertData>();

            dynamic dynObj = new ExpandoObject();
            Parse(dynObj, doc);

            LoadData("Root", dynObj, convertToObjs);

            return convertToObjs;
        }

        /// <summary>
        /// Builds the expando tree for one element and attaches it to parent. The parent is either
        /// an expando, where it is stored under the element's full name, or a list, where it is
        /// appended. Example: &lt;Network&gt;&lt;Rung a="1"/&gt;&lt;Rung a="2"/&gt;&lt;/Network&gt;
        /// gives { Network: [ {Name:"Rung", IsCreate:false, a:"1", Value:""}, {…a:"2"…} ],
        /// Name:"Network", IsCreate:false }.
        /// </summary>
        private void Parse(dynamic parent, XElement node)
        {
            if (node.HasElements)
            {
                // Siblings go into a list because an expando key can hold only one value, so
                // repeated names such as two Rung elements would overwrite each other.
                if (node.Elements().Count() > 1)
                {
                    //Handles the case where one node has multiple children, so here you want to create a list
                    //to store the child elements
                    var expando = new ExpandoObject();
                    var list = new List<dynamic>();

                    foreach (var element in node.Elements())
                    {
                        // Each child is appended to the list, so Parse ignores the name it is
                        // given for it.
                        Parse(list, element);
                    }

                    // The list is stored under the element's own local name, which is the key
                    // LoadData later finds as a collection.
                    AddProperty(expando, node.Name.LocalName, list);

                    //Parse the attributes here if the node contained any
                    if (node.HasAttributes)
                    {
                        foreach (var attribute in node.Attributes())
                            AddProperty(expando, attribute.Name.ToString(), attribute.Value.Trim());
                    }

                    // Added after the attributes, so an attribute called Name is overwritten by
                    // the element name here.
                    AddProperty(expando, "Name", node.Name.LocalName);
                    AddProperty(expando, "IsCreate", false);
                    AddProperty(parent, node.Name.ToString(), expando);
                }
                else
                {
                    //This element has only one child so it's not an collection of objects
                    var expando = new ExpandoObject();

                    // Added before the attributes, so in this branch an attribute called Name
                    // replaces the element name.
                    AddProperty(expando, "Name", node.Name.LocalName);
                    AddProperty(expando, "IsCreate", false);
                    foreach (var attribute in node.Attributes())
                        AddProperty(expando, attribute.Name.ToString(), attribute.Value.Trim());

                    foreach (var element in node.Elements())
                        Parse(expando, element);

                    AddProperty(parent, node.Name.ToString(), expando);
                }
            }
            else
            {
                if (node.HasAttributes)
                {
                    //Creates a new ExpandoObject to store the attributes
                    var expando = new ExpandoObject();

                    AddProperty(expando, "Name", node.Name.LocalName);
                    AddProperty(expando, "IsCreate", false);
                    foreach (var attribute in node.Attributes())
                        AddProperty(expando, attribute.Name.ToString(), attribute.Value.Trim());
                    // Value is the element's untrimmed text, unlike the attribute values.
                    AddProperty(expando, "Value", node.Value);

                    AddProperty(parent, node.Name.ToString(), expando);
                }
                else
                {
                    //No children or attributes so we want to store the key value pair
                    if (parent is ExpandoObject)
                        AddProperty(parent, node.Name.ToString(), node.Value.Trim());
                    else
                    {
                        // List items must be objects with Name and IsCreate so that LoadData's
                        // list branch can convert them, so the text is wrapped.
                        var expando = new ExpandoObject();
                        AddProperty(expando, "Name", node.Name.LocalName);
                        AddProperty(expando, "IsCreate", false);
                        AddProperty(expando, node.Name.ToString(), node.Value.Trim());

                        AddProperty(parent, node.Name.ToString(), expando);
                    }
                }
            }
        }

        /// <summary>
        /// An existing key is replaced, so a later attribute or child with the same name wins.
        /// </summary>
        private void AddProperty(dynamic parent, string name, object value)
        {
            if (parent is List<dynamic>)
            {
                (parent as List<dynamic>).Add(value);
            }
            else
            {
                (parent as IDictionary<string, object>)[name] = value;
            }
        }

        /// <summary>
        /// Recurses through what Parse built, appending converted items to tempData in visiting
        /// order. Any exception while handling a property of an expando is swallowed, and the walk
        /// moves on to that expando's next property. Because the root is an expando, every deeper
        /// call, including the list branch, runs inside that handler.
        /// </summary>
        private void LoadData(string Key, dynamic collection, List<IspConvertData> tempData)
        {
            bool isDone = false;

            if (collection is ExpandoObject)
            {
                foreach (var child in collection)
                {
                    try
                    {
                        if (child.Value is ExpandoObject)
                        {
                            var value = (IDictionary<string, object>)child.Value;
                            // Every expando built by Parse has IsCreate; if one lacks it, the cast
                            // throws and the catch skips that property.
                            var bIsCreate = (bool)value["IsCreate"];

                            if (!bIsCreate && GetConvertData != null)
                            {
                                // The key is XName.ToString(), so for namespaced XML it is
                                // "{namespace}local", whereas the Name-based calls further down
                                // pass only the local name.
                                var instData = GetConvertData(child.Key, child.Value);

                                if (instData != null && tempData != null && !(instData is NoDefinedData))
                                {                                    
                                    tempData.Add(instData);

                                    // Only the first item is flagged, and only when it is a
                                    // NetWorkData, so the error can be read from the head of the
                                    // result.
                                    if (instData is BranchData && (instData as BranchData).isSpacialCase && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                    {
                                        (tempData.First() as NetWorkData).IsXmlParserError = true;
                                    }
                                }
                                else if (instData == null)
                                {
                                    // NoDefinedData is dropped without flagging, while null counts
                                    // as a parser error.
                                    if (tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                    {
                                        (tempData.First() as NetWorkData).IsXmlParserError = true;
                                    }
                                }
                            }
                            // Set even when the callback is missing or declined. If the callback
                            // throws, this and the recursion below are skipped, so that subtree is
                            // not visited.
                            value["IsCreate"] = true;

                            LoadData("Root", child.Value, tempData);

                        }
                        else if (child.Value is System.Collections.ICollection)
                        {
                            if (child.Value is System.Dynamic.ExpandoObject && GetConvertData != null)
                            {
                                var instData = GetConvertData(child.Key, child.Value);

                                if (instData != null && tempData != null && !(instData is NoDefinedData))
                                {
                                    tempData.Add(instData);

                                    if (instData is BranchData && (instData as BranchData).isSpacialCase && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                    {
                                        (tempData.First() as NetWorkData).IsXmlParserError = true;
                                    }
                                }
                                else if (instData == null && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                {
                                    (tempData.First() as NetWorkData).IsXmlParserError = true;
                                }
                            }

                            // Lists are walked under their own key, and their items are converted
                            // by the list branch below.
                            LoadData(child.Key, child.Value, tempData);
                        }
                        else if (child.Key == "Name")
                        {
                            // Converts the enclosing object by its own Name, at most once, using
                            // the same IsCreate flag as the branch above.
                            if (!(bool)((IDictionary<string, object>)collection)["IsCreate"] && GetConvertData != null)
                            {
                                var instData = GetConvertData(child.Value, collection);

                                if (instData != null && tempData != null && !(instData is NoDefinedData))
                                {
                                    tempData.Add(instData);

                                    if (instData is BranchData && (instData as BranchData).isSpacialCase && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                    {
                                        (tempData.First() as NetWorkData).IsXmlParserError = true;
                                    }
                                }
                                else if (instData == null && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                {
                                    (tempData.First() as NetWorkData).IsXmlParserError = true;
                                }
                                isDone = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Flagged after the loop, since the collection must not change while it is being
                // enumerated.
                if (isDone)
                {
                    ((IDictionary<string, object>)collection)["IsCreate"] = true;
                }
            }
            else if (collection is ICollection)
            {
                // Kept across all items of one list, so a callback can link an item to the
                // preceding Block, and cleared when a BranchData is returned.
                Block blockItem = null;

                foreach (var _child in collection)
                {
                    if (_child is System.Dynamic.ExpandoObject)
                    {
                        // An outLink element produces a separate "outLink" conversion with no
                        // source object and no block.
                        if ((_child as IDictionary<string, object>).ContainsKey("Name") && (_child as IDictionary<string, object>)["Name"] as String == "outLink" && GetConvertData != null)
                        {
                            var instData = GetConvertData.Invoke("outLink", null, null);

                            if (instData != null && tempData != null && !(instData is NoDefinedData))
                            {
                                tempData.Add(instData);
                                if (instData is BranchData && (instData as BranchData).isSpacialCase && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                {
                                    (tempData.First() as NetWorkData).IsXmlParserError = true;
                                }
                            }
                            else if (instData == null && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                            {
                                (tempData.First() as NetWorkData).IsXmlParserError = true;
                            }
                        }

                        // An expando enumerates in insertion order. Here Name comes before
                        // children for single-child elements, but after the child list for
                        // multi-child ones, so those children are converted before their parent.
                        foreach (var _child2 in _child)
                        {
                            if (_child2.Value is ExpandoObject)
                            {
                                LoadData("Root02", _child2.Value, tempData);
                            }
                            else if (_child2.Value is System.Collections.ICollection)
                            {
                                LoadData("Root02", _child2.Value, tempData);
                            }
                            else if (_child2.Key == "Name")
                            {
                                // Excludes outLink so that it is not converted a second time, with
                                // its object, after the call above.
                                if (!(_child2.Value is String && _child2.Value == "outLink") && GetConvertData != null)
                                {
                                    var instData = GetConvertData(_child2.Value, _child, blockItem);

                                    // The item is also added below unless it is null or
                                    // NoDefinedData, so a Block both sets the context and appears
                                    // in the output.
                                    if (instData is Block)
                                    {
                                        blockItem = instData;
                                    }
                                    else if (instData is BranchData)
                                    {
                                        blockItem = null;
                                    }

                                    if (instData != null && tempData != null && !(instData is NoDefinedData))
                                    {
                                        tempData.Add(instData);
                                        if (instData is BranchData && (instData as BranchData).isSpacialCase && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                        {
                                            (tempData.First() as NetWorkData).IsXmlParserError = true;
                                        }
                                    }
                                    else if (instData == null && tempData != null && tempData.Count > 0 && tempData.First() is NetWorkData)
                                    {
                                        (tempData.First() as NetWorkData).IsXmlParserError = true;
                                    }
                                    isDone = true;
                                }
                            }
                        }
                        // Unlike the expando branch, this branch does not read IsCreate before
                        // converting, so items are converted whenever the list is visited.
                        if (isDone)
                        {
                            (_child as IDictionary<string, object>)["IsCreate"] = true;
                        }
                    }
                }
            }
        }
    }
}
