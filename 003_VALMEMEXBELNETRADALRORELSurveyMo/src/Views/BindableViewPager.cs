using System.Collections;
using Android.Content;
using Android.Support.V4.View;
using Android.Util;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// A ViewPager whose pages are the items of a bound collection (the asset's assessments), each
    /// shown through the layout's item template.
    /// </summary>
    public class BindableViewPager : ViewPager
    {
        public BindableViewPager(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public IEnumerable ItemsSource { get; set; }
    }
}
