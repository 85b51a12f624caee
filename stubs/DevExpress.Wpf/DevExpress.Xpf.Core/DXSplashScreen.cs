// Stand-in for DevExpress Xpf.Core splash screen: the stand-in shows none, so none is ever active.
namespace DevExpress.Xpf.Core
{
    public static class DXSplashScreen
    {
        public static bool IsActive { get; private set; }

        public static void Close()
        {
            IsActive = false;
        }
    }
}
