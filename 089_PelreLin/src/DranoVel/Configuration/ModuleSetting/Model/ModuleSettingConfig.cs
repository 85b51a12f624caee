/*
 * An empty holder with an internal constructor and a Dispose method that releases nothing.
 */
#region header

using System;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

#endregion header

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public class ModuleSettingConfig : IDisposable
    {
        internal ModuleSettingConfig()
        {
        }

        public void Dispose()
        {
        }
    }
}
