// Stand-in for Il2CppInterop, which can't be had here: plain managed objects play the IL2CPP ones.
using System;
using System.Collections.Generic;

namespace Il2CppInterop.Runtime
{
    public static class DelegateSupport
    {
        public static T ConvertDelegate<T>(Delegate method) where T : Delegate =>
            (T)Delegate.CreateDelegate(typeof(T), method.Target, method.Method);
    }
}

namespace Il2CppInterop.Runtime.InteropTypes
{
    public class Il2CppObjectBase
    {
        public T TryCast<T>() where T : Il2CppObjectBase => this as T;
    }
}

namespace Il2CppInterop.Runtime.Injection
{
    public static class ClassInjector
    {
        internal static readonly HashSet<Type> Registered = new();

        public static void RegisterTypeInIl2Cpp<T>() where T : class => Registered.Add(typeof(T));
    }
}
