/*
 * Lets the user pick a survey data date. Tapping the read-only field opens
 * DatePickerDialogFragment, seeded with the field's date, and the picked date is written back as
 * the UI culture's short date. The field's text is bound to the view model's Text, so every pick
 * reaches the view model.
 */
using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class SurveyDataDatePickerFragment : MvxFragment, DatePickerDialog.IOnDateSetListener
    {
        public SurveyDataDatePickerFragment(SurveyDataDatePickerViewModel vm)
        {
            ViewModel = vm;
            SurveyDataDatePickerViewModel = vm;
            // RetainInstance keeps this fragment, and the view model it was built with, when the
            // activity is re-created.
            RetainInstance = true;
        }

        protected SurveyDataDatePickerViewModel SurveyDataDatePickerViewModel { get; set; }
        private EditText datePickerText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.view_surveydatadate, null);
            datePickerText = view.FindViewById<EditText>(Resource.Id.locationdatadate);
            // With focus disabled, a tap fires Click and opens the picker instead of the keyboard.
            datePickerText.Focusable = false;
            datePickerText.Click += delegate
            {
                var dateTime = DateTime.Now;
                if (!String.IsNullOrEmpty(datePickerText.Text))
                {
                    try
                    {
                        // Empty or unparseable text leaves the picker starting on today's date.
                        // Otherwise it opens on the parsed date.
                        dateTime = Convert.ToDateTime(datePickerText.Text);
                    }
                    catch
                    {
                        dateTime = DateTime.Now;
                    }
                }

                var dialog = new DatePickerDialogFragment(Activity, dateTime, this);
                dialog.Show(FragmentManager, "date");
            };

            var set = this.CreateBindingSet<SurveyDataDatePickerFragment, SurveyDataDatePickerViewModel>();
            set.Bind(datePickerText)
                .To(vm => vm.Text);
            set.Apply();
            
            return view;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // The picker's month is zero-based, so monthOfYear 11 becomes month 12. The "d" format
            // gives the short date pattern of the UI culture.
            var pickedDate = new DateTime(year, (monthOfYear + 1), dayOfMonth);
            var pickedDatetime = pickedDate.ToString("d", culture);
            datePickerText.Text = pickedDatetime;
        }
    }
}
