/*
 * Four MvvmCross activities for a survey app. QuestionsView reads the autosave preference into its
 * view model and builds one fragment per question in a single transaction. While it is visible
 * (OnResume to OnStop) it listens on the messenger for saves, reset requests and errors, and
 * answers them with toasts and dialogs. LocationListView shows an error dialog and closes itself
 * when there are no locations to list. AddHeadingView sets its layout, title and view model.
 * LocationView sets its title, field label, order picker range and a list of preset names, each
 * chosen by the parent location's type.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Droid.Views;
using Android.Content.PM;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views.Fragments;
using Android.Preferences;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Views;
using Android.Text;
using Java.Lang;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Droid.Views {
    /// <summary>
    /// ScreenSize and Orientation are listed as handled changes, so rotating the device does not
    /// recreate the activity and OnCreate and BuildFragments do not run again.
    /// </summary>
    [Activity(Label = "Questions", Theme = "@android:style/Theme.Holo.Light", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ParentActivity = typeof(SurveysView))]
    public class QuestionsView : MvxActivity {

        /// <summary>
        /// The messenger is resolved lazily in OnResume. Each token is non-null while its
        /// subscription is live, and the resubscribe checks in OnResume read that state.
        /// </summary>
        protected IMvxMessenger _messenger;
        protected MvxSubscriptionToken _resetClicked;
        protected MvxSubscriptionToken _assessmentClicked;
        /// <summary>
        /// Unlike the other two tokens, this one is not set to null after unsubscribing in OnStop.
        /// Whether OnResume subscribes again depends on the count check there, not on this field.
        /// </summary>
        protected MvxSubscriptionToken _errorMessage;

        /// <summary>
        /// Assigned once in OnCreate. Every handler and BuildFragments read it without a null
        /// check, except OnDestroy.
        /// </summary>
        protected QuestionsViewModel QuestionsViewModel { get; set; }

        #region Activity Lifecycle Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.QuestionsView);
            
            // An explicit cast, so a bound view model of any other type throws
            // InvalidCastException here.
            QuestionsViewModel = (QuestionsViewModel)ViewModel;
            Title = QuestionsViewModel.Title;
            
            var prefs = PreferenceManager.GetDefaultSharedPreferences(this);
            // When the "autosave" key has never been written, GetBoolean returns the default, so
            // autosave is on.
            QuestionsViewModel.AutoSave = prefs.GetBoolean("autosave", true); 
            
            // Must run after QuestionsViewModel is assigned, because BuildFragments enumerates its
            // Questions.
            BuildFragments();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Resolves the messenger only on the first resume and reuses it afterwards.
            _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
            // The token guard means a second OnResume without a new token does not subscribe
            // twice. Tokens are cleared after Unsubscribe in OnStop, so after a stop and
            // resume these checks are true and the subscriptions are made again.
            if (_assessmentClicked == null)
            {
                // SubscribeOnMainThread delivers the message on the UI thread, which the toast and
                // dialog handlers need.
                _assessmentClicked = _messenger.SubscribeOnMainThread<AssessmentSavedMessage>(AssessmentSaved);
            }
            if (_resetClicked == null)
            {
                _resetClicked = _messenger.SubscribeOnMainThread<AssessmentResetRequestMessage>(ResetClicked);
            }

            // This counts ErrorMessage subscriptions across the whole messenger, not only this
            // activity's. If any other subscriber is registered, this activity adds none and shows
            // no error dialog.
            if (_messenger.CountSubscriptionsFor<ErrorMessage>() == 0)
            {
                _errorMessage = _messenger.SubscribeOnMainThread<ErrorMessage>(ShowErrorMessage);
            }

        }

        /// <summary>
        /// Shows the message text in a dialog. The OK handler is empty, so pressing it only
        /// dismisses the dialog.
        /// </summary>
        private void ShowErrorMessage(ErrorMessage errorMessage)
        {
            new AlertDialog.Builder(this)
                .SetTitle("Error")
                .SetMessage(errorMessage.Message)
                .SetPositiveButton(Resource.String.ok, (sender, e) =>
                {

                })
                .Show();
        }

        /// <summary>
        /// Unsubscribes on stop, so messages sent while the activity is hidden raise no dialogs or
        /// toasts. Nulling the tokens lets OnResume subscribe again.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            if (_assessmentClicked != null)
            {
                _messenger.Unsubscribe<AssessmentSavedMessage>(_assessmentClicked);
                _assessmentClicked = null;
            }

            if (_resetClicked != null)
            {
                _messenger.Unsubscribe<AssessmentResetRequestMessage>(_resetClicked);
                _resetClicked = null;
            }

            if (_errorMessage != null)
            {
                _messenger.Unsubscribe<ErrorMessage>(_errorMessage);
            }
        }

        protected override void OnDestroy()
        {
            // The null check covers a destroy that comes before OnCreate assigned the view model.
            // The view model's message cleanup runs before the base teardown.
            if (QuestionsViewModel != null) QuestionsViewModel.UnsubscribeAllMessages();
            base.OnDestroy();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adds every fragment to one transaction in the order of Questions, all into the
        /// frameLayout container, then commits once. Tags are shared by all questions of a type,
        /// and YesNoNA2 uses the same "yesNoNAView" tag as YesNoNA.
        /// </summary>
        private void BuildFragments()
        {
            var transaction = FragmentManager.BeginTransaction();

            // With an empty Questions list the loop adds nothing and an empty transaction is
            // committed.
            foreach (var question in QuestionsViewModel.Questions)
            {
                switch (question.QuestionType)
                {
                    
                    case QuestionType.Header:

                        // Each cast relies on QuestionType matching the question's concrete view
                        // model class. A mismatch throws InvalidCastException and aborts building
                        // the whole screen.
                        var headerFrag = new QuestionHeaderFragment((QuestionHeaderViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, headerFrag, "headerView"); 
                        break;
                        
                    case QuestionType.SubHeading:

                        var subHeadingFrag = new QuestionSubHeadingFragment((QuestionSubHeadingViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, subHeadingFrag, "subHeadingView"); 
                        break;

                    case QuestionType.YesNoNA:

                        var yesNoNAFrag = new QuestionYesNoNAFragment((QuestionYesNoNAViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, yesNoNAFrag, "yesNoNAView"); 
                        break;

                    case QuestionType.YesNo:

                        var yesNoFrag = new QuestionYesNoFragment((QuestionYesNoViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, yesNoFrag, "yesNoView"); 
                        break;

                    case QuestionType.Observations:

                        var observationsFrag = new QuestionObservationsFragment((QuestionObservationsViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, observationsFrag, "observationsView"); 
                        break;

                    case QuestionType.TextBox:

                        var textBoxFrag = new QuestionTextBoxFragment((QuestionTextBoxViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, textBoxFrag, "textboxView");
                        break;

                    case QuestionType.StandardAssetTable:

                        var stdTableFrag = new QuestionStandardTableFragment((QuestionStandardTableViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, stdTableFrag, "stdTableView");
                        break;

                    case QuestionType.VerticalAssetTable:

                        var vertTableFrag = new QuestionVerticalTableFragment((QuestionVerticalTableViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, vertTableFrag, "vertTableView");
                        break;

                    case QuestionType.GeneralInformation:

                        var generalInfoFrag = new QuestionGeneralInfoFragment((QuestionGeneralInfoViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, generalInfoFrag, "generalInfoView");
                        break;

                    case QuestionType.YesNo2:

                        var yesNo2Frag = new QuestionYesNo2Fragment((QuestionYesNo2ViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, yesNo2Frag, "yesNo2View"); 
                        break;

                    case QuestionType.StandardNonAssetTable:

                        var stdTableNAFrag = new QuestionStandardTableNonAssetFragment((QuestionStandardTableNonAssetViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, stdTableNAFrag, "stdTableNAView");
                        break;

                    case QuestionType.VerticalNonAssetTable:

                        var vertTableNAFrag = new QuestionVerticalTableNonAssetFragment((QuestionVerticalTableNonAssetViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, vertTableNAFrag, "vertTableNAView");
                        break;

                    case QuestionType.YesNoSeeComments:

                        var yesNoCommentsFrag = new QuestionYesNoSeeCommentsFragment((QuestionYesNoSeeCommentsViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, yesNoCommentsFrag, "yesNoCommentsView");
                        break;

                    case QuestionType.RiskAssessment3x3:

                        var riskAssessment3x3Frag = new QuestionRiskAssessment3x3Fragment((QuestionRiskAssessment3x3ViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, riskAssessment3x3Frag, "riskAssessment3x3View");
                        break;

                    case QuestionType.RiskAssessment5x5:

                        var riskAssessment5x5Frag = new QuestionRiskAssessment5x5Fragment((QuestionRiskAssessment5x5ViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, riskAssessment5x5Frag, "riskAssessment5x5View");
                        break;

                    case QuestionType.YesNoNA2:

                        var yesNoNA2Frag = new QuestionYesNoNA2Fragment((QuestionYesNoNA2ViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, yesNoNA2Frag, "yesNoNAView");
                        break;

                    default:
                        
                        // Any QuestionType not listed above lands here, so such a question must be
                        // a QuestionUnknownViewModel or the cast throws.
                        var unknownFrag = new QuestionUnknownFragment((QuestionUnknownViewModel)question);
                        transaction.Add(Resource.Id.frameLayout, unknownFrag, "unknownView"); 
                        break;
                }

            }

            // Commit schedules the transaction, so the fragments are attached after this method
            // returns, not during it.
            transaction.Commit();
        }

        /// <summary>
        /// Asks for confirmation first. OK passes the message's assessment guid to ResetAssessment,
        /// and Cancel does nothing.
        /// </summary>
        private void ResetClicked(AssessmentResetRequestMessage message)
        {
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.questions_reset_assessment_title)
                .SetMessage(Resource.String.questions_reset_assessment_msg)
                .SetPositiveButton(Resource.String.ok, (sender, e) =>
                {
                    QuestionsViewModel.ResetAssessment(message.AssetAssessmentViewModelGuid);
                })
                .SetNegativeButton(Resource.String.cancel, (sender, e) =>
                {
                    
                })
                .Show();

        }

        /// <summary>
        /// NothingToSave selects which short toast appears. Both use the application context rather
        /// than the activity.
        /// </summary>
        private void AssessmentSaved(AssessmentSavedMessage obj)
        {
            if (obj.NothingToSave)
                Toast.MakeText(Android.App.Application.Context, Resource.String.questions_no_changes_made, ToastLength.Short).Show();
            else
                Toast.MakeText(Android.App.Application.Context, Resource.String.questions_saved, ToastLength.Short).Show();

        }

        /// <summary>
        /// base.OnBackPressed is never called, so leaving always goes through the view model's
        /// GoBack. For example, with 2 modified questions the warning appears and only Continue
        /// calls GoBack; with 0, GoBack runs at once.
        /// </summary>
        public override void OnBackPressed()
        {
            var modifiedCount = QuestionsViewModel.Questions.Count(qst => qst.Modified);
            if (modifiedCount > 0)
            {
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.general_warning)
                    .SetMessage(Resource.String.questions_exit_without_save)
                    .SetCancelable(true)
                    .SetPositiveButton(Resource.String.continue_text, (sender, e) =>
                    {
                        QuestionsViewModel.GoBack();
                    })
                    .SetNegativeButton(Resource.String.cancel, (sender, e) =>
                    {
                        
                    })
                    .Show();
            }
            else
                QuestionsViewModel.GoBack();
        }

        #endregion
    }


    /// <summary>
    /// Uses a dialog theme, so the location list appears as a floating window.
    /// </summary>
    [Activity(Label = "Select Location", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class LocationListView : MvxActivity
    {

        /// <summary>
        /// Recast from ViewModel on each access rather than stored. A view model of the wrong type
        /// throws on first use.
        /// </summary>
        protected LocationListViewModel LocationListViewModel
        {
            get { return (LocationListViewModel)ViewModel;}
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LocationListView);

            // This runs only when the list is empty. Room, Floor and Ward each get their own
            // message, and Office or any other type falls through to the office message.
            if (LocationListViewModel.Locations.Count == 0)
            {
                var noLocationsMessage = "";
                if (LocationListViewModel.LocationType == LocationType.Room)
                    noLocationsMessage = GetString(Resource.String.no_rooms_msg);
                else if (LocationListViewModel.LocationType == LocationType.Floor)
                    noLocationsMessage = GetString(Resource.String.no_floors_msg);
                else if (LocationListViewModel.LocationType == LocationType.Ward)
                    noLocationsMessage = GetString(Resource.String.no_wards_msg);
                else 
                    noLocationsMessage = GetString(Resource.String.no_office_msg);


                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.general_error)
                    .SetMessage(noLocationsMessage)
                    .SetPositiveButton(Resource.String.ok, (sender, e) =>
                    {
                        // OK calls Finish and then OnBackPressed, in that order, to close this
                        // dialog-styled activity.
                        Finish();
                        OnBackPressed();
                    })
                    .Show();

            }

        }



    }

    /// <summary>
    /// Unlike LocationListView, this view stores its cast view model in a settable property.
    /// </summary>
    [Activity(Label = "Add Heading", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class AddHeadingView : MvxActivity
    {

        protected AddHeadingViewModel AddHeadingViewModel {
            get;
            set;
        }

        #region Activity Lifecycle Methods

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.AddHeadingView);

            Title = Resources.GetString(Resource.String.add_heading);
            // Title is set from a string resource before the view model cast, so a wrong view
            // model type throws only after the title is already set.
            AddHeadingViewModel = (AddHeadingViewModel)ViewModel;


        }

        /// <summary>
        /// Only defers to the base class. It is kept as a place for resume-time work.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }
        #endregion
    }

    /// <summary>
    /// Serves both adding and editing. IsNew and the parent location's type decide the title, the
    /// label text and the preset name list.
    /// </summary>
    [Activity(Label = "Add/Edit Location", Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class LocationView : MvxActivity
    {

        protected LocationViewModel LocationViewModel {
            get;
            set;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.LocationView);

            LocationViewModel = (LocationViewModel)ViewModel;
			
			TextView locationLabel = FindViewById<TextView>(Resource.Id.locationlabel);

            // New locations are titled by the parent's type plus a space and the parent's name. An
            // Office parent gives new_room, Ward gives new_bay, Floor gives new_ward, and anything
            // else gives new_floor. For example, a Floor parent named Level 2 gives the new_ward
            // text followed by " Level 2".
            if (LocationViewModel.IsNew)
            {
                switch (LocationViewModel.ParentLocation.LocationType)
                {
                    case LocationType.Office:

                        Title = Resources.GetString(Resource.String.new_room) + " " + LocationViewModel.ParentLocation.Name;
                        
						break;

                    case LocationType.Ward:
                                    
						Title = Resources.GetString(Resource.String.new_bay) + " " + LocationViewModel.ParentLocation.Name;
                        			
						break;
					case LocationType.Floor:
						
						Title = Resources.GetString(Resource.String.new_ward) + " " + LocationViewModel.ParentLocation.Name;
                        break;

					 default:
                       
						Title = Resources.GetString(Resource.String.new_floor) + " " + LocationViewModel.ParentLocation.Name;
                        			
						break;

                }

            }
            else
            {
                // Editing uses the location's own name, not the parent's.
                Title = Resources.GetString(Resource.String.edit) + " " + LocationViewModel.LocationName;
				
            }

            // The label is set for both new and edited locations, using the same parent-type
            // mapping as the title: Office, Ward, Floor, or the floor text for any other type.
            switch (LocationViewModel.ParentLocation.LocationType)
            {
                case LocationType.Office:
                    
					locationLabel.Text = Resources.GetString(Resource.String.office_text);
					
					break;

                case LocationType.Ward:

					locationLabel.Text = Resources.GetString(Resource.String.bay_text);

					break;

                case LocationType.Floor:

					locationLabel.Text = Resources.GetString(Resource.String.ward_text);

					break;

                default:

					locationLabel.Text = Resources.GetString(Resource.String.floor_text);
					break;
			}

            // The picker range comes from the view model. Turning off wrap means scrolling stops
            // at the minimum and maximum instead of cycling around.
            var locationPicker = FindViewById<NumberPicker>(Resource.Id.locationOrderPicker);
            locationPicker.WrapSelectorWheel = false;
			locationPicker.MaxValue = LocationViewModel.MaxLocationOrder;
			locationPicker.MinValue = LocationViewModel.MinLocationOrder;

			var locationName = FindViewById<EditText>(Resource.Id.locationName);
			var wizardImage = FindViewById<ImageButton>(Resource.Id.locationWizardButton);

			SetUpLocationNameWizard(locationName, wizardImage);
		}

		protected override void OnResume()
        {
            base.OnResume();

			// Android.Resource.Id.Title looks up the window's title view. Turning off single-line
			// mode lets a long location title wrap instead of being cut.
			var locationNameText = FindViewById<TextView>(Android.Resource.Id.Title);

			locationNameText.SetSingleLine(false);

		}

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// Starts from the Rooms array. A Ward parent swaps in Bays, a Floor parent swaps in Wards,
        /// and Office or any other type keeps Rooms.
        /// </summary>
        protected void SetUpLocationNameWizard(EditText locationNameText, ImageButton wizardImage)
        {
			var wizardNames = Resources.GetStringArray(Resource.Array.Rooms);

			if (LocationViewModel.ParentLocation.LocationType == LocationType.Ward)
            {
                wizardNames = Resources.GetStringArray(Resource.Array.Bays);
            }
            else if (LocationViewModel.ParentLocation.LocationType == LocationType.Floor)
            {
				wizardNames = Resources.GetStringArray(Resource.Array.Wards);
            }

            // Which is the index of the tapped item in wizardNames, so the chosen preset replaces
            // whatever name was typed.
            EventHandler<DialogClickEventArgs> wizardClickHandler = (dialogItem, dialogclickEvent) => {   
                 
                locationNameText.Text = wizardNames[dialogclickEvent.Which];
            };

            // Each call adds another click handler. OnCreate calls this once, so one tap opens one
            // list dialog, which Cancel or a tap outside closes without changing the name.
            wizardImage.Click += (sender, e) =>
            {
                new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.location_options)
                    .SetItems(wizardNames, wizardClickHandler)
                    .SetNegativeButton(Resource.String.cancel, (button, buttonClickEvent) =>
                         {
                         })
                    .SetCancelable(true)
                    .Show();
            };
        }
    }
}
