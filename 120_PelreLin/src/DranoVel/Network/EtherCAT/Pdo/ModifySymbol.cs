namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    public enum ModifySymbol
    {
        /// <summary>
        /// 改變前就有此PDO，改變後用Native的才不會包含此PDO
        /// </summary>
        NativeNoChange,

        /// <summary>
        /// 改變前不存在此PDO，改變後用Native的會包含此PDO。是由使用者新增的。
        /// </summary>
        Add,

        /// <summary>
        /// 改變前就有此PDO，改變後用Native的不會包含此PDO
        /// </summary>
        Remove,

        /// <summary>
        /// 使用者編輯過
        /// </summary>
        Edit,
    }
}
