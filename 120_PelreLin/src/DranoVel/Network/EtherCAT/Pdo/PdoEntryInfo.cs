/*
 * Holds one PDO entry's address (index and subindex), size, datatype, name and comment, raises
 * property-change notifications, and tracks an edit state in ModifySymbol. The Name, Comment,
 * Index, Subindex, BitLen and Datatype setters mark the entry as edited through ChangeModifyState,
 * which keeps an entry in Add once it is there. CopyFrom writes values straight into the fields,
 * raises notifications only after every value is copied, and then merges the source's state.
 * DeepClone builds an equal copy that has a new Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    public class PdoEntryInfo : PropertyObservable
    {
        #region Fields

        private string _name;
        private string _comment;
        private ModifySymbol _modifySymbol;

        private ulong _index;
        private uint _subindex;

        private int _bitLen;
        private string _datatype;

        #endregion

        #region Constructors

        /// <summary>
        /// Index, Subindex, BitLen and Datatype are written to their fields directly, so they raise
        /// no notifications. The Name and Comment setters may switch the state to Edit, but
        /// ModifySymbol is assigned last through its private setter, so initialModifySymbol always
        /// ends up as the stored state.
        /// </summary>
        public PdoEntryInfo(Guid id, ModifySymbol initialModifySymbol, string name, string comment, bool isFixed,
            ulong index, uint subindex, int bitLen, string datatype)
        {
            Id = id;

            Name = name;
            Comment = comment;
            Fixed = isFixed;

            _index = index;
            _subindex = subindex;

            _bitLen = bitLen;
            _datatype = datatype;
            ModifySymbol = initialModifySymbol;
        }

        #endregion

        #region Properties

        public System.Guid Id { get; }

        public ModifySymbol ModifySymbol
        {
            get => _modifySymbol;
            private set
            {
                if (_modifySymbol == value) return;

                _modifySymbol = value;
                OnPropertyChanged("ModifySymbol");
            }
        }

        /// <summary>
        /// True for every state except Add, so an entry in the Edit state still counts as native.
        /// </summary>
        public bool IsNativeNotModified
        {
            get
            {
                return _modifySymbol != ModifySymbol.Add;
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;

                _name = value;
                OnPropertyChanged("Name");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string Comment
        {
            get => _comment;
            set
            {
                if (_comment == value) return;

                _comment = value;
                OnPropertyChanged("Comment");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public ulong Index
        {
            get => _index;
            private set
            {
                if (_index == value) return;

                _index = value;
                OnPropertyChanged("Index");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public uint Subindex
        {
            get => _subindex;
            private set
            {
                if (_subindex == value) return;

                _subindex = value;
                OnPropertyChanged("Subindex");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string IndexDescription
        {
            get
            {
                // Shows "---" only when both values are zero. For example, Index 0x1A00 with
                // Subindex 1 gives "0x1A00:001". X4 pads to at least four hex digits, and a larger
                // index prints more digits.
                if (Index == 0 && Subindex == 0) return "---";
                return $"0x{Index:X4}:{Subindex:D3}";
            }
        }

        public bool Fixed { get; }

        public int BitLen
        {
            get => _bitLen;
            private set
            {
                if (_bitLen == value) return;

                _bitLen = value;
                OnPropertyChanged("BitLen");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string Datatype
        {
            get => _datatype;
            private set
            {
                if (_datatype == value) return;

                _datatype = value;
                OnPropertyChanged("Datatype");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        #endregion

        #region Public Methods

        public void ChangeModifyState(ModifySymbol newState)
        {
            // An entry marked as added keeps that state.
            if (ModifySymbol == ModifySymbol.Add) return;

            ModifySymbol = newState;
        }

        public PdoEntryInfo DeepClone()
        {
            // The constructor already receives the same name, comment and state, so the
            // initializer's Name and Comment assignments stop at the equality checks. Setting
            // _modifySymbol writes the field directly and raises no notification. The clone
            // differs from this entry only in its fresh Guid.
            return new PdoEntryInfo(Guid.NewGuid(), ModifySymbol, Name, Comment, Fixed, Index, Subindex, BitLen, Datatype)
            {
                Name = Name,
                Comment = Comment,
                _modifySymbol = _modifySymbol
            };
        }

        public override string ToString()
        {
            return "Entry @" + IndexDescription;
        }

        public bool EqualIndexAndSubindex(PdoEntryInfo other)
        {
            // Compares only the address and ignores name, size and datatype. Other must not be
            // null.
            return (Index == other.Index) && (Subindex == other.Subindex);
        }

        /// <summary>
        /// Copies the six value fields but not Id or Fixed. Writing to the backing fields skips the
        /// setters' per-field Edit marking, and notifying only after all fields are copied means
        /// handlers never see a half-copied entry. The return value reports only whether a value
        /// field changed, not whether the state changed.
        /// </summary>
        internal bool CopyFrom(PdoEntryInfo info)
        {
            var propertiesModified = new List<string>(6);

            if (_name != info._name)
            {
                _name = info._name;
                propertiesModified.Add("Name");
            }
            if (_comment != info._comment)
            {
                _comment = info._comment;
                propertiesModified.Add("Comment");
            }
            if (_index != info._index)
            {
                _index = info._index;
                propertiesModified.Add("Index");
            }
            if (_subindex != info._subindex)
            {
                _subindex = info._subindex;
                propertiesModified.Add("Subindex");
            }
            if (_bitLen != info._bitLen)
            {
                _bitLen = info._bitLen;
                propertiesModified.Add("BitLen");
            }
            if (_datatype != info._datatype)
            {
                _datatype = info._datatype;
                propertiesModified.Add("Datatype");
            }

            foreach (var name in propertiesModified)
            {
                OnPropertyChanged(name);
            }

            // Example: if this entry is in Edit and the source is in Add, this entry stays in
            // Edit. If this entry is in Add, ChangeModifyState keeps Add whatever the source's
            // state is.
            if (ModifySymbol != ModifySymbol.Add && info.ModifySymbol == ModifySymbol.Add)
            {
                // The source entry was added while this one was not, so this entry counts as edited.
                ChangeModifyState(ModifySymbol.Edit);
            }
            else
            {
                // Modify the Modify symbol normally.
                ChangeModifyState(info._modifySymbol);
            }

            return propertiesModified.Any();
        }

        #endregion
    }
}
