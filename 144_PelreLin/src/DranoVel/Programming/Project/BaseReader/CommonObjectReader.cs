/*
 * Builds Comment objects from XML comment elements, taking size and position through a shared
 * ElementObjectReader and the text from a content child. It also appends one Comment per child of
 * an object's comments element to a caller-supplied list.
 */
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    public class CommonObjectReader
    {
        private ElementObjectReader elementObjectReader = new ElementObjectReader();
        public CommonObjectReader()
        {
        }

        public Comment ReadCommentElement(XElement commentElement)
        {
            // Width and height fall back to 0 when their attributes are absent, but the position
            // and content children must exist or these reads throw.
            return new Comment(0)
            {
                Height = elementObjectReader.ReadHeight(commentElement),
                Width = elementObjectReader.ReadWidth(commentElement),
                GraphPosition = elementObjectReader.ReadPositionElement(commentElement.Element(PLCopenXMLTag.Position)),
                Content = commentElement.Element(PLCopenXMLTag.Content).Value
            };
        }

        public void ReadCommentListElement(IList<Comment> commentList, XElement objectElement)
        {
            // Without a comments child the list is left unchanged, and existing entries are never
            // cleared, so repeated calls append.
            if (objectElement.Element(PLCopenXMLTag.Comments) != null)
            {
                foreach (XElement commentElement in objectElement.Element(PLCopenXMLTag.Comments).Elements())
                {
                    commentList.Add(ReadCommentElement(commentElement));
                }
            }
        }
    }
}
