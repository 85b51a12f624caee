/*
 * Describes a physical rack through settable properties: product codes, part number, id, type,
 * index, name, slot capacity, version, position, and flags for consistency and connection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class EntityRack
    {
        /// <summary>
        /// Private and get-only, so only this class can reach the slot collection, and it cannot be
        /// swapped after construction.
        /// </summary>
        private ObservableCollection<Slot> Slots { get; }

        public string productClassCode { get; set; }
        public string productCode { get; set; }
        public string partNumber { get; set; }
        public int Id { get; set; }
        public int RackType { get; set; }
        public int RackIndex { get; set; }
        public string Name { get; set; }
        public int MaxSlotQuantityInModuleList { get; set; }
        public string RackVersion { get; set; }
        public int Position { get; set; }
        public bool IsRackConsistent { get; set; }
        public bool IsRackConnect { get; set; }

        LinkedList<string> list = new LinkedList<string>();
    }
}
