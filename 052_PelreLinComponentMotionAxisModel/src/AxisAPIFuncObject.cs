/*
 * Wraps an IAxisPoolManager so the application can query axis identifiers and push project-wide
 * state into the pool. The two setters cast the manager to the concrete AxisPoolManager and then
 * each of its axes to AxisSetting. They update the pool first and then every matching axis. When
 * either cast fails, that object is skipped without error.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using System;
using System.Linq;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// application與component資料溝通的Application Programming Interface。
    /// 內部負責做資料的轉換和檢查，也是wrapper物件。
    /// </summary>
    public abstract class AxisAPIFuncObject: IMotionAPIObject
    {
        protected IAxisPoolManager Manager;
        public AxisAPIFuncObject(IAxisPoolManager manager)
        {
            this.Manager = manager;
        }

        /// <summary>
        /// Compares against each axis's IdentifierName text with case-sensitive, ordinal string
        /// equality, so "Axis1" and "axis1" count as different identifiers.
        /// </summary>
        public bool IsIdentifierExists(string identifier)
        {
            return this.Manager.GetAxes().Any(x => x.IdentifierName.RString.Equals(identifier));
        }

        public void SetProjectModifiedToFalse()
        {
            if (this.Manager != null)
            {
                // Only the concrete AxisPoolManager exposes SetModified, so other IAxisPoolManager
                // implementations are left untouched.
                AxisPoolManager mgr = this.Manager as AxisPoolManager;
                if (mgr != null)
                {
                    mgr.SetModified(false);

                    foreach (IAxisSetting item in mgr.GetAxes())
                    {
                        AxisSetting axis = item as AxisSetting;
                        if (axis != null)
                        {
                            axis.SetModified(false);
                        }
                    }
                }
            }
        }

        public void SetOnlineState(bool enable)
        {
            if (this.Manager != null)
            {
                AxisPoolManager mgr = this.Manager as AxisPoolManager;
                if (mgr != null)
                {
                    mgr.SetOnlineState(enable);
                    foreach (IAxisSetting item in mgr.GetAxes())
                    {
                        AxisSetting axis = item as AxisSetting;
                        if (axis != null)
                        {
                            axis.SetOnlineState(enable);
                        }
                    }
                }
            }
        }
    }
}
