using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class SelectBuildingViewModel : MvxViewModel
	{
		#region Events

		public delegate void WebServiceErrorHandler(object sender, WebServiceErrorEventArgs e);

		public event WebServiceErrorHandler OnWebServiceError;

		#endregion

		#region Statuses and fields

		private List<Location> _locations;
		private Location _selectedLocation;
		private SurveyAndSiteViewModel _surveyAndSiteVM;
		private Survey _survey;
		private int _userId;
		private IMvxMessenger _messenger;

		private MvxSubscriptionToken _gotLocationsToken;
		private MvxSubscriptionToken _surveyCheckoutMessageToken;
		private MvxSubscriptionToken _downloadSurveyDataToken;

		protected ISurveyService _surveysService;
		protected ILocationService _locationService;
		protected IAssetTypeService _assetTypeService;
		protected ISurveyTempCacheService _tempCache;
		protected IUserService _userService;

		#endregion

		#region Constructor

		public SelectBuildingViewModel(ILocationService locationService, ISurveyService surveysService,
			IAssetTypeService assetTypeService, ISurveyTempCacheService tempCache, IUserService userService, IMvxMessenger messenger)
		{
			_locationService = locationService;
			_surveysService = surveysService;
			_assetTypeService = assetTypeService;
			_userService = userService;
			_tempCache = tempCache;
			_messenger = messenger;

			Locations = new List<Location>();
		}

		#endregion

		#region Methods
		

		/// <summary>
		///     Initialises the state of the view inc. loading the principal survey data
		/// </summary>
		/// <param name="userId">ID of the current user</param>
		/// <param name="surveyId">ID of the principal survey</param>
		public void Init(int userId, int surveyId)
		{

			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}

			_userId = App.CurrentUser.Id;
			_checkOutInProgress = false;

			// Load the principal survey
			_survey = _tempCache.GetCache();
			_surveyAndSiteVM = _tempCache.GetVMCache();

			// Both the cached survey and its view model must belong to the requested survey;
			// anything else means the cache holds a different survey, so loading stops here.
			if (_survey.Id != surveyId || _surveyAndSiteVM.Id != surveyId)
			{
				throw new Exception(AppResources.SurveyNotCache);
			}

			// This is cleared only in OnLocationsDownloaded, on either success or failure.
			_getLocationsInProgress = true;
			
			//Get buildings for the primary Survey
			_gotLocationsToken = _gotLocationsToken ?? _messenger.SubscribeOnThreadPoolThread<GotLocationsMessage>(OnLocationsDownloaded);
			_locationService.GetLocationsByParentFromCentralDb(_surveyAndSiteVM.SiteId);
		}

		/// <summary>
		/// Fills the list of buildings from the downloaded locations or reports the download error
		/// </summary>
		private void OnLocationsDownloaded(GotLocationsMessage msg)
		{
			if (msg.Success)
			{
				// A new list is assigned so that the Locations setter raises the change
				// notification.
				Locations = new List<Location>();

				foreach (var location in msg.Locations)
				{
					if (location.LocationTypeId != 9) //Don't display sites, only proper buildings within that site
					Locations.Add(location);
				}
			}
			else
			{
				// On failure the list is emptied, so no buildings from an earlier load can stay
				// selectable.
				Locations = new List<Location>();

				if (OnWebServiceError != null)
				{
					OnWebServiceError(this, new WebServiceErrorEventArgs(msg.Message));
				}
			}

			_getLocationsInProgress = false;
		}

		#endregion

		public void UnsubscribeAllMessages()
		{
			_messenger.Unsubscribe<GotLocationsMessage>(_gotLocationsToken);
		}

		#region Properties

		/// <summary>
		/// The buildings within the survey's site; site level locations are not included
		/// </summary>
		public List<Location> Locations
		{
			get { return _locations; }
			set
			{
				_locations = value;
				RaisePropertyChanged(() => Locations);
			}
		}

		/// <summary>
		///     Messenger for sending inter-viewmodel messages
		/// </summary>
		public IMvxMessenger Messenger
		{
			get { return _messenger; }
		}
		#endregion

		#region Commands

		private MvxCommand _locationSelectedCommand;
		public ICommand LocationSelectedCommand
		{
			get
			{
				_locationSelectedCommand = _locationSelectedCommand ?? new MvxCommand(LocationSelected);
				return _locationSelectedCommand;
			}
		}

		private void LocationSelected()
		{
			// If location is locked already don't allow user to select it.
			if (_selectedLocation.Locked)
			{
                // A locked building is forced to unselected, so it can never be included in a
                // checkout.
                _selectedLocation.Selected = false;
                return;
             }

			_selectedLocation.Selected = !_selectedLocation.Selected;

		}

		public Location SelectedLocation
		{
			get { return _selectedLocation; }
			set
			{
				_selectedLocation = value;
			}
		}

		#endregion

		#region Status fields

		private bool _checkOutInProgress;

		private bool _getLocationsInProgress;

		#endregion

		#region Status Properties

		/// <summary>
		///     Defines if the checkout button can be eanbled
		/// </summary>
		public bool LocationsSelected
		{
			get
			{
				if (Locations != null)
				{
					// Drives whether the checkout button is enabled; a null list counts as no
					// selection.
					if ( Locations.Where(l => l.Selected).Count() > 0)
						return true;
					return false;
				}
				return false;
			}
		}

		/// <summary>
		///     Defines if the checkout process is executing
		/// </summary>
		public bool CheckOutInProgress
		{
			get { return _checkOutInProgress; }
		}

		/// <summary>
		///     Defines if the locations are being loaded
		/// </summary>
		public bool GetLocationsInProgress
		{
			get { return _getLocationsInProgress; }
		}

		#endregion
		

		/// <summary>
		///     Checks out selected surveys
		/// </summary>
		public void CheckOutSurveys()
		{
			// With nothing selected this returns without setting the in-progress flag or
			// subscribing to anything.
			if (Locations.Where(l => l.Selected).Count() < 1)
			{
				return;
			}
			_checkOutInProgress = true;

			var selectedSurveys = new List<SurveyAndSiteViewModel>();
			// Only the principal survey goes into the list. The clash check, download, lock and
			// cleanup therefore all work on this single survey id.
			selectedSurveys.Add(_surveyAndSiteVM);

			//Check for clashes
			var clashingNotifications = _surveysService.CheckForClashingSites(selectedSurveys);
			if (clashingNotifications.Count > 0)
			{
				var message = AppResources.Clashing1 +
							  string.Join("\n\r", clashingNotifications) + AppResources.Clashing2;
				// A clash is reported as a failed message at the Completed stage, and no data is
				// downloaded.
				Messenger.Publish(new SurveyCheckoutMessage(this)
				{
					Success = false,
					Stage = CheckoutStage.Completed,
					Message = message
				});
				_checkOutInProgress = false;
				return;
			}

			//Download survey data one-by-one
			var selectedSurveyIds = selectedSurveys.Select(s => s.Id);
			var selectedModuleIds = selectedSurveys.Select(s => s.ModuleId).Distinct();
			// The selected buildings limit which parts of the survey are downloaded and locked.
			// This query is lazy and is evaluated again each time a stage uses it.
			var selectedBuildingIds = Locations.Where(l => l.Selected).Select(l => l.LocationId).Cast<int>();


			//Set how we wand to handle the checkout messages
			_surveyCheckoutMessageToken = _surveyCheckoutMessageToken ?? Messenger.SubscribeOnThreadPoolThread<SurveyCheckoutMessage>(message =>
				{
					if (message.Success)
					{
						switch (message.Stage)
						{
							case CheckoutStage.UpdatingTableTypesStarted:
								break;
							case CheckoutStage.UpdatingAssetTypesStarted:
								break;
							case CheckoutStage.UpdatingAssessmentTypesCompleted:
								_surveysService.RefreshAssessmentTables(selectedModuleIds);
								break;
							case CheckoutStage.UpdatingTableTypesCompleted:
								_assetTypeService.GetAssetTypesAndAssignsForModules(selectedModuleIds);
								break;
							case CheckoutStage.UpdatingAssetTypesCompleted:
								// Locations of the selected sites that are already held locally and are not new
								var locationsNotCheckedOut = _locationService.GetAllLocationsBySiteGuids(selectedSurveys.Select(s => s.SiteGuid)).Where(l => l.RecordState != RecordState.New);

								// The download result is handled by OnSurveyDataDownLoaded, which
								// saves the data. A successful save leads to
								// SavingSurveyDataCompleted and then the lock.
								_downloadSurveyDataToken = _downloadSurveyDataToken ?? Messenger.SubscribeOnThreadPoolThread<SurveysDataDownloadedMessage>(OnSurveyDataDownLoaded);
								_surveysService.DownLoadSurveys(selectedSurveyIds, locationsNotCheckedOut, selectedBuildingIds);

								break;
							case CheckoutStage.SavingSurveyDataCompleted:
								_surveysService.LockSurveys(selectedSurveyIds, selectedBuildingIds);
								break;
							case CheckoutStage.Completed:
								// Both subscriptions end here, before the view closes.
								Messenger.Unsubscribe<SurveysDataDownloadedMessage>(_downloadSurveyDataToken);
                                Messenger.Unsubscribe<SurveyCheckoutMessage>(_surveyCheckoutMessageToken);
								_checkOutInProgress = false;
                                Close(this);
								break;
							default:
								break;
						}
					}
					else
					{

						//If anything fails, delete all data downloaded since if the process didn't complete successfully
						//it's likely the data downloaded is incomplete
						_checkOutInProgress = false;
						// Any failure removes all data saved so far for the selected surveys, so a
						// partly downloaded survey is never kept.
						foreach (var id in selectedSurveyIds)
						{
							_surveysService.DeleteSurveyData(id);
						}


						// A failure at SavingSurveyDataStarted still deletes the data but does not
						// raise the error event.
						if (OnWebServiceError != null && message.Stage != CheckoutStage.SavingSurveyDataStarted)
						{
							OnWebServiceError(this, new WebServiceErrorEventArgs(message.Message));
						}
					}
				});

			// This starts the stage sequence; everything after it runs in the subscribed handler.
			_surveysService.CheckoutSurveys(selectedSurveyIds, selectedModuleIds);

		}

		/// <summary>
		/// Picks up the data downloaded from webservices and saves it together with the principal survey
		/// </summary>
		/// <param name="message"></param>
		public void OnSurveyDataDownLoaded(SurveysDataDownloadedMessage message)
		{
			try
			{
                List<Survey> surveys = new List<Survey>();
				// Make sure survey is a 'Partial' one (only one object so will only checkout the seleted building)
		        _survey.PartialCheckout = true;
                surveys.Add(_survey);


                // Each downloaded collection is mapped to its local model and saved together with
                // the cached principal survey in one call.
                Models.SurveyAllData dataToSave =
			       new SurveyAllData(surveys,
							Mapper.Map<List<Location>>(message.SurveysData.Locations),
			                Mapper.Map<List<Assessment>>(message.SurveysData.Assessments),
			                Mapper.Map<List<AssessmentTableData>>(message.SurveysData.AssessmentTableData),
			                Mapper.Map<List<AssetAssessmentAssign>>(message.SurveysData.AssetAssessmentAssigns),
			                Mapper.Map<List<Asset>>(message.SurveysData.Assets),
			                Mapper.Map<List<SurveyGalleryDocumentAssign>>(message.SurveysData.SurveyGalleryDocumentAssigns),
			                Mapper.Map<List<Document>>(message.SurveysData.Documents),
			                Mapper.Map<List<Failure>>(message.SurveysData.Failures),
			                Mapper.Map<List<CorrectiveTask>>(message.SurveysData.Correctives),
			                Mapper.Map<List<SurveyData>>(message.SurveysData.SurveyData),
			                Mapper.Map<List<AssessmentDocumentAssign>>(message.SurveysData.AssessmentDocumentAssigns),
			                Mapper.Map<List<LocationData>>(message.SurveysData.LocationData));

				this._surveysService.SaveDownloadedSurveys(dataToSave);
			}
			catch (Exception exception)
			{
				// Mapping or save errors are reported through the error event instead of being
				// thrown, because this runs on a messenger thread-pool thread.
				if (OnWebServiceError != null)
				{
					OnWebServiceError(this, new WebServiceErrorEventArgs(exception.Message));
				}
			}
		}
	}
}
