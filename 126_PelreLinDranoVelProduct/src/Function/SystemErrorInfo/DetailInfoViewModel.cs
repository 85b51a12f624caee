/*
 * View model with no state and a constructor that does nothing.
 */
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    public class DetailInfoViewModel 
    {
        public  DetailInfoViewModel() 
        {
           
        }
    }
}
