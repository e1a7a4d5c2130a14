// Replacement for MvvmCross 3's view model base, view model request and app-level interfaces
// (Cirrious.MvvmCross.ViewModels).
using System;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        void Start();
    }

    /// <summary>What to show: the view model type, the navigation parameters and, once loaded, the view model.</summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest()
        {
        }

        public MvxViewModelRequest(Type viewModelType, object parameterObject)
        {
            ViewModelType = viewModelType;
            ParameterObject = parameterObject;
        }

        public Type ViewModelType { get; set; }
        public object ParameterObject { get; set; }
        public IMvxViewModel ViewModel { get; set; }
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        protected MvxViewModel()
        {
        }

        /// <summary>Called once after Init, before the view model is shown.</summary>
        public virtual void Start()
        {
        }

        /// <summary>
        /// Hands a request for TViewModel with the parameter object to the registered
        /// IMvxViewPresenter; the view loads the view model (MvxViewModelLoader) as it is created.
        /// </summary>
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null)
            where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValuesObject);
        }

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null)
        {
            var request = new MvxViewModelRequest(viewModelType, parameterValuesObject);
            Mvx.Resolve<IMvxViewPresenter>().Show(request);
            return true;
        }

        /// <summary>Asks the presenter to close the view showing viewModel.</summary>
        protected bool Close(IMvxViewModel viewModel)
        {
            Mvx.Resolve<IMvxViewPresenter>().Close(viewModel);
            return true;
        }

        /// <summary>Runs action through the registered main-thread dispatcher, inline where none is registered.</summary>
        protected void InvokeOnMainThread(Action action)
        {
            MvxMainThreadDispatch.Run(action);
        }
    }
}
