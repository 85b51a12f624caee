using System;

namespace PelreLin.DranoVel.Core
{
    /// <summary>Marks a class as a plug-in part: how many instances it has and which layer it belongs to.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class PlugAttribute : Attribute
    {
        public PlugAttribute(string lifetime, string layer)
        {
            Lifetime = lifetime;
            Layer = layer;
        }

        public string Lifetime { get; }
        public string Layer { get; }
    }

    public static class PlugConstant
    {
        public const string SINGLETON = "Singleton";
        public const string MODEL = "Model";
    }
}
