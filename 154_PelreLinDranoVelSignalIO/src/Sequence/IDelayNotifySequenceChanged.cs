/*
 * Extends INotifySequenceChanged with a maximum delay and a maximum count that bound how long
 * sequence-added notifications are held back before release.
 */
namespace PelreLin.DranoVel.SignalIO.Sequence
{
    public interface IDelayNotifySequenceChanged : INotifySequenceChanged
    {
        /// <summary>
        /// 累加顯示數據時，如果增量顯示最大的等待時間，暫停後會釋出當延遲時間超過設定
        /// </summary>
        int SequenceAddedEventMaxDelayTime { get; set; }

        /// <summary>
        /// 累加顯示數據時，如果增量顯示最大的累加數量，暫停後會釋出
        /// 不設定或小於等於0，則累加數量不影響暫停時釋出的時間，用點較小資料累加，用點大的資料累加
        /// 設定試情況微調，延遲時間和累加筆數
        /// </summary>
        int SequenceAddedEventMaxCount { get; set; }
    }
}
