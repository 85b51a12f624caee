namespace PelreLin.DIAStudio.Quamevik.Communication.Protocol
{
    /// <summary>Scope type passed to the scope library; its values are the library's own.</summary>
    public enum ESCOPE_TYPE
    {
    }

    /// <summary>Monitored item type of a scope channel; its values are the library's own.</summary>
    public enum CHITEM_TYPE
    {
    }
}
