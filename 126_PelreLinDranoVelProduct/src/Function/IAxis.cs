/*
 * One axis: module description, slot, member, forward and station numbers. Forward and station
 * numbers change through setter methods, AxisDataChanged notifies listeners, and SaveXml and
 * LoadXml exchange XElement data.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Product.Function
{
    public interface IAxis : IDisposable
    {
        IDeviceDescription ModuleDDF { get; }
        uint SlotNumber { get; }
        int MemberNumber { get; }
        int ForwardNumber { get; }
        int StationNumber { get; }
        void SetForwardNumber(int forwardNum);
        void SetStationNumber(int stationNum);
        event Action AxisDataChanged;

        void SaveXml(XElement srcXml);
        void LoadXml(XElement srcXml);
    }
}
