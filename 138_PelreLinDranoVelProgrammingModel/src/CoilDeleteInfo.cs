namespace PelreLin.DranoVel.Programming.Model
{
    public class COILDELETEINFO
    {
        private Network host;                //host of coil, for cell action,need network of host
        private Coil pCoil;                //did this NW has share the block with other NW 1,and have other NW to use it 2 
        private REF_POS refPos;                      //參考的位置資訊

        public COILDELETEINFO()
        {
            // refPos is created here because SetInfo copies into it instead of replacing it.
            refPos = new REF_POS();
        }

        public void SetInfo(Network h, Coil c, REF_POS r)
        {
            host = h;
            pCoil = c;
            // Copies the values of r, so later changes to r do not affect this record; h and c are
            // kept by reference.
            refPos.Copy(r);
        }
    }
}
