/*
 * Gathers the settable callbacks a node raises for redundant mode changes, rack insertion,
 * addition, swapping, removal, replacement and redraws. It also gathers the delegates it calls to
 * check, correct, collect and apply tag data across all nodes.
 */
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;

namespace SolsaVel.Network.Structure
{
    public interface INodeInfoNotify
    {
        MyEventHandler<RedundantModeEventArgs> RedundantModeNotify { get; set; }

        /// <summary>
        ///     插入框架事件
        /// </summary>
        MyEventHandler<InsertedRackEventArgs> InsertedRackNotify { get; set; }

        /// <summary>
        ///     添加框架事件
        /// </summary>
        MyEventHandler<AddedRackEventArgs> AddedRackNotify { get; set; }

        /// <summary>
        ///     交换框架事件
        /// </summary>
        MyEventHandler<SwappedRackEventArgs> SwappedRackNotify { get; set; }

        /// <summary>
        ///     移除框架事件
        /// </summary>
        MyEventHandler<RemovedRackEventArgs> RemovedRackNotify { get; set; }

        /// <summary>
        ///     替换框架事件
        /// </summary>
        MyEventHandler<ReplacedRackEventArgs> ReplacedRackNotify { get; set; }

        MyEventHandler<RedrawRackEventArgs> RedrawRackNotify { get; set; }

        MyEventHandler RedrawNodeNotify { get; set; }
        /// <summary>
        /// Tag name checking and auto-correction both take a Guid and a name string; the checks
        /// report through MyResult, while AutoCorrectTagName returns the corrected string.
        /// </summary>
        Func<Guid, string, MyResult> CheckTagNamelegal { get; set; }

        Func<string, MyResult> CheckTagCommentLegal { get; set; }

        Func<byte[]> GetAllNodeRecentTagRawData { get; set; }

        Func<bool> IsAllNodeTagEmpty { get; set; }

        Func<TagRawData, MyResult> ImplementAllNodeUploadTagInfo { get; set; }

        Func<Guid, string, string> AutoCorrectTagName { get; set; }
    }
}
