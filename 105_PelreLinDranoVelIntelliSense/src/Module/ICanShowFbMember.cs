/*
 * Lets a caller ask any implementer for its read-only CanShowFbMember flag.
 */
namespace PelreLin.DranoVel.IntelliSense.Module
{
     public interface ICanShowFbMember
    {
        bool CanShowFbMember { get;  }
    }
}
