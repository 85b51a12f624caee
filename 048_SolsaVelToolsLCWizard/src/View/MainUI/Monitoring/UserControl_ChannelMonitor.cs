/*
 * Shows five status flags for one channel as icons on labels inside a group box titled with the
 * channel name. The constructor builds the designer controls, then Init maps each
 * ChannelMoitorValue to its label. RefreshUi then reads one bit per mapped flag from a BitArray
 * and chooses the icon by flag kind. A null BitArray resets every label to the clock icon.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SolsaVel.Tools.LCWizard.Properties;
using DevExpress.Utils.Svg;
using WeightMeasurement = SolsaVel.Tools.LCWizard.Properties.Resources;

namespace SolsaVel.Tools.LCWizard.View.MainUI.Monitoring
{
    /// <summary>
    /// 通道的監控UI。
    /// </summary>
    public partial class UserControl_ChannelMonitor : UserControl
    {
        #region 類別宣告

        /// <summary>
        /// 監控的數值。
        /// </summary>
        public enum ChannelMoitorValue
        {
            /// <summary>
            /// 權重超過量測範圍。
            /// </summary>
            OutMeasurementRange,
            /// <summary>
            /// 權重超過限制。
            /// </summary>
            OutWeightLimit,
            /// <summary>
            /// 校正有誤。
            /// </summary>
            TuneError,
            /// <summary>
            /// 沒有負載。
            /// </summary>
            NoLoad,
            /// <summary>
            /// 穩定量測中。
            /// </summary>
            StableMeasurement
        }

        #endregion

        #region 欄位
        private readonly string _channelName;
        /// <summary>
        /// Filled once by Init. Its keys decide which bits RefreshUi reads, and each key's enum
        /// ordinal is its bit index.
        /// </summary>
        private Dictionary<ChannelMoitorValue, LabelControl> _labelControlSignalMap;
        #endregion

        #region 建構子

        public UserControl_ChannelMonitor(string channelName)
        {
            InitializeComponent();
            _channelName = channelName;
            // Init must come after InitializeComponent, because the map holds label fields that
            // InitializeComponent creates.
            Init();
        }
        #endregion

        #region 函式
        public void RefreshUi(BitArray signalList)
        {
            if (signalList==null)
            {
                foreach (var item in _labelControlSignalMap)
                {
                    item.Value.ImageOptions.SvgImage = Resources.appointmentnightclock;
                }
            }
            else
            {
                foreach (var item in _labelControlSignalMap)
                {
                    // The bit index is the enum ordinal, so NoLoad reads bit 3 and
                    // StableMeasurement reads bit 4. The BitArray therefore needs at least five
                    // bits, and reordering the enum changes which bit each flag reads.
                    if (item.Key==ChannelMoitorValue.StableMeasurement||item.Key==ChannelMoitorValue.NoLoad)
                    {
                        item.Value.ImageOptions.SvgImage =GetSignalForNoLoadAndStableMeasurement(signalList[(int) item.Key]);
                    }
                    else
                    {
                        item.Value.ImageOptions.SvgImage = GetSignalOthers(signalList[(int) item.Key]);
                    }
                }
            }
        }

        private void Init()
        {
            _labelControlSignalMap = new Dictionary<ChannelMoitorValue, LabelControl>()
            {
                {ChannelMoitorValue.OutMeasurementRange,labelControlOutMeasurementRange},
                {ChannelMoitorValue.OutWeightLimit,labelControlOutWeightLimit},
                {ChannelMoitorValue.TuneError,labelControlTuneError},
                {ChannelMoitorValue.NoLoad,labelControlNoLoad},
                {ChannelMoitorValue.StableMeasurement,labelControlStableMeasurement}
            };

            groupControl1.Text = _channelName;
        }

        /// <summary>
        /// For these two flags, a cleared bit shows the check icon and a set bit shows the clock.
        /// For example, a false NoLoad bit gives actions_checkcircled.
        /// </summary>
        private SvgImage GetSignalForNoLoadAndStableMeasurement(bool input)
        {
            if (!input)
            {
                return WeightMeasurement.actions_checkcircled;
            }
            return Resources.appointmentnightclock;
        }
        /// <summary>
        /// The other three flags work the other way round: a set bit shows the delete icon and a
        /// cleared bit shows the clock.
        /// </summary>
        private SvgImage GetSignalOthers(bool input)
        {
            if (!input)
            {
                return Resources.appointmentnightclock;
            }
            return WeightMeasurement.actions_deletecircled;
        }

        #endregion
    }
}
