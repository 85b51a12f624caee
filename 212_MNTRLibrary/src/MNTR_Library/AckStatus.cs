/*
 * Reply outcome for a command: Pass, Data_Error, Timeout or NA.
 */
namespace MNTR_Library
{
    public enum AckStatus
    {
        Pass,
        Data_Error,
        Timeout,
        NA
    }
}
