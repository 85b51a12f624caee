// Adapted from 009 (./EditAreaPage/PdoMapping/Forms/Form_AddPdoEntry_ViewModel.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    /// <summary>
    /// A row of the object list in Form_AddPdoEntry. ID and ParentID link sub-items to their object
    /// row (the tree list's default key and parent fields).
    /// </summary>
    public abstract class Form_AddPdoEntry_ViewModel
    {
        protected Form_AddPdoEntry_ViewModel(Guid parentId, uint index, uint subIndex, string name, string dataType, int bitLength, string indexText)
        {
            ID = Guid.NewGuid();
            ParentID = parentId;
            Index = index;
            SubIndex = subIndex;
            Name = name;
            DataType = dataType;
            BitLength = bitLength;
            IndexText = indexText;
        }

        public Guid ID { get; }
        public Guid ParentID { get; }
        public uint Index { get; }
        public uint SubIndex { get; }
        public string Name { get; }
        public string DataType { get; }
        public int BitLength { get; }
        public string IndexText { get; }
    }

    /// <summary>An object or sub-item of the object dictionary.</summary>
    public sealed class Form_AddPdoEntry_ViewModel_ObjectItem : Form_AddPdoEntry_ViewModel
    {
        public Form_AddPdoEntry_ViewModel_ObjectItem(Guid parentId, uint index, uint subIndex, string name, string dataType, int bitLength, string indexText)
            : base(parentId, index, subIndex, name, dataType, bitLength, indexText)
        {
        }
    }
}
