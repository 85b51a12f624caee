using PelreLin.DranoVel.Communication.Setup.SerialPort;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
}
