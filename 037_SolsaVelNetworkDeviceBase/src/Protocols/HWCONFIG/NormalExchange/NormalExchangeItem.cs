/*
 * Adapts a description-file normal exchange item into a tag. It forwards the item's id, name, data
 * unit, word and bit start and length, while keeping its own tag name, comment, address and type.
 * The forwarded values are read from the wrapped item on each access, so after ResetItem they come
 * from the new item, though no change notification is raised. GetDeviceRangeString combines the
 * wrapped item's offsets with the DeviceRangeInformation given at construction to format an
 * address span.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.ProjectFile.V0008;
using System;
using TagType = SolsaVel.ProjectFile.V0008.TagType;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.NormalExchange
{
    public sealed class NormalExchangeItem : PropertyObservable, ITag, IHWCONFIGNormalExchangeItem
    {
        #region Field

        private string _tagName;
        private string _tagComment;

        private INormalExchangeItem _normalExchangeItem;
        private DeviceRangeInformation _deviceRange;

        #endregion

        #region Property
        public long ItemId => _normalExchangeItem.ItemId;

        public string Name => _normalExchangeItem.Name;

        public DataUnit DataUnit => _normalExchangeItem.DataUnit;

        public long WordBegin => _normalExchangeItem.WordBegin;

        public long BitBegin => _normalExchangeItem.BitBegin;

        public long Length => _normalExchangeItem.Length;

        #region ITag

        public string TagName 
        { 
            get { return _tagName; }
            set { _tagName = value; OnPropertyChanged(nameof(TagName)); }
        }
        public string TagComment
        {
            get { return _tagComment; }
            set { _tagComment = value; OnPropertyChanged(nameof(TagComment)); }
        }
        public ProjectFile.V0008.TagType TagType => TagType.PlcRegister;

        public string TagDataType { get; set; }

        public string TagAddress { get; set; }

        public string TagDescription => _normalExchangeItem.NameENG.Trim();

        public long TagLength { get; set; }

        public string TagLocation { get; set; }

        public Guid TagGuid { get; set; }
        public Guid TargetGuid { get; set; }

        #endregion ITag

        #endregion

        #region Constructor
        /// <summary>
        /// Each item gets a fresh TagGuid, while TargetGuid and TagLocation are left at their
        /// defaults.
        /// </summary>
        public NormalExchangeItem(INormalExchangeItem normalExchangeItem, DeviceRangeInformation deviceRange)
        {
            _normalExchangeItem = normalExchangeItem;
            _deviceRange = deviceRange;

            // ITag
            TagName = string.Empty;
            TagComment = string.Empty;
            TagAddress = string.Empty;
            TagDataType = string.Empty;
            TagLength = 0;

            TagGuid = Guid.NewGuid();
        }
        #endregion

        #region Method
        public void ResetItem(INormalExchangeItem normalExchangeItem)
        {
            _normalExchangeItem = normalExchangeItem;
        }

        /// <summary>
        /// WORD and UWORD in IEC form set start and end alike to StartValue plus WordBegin, so only
        /// one word is shown. Otherwise the span runs from bit 0 of that word to bit Length - 1
        /// counted from it. For example, StartValue 100, WordBegin 2 and Length 20 give word 102
        /// and last bit 1632 + 19 = 1651, so the span is "102.0" to "103.3". Byte arrays end Length
        /// - 1 words past the start, and other data types give "N/A".
        /// </summary>
        public string GetDeviceRangeString()
        {
            var start = string.Empty;
            var end = string.Empty;

            var dataType = _deviceRange.DataType;
            switch (dataType)
            {
                case DataType.WORD:
                case DataType.UWORD:
                    if (_deviceRange.UseIecRepresentation)
                    {
                        start = (_deviceRange.StartValue + (int)WordBegin).ToString();
                        end = (_deviceRange.StartValue + (int)WordBegin).ToString();
                    }
                    else
                    {
                        long wordAddress = _deviceRange.StartValue + (int)WordBegin;
                        start = $"{wordAddress}.0";
                        var lastBit = wordAddress * 16 + (Length - 1);
                        var addedWordOffset = lastBit / 16;
                        var finalBit = lastBit % 16;
                        end = $"{addedWordOffset}.{finalBit}";
                    }
                    break;
                case DataType.ARRAYOFBYTE:
                    start = (_deviceRange.StartValue + (int)WordBegin).ToString();
                    end = (_deviceRange.StartValue + WordBegin + (Length - 1)).ToString();
                    break;

                default:
                    return "N/A";
            }

            var dataTypeString = _deviceRange.UseIecRepresentation
                ? $"{dataType.GetIecAliasName()}W"
                : dataType.GetDisplayName();

            // Equal ends collapse to one address, as with a one-bit word item whose ends both read
            // "{word}.0". Otherwise the prefix is repeated on both ends.
            return start == end ? dataTypeString + start : dataTypeString + start + " - " + dataTypeString + end;
        }

        #endregion
    }
}
