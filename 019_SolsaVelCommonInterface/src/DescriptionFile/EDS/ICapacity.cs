using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Connection capacity limits; a null value means the file did not give that field.
    /// </summary>
    public interface ICapacity
    {
        /// <summary>
        /// {USINT Array[Number Of Traffic Specifications]}
        /// </summary>
        IReadOnlyList<ITSpecN> TrafficSpecList { get; set; }
        /// <summary>
        /// {Percent} float
        /// RPI*BW/SO=OBW
        /// </summary>
        float? ConnOverhead { get; }

        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方CIP連線數
        /// </summary>
        ushort? MaxCIPConnections { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方以上IO連線數
        /// </summary>
        ushort? MaxIOConnections { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方以上CIP與IO間協訂連線數
        /// </summary>
        ushort? MaxMsgConnections { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方以上CIP連線中，對主站為傳送者的連線數
        /// </summary>
        ushort? MaxIOProducers { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方以上CIP連線中，對主站為消費者的連線數
        /// </summary>
        ushort? MaxIOConsumers { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 1 || 0
        /// </summary>
        ushort? MaxIOProduceConsume { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 同時2的16次方以上IO組播連線數
        /// </summary>
        ushort? MaxIOMcastProducers { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 1 || 0
        /// </summary>
        ushort? MaxIOMcastConsumers { get; }
        /// <summary>
        /// {USINT-FF USINT-First USINT-Next}
        /// 一組播群連8條連線，無法忽視，例2.1.5.
        /// </summary>
        ushort? MaxConsumersPerMcast { get; }
    }
}
