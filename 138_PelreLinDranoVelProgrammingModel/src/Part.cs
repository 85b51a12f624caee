namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// An element of a network's joint list (coil, instruction): it hangs between the joint before
    /// it and the joint after it.
    /// </summary>
    public class Part
    {
        public PART_TYPE partType;
        public bool bSel;
        public Joint prev;
        public Joint next;

        public Part()
        {
        }
    }

    /// <summary>
    /// Where an element stood in its network: the joint it branched from and its index there.
    /// </summary>
    public class REF_POS
    {
        public Joint joint;
        public int index;

        public void Copy(REF_POS src)
        {
            joint = src.joint;
            index = src.index;
        }
    }

    public class BLOCKDELETEINFO
    {
        public Network host;              //指定的網路
        public BLOCK block;               //被刪除的區塊
    }
}
