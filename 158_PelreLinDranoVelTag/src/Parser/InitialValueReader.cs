/*
 * Turns an initial value XML element into a tree of SimpleValue, StructValue and ArrayValue
 * objects. ReadInitialValue is the entry point and dispatcher. The struct and array readers call
 * back into it for each member and element, so nesting of any depth is handled by recursion. An
 * element with no child elements becomes a simple value; otherwise the element's own name, or else
 * its first child, decides the kind. The class keeps no state, so one shared instance serves all
 * callers.
 */
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tag.Parser
{
    [Export(typeof(InitialValueReader))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InitialValueReader
    {
        public BaseInitialValue ReadInitialValue(XElement initialValueElement)
        {
            // A leaf gets its value only from the Value attribute; if that attribute is absent the
            // result is an empty string, not null.
            if (!initialValueElement.Elements().Any())
            {
                string initialValue = string.Empty;
                if (initialValueElement.Attribute(PLCopenXMLTag.Value) != null)
                {
                    initialValue = initialValueElement.Attribute(PLCopenXMLTag.Value).Value;
                }
                return new SimpleValue()
                {
                    Value = initialValue
                };
            }
            else if (initialValueElement.Name == PLCopenXMLTag.StructValue)
            {
                return ReadStructValue(initialValueElement);
            }
            else if(initialValueElement.Name == PLCopenXMLTag.ArrayValue)
            {
                return ReadArrayValue(initialValueElement);
            }
            

            // A wrapper element, such as the outer initial value node, is skipped: only its first
            // child is read and any further children are ignored. For example, a wrapper holding
            // an ArrayValue with two leaf Value children returns an ArrayValue of two
            // SimpleValues.
            var firstElement = initialValueElement.Elements().First();
            if(firstElement.Name == PLCopenXMLTag.ArrayValue)
            {
                return ReadArrayValue(firstElement);
            }            
            else if (firstElement.Name == PLCopenXMLTag.StructValue)
            {
                return ReadStructValue(firstElement);
            }
            
            return ReadSimpleValue(firstElement);
        }

        private StructValue ReadStructValue(XElement structValueElement)
        {
            StructValue structValue = new StructValue();
            var memberValueElements = structValueElement.Elements(PLCopenXMLTag.Value);
            foreach (var memberValue in memberValueElements)
            {
                // Each Value child must have a child element, otherwise First throws. Files saved
                // before wrap the member's value element in one more value element.
                structValue.AddStructMemberValue(ReadStructMemberValue(memberValue.Attribute(PLCopenXMLTag.Member) != null ? memberValue : memberValue.Elements().First()));
            }
            return structValue;
        }

        private StructMemberValue ReadStructMemberValue(XElement structMemberValueElement)
        {
            // The Member attribute is required here and a missing one throws; the member's value
            // is the first child element, read recursively.
            return new StructMemberValue(structMemberValueElement.Attribute(PLCopenXMLTag.Member).Value)
            {
                MemberValue = ReadInitialValue(structMemberValueElement.Elements().First())
            };  
        }

        private ArrayValue ReadArrayValue(XElement arrayValueElement)
        {
            ArrayValue arrayValue = new ArrayValue();
            // Only children named Value are taken, in document order. A nested array or struct
            // inside a Value child is reached through that child's first element.
            var dimensions = arrayValueElement.Elements(PLCopenXMLTag.Value);
            foreach (var dimension in dimensions)
            {
                arrayValue.AddArrayValue(ReadInitialValue(dimension));
            }
            return arrayValue;
        }
        private SimpleValue ReadSimpleValue(XElement simpleValueElement)
        {
            string value = simpleValueElement?.Attribute(PLCopenXMLTag.Value)?.Value ?? string.Empty;
            return new SimpleValue()
            {
                Value = value
            };
        }
    }
}
