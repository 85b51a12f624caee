/*
 * Creates the torque-limit view. GetView searches its arguments for a ConfigTorqueLimit, passes it
 * to a ConfigTorqueLimitViewModel and sets that view model as the DataContext of a new
 * ConfigTorqueLimitView.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
   public class ConfigTorqueLimitViewPlugin : ISolradexPluginView, ISolradexPlugin
   {
      public string Name
      {
         get { return "SolradexConfigTorqueLimit"; }
      }

      public object GetView(params object[] param)
      {
         ConfigTorqueLimit configTorqueLimit = null;

         // The loop keeps the last ConfigTorqueLimit it sees. If nothing matches, the view model
         // is constructed with null.
         if (param != null && param.Count() > 0)
         {
            foreach (var p in param)
            {
               if (p is ConfigTorqueLimit)
               {
                  configTorqueLimit = p as ConfigTorqueLimit;
               }
            }
         }

         var configTorqueLimitView = new ConfigTorqueLimitView();
         var configTorqueLimitViewModel = new ConfigTorqueLimitViewModel(configTorqueLimit);
         configTorqueLimitView.DataContext = configTorqueLimitViewModel;

         return configTorqueLimitView;
      }
   }
}
