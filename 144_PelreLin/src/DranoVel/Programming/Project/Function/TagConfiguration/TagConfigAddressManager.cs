/*
 * Resolves a layered variable path into a concrete address using an XML symbol configuration. The
 * path needs at least three layers: device, instance and variable, optionally followed by members.
 * The public TryGetAddress parses the path and checks the device against the first node under the
 * node list and the instance against that node's children. It then passes the remaining layers to
 * the private overload. That overload starts from the variable's DirectAddress attribute and walks
 * the type list: array indices become byte or bit offsets, each member adds its ByteOffset, and
 * GetAddressWithOffset folds the total into the address text. Name lookups in the XML ignore case,
 * while the T_BOOL and M checks do not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;

namespace PelreLin.DranoVel.Programming.Project.Function.TagConfiguration
{
    public class TagConfigAddressManager
    {
        /// <summary>
        /// Root of the symbol configuration, assigned only in the constructor and only read
        /// afterwards; the lookups below expect it to hold the type list and node list elements.
        /// </summary>
        private XElement symbolConfig;
        private VarTokenParser tokenParser = new VarTokenParser();

        public TagConfigAddressManager(XElement symbolConfig)
        {
            this.symbolConfig = symbolConfig;
        }

        public bool TryGetAddress(string variable, out string address)
        {
            LayerVarTokenInfo varInfo = tokenParser.GetLayerVariableInfo(variable);

            // Fewer than three layers cannot name a device, an instance and a variable, so such
            // paths fall through to the failure return.
            if (varInfo.LayerCount >= 3)
            {
                VarTokenInfo deviceToken = varInfo.LayerVariables[0];
                VarTokenInfo instanceToken = varInfo.LayerVariables[1];
                VarTokenInfo varToken = varInfo.LayerVariables[2];

                // The device and instance layers may not carry an index.
                if (deviceToken.IsArray() || instanceToken.IsArray())
                {
                    address = String.Empty;
                    return false;
                }

                if (!CheckDeviceNameMatched(deviceToken.BaseName))
                {
                    address = String.Empty;
                    return false;
                }

                if (!CheckInstanceNameMatched(instanceToken.BaseName))
                {
                    address = String.Empty;
                    return false;
                }

                //deviceToken , instanceToken 已處理過了
                varInfo.LayerVariables.RemoveRange(0,2);

                XElement varNode;

                // RemoveRange has already shifted the variable layer to index 0, which the private
                // overload expects; varToken was read before the shift. If no variable node
                // matches, control drops to the failure return below.
                if (TryFindVarNode(instanceToken.BaseName, varToken.BaseName, out varNode))
                {
                    return TryGetAddress(varNode, varInfo, out address);
                }
            }

            address = String.Empty;
            return false;
        }

        /// <summary>
        /// Returns the Size attribute of the named type, or 0 when the type is not in the type
        /// list.
        /// </summary>
        private int GetTypeSize(string type)
        {
            XElement typeNode;

            if (TryGetDataTypeNode(type, out typeNode))
            {
                return Convert.ToInt32(typeNode.Attribute(TagConfigurationTag.Size).Value);
            }

            return 0;
        }

        /// <summary>
        /// Linear, case-insensitive scan of the type list's direct children; the first match wins,
        /// and typeNode is null on a miss.
        /// </summary>
        private bool TryGetDataTypeNode(string typeName, out XElement typeNode)
        {
            foreach (var element in symbolConfig.Element(TagConfigurationTag.TypeList).Elements())
            {
                if (element.Attribute(TagConfigurationTag.Name).Value.EqualsIgnoreCase(typeName))
                {
                    typeNode = element;
                    return true;
                }
            }
            
            typeNode = null;
            return false;
        }

        /// <summary>
        /// Searches every descendant node element at any depth, not only the instance level, and
        /// returns the first name match.
        /// </summary>
        private bool TryGetBaseVarNode(string variable, out XElement varNode)
        {
            foreach(var element in symbolConfig.Descendants(TagConfigurationTag.Node))
            {
                if(element.Attribute(TagConfigurationTag.Name).Value.EqualsIgnoreCase(variable))
                {
                    varNode = element;
                    return true;
                }
            }

            varNode = null;
            return false;
        }

        /// <summary>
        /// Both bounds are inclusive, so a dimension with MinRange 1 and MaxRange 5 accepts 1
        /// through 5. Any element other than an array dimension is rejected.
        /// </summary>
        private bool IsWithinRange(int index, XElement rangeNode)
        {
            if(rangeNode.Name != TagConfigurationTag.ArrayDim)
            {
                return false;
            }

            int minRange = Convert.ToInt32(rangeNode.Attribute(TagConfigurationTag.MinRange).Value);
            int maxRange = Convert.ToInt32(rangeNode.Attribute(TagConfigurationTag.MaxRange).Value);

            return (index >= minRange) && (index <= maxRange);
        }

        /// <summary>
        /// Pairs indices with dimensions in document order, so the first index is checked against
        /// the first dimension. A count mismatch, such as two indices against a three-dimensional
        /// array, fails at once, and the &amp;&amp; stops calling IsWithinRange after the first
        /// out-of-range index.
        /// </summary>
        private bool IsWithinArrayRange(List<int> indexList, XElement arrayType)
        {
            if(arrayType.Name != TagConfigurationTag.TypeArray)
            {
                return false;
            }

            IEnumerable<XElement> rangeNodes = arrayType.Elements(TagConfigurationTag.ArrayDim);

            if(rangeNodes.Count() != indexList.Count)
            {
                return false;
            }

            bool isWithinRange = true;
            int count = 0;

            foreach (XElement node in rangeNodes)
            {
                isWithinRange = isWithinRange && IsWithinRange(indexList[count], node);
                count++;
            }

            return isWithinRange;
        }

        /// <summary>
        /// Only the first node under the node list is treated as the device; later sibling nodes
        /// are never compared.
        /// </summary>
        private bool CheckDeviceNameMatched(string name)
        {
            string deviceName = symbolConfig.Element(TagConfigurationTag.NodeList).Element(TagConfigurationTag.Node).Attribute(TagConfigurationTag.Name).Value;

            return name.EqualsIgnoreCase(deviceName);
        }

        private bool CheckInstanceNameMatched(string name)
        {
            foreach(var instanceNode in symbolConfig.Element(TagConfigurationTag.NodeList).Element(TagConfigurationTag.Node).Elements(TagConfigurationTag.Node))
            {
                string instanceName = instanceNode.Attribute(TagConfigurationTag.Name).Value;

                if(name.EqualsIgnoreCase(instanceName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at direct children of a matching instance; if one instance lacks the
        /// variable, other instances with the same name are still tried.
        /// </summary>
        private bool TryFindVarNode(string instanceName, string varName, out XElement varNode)
        {
            foreach (var instanceNode in symbolConfig.Element(TagConfigurationTag.NodeList).Element(TagConfigurationTag.Node).Elements(TagConfigurationTag.Node))
            {
                string instance = instanceNode.Attribute(TagConfigurationTag.Name).Value;

                if (instanceName.EqualsIgnoreCase(instance))
                {
                    foreach (var element in instanceNode.Elements(TagConfigurationTag.Node))
                    {
                        string variable = element.Attribute(TagConfigurationTag.Name).Value;

                        if (varName.EqualsIgnoreCase(variable))
                        {
                            varNode = element;
                            return true;
                        }
                    }
                }
            }

            varNode = null;
            return false;
        }

        /// <summary>
        /// Number of elements along one dimension, e.g. MinRange 0 and MaxRange 9 gives 10.
        /// </summary>
        private int GetDimensionLength(XElement dimension)
        {
            int minRange = Convert.ToInt32(dimension.Attribute(TagConfigurationTag.MinRange).Value);
            int maxRange = Convert.ToInt32(dimension.Attribute(TagConfigurationTag.MaxRange).Value);

            return maxRange - minRange + 1;
        }

        private int GetLowerToIndexOffset(int index, XElement dimension)
        {
            int minRange = Convert.ToInt32(dimension.Attribute(TagConfigurationTag.MinRange).Value);

            return index - minRange;
        }

        /// <summary>
        /// Computes one term of a row-major linear index. The dimension argument counts how many
        /// dimensions follow this index, and their lengths are multiplied from the last dimension
        /// backwards to form the stride. The stride is then multiplied by the index's distance from
        /// its own lower bound.
        /// </summary>
        private int GetDimensionSize(int index, XElement arrayType, int dimension)
        {
            List<XElement> rangeNodes = arrayType.Elements(TagConfigurationTag.ArrayDim).ToList();

            int sizeFromPreviousDimensions = 1;

            int currentRangeNodeIndex = rangeNodes.Count - 1;

            while (dimension != 0)
            {
                sizeFromPreviousDimensions *= GetDimensionLength(rangeNodes[currentRangeNodeIndex]);
                currentRangeNodeIndex--;
                dimension--;
            }

            sizeFromPreviousDimensions *= GetLowerToIndexOffset(index, rangeNodes[currentRangeNodeIndex]);

            return sizeFromPreviousDimensions;
        }

        /// <summary>
        /// Sums the terms for all indices. Example with dimensions [0..2][1..4] and indices [2,3]:
        /// the first term is 4 (length of the second dimension) times 2-0, which is 8, and the
        /// second is 3-1, which is 2, giving element 10.
        /// </summary>
        private int GetIndexCount(List<int> indexList, XElement arrayType)
        {
            int count = 0;

            for (int i = 0; i < indexList.Count; i++)
            {
                count += GetDimensionSize(indexList[i], arrayType, (indexList.Count - i - 1));
            }

            return count;
        }

        /// <summary>
        /// Exact, case-sensitive comparison.
        /// </summary>
        private bool IsBoolType(string type)
        {
            return type == "T_BOOL";
        }

        /// <summary>
        /// Turns the token's indices into an element count and scales it by the base type's size.
        /// For T_BOOL the count goes into bits at half the base size per element, so a size of 2
        /// gives one bit per element. Other base types go into bytes, e.g. size 4 at element 10
        /// gives ByteOffset 40.
        /// </summary>
        private Offset GetArrayTypeOffset(VarTokenInfo varToken , XElement typeNode)
        {
            Offset offset = new Offset(0, 0);

            string baseType = typeNode.Attribute(TagConfigurationTag.BaseType).Value;

            int byteSizeOfBaseType = GetTypeSize(baseType);

            List<int> indexList;
            varToken.TryGetIntIndexList(out indexList);

            int indexCount = GetIndexCount(indexList, typeNode);

            if(IsBoolType(baseType))
            {
                offset.BitOffset = byteSizeOfBaseType / 2 * indexCount;
            }
            else
            {
                offset.ByteOffset = byteSizeOfBaseType * indexCount;
            }

            return offset;
        }

        /// <summary>
        /// Carries whole 16-bit words out of the bit offset into the byte offset at two bytes per
        /// word: ByteOffset 0 with BitOffset 35 becomes ByteOffset 4 and BitOffset 3. Bit offsets
        /// below 16 pass through unchanged.
        /// </summary>
        private Offset AdjustOffset(Offset offset)
        {
            Offset adjustedOffset = new Offset(0, 0);

            int bitOffset = offset.BitOffset;
            int byteOffsetInWordSize = 0;

            if(bitOffset >= 16)
            {
                byteOffsetInWordSize = (bitOffset / 16);
                bitOffset %= 16;
            }

            adjustedOffset.ByteOffset = offset.ByteOffset + byteOffsetInWordSize * 2;
            adjustedOffset.BitOffset = bitOffset;

            return adjustedOffset;
        }

        /// <summary>
        /// Picks one of three layouts using the address's first run of letters and whether it has a
        /// dot. Only the bit offset moves an M address; the byte offset is not used there.
        /// </summary>
        private string GetAddressWithOffset(string baseAddress, Offset offset)
        {
            string address = baseAddress;

            string deviceCode = Regex.Match(baseAddress, @"[a-zA-Z]+").Value;

            if (deviceCode == "M")
            {
                // Example: M100 with BitOffset 5 becomes M105; the comparison with M is
                // case-sensitive.
                int currentAddress = Convert.ToInt32(Regex.Match(baseAddress, @"\d+").Value);
                int newAddress = currentAddress + offset.BitOffset;

                address = deviceCode + Convert.ToString(newAddress);
                return address;
            }
            else if (baseAddress.Contains(".") || offset.BitOffset != 0)//I區或Q區
            {
                // The first number is the byte and an optional second number is the bit, so Q4.3
                // gives byte 4 and bit 3; when only one number is present the bit starts at 0.
                MatchCollection matchCollection = Regex.Matches(baseAddress, @"\d+");

                //字節
                int byteAddress = Convert.ToInt32(matchCollection[0].Value);
                //位
                int givenBit = 0;

                if(matchCollection.Count > 1)
                {
                    givenBit = Convert.ToInt32(matchCollection[1].Value);
                }

                // The address's own bit is added before carrying, so bit 3 plus an offset of 14
                // gives 17, which AdjustOffset turns into one extra word and bit 1.
                offset.BitOffset += givenBit;
                Offset adjustedOffset = AdjustOffset(offset);
                byteAddress += adjustedOffset.ByteOffsetInWordSize;
                givenBit = adjustedOffset.BitOffset;

                address = deviceCode + Convert.ToString(byteAddress) + "." + Convert.ToString(givenBit);
                return address;
            }

            //%var 的案例
            int byteOffset = Convert.ToInt32(Regex.Match(baseAddress, @"\d+").Value);
            // Only ByteOffsetInWordSize is used here; BitOffset is zero on this path because a
            // nonzero one takes the branch above.
            int newByteOffset = offset.ByteOffsetInWordSize;

            int combinedByteOffset = byteOffset + newByteOffset;
            address = deviceCode + Convert.ToString(combinedByteOffset);

            return address;
        }

        /// <summary>
        /// Valid only when the type is an array type and every index lies inside its dimensions,
        /// with exactly one index per dimension.
        /// </summary>
        private bool IsArrayTokenValid(VarTokenInfo arrayToken, XElement typeNode)
        {
            if (typeNode.Name == TagConfigurationTag.TypeArray)
            {
                List<int> indexList;
                arrayToken.TryGetIntIndexList(out indexList);

                if (IsWithinArrayRange(indexList, typeNode))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On failure the out offset is zero, and the caller abandons the whole address.
        /// </summary>
        private bool TryGetArrayOffset(VarTokenInfo arrayToken, XElement typeNode, out Offset offset)
        {
            if (IsArrayTokenValid(arrayToken, typeNode))
            {
               offset = GetArrayTypeOffset(arrayToken, typeNode);
                return true;
            }

            offset = new Offset(0, 0);
            return false;
        }

        /// <summary>
        /// Expects LayerVariables[0] to be the variable layer and any later layers to be members.
        /// Variables without a DirectAddress attribute, and paths that report dynamic indexes,
        /// yield no address.
        /// </summary>
        private bool TryGetAddress(XElement varNode, LayerVarTokenInfo varInfo, out string address)
        {
            if(varInfo.IsHavingDynamicIndexsInLayers())
            {
                address = String.Empty;
                return false;
            }

            if (varNode.Attribute(TagConfigurationTag.DirectAddress) != null)
            {
                address = varNode.Attribute(TagConfigurationTag.DirectAddress).Value;

                string typeName = varNode.Attribute(TagConfigurationTag.Type).Value;

                XElement varTypeNode;
                TryGetDataTypeNode(typeName, out varTypeNode);

                // typeNode tracks the type of the layer reached so far and is replaced at each
                // member step.
                VarTokenInfo varToken = varInfo.LayerVariables[0];
                XElement typeNode = varTypeNode;

                Offset addressOffset = new Offset(0, 0);

                // The variable's own index is checked against the variable's type and applied
                // before any member offsets.
                if (varToken.IsArray())
                {
                    Offset arrayOffset;

                    if(TryGetArrayOffset(varToken, varTypeNode, out arrayOffset ))
                    {
                        addressOffset += arrayOffset;
                    }
                    else
                    {
                        address = String.Empty;
                        return false;
                    }
                }

                for (int i = 1; i < varInfo.LayerCount; i++)
                {
                    XElement memberNode;

                    // Member lookup uses the type reached so far, so for an array it searches the
                    // element type's members.
                    if (TryGetMember(typeNode, varInfo.LayerVariables[i].BaseName, out memberNode))
                    {
                        string type = memberNode.Attribute(TagConfigurationTag.Type).Value;

                        // typeNode moves to the member's type before the member's index is
                        // checked, because those indices belong to that type.
                        TryGetDataTypeNode(type, out typeNode);

                        if(varInfo.LayerVariables[i].IsArray())
                        {
                            Offset arrayOffset;

                            if (TryGetArrayOffset(varInfo.LayerVariables[i], typeNode, out arrayOffset))
                            {
                                addressOffset += arrayOffset;
                            }
                            else
                            {
                                address = String.Empty;
                                return false;
                            }
                        }

                        // The member's ByteOffset attribute is added on top of any array offset
                        // from this layer; offsets accumulate across all layers and are applied to
                        // the address once, after the loop.
                        addressOffset.ByteOffset += Convert.ToInt32(memberNode.Attribute(TagConfigurationTag.ByteOffset).Value);
                        
                    }
                    else
                    {
                        address = String.Empty;
                        return false;
                    }
                }

                address = GetAddressWithOffset(address, addressOffset);
                // typeNode now describes the innermost layer, so the bit suffix depends on the
                // final type.
                address = CheckAddressNeedAddBitField(address, typeNode);

                return true;
            }

            address = String.Empty;
            return false;
        }

        /// <summary>
        /// For T_BOOL, or arrays of T_BOOL, appends .0 when the address has no dot and no capital M
        /// anywhere, so Q4 becomes Q4.0; other types pass through unchanged.
        /// </summary>
        private string CheckAddressNeedAddBitField(string address, XElement type)
        {
            string typeName;

            if (type.Name == TagConfigurationTag.TypeArray)
            {
                typeName = type.Attribute(TagConfigurationTag.BaseType).Value;
            }
            else
            {
                typeName = type.Attribute(TagConfigurationTag.Name).Value;
            }

            string newAddress = address;

            if (IsBoolType(typeName) && !address.Contains(".") && !address.Contains("M"))
            {
                newAddress += ".0";
            }

            return newAddress;
        }

        /// <summary>
        /// User-defined types match members by IecName, ignoring case. Array types recurse into
        /// their base type so that members of an array's elements resolve, and any other type has
        /// no members.
        /// </summary>
        private bool TryGetMember(XElement typeNode, string name , out XElement memberNode)
        {
            if(typeNode.Name == TagConfigurationTag.TypeUserDef)
            {
                foreach(var element in typeNode.Elements(TagConfigurationTag.UserDefElement))
                {
                    string iecName = element.Attribute(TagConfigurationTag.IecName).Value;

                    if(name.EqualsIgnoreCase(iecName))
                    {
                        memberNode = element;
                        return true;
                    }
                }
            }
            else if(typeNode.Name == TagConfigurationTag.TypeArray)
            {
                string baseTypeName = typeNode.Attribute(TagConfigurationTag.BaseType).Value;

                XElement baseTypeNode;
                TryGetDataTypeNode(baseTypeName, out baseTypeNode);

                return TryGetMember(baseTypeNode, name, out memberNode);
            }

            memberNode = null;
            return false;
        }

    }
}
