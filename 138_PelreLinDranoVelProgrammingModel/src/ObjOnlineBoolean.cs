using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Online object that shows a boolean state.
    /// </summary>
    public class ObjOnlineBoolean : ObjOnlineObjBase
    {
        public event IsOnlineHandler OnIsOnlineEvent;
        public event IsOnlineHandler OnIsEnabledNetworkEvent;

        public ObjOnlineBoolean(long id)
            : base(id)
        {
        }

        /// <summary>
        /// The monitored boolean value is on.
        /// </summary>
        protected virtual bool IsConnectionON()
        {
            return MonitorValue == TypePattern.BOOL_STATE_TRUE;
        }
    }
}
