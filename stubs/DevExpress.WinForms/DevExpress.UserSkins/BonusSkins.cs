// Stand-in for DevExpress UserSkins: registers the extra skins; the stand-in draws with the system look, so there is nothing to register.
namespace DevExpress.UserSkins
{
    public static class BonusSkins
    {
        public static void Register()
        {
        }
    }
}
