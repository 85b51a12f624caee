/*
 * Declares contracts a station can fulfil: raising notifications when networks are added or
 * removed, producing a hardware purchasing list, and managing PLC tags by type, including default
 * naming, clearing and a bindable list of tag view models.
 */
using PelreLin.DIAStudio.Station;
using System.Collections.Generic;

using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define;
using System.ComponentModel;
using SolsaVel.Define.Project;
using MoreLinq;
using System.Runtime.InteropServices.ComTypes;
using SolsaVel.Common.Communication;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Station
{
    public interface IStationNotify
    {
        MyEventHandler<AddedNetworkEventArgs> AddedNetworkNotify { get; set; }
        MyEventHandler<RemovedNetworkEventArgs> RemovedNetworkNotify { get; set; }
    }
    public interface IPurchasingList
    {
        List<PurchasingItem> GetPurchasingList();
    }

    public interface IStationTag
    {
        bool SetDefaultTagName(TagType tagType,bool skipAlreadyExist);
        void ClearAllTag(TagType tagType);
        BindingList<VM_PLCTag> GetPLCTagViewModel();
    }

}
