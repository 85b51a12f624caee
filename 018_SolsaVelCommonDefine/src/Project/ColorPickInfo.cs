/*
 * Keeps one color per ProtocolType, with the defaults from MapProtocolToColor as a fallback. The
 * flagged constructor fills an entry for every enum value, while the JSON constructor starts with
 * an empty list. Either way, GetColorByProtocol returns a color for any protocol, whether stored
 * or default.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Drawing;
using SolsaVel.Define.Protocol.HWCONFIG;

namespace SolsaVel.Define.Project
{
    public sealed class ColorInfo
    {
        public ColorInfo(ProtocolType protocol, Color color)
        {
            this.Protocol = protocol;
            this.Color = color;
        }

        public ProtocolType Protocol { get; set; }

        public Color Color { get; set; }
    }

    public sealed class ColorPickInfo
    {
        private List<ColorInfo> _protocolColorList;
        /// <summary>
        /// The flag's value is never read; choosing this overload is what seeds an entry for every
        /// ProtocolType through Init.
        /// </summary>
        public ColorPickInfo(bool b)
        {
            _protocolColorList = new List<ColorInfo>();
            Init();
        }

        [JsonConstructor]
        public ColorPickInfo()
        {
            _protocolColorList = new List<ColorInfo>();
        }

        public IEnumerable<ColorInfo> ProtocolColors { get { return _protocolColorList; } }

        /// <summary>
        /// Updates the entry in place when the protocol already has one, otherwise appends, so the
        /// list never holds two entries for one protocol.
        /// </summary>
        public void AddProtocolColor(ProtocolType protocol, Color color)
        {
            var result = _protocolColorList.FirstOrDefault(x => x.Protocol == protocol);
            if (result != null)
            {
                result.Color = color;
            }
            else
            {
                ColorInfo colorInfo = new ColorInfo(protocol, color);
                _protocolColorList.Add(colorInfo);
            }
        }

        public Color GetColorByProtocol(ProtocolType protocol)
        {
            var result = _protocolColorList.FirstOrDefault(x => x.Protocol == protocol);
            if (result != null)
                return result.Color;

            // When there is no stored entry, as after the JSON constructor, this falls back to the
            // built-in default instead of failing.
            return MapProtocolToColor.GetDefaultColorByProtocolType(protocol);
        }

        private void Init()
        {
            foreach (var protocol in EnumExtension.GetEnumList<ProtocolType>())
            {
                var defaultColor = MapProtocolToColor.GetDefaultColorByProtocolType(protocol);
                AddProtocolColor(protocol, defaultColor);
            }
        }
    }
}
