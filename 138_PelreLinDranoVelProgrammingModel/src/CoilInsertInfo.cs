namespace PelreLin.DranoVel.Programming.Model
{
    public class COILINSERTINFO
    {
        /// <summary>
        /// Neither field is set by default; both are null until the caller assigns them.
        /// </summary>
        public Network host;              //host of coil,for cell action,need network of host
        public Coil pCoil;              //did this NW has share the coil with other NWs. 1,and have other NW to use it 2
    }
}
