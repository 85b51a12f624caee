using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// The comment of the variable or address of an instruction, shown under it.
    /// </summary>
    public class ObjSymbolAddressComment : ObjAddressInfo
    {
        /// <summary>
        /// The comment of the address, not of the variable.
        /// </summary>
        public bool IsForAddress { get; set; }

        public bool IsCanEdit { get; set; } = true;

        public INetworkEventObject NetworkEventObj { get; set; }

        public event IsShowRegisterCommentHandler OnIsShowRegisterCommentEvent;
        public event IsCommentAvailableHandler OnIsCommentAvailableEvent;
        public event TryGetCommentByAddressHandler OnTryGetCommentByAddressEvent;
        public event GetVariableCommentHandler GetVariableCommentEvent;

        public ObjSymbolAddressComment(long id, string text, bool isForAddress)
            : base(id, text, false)
        {
            IsForAddress = isForAddress;
        }

        /// <summary>
        /// The comment of a pin of a block.
        /// </summary>
        public ObjSymbolAddressComment(long id, long pinTypeID, string text, bool isForAddress, BlockParameter parameter, HorizontalAlignment alignment)
            : this(id, text, isForAddress)
        {
            PinTypeID = pinTypeID;
            HorizontalAlignment = alignment;
            AcceptVarTypeList = parameter.AcceptVarTypeList;
        }

        /// <summary>
        /// The comment of the variable that the symbol names.
        /// </summary>
        public string SymbolComment
        {
            get
            {
                bool isSubCmt;
                return GetVariableCommentEvent?.Invoke(SymbolName, out isSubCmt) ?? string.Empty;
            }
        }

        /// <summary>
        /// The comment of the address, where register comments are shown.
        /// </summary>
        public string AddressComment
        {
            get
            {
                if (OnIsShowRegisterCommentEvent == null || !OnIsShowRegisterCommentEvent())
                    return string.Empty;
                return OnTryGetCommentByAddressEvent?.Invoke(Address) ?? string.Empty;
            }
        }

        public bool OnIsCommentAvailableHandler(ref bool isCanEdit)
        {
            return OnIsCommentAvailableEvent != null && OnIsCommentAvailableEvent(Address, ref isCanEdit);
        }
    }
}
