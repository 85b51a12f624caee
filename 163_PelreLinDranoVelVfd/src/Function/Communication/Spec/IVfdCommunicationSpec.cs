/*
 * Communication spec of a drive: reports Ethernet card and MNTR presence, exposes the current card
 * spec, and adds, replaces or removes the card.
 */
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Vfd.Device.Module.Spec;

namespace PelreLin.DranoVel.Vfd.Function.Communication.Spec
{
  public interface IVfdCommunicationSpec
    : IDeviceCommunicationSpec
  {
    bool HasEthernetCard { get; }

    bool HasMNTR { get; }

    IVfdCommCardSpec CurrentCommunicaitonCardSpec { get; }

    bool AddAndReplaceVfdCommunicationCard(IVfdCommCardSpec commCardSpec);

    void RemoveCommunicationCard();
  }
}
