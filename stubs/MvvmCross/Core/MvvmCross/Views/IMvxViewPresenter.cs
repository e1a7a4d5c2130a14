// Replacement for MvvmCross 3's view presenter contract (Cirrious.MvvmCross.Views); the Android side registers one.
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Views
{
    public interface IMvxViewPresenter
    {
        /// <summary>Shows the view for the request; the view loads its view model (MvxViewModelLoader.Load) when created.</summary>
        void Show(MvxViewModelRequest request);

        /// <summary>Closes the view showing viewModel.</summary>
        void Close(IMvxViewModel viewModel);
    }
}
