/*
 * Turns the communication ports listed in a device description into DeviceCommunicationSinglePort
 * wrappers, which the constructor builds once into PortsList. The constructor asks the
 * description's parser for communication info at the description's current version and wraps each
 * port in order. A missing description, parser, info or port list is logged through
 * WriteErrorLogMessage instead of thrown, and the list is left empty.
 * DeviceCommunicationSinglePort also calls WriteErrorLogMessage, so both classes share the same
 * message format.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.IO;


namespace PelreLin.DranoVel.Product.Function.Communication
{
    public class DeviceCommunicationPorts : IDeviceCommunicationPorts
    {
        public const string NODE_NAME = nameof(DeviceCommunicationPorts);

        /// <summary>
        /// PortsList hands out the same list instance the constructor filled, so every caller sees
        /// and can change that one collection.
        /// </summary>
        public List<DeviceCommunicationSinglePort> PortsList => portsList;
        private List<DeviceCommunicationSinglePort> portsList = new List<DeviceCommunicationSinglePort>();

        public DeviceCommunicationPorts(DeviceDescription ddf)
        {
            InitialDdfCommunicationPortInfo(ddf, portsList);
        }

        private void InitialDdfCommunicationPortInfo(DeviceDescription ddf , List<DeviceCommunicationSinglePort> portsList)
        {
            if (ddf != null && ddf.Parser != null && portsList != null)
            {
                CommunicationInfo ddfCommunicationPortInfo;
                ddf.Parser.GetCommunicationInfo(ddf.CurrentVersion, out ddfCommunicationPortInfo);
                // A non-null Ports list with zero entries falls into the else branch but matches
                // neither check there, so nothing is logged and the list stays empty.
                if (ddfCommunicationPortInfo != null && ddfCommunicationPortInfo.Ports != null && ddfCommunicationPortInfo.Ports.Count > 0)
                {
                    foreach (var port in ddfCommunicationPortInfo.Ports)
                    {
                        DeviceCommunicationSinglePort devCommunicationPort = new DeviceCommunicationSinglePort(port);
                        portsList.Add(devCommunicationPort);
                    }
                }
                else
                {
                    if (ddfCommunicationPortInfo == null)
                    {
                        WriteErrorLogMessage(true, true, NODE_NAME, "ddfCommunicationPortInfo is null");
                    }
                    else if (ddfCommunicationPortInfo.Ports == null)
                    {
                        WriteErrorLogMessage(true, true, NODE_NAME, "ddfCommunicationPortInfo.Ports is null");
                    }
                }
            }
            else
            {
                // These checks run in the same order as the guard above, so only the first missing
                // piece is reported.
                if (ddf == null)
                {
                    WriteErrorLogMessage(true, true, NODE_NAME, "ddf is null");
                }
                else if (ddf.Parser == null)
                {
                    WriteErrorLogMessage(true, true, NODE_NAME, "ddf.Parser is null");
                }
                else
                {
                    WriteErrorLogMessage(true, true, NODE_NAME, "portsList is null");
                }
            }
        }

        internal static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 of a fresh stack trace is the caller, so the message names the method that
            // asked to log, not this helper.
            MethodBase CurMethod = (new StackTrace()).GetFrame(1).GetMethod();
            // ownTitle is joined with no separator, so the DeviceCommunicationSinglePort
            // constructor, passing its NODE_NAME, produces
            // "DeviceCommunicationSinglePortDeviceCommunicationSinglePort/.ctor: port is null".
            var MethodName = ownTitle + CurMethod.ReflectedType.Name + @"/" + CurMethod.Name + @": " + otherMessage;
            // Text reaches LogService only when needWriteToLogFile is set, and a given exception
            // is passed along with it.
            if (ex == null)
            {
                if (needWriteToLogFile)
                    LogService.Error(MethodName);
            }
            else
            {
                if (needWriteToLogFile)
                    LogService.Error(MethodName, ex);
            }
        }
    }
}
