// Stand-in for DevExpress Mvvm.Native: the null-safe helpers that run an action on a value only when it is there.
using System;

namespace DevExpress.Mvvm.Native
{
    public static class MayBe
    {
        public static TI Do<TI>(this TI input, Action<TI> action) where TI : class
        {
            if (input == null) return null;
            action(input);
            return input;
        }
    }
}
