/*
 * Supplies the mechanism view. GetView finds a ConfigMechanism among its arguments, builds a
 * ConfigMechanismViewModel for it and binds that view model as the DataContext of a new
 * ConfigMechanismView.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
   public class ConfigMechanismViewPlugin : ISolradexPluginView, ISolradexPlugin
   {
      public string Name
      {
         get { return "SolradexConfigMechanism"; }
      }

      public object GetView(params object[] param)
      {
         ConfigMechanism configMechanism = null;

         // The last matching argument is used. If none matches, null reaches the view-model
         // constructor, which needs the tool's DeviceInfo and gear collection.
         if (param != null && param.Count() > 0)
         {
            foreach (var p in param)
            {
               if (p is ConfigMechanism)
               {
                  configMechanism = p as ConfigMechanism;
               }
            }
         }

         var configMechanismView = new ConfigMechanismView();
         var configMechanismViewModel = new ConfigMechanismViewModel(configMechanism);
         configMechanismView.DataContext = configMechanismViewModel;

         return configMechanismView;
      }
   }
}
