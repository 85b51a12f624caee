/*
 * Builds the notch-filter view. GetView takes the ConfigNotchFilter among its arguments, creates
 * the view model that lists its items and binds it as the new view's DataContext.
 */
using PelreLin.DranoVel.Solradex.Function.Configuration;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Linq;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
   public class ConfigNotchFilterViewPlugin : ISolradexPluginView, ISolradexPlugin
   {
      public string Name
      {
         get { return "SolradexConfigNotchFilter"; }
      }

      public object GetView(params object[] param)
      {
         ConfigNotchFilter configNotchFilter = null;

         // When more than one argument matches, the last wins. With none, null is passed on and
         // the view-model constructor fails reading DeviceInfo.
         if (param != null && param.Count() > 0)
         {
            foreach (var p in param)
            {
               if (p is ConfigNotchFilter)
               {
                  configNotchFilter = p as ConfigNotchFilter;
               }
            }
         }

         var configNotchFilterView = new ConfigNotchFilterView();
         var configNotchFilterViewModel = new ConfigNotchFilterViewModel(configNotchFilter);
         configNotchFilterView.DataContext = configNotchFilterViewModel;

         return configNotchFilterView;
      }
   }
}
