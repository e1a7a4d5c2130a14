// Replacement for MvvmCross 3's main-thread dispatcher contract (Cirrious.CrossCore.Core).
using System;
using Cirrious.CrossCore.IoC;

namespace Cirrious.CrossCore.Core
{
    /// <summary>Runs an action on the UI thread; the Android side registers one.</summary>
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }

    /// <summary>
    /// Hands an action to the registered IMvxMainThreadDispatcher; where none is registered the
    /// action runs inline on the calling thread.
    /// </summary>
    public static class MvxMainThreadDispatch
    {
        public static bool Run(Action action)
        {
            var ioc = MvxSimpleIoCContainer.Instance;
            IMvxMainThreadDispatcher dispatcher;
            if (ioc != null && ioc.TryResolve(out dispatcher) && dispatcher != null)
                return dispatcher.RequestMainThreadAction(action);
            action();
            return true;
        }
    }
}
