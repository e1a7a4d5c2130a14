/*
 * Lets the user pick a location data date. Tapping a read-only text field opens a date picker
 * dialog, seeded from the field's current text. The chosen date is written back as the culture's
 * short date string. The field's text is bound to the view model's Text, so each pick reaches the
 * view model. The fragment itself listens for the chosen date, and DatePickerDialogFragment only
 * carries the context, start date and listener into Android's DatePickerDialog.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments
{
    public class LocationDataDatePickerFragment : MvxFragment, DatePickerDialog.IOnDateSetListener
    {
        public LocationDataDatePickerFragment(LocationDataDatePickerViewModel vm)
        {
            ViewModel = vm;
            LocationDataDatePickerViewModel = vm;
            // RetainInstance keeps this instance when the activity is re-created, so the view
            // model passed to the constructor stays attached.
            RetainInstance = true;
        }
        protected LocationDataDatePickerViewModel LocationDataDatePickerViewModel { get; set; }
        private EditText datePickerText;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            HasOptionsMenu = true;
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.view_locationdatadatepicker, null);
            datePickerText = view.FindViewById<EditText>(Resource.Id.assessmentquestiondropdownView);
            // The field is not focusable, so a tap raises Click and opens the picker instead of
            // the keyboard.
            datePickerText.Focusable = false;
            datePickerText.Click += delegate
            {
                var dateTime = DateTime.Now;
                if (!string.IsNullOrEmpty(datePickerText.Text))
                {
                    try
                    {
                        // Convert.ToDateTime parses with the current culture. If the text cannot
                        // be parsed, the picker falls back to today, so "abc" opens it on the
                        // current date.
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

            var set = this.CreateBindingSet<LocationDataDatePickerFragment, LocationDataDatePickerViewModel>();
            set.Bind(datePickerText)
                .To(vm => vm.Text);
            set.Apply();


            return view;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            // Android months are zero-based, so a monthOfYear of 0 becomes month 1. The "d" format
            // gives the UI culture's short date pattern.
            var pickedDate = new DateTime(year, (monthOfYear + 1), dayOfMonth);
            var pickedDatetime = pickedDate.ToString("d", culture);
            datePickerText.Text = pickedDatetime;
        }
    }


    public class DatePickerDialogFragment : DialogFragment
    {
        private readonly Context _context;
        private readonly DatePickerDialog.IOnDateSetListener _listener;
        private DateTime _date;

        public DatePickerDialogFragment(Context context, DateTime date, DatePickerDialog.IOnDateSetListener listener)
        {
            _context = context;
            _date = date;
            _listener = listener;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            // DatePickerDialog expects a zero-based month, so the stored one-based month is
            // reduced by one, which undoes the +1 in OnDateSet.
            return new DatePickerDialog(_context, AlertDialog.ThemeHoloLight, _listener, _date.Year, _date.Month - 1, _date.Day);
        }

    }
}
