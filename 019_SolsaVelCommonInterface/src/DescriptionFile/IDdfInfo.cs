/*
 * A parsed DDF, split into basic, product, parameter and user-defined sections, each replaceable
 * through its setter.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IDdfInfo : IFile
    {
        IBasic Basic { get; set; }

        IProduct Product { get; set; }

        IParameter Parameter { get; set; }

        IUserDefine UserDefine { get; set; }

    }

}
