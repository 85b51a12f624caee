/*
 * Models a named node linked to its parent, and turns the chain above a node into a list of names
 * ordered from the topmost ancestor down to the node itself.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Programming.Utility.Trace
{
    public class TracePathNode
    {
        public string Name { get; set; } = string.Empty;

        public TracePathNode(string name)
        {
            this.Name = name;
        }
        public TracePathNode ParentNode { get; set; }

        /// <summary>
        /// For C whose parent is B whose parent is A, returns [A, B, C]. A null node gives an empty
        /// list, and a cycle of parents never ends the loop.
        /// </summary>
        public static List<string> GetPathList(TracePathNode node)
        {
            Stack<string> tempStack = new Stack<string>();
            List<string> completeList = new List<string>();
            TracePathNode tempNode = node;
            while (tempNode != null)
            {
                tempStack.Push(tempNode.Name);

                if (tempNode.ParentNode != null)
                {
                    tempNode = tempNode.ParentNode;
                }
                else
                {
                    tempNode = null;
                }
            }

            while (tempStack.Count != 0)
            {
                completeList.Add(tempStack.Pop());
            }

            return completeList;
        }

    }

}
