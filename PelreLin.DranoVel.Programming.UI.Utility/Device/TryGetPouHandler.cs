namespace PelreLin.DranoVel.Programming.UI.Utility.Device
{
    /// <summary>Looks an item up by its key; false when there is none (added for 117).</summary>
    public delegate bool TryGetPouHandler<TKey, TValue>(TKey key, out TValue value);
}
