/*
 * Declares delegate signatures only: callbacks for unlocking boolean registers, refreshing
 * networks and background items by ID or index range, tool button state, zoom changes and
 * IntelliSense content, plus two bool-returning lookups that hand back their result through an out
 * parameter.
 */
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public delegate void UnlockAllBooleanRegistersHandler();
    public delegate void UnlockBooleanRegisterHandler(string address);
    public delegate void UpdateCommBackgroundItemsHandler(long ID);
    public delegate void UpdateInlineViewCoordinateHandler(UIElement elem);
    /// <summary>
    /// Defaults on a delegate's parameters apply at the invocation site, so callers that omit them
    /// search with Contains and no timer extension, whatever defaults the target method declares.
    /// </summary>
    public delegate void UpdateIntelliSenseContentHandler(object sender, Rect edtArea, List<BaseType> types, string inputText, SearchLogicType searchLogicType = SearchLogicType.Contains, bool needExtendSearchTimerCounter = false);
    public delegate void UpdateNetworkHandler(long ID);
    public delegate void UpdateNetworkHeadStateHandler(long ID, long deletedObjID);
    public delegate void UpdateNetworksHandler(int startIndex, int endIndex);
    /// <summary>
    /// Invoking without an argument passes false.
    /// </summary>
    public delegate void UpdateToolButtonsEnableStateBaseOnNetworkEditingHandler(bool IsAddNetwork = false);
    public delegate void UpdateToolButtonsEnableStateHandler();
    public delegate void ZoomChangedHandler(double zoomValue);
    /// <summary>
    /// C# requires every target to assign the out value, so callers receive one even when false is
    /// returned.
    /// </summary>
    public delegate bool ValidateAddressFormatHandler(string text, out Addressing addressing);
    public delegate bool TryGetMethodByGlobalIdHandler(object guid, out Method method);
}
