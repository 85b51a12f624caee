/*
 * Holds the three shorts matching SetScopeCofingRequest's arguments plus a ScopeChannel list;
 * Channels starts null.
 */
using System.Collections.Generic;

namespace PelreLin.DIAStudio.Quamevik.Communication.Protocol
{
    public class ScopeConfiguration
    {
        public short ChannelCount { get; set; }

        public short SamplingFrequency { get; set; }

        public short CycleTime { get; set; }

        public List<ScopeChannel> Channels { get; set; }
    }
}
