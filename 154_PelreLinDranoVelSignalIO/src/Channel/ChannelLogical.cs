using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.SignalIO.Channel
{
    /// <summary>What a recording does when its folder is full.</summary>
    public enum FolderOverFlowAction
    {
        OVERWITE,
        STOP_RECORDING
    }

    /// <summary>Raised when a logical trigger fires, at the position that completed the capture.</summary>
    public class TriggerEventArgs<T> : EventArgs
    {
        public TriggerEventArgs(T position, ConditionTriggerMode triggerMode)
        {
            Position = position;
            TriggerMode = triggerMode;
        }

        public T Position { get; }
        public ConditionTriggerMode TriggerMode { get; }
    }

    /// <summary>The logical conditions of a channel group and the trigger they make.</summary>
    public interface IChannelLogicalCondition
    {
        bool IsSupportChannelLogicalCondition { get; set; }
        int MaxConditionsNumber { get; }
        ConditionTriggerMode TriggerMode { get; set; }
        IList<ConditionTriggerMode> SupportedTriggerModeList { get; }
        int DataRatioAfterTrigger { get; set; }
        bool StopMonitoringAfterTrigger { get; set; }
        List<ILogicalConditionItem<double>> LogicalConditionList { get; set; }
        event EventHandler<TriggerEventArgs<TimeSpan>> ConditionTrigger;
        void ResetConditionResult();
        void CheckTotalConditionResult();
    }

    /// <summary>Where a triggered capture (an event) is written, and how many points it holds.</summary>
    public interface IChannelLogical : IChannelLogicalCondition
    {
        string ChannelLogicalFolder { get; set; }
        string ChannelLogicalPrefixWord { get; set; }
        int ChannelLogicalFolderCapacityMb { get; set; }
        FolderOverFlowAction ChannelLogicalFolderOverFlowAction { get; set; }
        int ChannelLogicalSamplingPoints { get; set; }
        int MinChannelLogicalSamplingPoints { get; set; }
        int MaxChannelLogicalSamplingPoints { get; set; }
    }

    /// <summary>Where continuous recordings are written, and how many points each holds.</summary>
    public interface IChannelRecorder
    {
        bool IsSupportChannelRecorder { get; set; }
        string ChannelRecorderFolder { get; set; }
        string ChannelRecorderPrefixWord { get; set; }
        string ChannelRecorderSubDir { get; set; }
        int ChannelRecorderFolderCapacityMb { get; set; }
        FolderOverFlowAction ChannelRecorderFolderOverFlowAction { get; set; }
        int ChannelRecorderSamplingPoints { get; set; }
        int MinChannelRecorderSamplingPoints { get; set; }
        int MaxChannelRecorderSamplingPoints { get; set; }
    }

    /// <summary>A dictionary that enumerates its entries in the order they were added.</summary>
    public class FifoDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> index = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();
        private readonly LinkedList<KeyValuePair<TKey, TValue>> order = new LinkedList<KeyValuePair<TKey, TValue>>();

        public int Count => order.Count;

        public bool ContainsKey(TKey key) => index.ContainsKey(key);

        public void Add(TKey key, TValue value)
        {
            index.Add(key, order.AddLast(new KeyValuePair<TKey, TValue>(key, value)));
        }

        public TValue this[TKey key]
        {
            get { return index[key].Value.Value; }
            set
            {
                if (index.TryGetValue(key, out var node))
                    node.Value = new KeyValuePair<TKey, TValue>(key, value);
                else
                    Add(key, value);
            }
        }

        public bool Remove(TKey key)
        {
            if (!index.TryGetValue(key, out var node))
                return false;
            order.Remove(node);
            return index.Remove(key);
        }

        public void Clear()
        {
            index.Clear();
            order.Clear();
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => order.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
