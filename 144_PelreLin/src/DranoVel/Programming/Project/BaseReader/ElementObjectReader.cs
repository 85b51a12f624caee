/*
 * Provides the attribute-level parsing used by the graph readers: positions, size, edge and
 * storage modifiers, the negated flag and global ids, and wraps global ids into connection point
 * objects. Optional attributes such as x, y, width and height default to 0. Edge, storage, negated
 * and globalID must be present, because their Value is read directly.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class ElementObjectReader
    {
        public ElementObjectReader()
        {
        }
        public Position ReadPositionElement(XElement positionElement)
        {
            // A missing coordinate becomes 0, e.g. x="40" without y gives Position(40, 0). The
            // element itself must not be null.
            int x = positionElement.Attribute(PLCopenXMLTag.X) != null
                    ? Convert.ToInt32(positionElement.Attribute(PLCopenXMLTag.X).Value)
                    : 0;

            int y = positionElement.Attribute(PLCopenXMLTag.Y) != null
                    ? Convert.ToInt32(positionElement.Attribute(PLCopenXMLTag.Y).Value)
                    : 0;

            return new Position(x, y);
        }

        public RelPosition ReadRelPositionElement(XElement relPositionElement)
        {
            int x = relPositionElement.Attribute(PLCopenXMLTag.X) != null
                    ? Convert.ToInt32(relPositionElement.Attribute(PLCopenXMLTag.X).Value)
                    : 0;

            int y = relPositionElement.Attribute(PLCopenXMLTag.Y) != null
                    ? Convert.ToInt32(relPositionElement.Attribute(PLCopenXMLTag.Y).Value)
                    : 0;

            return new RelPosition(x, y);
        }

        public EdgeModifierType ReadEdgeModifierType(XElement element)
        {
            EdgeModifierType output;
            // The TryParse result is ignored, so an unrecognised name yields the enum's zero value
            // instead of an error. A missing edge attribute throws.
            Enum.TryParse<EdgeModifierType>(element.Attribute(PLCopenXMLTag.Edge).Value, out output);
            return output;
        }

        public StorageModifierType ReadStorageModifierType(XElement element)
        {
            StorageModifierType output;
            // Same fallback as the edge modifier.
            Enum.TryParse<StorageModifierType>(element.Attribute(PLCopenXMLTag.Storage).Value, out output);
            return output;
        }

        public bool ReadNegated(XElement element)
        {
            // Accepts "true" or "false" in any case; other text such as "1" throws
            // FormatException.
            return Convert.ToBoolean(element.Attribute(PLCopenXMLTag.Negated).Value);
        }

        public int ReadWidth(XElement element)
        {
            return element.Attribute(PLCopenXMLTag.Width) == null ? 0 : Convert.ToInt32(element.Attribute(PLCopenXMLTag.Width).Value);
        }

        public int ReadHeight(XElement element)
        {
            return element.Attribute(PLCopenXMLTag.Height) == null ? 0 : Convert.ToInt32(element.Attribute(PLCopenXMLTag.Height).Value);
        }

        public Guid ReadGlobalID(XElement element)
        {
            Guid id = Guid.Empty;
            // An unparseable id leaves Guid.Empty, which ReadConnectionPointIn treats as no
            // connection.
            Guid.TryParse(element.Attribute(PLCopenXMLTag.GlobalID).Value, out id);
            return id;
        }

        public ConnectionPointIn ReadConnectionPointIn(XElement connectionPointInElement)
        {
            Guid globalIdRef = Guid.Empty;
            ConnectionPointIn connectionPointIn = null;

            // Returns null both for an absent element and for an empty or unparseable globalID, so
            // callers must null-check.
            if (connectionPointInElement != null)
            {
                globalIdRef = ReadGlobalID(connectionPointInElement);
                if (!globalIdRef.Equals(Guid.Empty))
                {
                    connectionPointIn = new ConnectionPointIn();
                    connectionPointIn.GlobalId = globalIdRef;
                }
            }

            return connectionPointIn;
        }

        public ConnectionPointOut ReadConnectionPointOut(XElement connectionPointOutElement)
        {
            // Unlike the input side, an output point is always created, even when its id parses to
            // Guid.Empty.
            return new ConnectionPointOut() { GlobalId = ReadGlobalID(connectionPointOutElement) };
        }
    }
}
