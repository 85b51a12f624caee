// Stand-in for DevExpress.Mvvm (POCO view models): creates the view model itself; no runtime proxy type is generated.
using System;

namespace DevExpress.Mvvm.POCO
{
    public static class ViewModelSource<T>
    {
        public static T Create()
        {
            return Activator.CreateInstance<T>();
        }
    }
}
