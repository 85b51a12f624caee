/*
 * Adds to a data exchange row a user-defined tag name, a tag list filled through InitialTagList,
 * and a settable callback that checks a tag name against an id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SolsaVel.Common.Utility;

namespace SolsaVel.Network.EtherNetIP.Structure
{
    public interface IDataExchangeInfoRow_TAG : IDataExchangeInfoRow, INotifyPropertyChanged
    {
        string UserDefineTagName { get; set; }
        Func<Guid, string, MyResult> CheckEipTagNamelegal { get; set; }
        List<DataExchangeTag> TagList { get; }
        void InitialTagList(List<DataExchangeTag> tagList);
    }
}
