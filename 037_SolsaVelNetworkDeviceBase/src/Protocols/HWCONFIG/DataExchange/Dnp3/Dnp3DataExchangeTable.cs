/*
 * Keeps the list of DNP3 master data-exchange rows for one device and checks them against the
 * device's limits. Rows live in a bindable list. Every add or duplicate call refuses to go past
 * MaxConnections and gives the new row an id one above the current highest. The check methods test
 * two things: whether enabled rows overlap in remote node ranges within a session and data type,
 * and whether a row's local address span stays inside the allowed bounds. That span is the row's
 * data point length times its node quantity. Clone builds an independent table through the copy
 * constructor.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using static SolsaVel.ProjectFile.V0008.Dnp3;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using static SolsaVel.Common.Utility.RangeUtility;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3
{
    public sealed class Dnp3DataExchangeTable : IDnp3DataExchangeTable
    {
        /// <summary>
        /// Maps a register type to a pair of bounds. It is supplied by the public constructor and
        /// shared, not rebuilt, by every clone.
        /// </summary>
        private readonly Func<RegisterType, (uint, uint)> _getMasterBoundByRegisterType;

        public Dnp3DataExchangeTable(int id, IDataExchange dataExchange,
            uint maxSessionNumber, uint maxRemoteNodeQuantity, uint maxRemoteNodeNumber,
            uint maxLocalStartAddress, Func<RegisterType, (uint, uint)> getMasterBoundByRegisterType) : this()
        {
            this.Id = id;
            this.Name = dataExchange.Name;
            // MaxConnections comes from the description as text, so a non-numeric or negative
            // value makes uint.Parse throw here and no table is built.
            this.MaxConnections = uint.Parse(dataExchange.MaxConnections);
            this.MaxSessionNumber = maxSessionNumber;
            this.MaxRemoteNodeQuantity = maxRemoteNodeQuantity;
            this.MaxRemoteNodeNumber = maxRemoteNodeNumber;
            this.MaxLocalStartAddress = maxLocalStartAddress;
            // New tables always start in polling mode; only the copy constructor carries another
            // mode over.
            this.DataExchangeMode = DataExchangeMode.Polling;
            this.Rows = new BindingListEx<IDnp3DataExchangeInfo>();
            this._getMasterBoundByRegisterType = getMasterBoundByRegisterType;
        }

        internal Dnp3DataExchangeTable(Dnp3DataExchangeTable src) : this()
        {
            this.Id = src.Id;
            this.Name = src.Name;
            this.MaxConnections = src.MaxConnections;
            this.MaxSessionNumber = src.MaxSessionNumber;
            this.MaxRemoteNodeQuantity = src.MaxRemoteNodeQuantity;
            this.MaxRemoteNodeNumber = src.MaxRemoteNodeNumber;
            this.MaxLocalStartAddress = src.MaxLocalStartAddress;
            this.DataExchangeMode = src.DataExchangeMode;
            this._getMasterBoundByRegisterType = src._getMasterBoundByRegisterType;
            // The copy gets its own list, filled with each source row's Clone() result, so adding
            // or removing rows on one table leaves the other's list untouched.
            this.Rows = new BindingListEx<IDnp3DataExchangeInfo>();
            foreach (IDnp3DataExchangeInfo item in src.Rows)
            {
                this.Rows.Add(item.Clone());
            }
        }


        #region IDataExchangeTable

        public readonly int LOCAL_ADDRESS_MAX = 98303;

        /// <summary>
        /// Both other constructors chain to this empty one; it sets no state itself.
        /// </summary>
        private Dnp3DataExchangeTable() { }

        public ProtocolType ProtocolType => ProtocolType.DNP3Master;
        public int Id { get; }

        public string Name { get; }

        public uint MaxConnections { get; }

        public uint MaxSessionNumber { get; }

        public uint MaxRemoteNodeQuantity { get; }

        public uint MaxRemoteNodeNumber { get; }

        public uint MaxLocalStartAddress { get; }

        public BindingListEx<IDnp3DataExchangeInfo> Rows { get; }

        public DataExchangeMode DataExchangeMode { get; set; }

        public IDnp3DataExchangeInfo AddNewRow(bool newEnabledState)
        {
            int newId = 0;
            // At the connection limit the call returns null without logging, unlike DuplicateRow,
            // so callers must check for null.
            if(Rows.Count() >= this.MaxConnections)
            {
                return null;
            }
            if(Rows.Any())
            {
                // Ids are never reused: with rows 0, 1 and 4 the new id is 5, and an empty table
                // starts again at 0.
                IDnp3DataExchangeInfo maxIdItem = this.Rows.MaxBy(x => x.Id).FirstOrDefault();
                if(maxIdItem != null)
                {
                    newId = maxIdItem.Id + 1;
                }
            }
            var row = new Dnp3DataExchangeInfo(newId)
            {
                IsEnabled = newEnabledState
            };
            this.Rows.Add(row);
            return row;
        }

        public IDnp3DataExchangeInfo AddNewRowWithDnp3RegisterType(bool isEnabled, ushort remoteSessionNumber,
            Dnp3RegisterType localDeviceType, uint localStartAddress,
            RemoteDataType remoteDataType, RemoteDataFormat remoteDataFormat,
            uint remoteNodeNumber, ushort remoteNodeQuantity)
        {
            // Only the two analog register types are mapped; any other value throws
            // NotImplementedException while the row is being built, before it is added to Rows.
            static RegisterType LatestRegisterType2DefineEnumRegisterType(Dnp3RegisterType registerType)
            {
                return registerType switch
                {
                    Dnp3RegisterType.AnalogOutput => RegisterType.AnalogOuput,
                    Dnp3RegisterType.AnalogInput => RegisterType.AnalogInput,
                    _ => throw new NotImplementedException()
                };
            }

            int newId = 0;
            // Same limit and id rule as AddNewRow: null when full, otherwise highest id plus one.
            if (Rows.Count() >= this.MaxConnections)
            {
                return null;
            }
            if (Rows.Any())
            {
                IDnp3DataExchangeInfo maxIdItem = this.Rows.MaxBy(x => x.Id).FirstOrDefault();
                if (maxIdItem != null)
                {
                    newId = maxIdItem.Id + 1;
                }
            }
            var row = new Dnp3DataExchangeInfo(newId)
            {
                IsEnabled = isEnabled,
                RemoteSessionNumber = remoteSessionNumber,
                LocalDeviceType = LatestRegisterType2DefineEnumRegisterType(localDeviceType),
                LocalStartAddress = localStartAddress,
                RemoteDataType = remoteDataType,
                RemoteDataFormat = remoteDataFormat,
                RemoteNodeNumber = remoteNodeNumber,
                RemoteNodeQuantity = remoteNodeQuantity,
            };
            this.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Same as the overload above, but the local register type is taken as given with no
        /// conversion, so no value of it throws.
        /// </summary>
        public IDnp3DataExchangeInfo AddNewRowWithDefineRegisterType(bool isEnabled, ushort remoteSessionNumber,
            RegisterType localDeviceType, uint localStartAddress,
            RemoteDataType remoteDataType, RemoteDataFormat remoteDataFormat,
            uint remoteNodeNumber, ushort remoteNodeQuantity)
        {
            int newId = 0;
            if (Rows.Count() >= this.MaxConnections)
            {
                return null;
            }
            if (Rows.Any())
            {
                IDnp3DataExchangeInfo maxIdItem = this.Rows.MaxBy(x => x.Id).FirstOrDefault();
                if (maxIdItem != null)
                {
                    newId = maxIdItem.Id + 1;
                }
            }
            var row = new Dnp3DataExchangeInfo(newId)
            {
                IsEnabled = isEnabled,
                RemoteSessionNumber = remoteSessionNumber,
                LocalDeviceType = localDeviceType,
                LocalStartAddress = localStartAddress,
                RemoteDataType = remoteDataType,
                RemoteDataFormat = remoteDataFormat,
                RemoteNodeNumber = remoteNodeNumber,
                RemoteNodeQuantity = remoteNodeQuantity,
            };
            this.Rows.Add(row);
            return row;
        }

        public IDnp3DataExchangeInfo DuplicateRow(int srcId, bool? newEnabledState)
        {
            // When full this logs a warning before returning null, so the user sees why nothing
            // was copied.
            if (Rows.Count() >= this.MaxConnections)
            {
                Log.Warn(Message.DataExchangeFull);
                return null;
            }
            // The new id is the highest existing id plus one, the same rule as the add methods,
            // written without MaxBy.
            int newId = this.Rows.Any() ? this.Rows.Max(x => x.Id) + 1 : 0;

            var srcRow = this.Rows.FirstOrDefault(x => x.Id == srcId);

            var newRow = new Dnp3DataExchangeInfo(srcRow, newId);
            // A null newEnabledState keeps whatever enabled state the copy constructor gives the
            // new row.
            if (newEnabledState.HasValue)
            {
                newRow.IsEnabled = newEnabledState.Value;
            }

            this.Rows.Add(newRow);
            return newRow;
        }

        public bool RemoveRow(int id)
        {
            // An id of -1 is rejected at once and returns false without searching.
            if (id == -1)
            {
                return false;
            }
            var row = this.Rows.FirstOrDefault(x => x.Id == id);
            if (row == null)
            {
                return false;
            }

            // Returns false when no row has the given id; otherwise it returns what the list's
            // Remove reports.
            return this.Rows.Remove(row);
        }

        public void ClearAll()
        {
            this.Rows.Clear();
        }

        /// <summary>
        /// table 설정 유효성 검사
        /// </summary>
        /// <returns></returns>
        public MyResult IsSettingValid()
        {
            return MyResult.OK();
        }

        public MyResult IsNewSettingValid(int connectionId, IDataExchangeItem newSetting)
        {
            // The result depends only on the runtime type of newSetting; connectionId and the
            // row's values are not examined.
            if (!(newSetting is Dnp3DataExchangeInfo))
            {
                return MyResult.Failure("internal error");
            }
            return MyResult.OK(); // Dnp3 is always OK
        }

        public IDataExchangeTable Clone()
        {
            return new Dnp3DataExchangeTable(this);
        }

        #endregion


        public IEnumerable<IDeviceRangeInformation> GetDeviceRangeInformation()
        {
            // OfType keeps only rows whose concrete type is Dnp3DataExchangeInfo and skips others.
            // The query is deferred, so it reflects Rows at the time it is enumerated.
            return this.Rows.OfType<Dnp3DataExchangeInfo>()
                .Select(r => r.GetDeviceRangeInformation());
        }


        public(MyResult ResultInfo, List<(string ModuleName, string DataType, string Range)> RangeList)CheckRemoteDeviceRangeLegal(IDnp3DataExchangeInfo info)
        {
            List<(string index, string nodeNo, string qty)> conflictExchangeInfo = new List<(string index, string nodeNo, string qty)>();

            // Only other enabled rows in the same remote session with the same base data type can
            // conflict; the row itself is excluded by Id.
            var dataExchangeInfos = this.Rows.Where(x => x.RemoteSessionNumber == info.RemoteSessionNumber &&
                                                x.IsEnabled &&
                                                x.RemoteDataType.GetDataType() == info.RemoteDataType.GetDataType() &&
                                                x.Id != info.Id
                                                );

            // 다른 테이블과 Overlap확인
            Section checkSection = new Section(info.RemoteNodeNumber, (uint)info.RemoteNodeQuantity);

            MyResult maxNumberCheckResult = MyResult.OK();
            // This is the offset of the last node covered. Number 10 with quantity 5 ends at 14,
            // and that end must not exceed MaxRemoteNodeNumber. A quantity of 0 checks only the
            // start number.
            int rNodeQuantity = info.RemoteNodeQuantity == 0 ? 0 : (info.RemoteNodeQuantity - 1);
            if (info.RemoteNodeNumber < 0 || (info.RemoteNodeNumber + rNodeQuantity) > this.MaxRemoteNodeNumber)
            {
                // {0}({1}) + {2}({3})은(는) {4}과(와) {5} 사이의 유효하지 않은 값입니다.
                maxNumberCheckResult = MyResult.Failure(String.Format(Message.XxxIsOutOfRange_Format,
                    String.Format("{0}({1}) + {2}({3})", UserInterface.RemoteNodeNo, info.RemoteNodeNumber, UserInterface.RemoteNodeQuantity, info.RemoteNodeQuantity),
                     0, this.MaxRemoteNodeNumber + 1));
            }
            // The range failure and the conflict list are independent: conflicts are collected
            // even when the range check fails, and they never change ResultInfo.
            foreach (var item in dataExchangeInfos)
            {
                List<Section> resultRangeList = new List<Section>();
                Section itemSection = new Section(item.RemoteNodeNumber, (uint)item.RemoteNodeQuantity);
                resultRangeList.Add(itemSection);

                if (RangeUtility.IsIntersectWith(itemSection, checkSection))
                {
                    // The index is reported as Id + 1 so the user sees a one-based row number.
                    conflictExchangeInfo.Add(((item.Id + 1).ToString(), item.RemoteNodeNumber.ToString(), item.RemoteNodeQuantity.ToString()));
                }
            }
            return (maxNumberCheckResult, conflictExchangeInfo);
        }

        /// <summary>
        /// Remote Device의 데이타 종류별 리모트 영역이 겹치는지 확인하는 함수, 
        /// Dnp3Master가 IDataExchangeTable 구현 중으로 DataTable Index 동우 식별자를 사용할수 없으므로 Id로 대체함.
        /// </summary>
        public MyResult CheckAllRemoteDeviceRangeLegal()
        {
            // Only enabled rows take part, grouped first by remote session and then by base data
            // type, so ranges in different sessions or types never clash.
            var groupByRemoteSessionNumber = this.Rows.Where(x => x.IsEnabled).GroupBy(x => x.RemoteSessionNumber);
            foreach (var rowInfos in groupByRemoteSessionNumber)
            {
                var groupByDataType = rowInfos.GroupBy(x => x.RemoteDataType.GetDataType());
                foreach (var rowInfos1 in groupByDataType)
                {
                    List<IDnp3DataExchangeInfo> list = new List<IDnp3DataExchangeInfo>();
                    foreach (var rowInfos11 in rowInfos1)
                    {
                        list.Add(rowInfos11);
                    }
                    // After sorting by start node, any overlap must show up between neighbours.
                    // That lets the loop below compare adjacent pairs only, instead of every pair.
                    list = list.OrderBy(x => x.RemoteNodeNumber).ToList();

                    // A single row in a group cannot overlap anything, so the group is skipped.
                    if (list.Count == 1)
                        continue;

                    if (list.Count == 2)
                    {
                        var item1 = list.First();
                        var item2 = list.Last(); // 2개이므로 First하고 Last는 다른 Index를 가리킴
                        if ((item1.RemoteNodeNumber + item1.RemoteNodeQuantity) > item2.RemoteNodeNumber)
                        {
                            // 예를 들어 0 ~ 4, 4 ~ 4 는 읽기가 가능해서 에러를 막을 존재하는 것으로 보이나
                            // 내부적으로 처리하기 위해 isOverLapped을 걸기 위해 이 조건을 추가함
                            return MyResult.Failure(Message.Dnp3DataExchangeHasDuplicateRemoteNodeNumber);
                        }
                    }

                    for (int i = 0; i < list.Count - 1; i++)
                    {
                        var item1 = list[i];
                        var item2 = list[i + 1]; //데이타타입에 따라 Sort한 뒤에 인접한 2개씩 비교
                        // Row A at node 0 with quantity 4 covers nodes 0 to 3. A next row starting
                        // at 4 passes, but one starting at 3 gives 0 + 4 > 3 and fails. The first
                        // overlap found ends the whole check.
                        if ((item1.RemoteNodeNumber + item1.RemoteNodeQuantity) > item2.RemoteNodeNumber)
                        {
                            return MyResult.Failure(Message.Dnp3DataExchangeHasDuplicateRemoteNodeNumber);
                        }
                    }
                }
            }
            return MyResult.OK();
        }

        public MyResult CheckLocalAddressLegal(IDnp3DataExchangeInfo info)
        {
            // The local span is the data point length times the quantity, minus one for the last
            // address. Start 100, length 6 and quantity 10 give 100 + 59 = 159, which must not
            // exceed MaxLocalStartAddress.
            uint dataPointLength = GetDataPointLength(info);
            uint nodeArea = info.RemoteNodeQuantity == 0 ? 0 : ((dataPointLength * info.RemoteNodeQuantity) - 1);

            uint maxLocal = info.LocalStartAddress + nodeArea;
            // Only the upper end is tested; the reported valid range runs from 0 up to
            // MaxLocalStartAddress + 1.
            if (this.MaxLocalStartAddress < maxLocal)
            {
                return MyResult.Failure(
                    String.Format(Message.XxxIsOutOfRange_Format, 
                    String.Format("{0}({1}) + ({2}({3}) * {4}({5}))", 
                    UserInterface.LocalStartAddress, info.LocalStartAddress, 
                    UserInterface.DataPointLength, dataPointLength, 
                    UserInterface.RemoteNodeQuantity, info.RemoteNodeQuantity),0, 
                    this.MaxLocalStartAddress + 1));
            }

            return MyResult.OK();
        }

        /// <summary>
        /// This overload takes its limits from the register description instead of
        /// MaxLocalStartAddress. The minimum is the first interval's start and the maximum is the
        /// last interval's end, so Intervals must hold at least one entry.
        /// </summary>
        public MyResult CheckLocalAddressLegal(RegisterInfo registerInfo, IDnp3DataExchangeInfo info)
        {
            uint registerTypeMin = registerInfo.Intervals[0].Min.Integer;
            uint registerTypeMax = registerInfo.Intervals.Last().Max.Integer;

            uint dataPointLength = GetDataPointLength(info);

            uint requestDataLength = info.LocalStartAddress;
            // With a quantity of 0 the span is only the start address itself; otherwise it is the
            // same length-times-quantity-minus-one span as the other overload.
            if (info.RemoteNodeQuantity > 0)
            {
                requestDataLength += (dataPointLength * info.RemoteNodeQuantity) - 1;
            }

            // Only the upper bound is checked. The minimum appears just in the message, which
            // reports the range as registerTypeMin to registerTypeMax + 1.
            if (requestDataLength > registerTypeMax)
            {
                return MyResult.Failure(
                    String.Format(Message.XxxIsOutOfRange_Format,
                    $"{UserInterface.LocalStartAddress}({info.LocalStartAddress}) +" +
                    $" ({UserInterface.DataPointLength}({dataPointLength}) *" +
                    $" {UserInterface.RemoteNodeQuantity}({info.RemoteNodeQuantity}))",
                        registerTypeMin, registerTypeMax + 1));
                
            }

            return MyResult.OK();
        }

        /// <summary>
        /// The result is the format's extra size plus the data type's base size. For example,
        /// TimeStamp48bit (4) with AnalogInput16bit (2) gives 6, and None with any binary or
        /// counter type gives 1. An unlisted format or type throws.
        /// </summary>
        public uint GetDataPointLength(IDnp3DataExchangeInfo info)
        {
            uint remoteNodeNumber;
            // The local is named remoteNodeNumber but holds the extra length the data format adds,
            // not a node number.
            switch (info.RemoteDataFormat)
            {
                case RemoteDataFormat.None:
                    {
                        remoteNodeNumber = 0;
                        break;
                    }
                case RemoteDataFormat.TimeStamp24bit:
                    {
                        remoteNodeNumber = 1;
                        break;
                    }
                case RemoteDataFormat.TimeStamp48bit:
                    {
                        remoteNodeNumber = 4;
                        break;
                    }
                case RemoteDataFormat.PackedFlag8bit:
                    {
                        remoteNodeNumber = 5;
                        break;
                    }
                default:
                    {
                        throw new NotImplementedException("Undefined remote data format");
                    }
            }

            uint remoteDataTypeByte;
            switch (info.RemoteDataType)
            {
                case RemoteDataType.BinaryInput16bit:
                case RemoteDataType.BinaryInput32bit:
                case RemoteDataType.Counter16bit:
                case RemoteDataType.Counter32bit:
                case RemoteDataType.BinaryOutput16bit:
                case RemoteDataType.BinaryOutput32bit:
                    {
                        // Register_Type가 Bit이면 주소 1당 Bit 1개를 의미함, 업로드 or 다운로드 시에 주소 1당 Bit 1개를 8bit으로 확장함
                        remoteDataTypeByte = 1;
                        break;
                    }
                // Analog types take two local addresses per point, regardless of whether they are
                // 16 or 32 bit.
                case RemoteDataType.AnalogInput16bit:
                case RemoteDataType.AnalogInput32bit:
                case RemoteDataType.AnalogOutput16bit:
                case RemoteDataType.AnalogOutput32bit:
                    {
                        remoteDataTypeByte = 2;
                        break;
                    }
                default:
                    {
                        throw new NotImplementedException("Undefined Remote Data Type");
                    }
            }

            // Both CheckLocalAddressLegal overloads multiply this sum by the node quantity to size
            // the local area.
            return remoteNodeNumber + remoteDataTypeByte;
        }

        private MyResult HasOverlap(Dnp3DataExchangeInfo info)
        {
            if (info.RemoteNodeQuantity < 1)
            {
                return MyResult.OK(); // Quantity가 0일 아무것도 안함
            }

            var endLocal = info.LocalStartAddress + info.RemoteNodeQuantity - 1;

            var range = this._getMasterBoundByRegisterType.Invoke(info.LocalDeviceType);

            bool local_min_exceeded = endLocal > range.Item2;
            bool local_max_exceeded = false;
            if (!local_min_exceeded && !local_max_exceeded)
                return MyResult.OK();

            return MyResult.Failure("overlapped");
        }

    }
}
