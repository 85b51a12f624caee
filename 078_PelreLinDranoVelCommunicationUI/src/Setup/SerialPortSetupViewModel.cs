
namespace PelreLin.DranoVel.Communication.UI.Setup
{
}
