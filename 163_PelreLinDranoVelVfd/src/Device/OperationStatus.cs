/*
 * Drive operation states, numbered from stop at 0 through decelerating and standby to run at 3.
 */
namespace PelreLin.DranoVel.Vfd.Device
{
  public enum OperationStatus
  {
    Drive_Stop = 0,
    Drive_Decelerate_During_The_Drive_Stopping = 1,
    Drive_Standby = 2,
    Drive_Run = 3,
  }
}
