/*
 * Holds the settings of one DNP3 data exchange entry: enabled flag, remote session number, local
 * register type and start address, remote data type and format, and the remote node number and
 * count. The id-only constructor fills in defaults. The copy constructors and Clone all go through
 * CopyFrom, which copies every field including Id, and one overload then replaces the Id. Range
 * details come from a Dnp3DataExDeviceRangeInformation built from this instance, and
 * LocalDeviceTypeConvert handles the ushort form of the local type.
 */
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using static SolsaVel.ProjectFile.V0008.Dnp3;
using SolsaVel.Define.Enum;

namespace SolsaVel.Network.DeviceBase.Protocols.HWCONFIG.DataExchange.Dnp3
{
    /// <summary>
    /// DNP3 훌록鑒앴（謙俚륜눔）뺏茶꾜陋구
    /// </summary>
    public class Dnp3DataExchangeInfo : IDnp3DataExchangeInfo, IDataExchangeItem
    {
        /// <summary>
        /// 뭐芚Dnp3DataExchangeInfo茶절鯤소，Id直宅눈흙
        /// </summary>
        /// <param name="id">Id</param>
        public Dnp3DataExchangeInfo(int id)
        {
            // Only Id comes from the caller; the rest start as an enabled entry on session 0,
            // local MW registers from address 0, and one remote node at 0 read as BinaryInput16bit
            // with TimeStamp48bit format.
            Id = id;
            IsEnabled = true;
            RemoteSessionNumber = 0;
            LocalDeviceType = RegisterType.MW;
            LocalStartAddress = 0;
            RemoteDataType = RemoteDataType.BinaryInput16bit;
            RemoteDataFormat = RemoteDataFormat.TimeStamp48bit;
            RemoteNodeNumber = 0;
            RemoteNodeQuantity = 1;
        }

        /// <summary>
        /// 세콘寧몸Dnp3DataExchangeInfo茶절鯤소，鑒앴，Id侶崗
        /// </summary>
        /// <param name="src">IDnp3DataExchangeInfo茶절돨鯤소</param>
        public Dnp3DataExchangeInfo(IDnp3DataExchangeInfo src)
        {
            // CopyFrom also copies Id, so this copy has the same Id as src.
            CopyFrom(src);
        }

        /// <summary>
        /// 세콘寧몸Dnp3DataExchangeInfo茶절鯤소，鑒앴，Id願땍
        /// </summary>
        /// <param name="src">IDnp3DataExchangeInfo茶절돨鯤소</param>
        /// <param name="newId">劤돨Id</param>
        public Dnp3DataExchangeInfo(IDnp3DataExchangeInfo src, int newId)
            :
            this(src)
        {
            // This runs after this(src) has copied every field, so only Id differs from the
            // source.
            Id = newId;
        }



        /// <summary>
        /// Id
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// 角뤠폅蛟蝎
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 뙤똑close뚠죗珂맘
        /// </summary>
        public ushort RemoteSessionNumber { get; set; }

        /// <summary>
        /// 굳똥쌈왯꽝鑒속潼뒈暠잚謹
        /// </summary>
        public RegisterType LocalDeviceType { get; set; }

        /// <summary>
        /// 굳똥쌈왯꽝鑒속潼삿뫘뒈
        /// </summary>
        public uint LocalStartAddress { get; set; }

        /// <summary>
        /// 컬똥쌈왯꽝鑒앴잚謹
        /// </summary>
        public RemoteDataType RemoteDataType { get; set; }

        /// <summary>
        /// 컬똥쌈왯꽝鑒앴목駕
        /// </summary>
        public RemoteDataFormat RemoteDataFormat { get; set; }

        /// <summary>
        /// 쌈왯bit뒈
        /// </summary>
        public uint RemoteNodeNumber { get; set; }

        /// <summary>
        /// bit鑒좆
        /// </summary>
        public ushort RemoteNodeQuantity { get; set; }

        /// <summary>
        /// 였쳔獗
        /// </summary>
        /// <returns>Dnp3꾜陋구</returns>
        public IDnp3DataExchangeInfo Clone()
        {
            // The clone keeps this entry's Id; use the (src, newId) constructor when a distinct Id
            // is needed.
            return new Dnp3DataExchangeInfo(this);
        }

        /// <summary>
        /// 鑒앴코휭
        /// </summary>
        /// <param name="src">Dnp3꾜陋구覩棍</param>
        public void CopyFrom(IDnp3DataExchangeInfo src)
        {
            // src must not be null, or this first read throws NullReferenceException.
            Id = src.Id;
            // IsEnabled is read through the IDataExchangeItem view of src, so src must also
            // implement that interface, or the cast throws InvalidCastException.
            IsEnabled = ((IDataExchangeItem)src).IsEnabled;
            RemoteSessionNumber = src.RemoteSessionNumber;
            LocalDeviceType = src.LocalDeviceType;
            LocalStartAddress = src.LocalStartAddress;
            RemoteDataType = src.RemoteDataType;
            RemoteDataFormat = src.RemoteDataFormat;
            RemoteNodeNumber = src.RemoteNodeNumber;
            RemoteNodeQuantity = src.RemoteNodeQuantity;
        }

        /// <summary>
        /// 털뙤鑒앴잚謹角뤠槨swiivi
        /// </summary>
        public bool IsRemoteDataInputType()
        {
            // The IsInputType extension on the enum gives the result, so it follows any later
            // change to RemoteDataType.
            return RemoteDataType.IsInputType();
        }


        /// <summary>
        /// 삿혤DeviceRange斤口
        /// </summary>
        /// <returns>DeviceRange斤口</returns>
        public IDeviceRangeInformation GetDeviceRangeInformation()
        {
            // Each call builds a new range object from this entry.
            return new Dnp3DataExDeviceRangeInformation(this);
        }

        /// <summary>
        /// 삿혤굳똥쌈왯데뵀잚謹
        /// </summary>
        /// <returns>굳똥쌈왯데뵀잚謹</returns>
        public ushort GetLocalDeviceTypeAsUshort()
        {
            return LocalDeviceTypeConvert.MapLocalDeviceTypeToUshort(LocalDeviceType);
        }

        /// <summary>
        /// 鯤소굳똥쌈왯데뵀잚謹
        /// </summary>
        /// <param name="deviceType">굳똥쌈왯데뵀잚謹</param>
        public void SetLocalDeviceTypeFromUshort(ushort deviceType)
        {
            // The mapped value overwrites LocalDeviceType, which GetLocalDeviceTypeAsUshort maps
            // back through the same converter.
            LocalDeviceType = LocalDeviceTypeConvert.MapUshortToLocalDeviceType(deviceType);
        }
    }
}
