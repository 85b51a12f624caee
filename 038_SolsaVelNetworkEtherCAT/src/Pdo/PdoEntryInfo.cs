/*
 * Models one mapped object inside a PDO: its index and subindex, bit length, data type, name and
 * comment. It also holds a modification state marking it as added, edited or removed. Data setters
 * raise PropertyChanged and then mark the entry Edit through ChangeModifyState, which never
 * overrides Add, so a newly added entry stays Add however often it is edited. CopyFrom overwrites
 * one entry's data and state from another, and DeepClone makes a separate copy with a fresh id.
 */
using SolsaVel.Common.Utility;
using System;
using System.Linq;

namespace SolsaVel.Network.EtherCAT.Pdo
{
    public class PdoEntryInfo : PropertyObservable
    {
        private string _name;
        private string _comment;
        private ModifySymbol _modifySymbol;
        private ulong _index;
        private uint _subindex;
        private int _bitLen;
        private string _datatype;

        /// <summary>
        /// Name and Comment go through their setters, which can mark the entry Edit; the numeric
        /// fields and data type are written to their backing fields, so they cause no notification
        /// or state change.
        /// </summary>
        public PdoEntryInfo(Guid id, ModifySymbol initialModifySymbol, string name, string comment, bool isFixed, ulong index, uint subindex, int bitLen, string datatype)
        {
            this.Id = id;
            this.Name = name;
            this.Comment = comment;
            this.Fixed = isFixed;
            _index = index;
            _subindex = subindex;
            _bitLen = bitLen;
            _datatype = datatype;
            // Assigned last so that it overwrites any Edit mark left by the Name and Comment
            // setters, and the entry starts in exactly initialModifySymbol.
            this.ModifySymbol = initialModifySymbol;
        }

        public Guid Id { get; }

        public ModifySymbol ModifySymbol
        {
            get
            {
                return _modifySymbol;
            }
            private set
            {
                if (_modifySymbol == value)
                {
                    return;
                }
                _modifySymbol = value;
                OnPropertyChanged("ModifySymbol");
            }
        }

        /// <summary>
        /// True for every state other than Add, including Edit and Remove.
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
            get
            {
                return _name;
            }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                OnPropertyChanged("Name");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                if (_comment == value)
                {
                    return;
                }
                _comment = value;
                OnPropertyChanged("Comment");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public ulong Index
        {
            get
            {
                return _index;
            }
            private set
            {
                if (_index==value)
                {
                    return;
                }
                _index = value;
                OnPropertyChanged("Index");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public uint Subindex
        {
            get
            {
                return _subindex;
            }
            private set
            {
                if (_subindex == value)
                {
                    return;
                }
                _subindex = value;
                OnPropertyChanged("Subindex");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string IndexDescription
        {
            get
            {
                // When both are zero a placeholder is shown; otherwise the index is printed as hex
                // with at least four digits and the subindex as three decimal digits, e.g. Index
                // 0x7000, Subindex 1 gives 0x7000:001.
                if (this.Index == 0 && this.Subindex == 0)
                {
                    return "---";
                }
                return string.Format("0x{0:X4}:{1:D3}", this.Index, this.Subindex);
            }
        }

        public bool Fixed { get; }

        public int BitLen
        {
            get
            {
                return _bitLen;
            }
            private set
            {
                if (_bitLen==value)
                {
                    return;
                }
                _bitLen = value;
                OnPropertyChanged("BitLen");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        public string Datatype
        {
            get
            {
                return _datatype;
            }
            private set
            {
                if (_datatype==value)
                {
                    return;
                }
                _datatype = value;
                OnPropertyChanged("Datatype");

                ChangeModifyState(ModifySymbol.Edit);
            }
        }

        /// <summary>
        /// Add is sticky: once an entry is Add no later call changes its state, so editing or
        /// removing a newly added entry never makes it Edit or Remove. Every other state is
        /// replaced by newState.
        /// </summary>
        public void ChangeModifyState(ModifySymbol newState)
        {
            if (this.ModifySymbol == ModifySymbol.Add)
            {
                return;
            }

            this.ModifySymbol = newState;
        }

        /// <summary>
        /// The copy gets a new Guid and otherwise matches the source; the initializer runs after
        /// the constructor, where setting Name and Comment to equal values returns early, and it
        /// writes _modifySymbol directly so the copy ends with the source's state without a
        /// notification.
        /// </summary>
        public PdoEntryInfo DeepClone()
        {
            return new PdoEntryInfo(Guid.NewGuid(), this.ModifySymbol, this.Name, this.Comment, this.Fixed, this.Index, this.Subindex, this.BitLen, this.Datatype)
            {
                Name = this.Name,
                Comment = this.Comment,
                _modifySymbol =  _modifySymbol,
            };
        }

        public override string ToString()
        {
            return "Entry @" + this.IndexDescription;
        }

        /// <summary>
        /// Copies info's data into the backing fields, skipping the setters so no per-field Edit
        /// mark is made; returns true only when at least one data field differed, whatever happens
        /// to the state.
        /// </summary>
        internal bool CopyFrom(PdoEntryInfo info)
        {
            var changedProperties = new System.Collections.Generic.List<string>(6);
            if (this._name != info._name)
            {
                this._name = info._name;
                changedProperties.Add("Name");
            }
            if (this._comment != info._comment)
            {
                this._comment = info._comment;
                changedProperties.Add("Comment");
            }
            if (this._index != info._index)
            {
                this._index = info._index;
                changedProperties.Add("Index");
            }
            if (this._subindex != info._subindex)
            {
                this._subindex = info._subindex;
                changedProperties.Add("Subindex");
            }
            if (this._bitLen != info._bitLen)
            {
                this._bitLen = info._bitLen;
                changedProperties.Add("BitLen");
            }
            if (this._datatype != info._datatype)
            {
                this._datatype = info._datatype;
                changedProperties.Add("Datatype");
            }
            if (this._index != info._index)
            {
                this._index = info._index;
                changedProperties.Add("Index");
            }

            // Notifications are raised only after every field has been copied, so a listener never
            // sees a half-updated entry.
            foreach (var changedProperty in changedProperties)
            {
                OnPropertyChanged(changedProperty);
            }

            // A source in Add copied onto an entry that is not Add makes it Edit, since the target
            // already existed; otherwise the source state is adopted through ChangeModifyState.
            // Example: target NativeNoChange with source Remove becomes Remove, while a target in
            // Add with source Remove stays Add.
            if (this.ModifySymbol != ModifySymbol.Add &&
                info.ModifySymbol == ModifySymbol.Add)
            {
                ChangeModifyState(ModifySymbol.Edit);
            }
            else
            {
                ChangeModifyState(info._modifySymbol);
            }

            return changedProperties.Any();
        }
    }
}
