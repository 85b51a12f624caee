/*
 * Process-wide singleton that turns a ProgrammingApi description into a BlockInfo for the graphic
 * editor and holds the subscribers of the monitorable-address event. The one-argument GetBlockInfo
 * builds the block's input and output parameters in the API's order. The three-argument overload
 * calls it, then fills each parameter's Value from the parsed instruction text, matching by pin
 * name through the API's space-separated IL code. DetachProject drops all event subscribers when a
 * project is detached.
 */
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class InstructionUIUtil : IDetachProject
    {
        private static object lockHelper = new object();
        /// <summary>
        /// Marked volatile and created under double-checked locking in Instance(), so at most one
        /// instance is made and other threads see it fully constructed.
        /// </summary>
        private static volatile InstructionUIUtil instance;
        public event IsMonitorableAddressHandler OnIsMonitorableAddressEvent;
        public int IsMonitorableAddressEventCount
        {
            get
            {
                // Reports zero rather than throwing when the event has no subscribers.
                if (OnIsMonitorableAddressEvent == null) return 0;
                return OnIsMonitorableAddressEvent.GetInvocationList().Length;
            }
        }

        private InstructionUIUtil()
        {
        }

        public static InstructionUIUtil Instance()
        {
            if (instance == null)
            {
                lock (lockHelper)
                {
                    if (instance == null)
                    {
                        instance = new InstructionUIUtil();
                    }
                }
            }

            return instance;
        }

        public void DetachProject()
        {
            OnIsMonitorableAddressEvent = null;
        }

        public BlockInfo GetBlockInfo(ProgrammingApi api, string[] parseStrings, string[] rawParseStrs)
        {
            // A null api yields null; parseStrings must not be null, because its Length is read in
            // the loop.
            if (null == api) return null;

            var ilCode = api.IlCode;

            // IL code tokens name the pins by position; token 0 is skipped below, so token i pairs
            // with parseStrings[i].
            var pinsDesc = ilCode.Split(' ');

            // 取得bi
            var bi = this.GetBlockInfo(api);

            // 暫存 block parameter
            var vartable = new Dictionary<string, string>();

            for (int i = 0; i < pinsDesc.Length; i++)
            {
                // Example: IlCode "ADD IN1 IN2 OUT" with parseStrings {"ADD","D0","D1"} maps IN1
                // to D0 and IN2 to D1; OUT has no parsed string and is left out. A pin name
                // repeated in the IL code makes Add throw.
                if (0 != i && parseStrings.Length >= (i + 1))
                {
                    // For pins that CheckIsJumpRelatedAPIPin accepts, the raw string at the same
                    // index replaces the parsed one, so rawParseStrs must reach that index too.
                    var str = Utilities.CheckIsJumpRelatedAPIPin(bi?.InputVariableList?.FirstOrDefault(p => p.Name == pinsDesc[i])) ? rawParseStrs[i] : parseStrings[i];
                    vartable.Add(pinsDesc[i], str);
                }
            }

            // block,把vartable 放迴去block
            for (int i = 0; i < api.InputVariableList.Count; ++i)
            {
                // Indexes line up because the one-argument GetBlockInfo adds parameters in the
                // API's list order, so bi's lists match api's position by position.
                if (vartable.ContainsKey(api.InputVariableList[i].Name))
                {
                    bi.InputVariableList[i].Value = vartable[api.InputVariableList[i].Name];
                }
                else
                {
                    bi.InputVariableList[i].Value = GraphicProgCommon.UNKNOWN_STR; //如果是默认的,回显就也显示默认值
                }
            }

            for (int i = 0; i < api.OutputVariableList.Count; ++i)
            {
                if (vartable.ContainsKey(api.OutputVariableList[i].Name))
                {
                    bi.OutputVariableList[i].Value = vartable[api.OutputVariableList[i].Name];
                }
                else
                {
                    bi.OutputVariableList[i].Value = GraphicProgCommon.UNKNOWN_STR; //如果是默认的,回显就也显示默认值
                }
            }

            return bi;
        }

        /// <summary>
        /// Copies the API's identity and the metadata of each parameter into a new BlockInfo; no
        /// parameter Value is set here, and IsOutputQ is always false.
        /// </summary>
        public BlockInfo GetBlockInfo(ProgrammingApi api)
        {
            var bi = new BlockInfo(api.EnEno);
            bi.Name = api.Name;
            bi.Number = api.CompilerApiNumber;
            bi.Type = api.Type;
            bi.IsPulse = api.Pulse;
            bi.IsEnEno = api.EnEno;
            bi.IsOutputQ = false;
            bi.Comment = api.Comment;

            foreach (var p in api.InputVariableList)
            {
                var bp = new BlockParameter();
                bp.Name = p.Name;
                bp.Comment = p.Comment;
                bp.IsDecoration = p.CanUseDecoration;
                bp.AcceptAddressList = p.AcceptAddressList;
                bp.AcceptVarTypeList = p.AcceptVarTypeList;
                bi.InputVariableList.Add(bp);
            }

            foreach (var p in api.OutputVariableList)
            {
                var bp = new BlockParameter();
                bp.Name = p.Name;
                bp.Comment = p.Comment;
                bp.IsDecoration = p.CanUseDecoration;
                bp.AcceptAddressList = p.AcceptAddressList;
                bp.AcceptVarTypeList = p.AcceptVarTypeList;
                bi.OutputVariableList.Add(bp);
            }

            return bi;
        }
    }
}
