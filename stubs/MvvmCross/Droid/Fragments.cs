// Replacement for MvvmCross 3's full-fragging fragments (Cirrious.MvvmCross.Droid.FullFragging), not served by NuGet.
using Android.App;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.ViewModels;

namespace Cirrious.MvvmCross.Droid.FullFragging.Fragments
{
    /// <summary>A fragment over a view model, set before its view is inflated.</summary>
    public class MvxFragment : Fragment, IMvxAndroidBindingContextOwner
    {
        public IMvxViewModel ViewModel { get; set; }

        public object DataContext
        {
            get { return ViewModel; }
        }
    }
}

namespace Cirrious.MvvmCross.Droid.FullFragging
{
    /// <summary>The library's resource ids, written by the app's Resource.UpdateIdValues.</summary>
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}
