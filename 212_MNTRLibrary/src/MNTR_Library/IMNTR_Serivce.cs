/*
 * Declares the monitor command steps, from reading info and asking for high speed through starting
 * and stopping scope to returning to the original speed, each reporting success as a bool.
 */
namespace MNTR_Library
{
    interface IMNTR_Serivce
    {
        bool Cmd0x76_ReadMNTR_Info();
        bool Cmd0x70_AskHighSpeedMode();
        bool Cmd0x08_ConnectTest();
        bool Cmd0x74_ConfirmCheckSumType();
        bool Cmd0x74_ReadDefaultTable();
        bool Cmd0x75_SetChannel();
        bool Cmd0x71_StartMNTR();
        bool Cmd0x72_StopScope();
        bool BackToOriginalSpeed();
    }
}
