/*
 * Pairs an object entry with its sub-entries and slot-dependency flags. UpdateIndex shifts the
 * main index and copies the result to each sub-entry. DeepClone builds a new instance from clones
 * of each entry.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Manager
{
    public class ObjectInformation
    {
        public ObjectInformation()
        {
            ObjectSubItem = new List<ObjectBase>();
        }

        public ObjectBase ObjectItem { get; set; }
        public IReadOnlyList<ObjectBase> ObjectSubItem { get; set; }
        public bool? DependOnSlot { get; set; }
        public bool? DependOnSlotGroup { get; set; }

        /// <summary>
        /// Adds to the current index rather than replacing it, so 0x6000 shifted by 0x10 becomes
        /// 0x6010, and every sub-entry gets that same index; ObjectItem must be non-null.
        /// </summary>
        public void UpdateIndex(uint newIndex)
        {
            ObjectItem.Index += newIndex;

            foreach (var subItem in ObjectSubItem)
            {
                subItem.Index = ObjectItem.Index;
            }
        }

        /// <summary>
        /// The dependency flags are copied, and ObjectSubItem becomes a new list of cloned entries.
        /// </summary>
        public object DeepClone()
        {
            return new ObjectInformation
            {
                ObjectItem = ObjectItem.Clone(),
                ObjectSubItem = ObjectSubItem.Select(x => x.Clone()).ToList(),
                DependOnSlot = this.DependOnSlot,
                DependOnSlotGroup = this.DependOnSlotGroup
            };
        }
    }
}
