/*
 * Points CommonServiceLocator at SimpleIoc's default container and registers MainViewModel there.
 * Main asks the container without caching, so each read creates a new view model, and each new one
 * registers itself with the messenger.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace PelreLin.DranoVel.Programming.LibraryDeveloper.ViewModel
{
   public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            SimpleIoc.Default.Register<MainViewModel>();
        }

        public MainViewModel Main
        {
            get
            {                
                return SimpleIoc.Default.GetInstanceWithoutCaching<MainViewModel>();
            }
        }

        public static void Cleanup()
        {

        }
    }
}
