/*
 * Turns a list of raw scope frames into per-sample channel data, and exposes the channel count and
 * per-channel length it decodes.
 */
using System.Collections.Generic;

namespace MNTR_Library
{
    interface IChannelDataParser
    {
        int DecodeChannelNumber { get; }
        int DecodeEachChannelLength { get; }
        List<PCSampleOnceScopeData> GetChannelDatas(List<byte[]> scopeDatas);
    }
}
