/*
 * Edits location data by turning each question view model in LocationData into a matching
 * fragment, chosen by its PromptType, and stacking the fragments in layoutMain. The fragments are
 * built only once, in OnCreate, within a single transaction. Declaring orientation and screen-size
 * changes stops rotation from recreating the activity and running that build again. The back
 * button asks for confirmation whenever any question reports Modified.
 */
using System;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Cirrious.MvvmCross.Droid.Views;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    /// <summary>
    /// View for editing location data.
    /// </summary>
    [Activity(Label = "Edit Location Data",
              Theme = "@android:style/Theme.Holo.Light", // must be a standard theme located here
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]            
    public class LocationDataEditView : MvxActivity
    {
        protected LocationDataEditViewModel LocationDataEditViewModel { get; set; }
       

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LocationDataEditView);

            Title = Resources.GetString(Resource.String.LocationData); // sets action bar title            

            LocationDataEditViewModel = (LocationDataEditViewModel)ViewModel;

            BuildFragments();
        }

        private void BuildFragments()
        {            
            // All questions share one transaction, which is committed once after the loop, so
            // fragments are added in LocationData order.
            var fragmentTx = this.FragmentManager.BeginTransaction();

            // Each branch casts to the view model type for its prompt. A mismatch throws
            // InvalidCastException before Commit is reached, so no fragment from this build is
            // added.
            foreach (var questionViewModel in LocationDataEditViewModel.LocationData)
            {
                // question is a text box
                if (questionViewModel.PromptType == Core.LocationDataPromptType.TextBox)
                {
                    var fragment = new LocationDataTextBoxFragment((LocationDataTextBoxViewModel)questionViewModel);
                    // Tags are per prompt type, not per question. For example, two text-box
                    // questions both get "textBoxView", so a lookup by tag cannot tell them apart.
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "textBoxView");
                }
                // question is a text area
                else if (questionViewModel.PromptType == Core.LocationDataPromptType.TextArea)
                {
                    var fragment = new LocationDataTextAreaFragment((LocationDataTextAreaViewModel)questionViewModel);
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "textAreaView");
                }
                // question is a sub heading
                else if (questionViewModel.PromptType == Core.LocationDataPromptType.SubHeading)
                {
                    var fragment = new LocationDataSubHeadingFragment((LocationDataSubHeadingViewModel)questionViewModel);
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "subHeadingView");
                }
                // question is a dropdown
                else if (questionViewModel.PromptType == Core.LocationDataPromptType.Dropdown)
                {
                    var fragment = new LocationDataDropDownFragment((LocationDataDropDownViewModel)questionViewModel);
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "dropdownView");
                }           
                // question is a datepicker
                else if (questionViewModel.PromptType == Core.LocationDataPromptType.DatePicker)
                {
                    var fragment = new LocationDataDatePickerFragment((LocationDataDatePickerViewModel)questionViewModel);
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "datepickerView");
                }               
                // question is unknown type
                else
                {
                    // Every prompt type not matched above ends up here, so such view models must
                    // be LocationDataUnknownViewModel or the cast throws.
                    var fragment = new LocationDataUnknownFragment((LocationDataUnknownViewModel)questionViewModel);
                    fragmentTx.Add(Resource.Id.layoutMain, fragment, "unknownView");
                }                
            }

            fragmentTx.Commit();
        }

        public override void OnBackPressed()
        {
            // Counts the questions with Modified set. For example, one changed question out of ten
            // gives 1, and the dialog appears. Count walks the whole list even after the first
            // match.
            if (LocationDataEditViewModel.LocationData.Count(qst => qst.Modified) > 0)
            {               
                new AlertDialog.Builder(this)
                .SetTitle(Resource.String.Unsaved)
                .SetMessage(Resource.String.LoseChanges)
                .SetCancelable(true)
                .SetPositiveButton(Resource.String.Yes, (sender, e) =>
                {
                    // The activity closes only from the Yes handler; No or cancelling keeps the
                    // edits on screen.
                    base.OnBackPressed();
                })
                .SetNegativeButton(Resource.String.No, (sender, e) =>
                {
                    // do nothing
                })
                .Show();
            }
            else
            {
                base.OnBackPressed();
            }
        }

    }
}
