/*
 * Holds one channel's settings; SetScopeChannelRequest packs Index, Type, Axis, Item and Length,
 * in that order, into its frame.
 */
using System;
using PelreLin.DranoVel.Quamevik.Communication.Protocol;

namespace PelreLin.DIAStudio.Quamevik.Communication.Protocol
{
    public class ScopeChannel
    {
        public short Index { get; set; }

        public ScopeMonitoringType Type { get; set; }

        public short Axis { get; set; }

        public int Item { get; set; }

        public short Length { get; set; }
    }
}
