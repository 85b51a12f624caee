/*
 * Gives access to the system-info object that holds the error information.
 */
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
	public interface ISystemErrorInformationResource
	{
		ISystemInfo SystemInfo { get; }
	}
}
