/*
 * Reads the oscilloscope section of a drive's device description through an IVfdResource and turns
 * it into sampling limits, a list of monitorable items, bit tables for status addresses, and one
 * default channel group. The constructor drives everything: it parses the XML, decides from the
 * resource's communication spec whether the drive supports MNTR, and then builds the default
 * channels from that result and the parsed items. NormalItem, AddressItem, RangeBitItem and
 * BitItem are read-only holders filled during parsing. Each RangeBitItem nests BitItems, and each
 * AddressItem nests RangeBitItems. Most other properties read through to the shared resource on
 * every access rather than caching it.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using MNTR_Library;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class VfdOscilloscopeInformation
    {
        /// <summary>
        /// Used as the name, the display text and the key of the single group that the constructor
        /// creates.
        /// </summary>
        public const string DEFAULT_GROUP_NAME = "Default1";
        /// <summary>
        /// Number of default channels created when the drive reports MNTR support.
        /// </summary>
        public const int MNTR_CHANNEL_COUNT = 20;
        /// <summary>
        /// Number of default channels created without MNTR support. It is independent of how many
        /// normal items the description lists.
        /// </summary>
        public const int DEFAULT_CHANNEL_COUNT = 15;
        private static Dictionary<Product.VfdSeriesIdCode, Dictionary<string, Dictionary<string, VfdOscilloscopeInformation>>> vfdOscilloscopeInformations = new Dictionary<PelreLin.DranoVel.Vfd.Product.VfdSeriesIdCode, Dictionary<string, Dictionary<string, VfdOscilloscopeInformation>>>();

        #region Redundant common properties
        /// <summary>
        /// Filled from the RecordTime attribute of the oscilloscope node. It stays 0 when the
        /// description could not be read.
        /// </summary>
        public int MaxMonitorSeconds { get; private set; }

        public Product.VfdSeriesIdCode Id
        {
            get
            {
                return this.vfdReosurce.SeriesIdCode;
            }
        }

        public string Firmware
        {
            get
            {
                return this.vfdReosurce.FirmwareVersionText;
            }
        }

        public int Power
        {
            get
            {
                return 0;
            }
        }

        public int RatedVoltage
        {
            get
            {
                return 0;
            }
        }

        public int RatedCurrent
        {
            get
            {
                return 0;
            }
        }

        public string ProductDescription
        {
            get
            {
                return this.vfdReosurce.DeviceDescription.Product.ProdDescrName;
            }
        }

        public VfdDdf GetDDF
        {
            get
            {
                // A resource of another IVfdResource type has no description object here, so null
                // is returned instead of throwing.
                if (this.vfdReosurce is VfdResource)
                {
                    return (this.vfdReosurce as VfdResource).GetDDF();
                }

                return null;
            }
        }

        public IEnumerable<NormalItem> NormalItems { get => this.normalItems; }

        public IEnumerable<AddressItem> AddressItems { get => this.addressItems; }   
                
        public IEnumerable<VfdDeviceChannel.VfdDeviceDataType> DeviceDataTypes { get => this.deviceDataTypes; }

        public IEnumerable<VfdChannelGroup> DefaultChannelGroups { get => this.defaultChannelGroups; }

        /// <summary>
        /// Maps each numeric group id to its numeric parameter ids. It is built on first access and
        /// cached afterwards.
        /// </summary>
        public Dictionary<int, IEnumerable<int>> ParameterItems
        {
            get
            {
                if (this.parameterItems == null)
                {
                    this.parameterItems = new Dictionary<int, IEnumerable<int>>();
                    var temp = 0;
                    var groupsId = this.vfdReosurce.ParameterUnit.GetGroupIdList();
                    // Keeps only group ids whose text after the first character parses as an int.
                    // For example, an id whose tail is "05" is kept and later becomes key 5.
                    var validGroupsId = groupsId.Where(s=> int.TryParse(s.Remove(0, 1), out temp)).ToList();
                    // Select preserves order, so element i here always corresponds to
                    // validGroupsId[i] in the loop below.
                    var groupIds = validGroupsId.Select(s => int.Parse(s.Remove(0, 1)));
                    var count = groupIds.Count();
                    for(var i = 0;i< count; i++)
                    {
                        // Parameter ids drop their first three characters. The inner Select is
                        // deferred, so a non-numeric tail throws only when the caller enumerates
                        // that group. Two group ids with the same numeric tail make Add throw.
                        this.parameterItems.Add(groupIds.ElementAt(i), this.vfdReosurce.ParameterUnit.GetParametersIdbyGroupId(validGroupsId[i]).Select(s => int.Parse(s.Remove(0, 3))));
                    }                    
                }

                return this.parameterItems;
            }
        }
        #endregion

        #region Specification
        public int ChannelNumber { get; private set; }
        public int RecordTime { get; private set; }
        public int MinSamplingPeriod { get; private set; }
        public int MaxSamplingPeriod { get; private set; }
        public string SamplingFrequencyParameterId { get; private set; }
        /// <summary>
        /// Evaluated on every call, so the answer follows the resource's current communication
        /// object. Any missing link in the chain yields false rather than an exception.
        /// </summary>
        public bool IsMNTR
        {
            get
            {
                if (this.vfdReosurce == null
                    || this.vfdReosurce.Communication == null
                    || !(this.vfdReosurce.Communication is Communication.VfdCommunication)
                    || (this.vfdReosurce.Communication as Communication.VfdCommunication).Spec == null)
                {
                    return false;
                }
                else
                {
                    return (this.vfdReosurce.Communication as Communication.VfdCommunication).Spec.HasMNTR;
                }
            }
        }

        #region MNTR specification

        /// <summary>
        /// Created with no selected item in the constructor. The same instance is handed to every
        /// default channel.
        /// </summary>
        public MNTRDefaultItem MntrDefaultItem
        {
            get;
            set;
        }

        #endregion MNTR specification

        #endregion Specification

        /// <summary>
        /// Returns a fresh list of ten type names on each call, so a caller that edits the result
        /// affects no one else.
        /// </summary>
        public IEnumerable<string> ValueTypeList
        {
            get
            {
                List<string> list = new List<string>()
                {
                    "U8",
                    "I8",
                    "U16",
                    "I16",
                    "U32",
                    "I32",
                    "U64",
                    "I64",
                    "Float",
                    "Double"
                };

                return list;
            }
        }

        /// <summary>
        /// The order matters. The description must be parsed before the channels are built, because
        /// the non-MNTR channels take their addresses from normalItems.
        /// </summary>
        public VfdOscilloscopeInformation(IVfdResource vfdResource)
        {
            this.vfdReosurce = vfdResource;
            this.normalItems = new List<NormalItem>();
            this.addressItems = new List<AddressItem>();
            this.channelSettingParameters = new Dictionary<int, string>();
            this.defaultChannelGroups = new List<VfdChannelGroup>();
            this.deviceDataTypes = new List<PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdDeviceChannel.VfdDeviceDataType>();
            this.MntrDefaultItem = new MNTRDefaultItem(null);

            this.GetInformationFromDdf();

            // MNTR drives expose the MNTR default and address data types. Other drives only get
            // the general type.
            if (this.IsMNTR)
            {
                this.deviceDataTypes.Add(PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdDeviceChannel.VfdDeviceDataType.MNTR_Default);
                this.deviceDataTypes.Add(PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdDeviceChannel.VfdDeviceDataType.Address);
            }
            else
            {
                #region Do not support 

                this.deviceDataTypes.Add(PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdDeviceChannel.VfdDeviceDataType.General);

                #endregion
            }

            
            var vfdDeviceChannels = new List<VfdDeviceChannel>();

            //Default
            if (this.IsMNTR)
            {
                for (int i = 0; i < VfdOscilloscopeInformation.MNTR_CHANNEL_COUNT; i++)
                {
                    vfdDeviceChannels.Add(new VfdDeviceChannel(i + 1, "Default" + (i+1), VfdDeviceChannel.VfdDeviceDataType.MNTR_Default));
                }
            }
            else
            {
                // Each of the 15 channels is 16-bit with prefix "00". Its address comes from the
                // matching normal item, or from item 0 when the list is shorter, or is fixed to
                // "2102" when the list is empty. With 3 items, channels 1-3 use items 0-2 and
                // channels 4-15 all use item 0.
                for (int i = 0; i < VfdOscilloscopeInformation.DEFAULT_CHANNEL_COUNT; i++)
                {
                    if (i < this.normalItems.Count)
                    {
                        vfdDeviceChannels.Add(new VfdDeviceChannel(i + 1,  
                            string.Format("Default{0}", (i+1)),
                            VfdDeviceChannel.VfdDeviceDataType.General)
                        {
                            ValueType = "U16",
                            PreAddressText = "00",
                            AddressText = this.normalItems[i].AddressText
                        });
                    }
                    else if(this.normalItems.Count >0)
                    {
                        vfdDeviceChannels.Add(new VfdDeviceChannel(i + 1,
                            string.Format("Default{0}", (i + 1)),
                            VfdDeviceChannel.VfdDeviceDataType.General)
                        {
                            ValueType = "U16",
                            PreAddressText = "00",
                            AddressText = this.normalItems[0].AddressText
                        });
                    }
                    else
                    {
                        vfdDeviceChannels.Add(new VfdDeviceChannel(i + 1,  
                            string.Format("Default{0}", (i+1)),
                            VfdDeviceChannel.VfdDeviceDataType.General)
                        {
                            ValueType = "U16",
                            PreAddressText = "00",
                            AddressText = "2102"
                        });
                    }
                }
            }

            // Every channel receives the same MNTRDefaultItem reference, so a selection made
            // through that object is seen by all of them.
            for (int j = 0; j < vfdDeviceChannels.Count; j++)
            {
                vfdDeviceChannels[j].SelectedMNTRDefaultItem = this.MntrDefaultItem;
            }

            var defaultVfdChannelGroup = new VfdChannelGroup(DEFAULT_GROUP_NAME, 
                                            DEFAULT_GROUP_NAME,
                                            DEFAULT_GROUP_NAME,
                                            VfdChannelGroup.VfdChannelGroupType.Default,
                                            vfdDeviceChannels, true);
            // Replaces the ChannelNumber read from the description with the count the default
            // group reports for its channels.
            this.ChannelNumber = defaultVfdChannelGroup.ChannelNumber;
            this.defaultChannelGroups.Add(defaultVfdChannelGroup);
        }

        /// <summary>
        /// Fills the specification values and item lists from the oscilloscope XML. Any missing
        /// attribute or sub-node, or a non-numeric value, throws out of the constructor.
        /// </summary>
        private void GetInformationFromDdf()
        {
            var ddfDocument = this.vfdReosurce.ReadOscilloscopeData();

            // Without a document the lists stay empty and the numeric specs stay 0. The
            // constructor still builds its default channels, falling back to "2102" as the
            // address.
            if (ddfDocument == null)
            {
                PelreLin.DranoVel.IO.LogService.Error("VfdOscilloscopeInformation::GetInformationFromDdf() => 示波器DDF節點null");
                return;
            }

            // Reads ChannelNumber and RecordTime from the root element itself before its child
            // nodes are parsed.
            this.ParseCommonSettingNode(ddfDocument);

            var samplingPeriodNode = ddfDocument.Element("SamplingPeriod");
            ParseSamplingPeriodNode(samplingPeriodNode);
            var normalItemsNode = ddfDocument.Element("NormalItems");
            ParseNormalItemsNode(normalItemsNode);
            var addressItemsNode = ddfDocument.Element("AddressItems");
            ParseAddressItemsNode(addressItemsNode);
        }

        private void ParseCommonSettingNode(XElement source)
        {
            var channelNumberAttr = source.Attribute("ChannelNumber");
            var recordTimeAttr = source.Attribute("RecordTime");

            // int.Parse throws if the attribute is absent, because .Value is taken from a null
            // attribute, or if its text is not an integer.
            this.ChannelNumber = int.Parse(channelNumberAttr.Value);
            this.MaxMonitorSeconds = int.Parse(recordTimeAttr.Value);
        }
        private void ParseSamplingPeriodNode(XElement source)
        {
            var minAttr = source.Attribute("Min");
            var maxAttr = source.Attribute("Max");

            // Both bounds are read as plain integers. No check here ensures that Min is not
            // greater than Max.
            this.MinSamplingPeriod = int.Parse(minAttr.Value);
            this.MaxSamplingPeriod = int.Parse(maxAttr.Value);
        }
        /// <summary>
        /// Each child element becomes one NormalItem, in document order. Every item must carry all
        /// six attributes.
        /// </summary>
        private void ParseNormalItemsNode(XElement source)
        {
            var origins = source.Elements();
            foreach (var origin in origins)
            {
                var nameCHTAttr = origin.Attribute("Name_CHT");
                var nameCHSAttr = origin.Attribute("Name_CHS");
                var nameAttr = origin.Attribute("Name");
                var addressAttr = origin.Attribute("Address");
                var scaleAttr = origin.Attribute("Scale");
                var unitAttr = origin.Attribute("Unit");

                var nameCHT = nameCHTAttr.Value;
                var nameCHS = nameCHSAttr.Value;

                var name = nameAttr.Value;
                var addressText = addressAttr.Value;
                if(!string.IsNullOrEmpty(addressText))
                {
                    // Addresses are stored lower-cased, which is what GetGeneralItemByAddress
                    // relies on when it compares them.
                    addressText = addressText.ToLower();
                }
                // The en-US culture fixes '.' as the decimal separator whatever the machine
                // culture is. "0.1" gives 0.1, while unparseable text becomes 0 and is then turned
                // into 1.
                if(!Double.TryParse(scaleAttr.Value, NumberStyles.Float, new CultureInfo("en-US", false), out double scale))
                {
                    scale = 0;
                }
                // A zero scale, whether written explicitly or coming from a failed parse, is
                // replaced by 1, so the stored scale is never 0.
                if(scale == 0)
                {
                    scale = 1;
                }
                var unit = unitAttr.Value;

                this.normalItems.Add(new NormalItem(name, nameCHT, nameCHS, addressText, unit, scale));
            }
        }
        /// <summary>
        /// Each child element is an address with nested range elements, and each range nests bit
        /// definitions.
        /// </summary>
        private void ParseAddressItemsNode(XElement source)
        {
            var addresses = source.Elements();
            foreach (var address in addresses)
            {
                var definitionAttr = address.Attribute("Definition");
                var addressText = address.Attribute("Address").Value;
                var ranges = address.Elements();
                List<RangeBitItem> rangeBits = new List<RangeBitItem>();
                foreach (var range in ranges)
                {
                    var definitionRange = range.Attribute("Definition");
                    // A range of "3-5" gives start 3 and end 5, while "7" gives 7 for both. Text
                    // after a second '-' is ignored.
                    var rangeRow = range.Attribute("Range").Value.Split('-');
                    int start = 0;
                    int end = 0;
                    if (rangeRow.Length == 1)
                    {
                        start = int.Parse(rangeRow[0]);
                        end = int.Parse(rangeRow[0]);
                    }
                    else
                    {
                        start = int.Parse(rangeRow[0]);
                        end = int.Parse(rangeRow[1]);
                    }

                    List<BitItem> bits = new List<BitItem>();
                    var bitItems = range.Elements();
                    foreach (var bitItem in bitItems)
                    {
                        var title = bitItem.Attribute("Title");
                        var value = bitItem.Attribute("Value");
                        // Bit values are hexadecimal without a prefix, so "10" becomes 16. Non-hex
                        // text throws.
                        bits.Add(new BitItem(title.Value, int.Parse(value.Value, NumberStyles.HexNumber)));
                    }
                    rangeBits.Add(new RangeBitItem(definitionRange.Value, start, end, bits));
                }

                this.addressItems.Add(new AddressItem(definitionAttr.Value, addressText, rangeBits));
            }
        }

        /// <summary>
        /// Returns the first item whose lower-cased address equals the argument exactly, or null
        /// when none matches. The argument itself is not lower-cased, so a caller passing "2A" will
        /// not match "2a".
        /// </summary>
        public NormalItem GetGeneralItemByAddress(string addressText)
        {
            NormalItem normalItem = null;
            foreach (var item in this.NormalItems)
            {
                if (item.AddressText.ToLower() == addressText)
                {
                    normalItem = item;
                    break;
                }
            }
            return normalItem;

        }

        #region Private member

        #region Parameter ID range search region
        private Dictionary<int, IEnumerable<int>> parameterItems;         
        #endregion

        #region Function Block content 
        private List<NormalItem> normalItems;

        public List<AddressItem> addressItems;
        #endregion

        private Dictionary<int, string> channelSettingParameters;

        private List<PelreLin.DranoVel.Vfd.Function.Oscilloscope.VfdDeviceChannel.VfdDeviceDataType> deviceDataTypes;

        private List<VfdChannelGroup> defaultChannelGroups;

        private IVfdResource vfdReosurce;
        #endregion
    }

    /// <summary>
    /// Wraps an optional DefaultVariableInfo together with a display name that falls back to "No
    /// Selection".
    /// </summary>
    public class MNTRDefaultItem
    {
        private DefaultVariableInfo mntrItem = new DefaultVariableInfo();
        private string name = "No Selection";
        /// <summary>
        /// The argument replaces the field initializer's instance, even when it is null. The name
        /// keeps its initial value because only the MNTRItem setter updates it.
        /// </summary>
        public MNTRDefaultItem(DefaultVariableInfo aMNTRItem)
        {
            this.mntrItem = aMNTRItem;
        }
        public DefaultVariableInfo MNTRItem
        {
            get { return this.mntrItem; }
            // Setting null resets the stored name to "No Selection". Setting an item copies that
            // item's Description into the name.
            set
            {
                this.mntrItem = value;
                if (this.mntrItem == null)
                {
                    this.name = "No Selection";
                }
                else
                {
                    this.name = this.mntrItem.Description;
                }
            }
        }
        public string Name
        {
            // While an item is selected, the name always comes live from the item's Description,
            // so a value set through the Name setter is only visible while no item is selected.
            get
            {
                if (this.mntrItem == null)
                {
                    return this.name;
                }
                return this.mntrItem.Description;
            }
            set { this.name = value; }
        }
    }

    /// <summary>
    /// One monitorable value from the description: its names in three text variants, its address,
    /// its unit and its scale factor.
    /// </summary>
    public class NormalItem
    {
        #region Field
        private string name = "";
        private string name_CHT = "";
        private string name_CHS = "";

        private string addressText = "0000";
        private int address;
        private string unit = "";
        private double scale = 1;

        #endregion

        #region Properties
        public string Name
        {
            get { return this.name; }
        }

        public string Name_CHT
        {
            get { return this.name_CHT; }
        }

        public string Name_CHS
        {
            get { return this.name_CHS; }
        }


        public string AddressText
        {
            get { return this.addressText; }
        }

        public int Address
        {
            get { return this.address; }
        }

        public string Unit
        {
            get { return this.unit; }
        }

        public double Scale
        {
            get { return this.scale; }
        }

        #endregion

        #region Public method

        /// <summary>
        /// The scale is stored as given. The zero-to-one replacement happens in the parser, not
        /// here.
        /// </summary>
        public NormalItem(string name, string name_CHT, string name_CHS, string addressText, string unit, double scale)
        {
            this.name = name;
            this.name_CHT = name_CHT;
            this.name_CHS = name_CHS;
            this.addressText = addressText;

            // Parses the address as hexadecimal, so "1f" gives 31. If parsing fails, for example
            // on an empty string or a "0x" prefix, Address is left at 0.
            int.TryParse(addressText, NumberStyles.HexNumber, null, out address);

            this.unit = unit;
            this.scale = scale;
        }

        #endregion
    }

    /// <summary>
    /// One address from the description's address list and the bit-range definitions that decode
    /// its value.
    /// </summary>
    public class AddressItem
    {
        #region Properties

        public string Definition { get; private set; }

        public int Address { get; private set; }

        public string AddressText { get; private set; }

        public IEnumerable<RangeBitItem> RangeBitItems { get; private set; }

        #endregion

        #region Public methods
        public AddressItem(string definition, string addressText, IEnumerable<RangeBitItem> rangeBitItems)
        {
            this.Definition = definition;
            this.AddressText = addressText;
            this.RangeBitItems = rangeBitItems;
        }
        #endregion

    }
    /// <summary>
    /// A named span between MinRange and MaxRange, both inclusive as the parser sets them, with the
    /// bit values defined for it. For a single value, MinRange equals MaxRange.
    /// </summary>
    public class RangeBitItem
    {
        #region Properties

        public string Definition { get; private set; }

        public int MinRange { get; private set; }

        public int MaxRange { get; private set; }

        public IEnumerable<BitItem> BitItems { get; private set; }

        #endregion

        #region Public methods
        public RangeBitItem(string definition, int minRange, int maxRange, IEnumerable<BitItem> bitItems)
        {
            this.Definition = definition;
            this.MinRange = minRange;
            this.MaxRange = maxRange;
            this.BitItems = bitItems;
        }
        #endregion
    }

    /// <summary>
    /// A titled value within a range. Value has already been converted from its hexadecimal text.
    /// </summary>
    public class BitItem
    {
        #region Properties
        public string Name { get; private set; }

        public int Value { get; private set; }

        #endregion

        #region Public methods for Readonly bit table definition
        public BitItem(string name, int value)
        {
            this.Name = name;
            this.Value = value;
        }
        #endregion

    }
}
