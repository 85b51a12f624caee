/*
 * Contract for updating address comment pages in a batch: begin, set up or tear down the page for
 * one location and its comment list, then end.
 */
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Address.Comment;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public interface IUpdateVisual
    {
        void BeginUpdateVisual();
        void SetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList);
        void UnSetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList);
        void EndUpdateVisual();
    }
}
