// Adapted from 009 (./EditAreaPage/PdoMapping/Overview/UserControl_PdoMappingTable_ViewModel.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Overview
{
    /// <summary>
    /// A row of the PDO mapping table: a PDO, one of its entries, or the "no entry" line under a PDO.
    /// ID/ParentID make the tree; the columns are IsAssignedOrName, Index and Length.
    /// </summary>
    internal abstract class UserControl_PdoMappingTable_ViewModel : INotifyPropertyChanged, IDisposable
    {
        protected UserControl_PdoMappingTable_ViewModel(Guid parentId)
        {
            ID = Guid.NewGuid();
            ParentID = parentId;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid ID { get; }
        public Guid ParentID { get; }
        /// <summary>Id of the PDO or entry shown in this row.</summary>
        public abstract Guid DataId { get; }
        public abstract object IsAssignedOrName { get; set; }
        public abstract string Index { get; }
        public abstract string Length { get; }
        public virtual bool Visible => true;

        public virtual (CellForeColor, CellBackColor) GetCellColor(string columnFieldName) => (CellForeColor.Normal, CellBackColor.LeafDisabled);
        public virtual bool IsCellContentSelectable(string columnFieldName) => false;
        public virtual bool IsCellEditable(string columnFieldName) => false;
        public virtual RepositoryItem CustomNodeCellEdit(string columnFieldName) => null;
        // Read by the PDO mapping table of the main application's network view (098).
        public abstract PdoMappingType MappingType { get; }
        public abstract ModifySymbol ModifySymbol { get; }

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public virtual void Dispose() { }
    }

    /// <summary>A PDO row: a check box for its assignment, its index and its total bit length.</summary>
    internal class UserControl_PdoMappingTable_ViewModel_Pdo : UserControl_PdoMappingTable_ViewModel
    {
        private readonly IPdoMapping _pdoMapping;

        public UserControl_PdoMappingTable_ViewModel_Pdo(Guid parentId, PdoInfo data, IPdoMapping pdoMapping) : base(parentId)
        {
            Data = data;
            _pdoMapping = pdoMapping;
            Data.PropertyChanged += Data_PropertyChanged;
        }

        public PdoInfo Data { get; }
        public override PdoMappingType MappingType => Data.MappingType;
        public override ModifySymbol ModifySymbol => Data.ModifySymbol;
        public override Guid DataId => Data.Id;

        public override object IsAssignedOrName
        {
            get { return Data.IsAssigned; }
            set { Data.IsAssigned = Convert.ToBoolean(value); }
        }

        public override string Index => Data.IndexDescription;
        public override string Length => Data.PdoEntries.Sum(x => x.BitLen).ToString();

        private bool IsEditable => MappingType == PdoMappingType.RxPdo ? _pdoMapping.IsRxPdosEditable : _pdoMapping.IsTxPdosEditable;

        public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName) => (CellForeColor.Normal, CellBackColor.Heading1);

        /// <summary>Only the assignment check box, and not for a mandatory PDO.</summary>
        public override bool IsCellEditable(string columnFieldName) => columnFieldName == nameof(IsAssignedOrName) && IsEditable && !Data.Mandatory;

        public override RepositoryItem CustomNodeCellEdit(string columnFieldName) =>
            columnFieldName == nameof(IsAssignedOrName) ? new RepositoryItemCheckEdit { Caption = Data.Name } : null;

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PdoInfo.IsAssigned)) OnPropertyChanged(nameof(IsAssignedOrName));
        }

        public override void Dispose() => Data.PropertyChanged -= Data_PropertyChanged;
    }

    /// <summary>An entry row under its PDO.</summary>
    internal class UserControl_PdoMappingTable_ViewModel_PdoEntryInfo : UserControl_PdoMappingTable_ViewModel
    {
        public UserControl_PdoMappingTable_ViewModel_PdoEntryInfo(Guid parentId, PdoMappingType mappingType, PdoEntryInfo data, PdoInfo parentData) : base(parentId)
        {
            MappingType = mappingType;
            Data = data;
            ParentData = parentData;
            if (Data != null) Data.PropertyChanged += Data_PropertyChanged;
        }

        public override PdoMappingType MappingType { get; }
        public override ModifySymbol ModifySymbol => Data?.ModifySymbol ?? ModifySymbol.NativeNoChange;
        public PdoEntryInfo Data { get; }
        public PdoInfo ParentData { get; }
        public override Guid DataId => Data?.Id ?? Guid.Empty;

        public override object IsAssignedOrName
        {
            get { return Data?.Name; }
            set { }
        }

        public override string Index => Data?.IndexDescription;
        public override string Length => Data?.BitLen.ToString();

        public override (CellForeColor, CellBackColor) GetCellColor(string columnFieldName) =>
            (Data != null && !Data.IsNativeNotModified ? CellForeColor.Edited : CellForeColor.Normal, ParentData.IsAssigned ? CellBackColor.LeafEnabled : CellBackColor.LeafDisabled);

        public override bool IsCellContentSelectable(string columnFieldName) => Data != null;

        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e) => OnPropertyChanged(e.PropertyName);

        public override void Dispose()
        {
            if (Data != null) Data.PropertyChanged -= Data_PropertyChanged;
        }
    }

    /// <summary>The line under a PDO that has no entries; it shows only while the PDO has none.</summary>
    internal sealed class UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder : UserControl_PdoMappingTable_ViewModel_PdoEntryInfo
    {
        private readonly string _text;
        private bool _visible;

        public UserControl_PdoMappingTable_ViewModel_PdoEntryInfo_NoEntryPlaceholder(Guid parentId, PdoMappingType mappingType, string text, PdoInfo parentData)
            : base(parentId, mappingType, null, parentData)
        {
            _text = text;
            RefreshVisibility();
        }

        public override object IsAssignedOrName
        {
            get { return _text; }
            set { }
        }

        public override bool Visible => _visible;

        public void RefreshVisibility()
        {
            var visible = ParentData.PdoEntries.Count == 0;
            if (visible == _visible) return;
            _visible = visible;
            OnPropertyChanged(nameof(Visible));
        }
    }
}
