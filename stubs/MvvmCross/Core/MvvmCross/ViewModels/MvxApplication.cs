// Replacement for MvvmCross 3's application object and app start (Cirrious.MvvmCross.ViewModels).
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        void Initialize();
    }

    /// <summary>Shows the first view model; registered by MvxApplication.RegisterAppStart.</summary>
    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    /// <summary>Hands a request for TViewModel with the hint's values to the presenter.</summary>
    public class MvxAppStart<TViewModel> : IMvxAppStart
        where TViewModel : IMvxViewModel
    {
        public void Start(object hint = null)
        {
            var request = new MvxViewModelRequest(typeof(TViewModel), hint);
            Mvx.Resolve<IMvxViewPresenter>().Show(request);
        }
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>The creatable classes of the assembly the application subclass lives in.</summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }

        protected void RegisterAppStart<TViewModel>()
            where TViewModel : IMvxViewModel
        {
            Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton(appStart);
        }
    }
}
