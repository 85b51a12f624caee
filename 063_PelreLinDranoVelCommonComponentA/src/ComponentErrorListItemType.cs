namespace PelreLin.DranoVel.CommonComponentAdapter
{
    public enum ComponentErrorListItemType
    {
        None,
        Information,
        Warning,
        Error,
    }
}
