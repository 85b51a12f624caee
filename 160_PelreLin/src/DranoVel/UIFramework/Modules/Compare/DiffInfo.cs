/*
 * DiffInfo describes one difference: an id, a name, a line, text, a DiffContext state, a tri-state
 * accept flag starting at false, a source object and an XML element. DiffDictionary pairs left and
 * right diff objects with a style and a line number kept as a string.
 */
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class DiffInfo
    {
        protected bool? isAccept = false;

        public Guid GlobalId { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public int LineNumber { get; set; }
        public string Text { get; set; }
        public DiffContext State { get; set; }
        public virtual bool? IsAccept
        {
            get
            {
                return isAccept;
            }
            set
            {
                isAccept = value;
            }
        }
        public object Source { get; set; }
        public XElement DiffXml { get; set; }
        public bool IsMergeDiff { get; set; }

        /// <summary>
        /// Writes the backing field directly, so a subclass override of the IsAccept setter does
        /// not run on this path.
        /// </summary>
        public virtual void SyncAccept(bool? isAccept, bool IsSyncFirstNode = true)
        {
            this.isAccept = isAccept;
        }
    }

    public class DiffDictionary
    {
        public DiffContext Style { get; set; }
        public string LineNumber { get; set; }
        public object LeftDiff { get; set; }
        public object RightDiff { get; set; }
    }
}
