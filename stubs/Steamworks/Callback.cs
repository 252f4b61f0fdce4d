// Stand-in for Steamworks.NET's Callback<T> (Steam absent): handlers are kept registered, but nothing ever dispatches them.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        // Every registration for T; the real library feeds these from the Steam client, which is absent,
        // so they wait and never run.
        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly DispatchDelegate callbackFunction;

        private Callback(DispatchDelegate func)
        {
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }
            callbackFunction = func;
            registered.Add(this);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }
    }
}
