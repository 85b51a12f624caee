/*
 * Each value is a distinct power of two, four low ones and two high ones, so settings can be
 * combined with bitwise OR and tested one bit at a time.
 */
namespace SolsaVel.Network.ProjectConverter.EIP
{
    //設定異廠牌用compity可以copy 的附屬屬性 必須要由compity來 
    // enrty來設定 
    ///相容性比對的附件值用來比對兩邊是否可以compatiable
    internal enum CompatibilitySetting
    {
        DiffSeriesCopy = 0x0001,
        DiffVersionCopy = 0x0002,
        DiffHorsepowerCopy = 0x0004,
        AllowFictoryCopy = 0x0008,

        AllowProduceParamCopy = 0x4000,
        AllowProductParamCopy = 0x8000
        
    }    
}
