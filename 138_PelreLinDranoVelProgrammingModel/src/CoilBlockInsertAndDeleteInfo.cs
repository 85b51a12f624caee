/*
 * Bundles up to four optional insert and delete records for coils and blocks; each slot starts
 * null until a caller fills it.
 */
namespace PelreLin.DranoVel.Programming.Model
{
    public class COILBLOCKInsertAndDeleteInfo
    {
        public COILDELETEINFO pCoilDelet;
        public COILINSERTINFO pCoilInsrt;
        public BLOCKINSERTINFO pBlkInsrt;
        public BLOCKDELETEINFO pBlkDelet;

        public COILBLOCKInsertAndDeleteInfo()
        {
            pCoilDelet = null;
            pCoilInsrt = null;
            pBlkInsrt = null;
            pBlkDelet = null;
        }
    }
}
