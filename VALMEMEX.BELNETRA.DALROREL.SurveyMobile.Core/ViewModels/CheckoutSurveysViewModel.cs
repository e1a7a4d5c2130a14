/*
 * Drives the screen where an assessor picks a client, chooses surveys and checks them out to the
 * device. Clients are loaded once the build number has been verified, and a client's surveys are
 * loaded on request into two parallel lists, SurveyAndSites for binding and Surveys for the raw
 * models, paired by Id. A checkout subscribes to stage messages and, as each stage completes,
 * starts the next piece of work: refreshing lookup tables, downloading survey data, saving it,
 * fixing image paths and locking the surveys. Any failure deletes the partly saved surveys, drops
 * the checkout subscriptions and raises OnWebServiceError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AutoMapper;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class CheckoutSurveysViewModel : MvxViewModel
    {
        protected IClientsService _clientsService;
        protected ISurveyService _surveysService;
        protected ILocationService _locationService;
        protected ISurveyTempCacheService _tempCache;
        protected IAssetTypeService _assetTypeService;
        protected IUserService _userService;
        protected IDocumentService _docService;
        protected IDeviceService _deviceService;
        private int _userId;
        private bool _buildingCheckOutComplete;
        public delegate void CheckoutProgressEventHandler(object sender, CheckoutProgressEventArgs e );

        public delegate void WebServiceErrorHandler(object sender, WebServiceErrorEventArgs e);

        /// <summary>
        /// Raised with the service's message whenever fetching clients, fetching surveys, a
        /// checkout stage or saving downloaded data fails; every raise checks for null first, so
        /// having no handler is allowed.
        /// </summary>
        public event WebServiceErrorHandler OnWebServiceError;
        
        /// <summary>
        /// Replaced only by a successful GotClientsMessage; GetSurveysForClient searches it, so it
        /// must be loaded before a client is chosen.
        /// </summary>
        private List<ClientDTO> m_Clients;
        public List<ClientDTO> Clients
        {
            get { return m_Clients; }
            private set
            {
                m_Clients = value;
                RaisePropertyChanged(() => Clients);
            }
        }

        private ClientDTO _selectedClient;
        public ClientDTO SelectedClient
        {
            get { return _selectedClient; }
            private set
            {
                if (_selectedClient != value)
                {
                    _selectedClient = value;
                    RaisePropertyChanged(()=>SelectedClient);
                }
            }
        }

        /// <summary>
        /// One row per survey of the selected client, rebuilt on every successful
        /// GotSurveysMessage; the Selected flags on these rows decide what a checkout takes.
        /// </summary>
        private List<SurveyAndSiteViewModel> m_SurveyAndSites;
        public List<SurveyAndSiteViewModel> SurveyAndSites
        {
            get { return m_SurveyAndSites; }
            set
            {
                m_SurveyAndSites = value;
                RaisePropertyChanged(()=>SurveyAndSites);
            }
        }

        /// <summary>
        /// Raw survey models from the same message as SurveyAndSites, matched to rows by Id when
        /// data is saved or a building screen is opened; setting it raises no change notification.
        /// </summary>
        private List<Survey> m_Surveys;
        public List<Survey> Surveys
        {
            get { return m_Surveys; }
            set { m_Surveys = value; }
        }

        private IMvxMessenger m_messenger;

        public IMvxMessenger Messenger
        {
            get { return m_messenger; }
        }

        // subscriptions
        private MvxSubscriptionToken _getClientsToken;
        /// <summary>
        /// Tokens are held in fields because MvvmCross messenger subscriptions last only while
        /// their token is referenced, and they are also needed later to unsubscribe.
        /// </summary>
        private MvxSubscriptionToken _getSurveysToken;
        private MvxSubscriptionToken _surveyCheckoutMessageToken;
        private MvxSubscriptionToken _downloadSurveyDataToken;
        private MvxSubscriptionToken _buildNumberVerifiedToken;
        /// <summary>
        /// Rows of the checkout in progress, which UpdateAlreadyDownloadedImages and
        /// OnSurveyDataDownLoaded read after CheckOutSurveys has returned.
        /// </summary>
        private List<SurveyAndSiteViewModel> _checkoutSurveys = new List<SurveyAndSiteViewModel>();


        public CheckoutSurveysViewModel(IClientsService clientsService, ISurveyService surveysService, IAssetTypeService assetTypeService,
            ILocationService locationService, ISurveyTempCacheService tempCache, IDocumentService docService, IDeviceService deviceService,
            IUserService userService, IMvxMessenger messanger)
        {
            _clientsService = clientsService;
            _surveysService = surveysService;
            _assetTypeService = assetTypeService;
            _locationService = locationService;
            _docService = docService;
            _deviceService = deviceService;
            _userService = userService;
            _tempCache = tempCache;
            m_messenger = messanger;

            // Both subscriptions are made up front, so a build check or a client fetch started
            // before the screen asks is still handled.
            _buildNumberVerifiedToken = m_messenger.SubscribeOnMainThread<BuildNumberVerifiedMessage>(BuildVerified);
            _getClientsToken = m_messenger.SubscribeOnMainThread<GotClientsMessage>(GotClients);
        }

        public void Init(int userId)
        {
            // The user is loaded only when no current user is set yet; otherwise the id passed in
            // is ignored and the existing user's id is used.
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }
            _userId = App.CurrentUser.Id;
        }

        public void UnsubscribeAllMessages()
        {
            // This token is always set in the constructor, so it needs no null check; the others
            // exist only after their features have been used.
            m_messenger.Unsubscribe<GotClientsMessage>(_getClientsToken);
            if (_getSurveysToken != null)
            {
                m_messenger.Unsubscribe<GotSurveysMessage>(_getSurveysToken);
            }
            if (_surveyCheckoutMessageToken != null)
            {
                m_messenger.Unsubscribe<SurveyCheckoutMessage>(_surveyCheckoutMessageToken);
            }
            if (_downloadSurveyDataToken != null)
            {
                m_messenger.Unsubscribe<SurveysDataDownloadedMessage>(_downloadSurveyDataToken);
            }
            if (_buildNumberVerifiedToken != null)
            {
                m_messenger.Unsubscribe<BuildNumberVerifiedMessage>(_buildNumberVerifiedToken);
            }
        }

        public bool SurveysSelected
        {
            get
            {
                if (SurveyAndSites != null)
                {
                    // True as soon as any row is selected: for rows with Selected values false,
                    // true and false, the count is 1 and the result is true.
                    var selected = SurveyAndSites.Where(s => s.Selected);
                    if (selected == null || selected.Count()==0)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public List<string> SurveysSelectedWithNullAssets
        {
            get
            {
                var projectCodes = new List<String>();
                if (SurveyAndSites != null)
                {
                   // Gives the ProjectCodeAndDate of each selected row that reports null assets.
                   // It returns an empty list rather than null when no surveys are loaded.
                   projectCodes = SurveyAndSites.Where(s => s.Selected && s.NullAssetsExist>0)
                                                .Select(p => p.ProjectCodeAndDate).ToList();
                }
                return projectCodes;
            }
        }

        private bool _checkOutInProgress;
        public bool CheckOutInProgress
        {
            get { return _checkOutInProgress; }
        }

        public bool BuildingCheckOutComplete
        {
            get { return _buildingCheckOutComplete; }
        }

        public object ConfigurationCompat { get; private set; }

        public void CheckOutSurveys()
        {
            _checkOutInProgress = true;
            if (SurveyAndSites == null)
            {
                return;
            }
            // selectedSurveys and the id sequences below are taken once here, so the stage handlers
            // work on the surveys selected when the checkout started.
            var selectedSurveys = SurveyAndSites.Where(s => s.Selected).ToList();
            if (selectedSurveys == null || selectedSurveys.Count() == 0)
            {
                return;
            }
            _checkoutSurveys = selectedSurveys;
            var selectedSurveyIds = selectedSurveys.Select(s => s.Id).ToList();
            // Modules are de-duplicated because the lookup refreshes work per module: surveys with
            // module ids 4, 4 and 7 give [4, 7].
            var selectedModuleIds = selectedSurveys.Select(s => s.ModuleId).Distinct().ToList();
            var useNL = false;
            // Picks Dutch failure types when the UI culture name begins with "nl": "nl-BE" gives
            // true, while "en-GB" and "fr-BE" give false.
            if (CultureInfo.CurrentUICulture.Name.ToLower().StartsWith("nl"))
            {
                useNL = true;
            }

            // Stage handlers run on a thread-pool thread. Only the Completed stages start work,
            // each calling the service for the next step, while the Started stages are ignored.
            _surveyCheckoutMessageToken = Messenger.SubscribeOnThreadPoolThread<SurveyCheckoutMessage>((SurveyCheckoutMessage message) =>
            {
                if (message.Success)
                {
                    switch (message.Stage)
                    {
                        case CheckoutStage.UpdatingTableTypesStarted:
                            break;
                        case CheckoutStage.UpdatingAssetTypesStarted:
                            break;
                        case CheckoutStage.UpdatingFailureTypesStarted:
                            break;
                        case CheckoutStage.UpdatingAssessmentTypesCompleted:
                            // Each refresh receives the distinct module ids captured when the
                            // checkout began, not the current selection.
                            _surveysService.RefreshAssessmentTables(selectedModuleIds);
                            break;
                        case CheckoutStage.UpdatingTableTypesCompleted:
                            _assetTypeService.GetAssetTypesAndAssignsForModules(selectedModuleIds);
                            break;
                        case CheckoutStage.UpdatingAssetTypesCompleted:
                            _surveysService.RefreshFailureTypesForModules(selectedModuleIds, useNL);
                            break;
                        case CheckoutStage.UpdatingFailureTypesCompleted:
                            var locations = _locationService.GetAllLocationsBySiteGuids(selectedSurveys.Select(s=>s.SiteGuid))
                                                            .Where(l => l.RecordState != RecordState.New);
                            // The ?? keeps a repeated stage message from adding a second download
                            // subscription. The handler saves what arrives.
                            _downloadSurveyDataToken = _downloadSurveyDataToken ?? Messenger.SubscribeOnThreadPoolThread<SurveysDataDownloadedMessage>(OnSurveyDataDownLoaded);
                            _surveysService.DownLoadSurveys(selectedSurveyIds, locations);
                            break;
                        case CheckoutStage.SavingSurveyDataCompleted:
                            // Runs before locking, so document rows for files already on the
                            // device point at their local copies.
                            UpdateAlreadyDownloadedImages();
                            var locationIds = _locationService.GetAllLocationsBySiteGuids(selectedSurveys.Select(s=>s.SiteGuid)).Where(l => l.RecordState != RecordState.New && l.LocationId.HasValue).Select(l => l.LocationId.Value);
                            _surveysService.LockSurveys(selectedSurveyIds);
                          break;
                        case CheckoutStage.Completed:
                            // The subscriptions are dropped before the flag is cleared and the
                            // view model closes, so later checkout messages reach no handler of
                            // this screen.
                            StopCheckoutSubscriptions();
                            _checkOutInProgress = false;
                            this.Close(this);
                            break;
                    }
                }
                else
                {
                    //clean up the surveys that didn't complete downloading
                    AbandonCheckout(selectedSurveyIds);
                    if (OnWebServiceError != null && message.Stage != CheckoutStage.SavingSurveyDataStarted)
                    {
                        OnWebServiceError.Invoke(this, new WebServiceErrorEventArgs(message.Message));
                    }
                }
            });
            // The request is sent only after the stage subscription exists, so no stage message
            // can arrive before its handler.
            _surveysService.CheckoutSurveys(selectedSurveyIds, selectedModuleIds);

        }

        /// <summary>
        /// Points existing document records at files already on the device. Rows without such
        /// files, or without a Folder, are skipped. For each file name, only the first document of
        /// that survey with the same FileName is changed: with Folder "/data/s1" and file "a.jpg",
        /// FilePath becomes "/data/s1/a.jpg" and FileExtension ".jpg". Names that match no document
        /// are ignored.
        /// </summary>
        private void UpdateAlreadyDownloadedImages()
        {
            foreach (var item in _checkoutSurveys)
            {
                if (item.FilesAlreadyOnDevice != null && item.FilesAlreadyOnDevice.Count > 0 
                    && !string.IsNullOrEmpty(item.Folder))
                {
                    var docs = _docService.GetAllBySurveyId(item.Id);
                    foreach (var file in item.FilesAlreadyOnDevice)
                    {
                        var doc = docs.Where(d => d.FileName == file).FirstOrDefault();
                        if (doc != null)
                        {
                            doc.FilePath = Path.Combine(item.Folder, file);
                            doc.FileExtension = Path.GetExtension(file);
                            _docService.UpdateOne(doc);
                        }
                    }
                }
            }
        }

        private void BuildVerified(BuildNumberVerifiedMessage obj)
        {
            if (obj.Success)
            {
                // A successful verification goes straight on to fetch clients, and the flag lets
                // later GetClients calls skip the check.
                _clientsService.GetClientsWithSurveysForAssessorFromCentralDb();
                App.BuildNumberVerfified = true;
                if (_buildNumberVerifiedToken != null)
                {
                    // Unsubscribing stops later verification messages from fetching clients again;
                    // failed verifications keep the subscription alive for another try.
                    m_messenger.Unsubscribe<BuildNumberVerifiedMessage>(_buildNumberVerifiedToken);
                }
            }
        }

        /// <summary>
        /// With an unverified build, this only starts the build check; clients are then fetched
        /// from BuildVerified once a successful verification message arrives.
        /// </summary>
        public void GetClients()
        {
            if (App.BuildNumberVerfified)
            {
                _clientsService.GetClientsWithSurveysForAssessorFromCentralDb();
            }
            else
            {
                _deviceService.CheckBuildNumber();
            }
        }

        private void GotClients(GotClientsMessage message)
        {

            if (message.Success)
            {
                // On success the whole list is replaced and the bound view is told of the change.
                Clients = message.Clients;
            }
            else
            {
                if (OnWebServiceError != null)
                {
                    OnWebServiceError.Invoke(this, new WebServiceErrorEventArgs(message.Message));
                }
            }
        }

        public void GetSurveysForClient(int clientId)
        {
            // The ?? makes one subscription serve every client chosen later, so selecting several
            // clients in turn does not stack handlers.
            _getSurveysToken = _getSurveysToken ?? m_messenger.SubscribeOnMainThread<GotSurveysMessage>((message) =>
            {
                if (message.Success)
                {
                    // Rows are mapped one per survey in message order, so SurveyAndSites and
                    // Surveys hold the same ids.
                    SurveyAndSites = new List<SurveyAndSiteViewModel>(message.Surveys.Count);
                    Surveys = message.Surveys;
                    foreach (var s in message.Surveys)
                    {
                        SurveyAndSites.Add(Mapper.Map<SurveyAndSiteViewModel>(s));
                    }
                }
                else if(OnWebServiceError != null)
                {
                    OnWebServiceError.Invoke(this, new WebServiceErrorEventArgs(message.Message));
                }
            });
            // Clients must already be loaded, as Find is called on it directly; an id that matches
            // no client makes SelectedClient null.
            SelectedClient = Clients.Find(c => c.Id == clientId);
            _surveysService.GetSurveysForClientAndAssessor(clientId, App.CurrentUser.Id);
        }


    
        /// <summary>
        /// Builds one SurveyAllData from the downloaded DTO lists, each mapped to its model type
        /// through AutoMapper, and hands it to the survey service to save. Any exception from the
        /// mapping or the save abandons the whole checkout and reports the exception's message.
        /// </summary>
        public void OnSurveyDataDownLoaded(SurveysDataDownloadedMessage message)
        {
            try
            {
                // Surveys are matched by id against the rows taken when the checkout started, so
                // changing the selection during a download does not change what gets saved.
                var surveys = Surveys.Where(s => _checkoutSurveys.Where(ss => ss.Id == s.Id).Count() > 0);
                var surveyData = new SurveyAllData(
                                         surveys,
                                         Mapper.Map<List<Location>>(
                                             message.SurveysData.Locations),
                                         Mapper.Map<List<Assessment>>(
                                             message.SurveysData.Assessments),
                                         Mapper.Map<List<AssessmentTableData>>(
                                             message.SurveysData.AssessmentTableData),
                                         Mapper.Map<List<AssetAssessmentAssign>>(
                                             message.SurveysData.AssetAssessmentAssigns),
                                         Mapper.Map<List<Asset>>(
                                             message.SurveysData.Assets),
                                         Mapper.Map<List<SurveyGalleryDocumentAssign>>(
                                             message.SurveysData
                                                    .SurveyGalleryDocumentAssigns),
                                         Mapper.Map<List<Document>>(
                                             message.SurveysData.Documents),
                                         Mapper.Map<List<Failure>>(
                                             message.SurveysData.Failures),
                                         Mapper.Map<List<CorrectiveTask>>(
                                             message.SurveysData.Correctives),
                                         Mapper.Map<List<SurveyData>>(
                                             message.SurveysData.SurveyData),
                                         Mapper.Map<List<AssessmentDocumentAssign>>(message.SurveysData.AssessmentDocumentAssigns),
                                         Mapper.Map<List<LocationData>>(
                                             message.SurveysData.LocationData));
                _surveysService.SaveDownloadedSurveys(surveyData);
            }
            catch (Exception ex)
            {
                AbandonCheckout(_checkoutSurveys.Select(s => s.Id));
                if (OnWebServiceError != null)
                {
                    OnWebServiceError.Invoke(this, new WebServiceErrorEventArgs(ex.Message));
                }
            }
        }

        /// <summary>
        /// Ends a failed check-out: the in-progress flag is cleared, both subscriptions are dropped
        /// and what was saved of the given surveys is deleted.
        /// </summary>
        private void AbandonCheckout(IEnumerable<int> surveyIds)
        {
            _checkOutInProgress = false;
            StopCheckoutSubscriptions();
            // Every id is deleted separately, whatever stage the checkout reached.
            foreach (var surveyId in surveyIds)
            {
                _surveysService.DeleteSurveyData(surveyId);
            }
        }

        /// <summary>
        /// Each token is set to null after unsubscribing, so later calls skip it and new
        /// subscriptions can be made. This includes the building screen's subscription, which is
        /// stored in the same checkout token field.
        /// </summary>
        private void StopCheckoutSubscriptions()
        {
            if (_downloadSurveyDataToken != null)
            {
                Messenger.Unsubscribe<SurveysDataDownloadedMessage>(_downloadSurveyDataToken);
                _downloadSurveyDataToken = null;
            }
            if (_surveyCheckoutMessageToken != null)
            {
                Messenger.Unsubscribe<SurveyCheckoutMessage>(_surveyCheckoutMessageToken);
                _surveyCheckoutMessageToken = null;
            }
        }


        private ICommand _surveySelectedCommand;
        public ICommand SurveySelectedCommand
        {
            get
            {
                // Created once and reused. It acts on whichever row SelectedSurvey holds, so the
                // selection must be set first, and rows whose CanCheckOut is false keep their
                // state.
                _surveySelectedCommand = _surveySelectedCommand ?? new MvxCommand(()=>
                    {
                        if (_selectedSurvey.CanCheckOut)
                        {
                            _selectedSurvey.Selected = !_selectedSurvey.Selected;
                        }
                    });
                return _surveySelectedCommand;
            }
        }

        private SurveyAndSiteViewModel _selectedSurvey;
        public SurveyAndSiteViewModel SelectedSurvey
        {
            get { return _selectedSurvey; }
            set 
            {
                if (_selectedSurvey != value)
                {
                    // The value is looked up by Id so the field holds the instance inside
                    // SurveyAndSites and toggling it changes the bound row. The setter expects a
                    // non-null value and loaded rows, and an id missing from the list leaves the
                    // field null.
                    _selectedSurvey = SurveyAndSites.Find(s => s.Id == value.Id);
                    RaisePropertyChanged("SelectedSurvey");
                }
            }
        }

        /// <summary>
        /// The survey and its row are cached so the building screen can use them. A separate
        /// checkout subscription marks BuildingCheckOutComplete when that screen's checkout reaches
        /// Completed. It runs on the publishing thread, so the flag is set as the message is
        /// published rather than racing the building screen's own handler, which closes it.
        /// </summary>
        public void GetBuildingsForSiteId(SurveyAndSiteViewModel surveyAndSite)
        {
            // FirstOrDefault caches null when no raw survey has this id.
            var survey = Surveys.Where(s => s.Id == surveyAndSite.Id).FirstOrDefault();
            _tempCache.SetCache(survey);
            _tempCache.SetVMCache(surveyAndSite);
            _buildingCheckOutComplete = false;
            // The token goes into the same field that a checkout started on this screen uses, so
            // StopCheckoutSubscriptions and UnsubscribeAllMessages then act on this subscription
            // instead.
            _surveyCheckoutMessageToken = Messenger.Subscribe<SurveyCheckoutMessage>((SurveyCheckoutMessage message) =>
            {
                if (message.Stage == CheckoutStage.Completed)
                {
                    _buildingCheckOutComplete = true;
                }
            });
            // The user and survey ids are passed as navigation parameters, while the survey
            // objects travel through the temp cache set above.
            ShowViewModel<SelectBuildingViewModel>(new { userId = _userId, surveyId = surveyAndSite.Id });
        }
    }
}
