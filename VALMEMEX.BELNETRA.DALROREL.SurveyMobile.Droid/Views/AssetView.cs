/*
 * Lets the user add or edit an asset in a dialog-styled activity bound to AssetViewModel. OnCreate
 * inflates the layout, sets the button state and title from the view model, and connects the
 * asset-name box to a fixed list of suggestions that can also be picked from a dialog. While the
 * activity is visible, it listens for AssetTypeSelectedMessage. When a type change would
 * invalidate assessments, it asks the user before calling CommitAssetTypeChange. The subscription
 * token is the only state that the lifecycle methods share.
 */
namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views
{
    using System;

    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Text;
    using Android.Views;
    using Android.Widget;

    using Cirrious.MvvmCross.Droid.Views;
    using Cirrious.MvvmCross.Plugins.Messenger;

    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
    using Resource = VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Resource;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
    using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

    /// <summary>
    /// The asset view.
    /// </summary>
    [Activity(Label = "Add/Edit Asset", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class AssetView : MvxActivity
    {
        /// <summary>
        /// Asset-name box, set in OnCreate; the text-change handler, the wizard setup and the
        /// wizard dialog all read it.
        /// </summary>
        private AutoCompleteTextView _textView;

        /// <summary>
        /// Null whenever the activity is not subscribed; OnStart and OnStop keep it that way.
        /// </summary>
        private MvxSubscriptionToken _changedAssetTypeToken;

        /// <summary>
        /// Gets the edit asset view model.
        /// </summary>
        protected AssetViewModel AssetViewModel => (AssetViewModel)this.ViewModel;

        /// <summary>
        /// Subscribing in OnStart and unsubscribing in OnStop keeps messages out while the activity
        /// is not visible; the token is cleared on stop so a restart subscribes again, and only once.
        /// </summary>
        protected override void OnStart()
        {
            this._changedAssetTypeToken = this._changedAssetTypeToken
                                          ?? this.AssetViewModel.Messenger
                                              .SubscribeOnMainThread<AssetTypeSelectedMessage>(this.AssetTypeChanged);

            base.OnStart();
        }

        protected override void OnStop()
        {
            if (this._changedAssetTypeToken != null)
                this.AssetViewModel.Messenger.Unsubscribe<AssetTypeSelectedMessage>(this._changedAssetTypeToken);
            this._changedAssetTypeToken = null;

            base.OnStop();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.AssetView);

            var saveButton = this.FindViewById<Button>(Resource.Id.saveLocationButton);
            this._textView = FindViewById<AutoCompleteTextView>(Resource.Id.assetNameText);
            var addedText = FindViewById<TextView>(Resource.Id.addedText);

            if (this._textView != null)
            {
                this._textView.AfterTextChanged += this.textView_AfterTextChanged;
            }

            // Exactly one of the save button and the added label is shown; Invisible rather than
            // Gone keeps both of their spaces in the layout.
            if (this.AssetViewModel.AssetTypeEnabled)
            {
                saveButton.Visibility = ViewStates.Visible;
                addedText.Visibility = ViewStates.Invisible;
            }
            else
            {
                saveButton.Visibility = ViewStates.Invisible;
                addedText.Visibility = ViewStates.Visible;
            }

            // New assets get the plain add title; otherwise the title is the edit label, a space,
            // then AssetName.
            if (this.AssetViewModel.ViewMode == ViewModelMode.@new)
            {
                this.Title = Resources.GetString(Resource.String.hint_add_asset);
            }
            else
            {
                this.Title = $"{Resources.GetString(Resource.String.edit_asset)} {this.AssetViewModel.AssetName}";
            }

            // Must come after _textView is looked up above, since the setup assigns that box's
            // adapter.
            this.SetupAssetNameWizard();
        }

        /// <summary>
        /// The check uses the adapter's current item count. With 8 suggestions the list is capped
        /// at 220 pixels and scrolls; with 3 it gets -2, Android's wrap-content value, so it is
        /// only as tall as its rows.
        /// </summary>
        private void textView_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (this._textView.Adapter.Count > 5)
            {
                // Roughly the height of 5 entries in the list
                this._textView.DropDownHeight = 220;
            }
            else
            {
                this._textView.DropDownHeight = -2;
            }
        }

        private void SetupAssetNameWizard()
        {
            var assiButton = FindViewById<ImageButton>(Resource.Id.assetWizardButton);

            // Wire up autocomplete textView
            var assiAdapter = new ArrayAdapter<string>(
                this,
                Resource.Layout.SimpleListItem1,
                Resources.GetStringArray(Resource.Array.deep_assi_wizard));

            this._textView.Adapter = assiAdapter;

            assiButton.Click += (sender, e) =>
                {
                    // The array is read again on each click; dialogclickEvent.Which indexes into
                    // this same array.
                    var values = Resources.GetStringArray(Resource.Array.deep_assi_wizard);

                    EventHandler<DialogClickEventArgs> dialogClickHandler = delegate(
                        object dialogItem,
                        DialogClickEventArgs dialogclickEvent)
                        {
                            this._textView.Text = values[dialogclickEvent.Which];
                            // Once the chosen text is set, completion is run on the box so that
                            // the autocomplete acts on the new text.
                            this._textView.PerformCompletion();
                        };

                    new AlertDialog.Builder(this).SetTitle(Resource.String.select)
                        .SetItems(values, dialogClickHandler)
                        .SetNegativeButton(Resource.String.cancel, delegate { })
                        .SetCancelable(true)
                        .Show();
                };
        }

        /// <summary>
        /// Acts only when the message marks the type as selected and lists at least one invalidated
        /// assessment; otherwise nothing happens and nothing is committed here. Example: invalid
        /// assessments of types A and B give the formatted message followed by "\r\n   A\r\n   B".
        /// </summary>
        private void AssetTypeChanged(AssetTypeSelectedMessage message)
        {
            if (message.Selected && message.InvalidAssessments != null && message.InvalidAssessments.Count > 0)
            {
                var msg = string.Format(Resources.GetString(Resource.String.asset_type_change_message), message.AssetType.Name);
                foreach (var assessment in message.InvalidAssessments)
                {
                    msg += "\r\n   " + assessment.AssessmentType.Name;
                }
                // Only OK commits the change; Cancel closes the dialog and never calls
                // CommitAssetTypeChange.
                new AlertDialog.Builder(this).SetTitle(Resource.String.asset_type_change)
                    .SetMessage(msg)
                    .SetIconAttribute(global::Android.Resource.Attribute.AlertDialogIcon)
                    .SetPositiveButton(
                        Resource.String.ok,
                        (sender, e) =>
                            {
                                // A lot of assessments will have been invalidated
                                this.AssetViewModel.CommitAssetTypeChange();
                            })
                    .SetNegativeButton(Resource.String.cancel, (sender, e) => { })
                    .Show();
            }
        }
    }
}
