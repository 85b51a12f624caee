/*
 * Supplies the speed-limit view. GetView finds a ConfigSpeedLimit among its arguments, wraps it in
 * a ConfigSpeedLimitViewModel and sets that as a new view's DataContext.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
   public class ConfigSpeedLimitViewPlugin : ISolradexPluginView, ISolradexPlugin
   {
      public string Name
      {
         get { return "SolradexConfigSpeedLimit"; }
      }

      public object GetView(params object[] param)
      {
         ConfigSpeedLimit configSpeedLimit = null;

         // Other argument types are ignored and a later match overrides an earlier one. With no
         // match, null goes to the view-model constructor.
         if (param != null && param.Count() > 0)
         {
            foreach (var p in param)
            {
               if (p is ConfigSpeedLimit)
               {
                  configSpeedLimit = p as ConfigSpeedLimit;
               }
            }
         }

         var configSpeedLimitView = new ConfigSpeedLimitView();
         var configSpeedLimitViewModel = new ConfigSpeedLimitViewModel(configSpeedLimit);
         configSpeedLimitView.DataContext = configSpeedLimitViewModel;

         return configSpeedLimitView;
      }
   }
}
