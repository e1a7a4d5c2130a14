/*
 * Dialog activity for copying an asset. It shows the AssetCopyDialog layout and titles itself with
 * the asset name from its view model. Asset names are offered both as autocomplete suggestions and
 * through a wizard button that opens a list dialog. Picking from the wizard writes the name into
 * the text box and runs completion, and the suggestion dropdown height is capped once the list
 * grows long.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Droid.Views;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    [Activity(Label = "Copy Asset", Theme = "@android:style/Theme.Holo.Light.Dialog")]

    public class AssetCopyView
        : MvxActivity
    {
        protected AssetCopyViewModel AssetCopyViewModel
        {
            get
            {
                return (AssetCopyViewModel)ViewModel;
            }
        }

        AutoCompleteTextView _textView;

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.AssetCopyDialog);
            _textView = FindViewById<AutoCompleteTextView>(Resource.Id.autoCompleteTextViewAssetCopy);
            if (_textView != null)
            {
                _textView.AfterTextChanged += textView_AfterTextChanged;
            }
            Title = string.Format("{0} {1}", Resources.GetString(Resource.String.AssetCopyTitle), AssetCopyViewModel.AssetName);
            SetupAssetNameWizard();
        }

        /// <summary>
        /// Above 5 suggestions the dropdown is fixed at 220 pixels, so it scrolls; with 5 or fewer
        /// it wraps its content.
        /// </summary>
        private void textView_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (_textView.Adapter.Count > 5)
            {
                _textView.DropDownHeight = 220;
            }
            else
            {
                _textView.DropDownHeight = ViewGroup.LayoutParams.WrapContent;
            }
        }

        /// <summary>
        /// The autocomplete adapter and the wizard dialog both read the AssetNames string array, so
        /// they offer the same names.
        /// </summary>
        void SetupAssetNameWizard()
        {
            var assetNameWizardButton = FindViewById<ImageButton>(Resource.Id.ibAssetName);
            ArrayAdapter<string> assetAdapter = new ArrayAdapter<string>(this, Resource.Layout.dropdown_layout, Resources.GetStringArray(Resource.Array.AssetNames));
            _textView.Adapter = assetAdapter;
            assetNameWizardButton.Click += delegate
            {
                var values = Resources.GetStringArray(Resource.Array.AssetNames);
                EventHandler<DialogClickEventArgs> handler = delegate (object dialogItem, DialogClickEventArgs dialogclickEvent)
                {
                    // Which is the tapped row's index in values. PerformCompletion is then run on
                    // the box with that text in place.
                    _textView.Text = values[dialogclickEvent.Which];
                    _textView.PerformCompletion();
                };
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.AssetNamingWizard)
                    .SetItems(values, handler)
                    .SetNegativeButton(Resource.String.Back, delegate { })
                    .SetCancelable(true)
                    .Show();
            };
        }
    }
}
