/*
 * Declares the communication layer's operations; each returns a bool and reports text through an
 * out message. Upload also hands back the read bytes, while online monitoring takes a list of
 * requests plus an online flag and returns a list of byte arrays.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    public interface ILCCommunication
    {
        ILCCommDataInfo CurrentLCCommDataInfo { get; set; }
        bool ModuleMethod_Upload(ILCCommDataInfo lcCommDataInfo,
                                 out byte[] uploadedAllParamByteArray,
                                 out string commMsg);

        bool ModuleMethod_Download(ILCCommDataInfo targetParamByteArrayList,
                                   out string commMsg);

        bool ModuleMethod_OnlineMonitor(bool isOnline,
                                        List<ILCCommDataInfo> lcCommDataInfoList,
                                        out List<byte[]> monitorByteArrayList,
                                        out string commMsg);

        bool ModuleMethod_UserCommand(ILCCommDataInfo lcCommDataInfo, out string commMsg);
        bool ModuleMethod_CheckConnectionStatus(ILCCommDataInfo lcCommDataInfo, out string commMsg);
    }
}
