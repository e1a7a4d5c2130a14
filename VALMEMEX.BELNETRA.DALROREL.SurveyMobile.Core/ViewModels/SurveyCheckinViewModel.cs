/*
 * Loads the device's stored survey records, either for one survey and its site or for every survey
 * on the device, shows counts of them by record state, and packs the New, Dirty and Deleted ones
 * into a SurveyCheckInRequest that ISurveyService.CheckIn sends. Init must run first: it sets the
 * current user and SurveyId, calls GetRecords to fill the lists, and computes IsValid, and the
 * count properties and upload methods all read those lists. CheckIn and Sync both go through
 * UploadSurvey with different SyncType values, while UploadImages sends a limited batch of gallery
 * and assessment photos. Each upload path checks and sets the service's sync-in-progress flag,
 * sets it back to NoSync on its early exits, and subscribes to SurveyCheckInMessage so that
 * _checkingIn clears when the SurveyCheckedIn stage arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Microsoft.AppCenter.Crashes;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using ServiceStack.Text;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class SurveyCheckinViewModel : MvxViewModel
    {
        /// <summary>
        /// Record states that get uploaded, filled in the constructor with New, Dirty and Deleted;
        /// records in any other state are left out of every request built here.
        /// </summary>
        private readonly RecordState[] _statesToCheckIn;

        private readonly ISurveyService _service;
        private readonly ILocationService _locationsService;
        private readonly IAssessmentService _assessmentService;
        private readonly IAssetService _assetService;
        private readonly IAssessmentTableDataService _tableDataService;
        private readonly ISurveyGalleryDocumentAssignService _galleryAssignService;
        private readonly IDocumentService _docService;
        private readonly IAssetAssessmentAssignService _assetAssessmentAssignService;
        private readonly IFailureService _failureService;
        private readonly ICorrectiveTaskService _correctiveTaskService;
        private readonly IUserService _userService;
        private readonly ISurveyDataService _surveyDataService;
        private readonly IAssessmentDocumentAssignService _assDocAssignService;
        private readonly ILocationDataService _locationDataService;
        private readonly IAssessmentTypeService _assessmentTypeService;

        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Subscription from the latest upload call, kept in a field so UnsubscribeAllMessages can
        /// release it; each upload call overwrites it.
        /// </summary>
        private MvxSubscriptionToken _checkInToken;

        /// <summary>
        /// Zero means all-survey mode; GetRecords sets it back to zero when the requested survey
        /// cannot be loaded.
        /// </summary>
        public int SurveyId { get; private set; }
        /// <summary>
        /// Taken from the loaded survey in single-survey mode and left at zero in all-survey mode,
        /// which makes the LocationData counts cover every row.
        /// </summary>
        public int LocationId { get; private set; }
        
        /// <summary>
        /// These lists stay null until GetRecords fills them, so the count properties and upload
        /// methods need Init to have run first.
        /// </summary>
        public List<Survey> Surveys { get; private set; } 
        public List<Location> Locations { get; private set; }
        public List<Assessment> Assessments { get; private set; }
        public List<Asset> Assets { get; private set; }
        public List<AssessmentTableData> TableData { get; set; }
        public List<SurveyGalleryDocumentAssign> GalleryAssigns { get; set; }
        public List<Document> Documents { get; set; }
        public List<Failure> Failures { get; set; }
        public List<CorrectiveTask> CorrectiveTasks { get; set; }
        public List<SurveyData> SurveyData { get; set; }
        public List<AssessmentDocumentAssign> AssessmentDocAssigns { get; set; }
        public List<LocationData> LocationData { get; set; }

        private int _userId;
        private bool _isValid;
        /// <summary>
        /// True only while a ManualCheckIn upload is being built or sent; UploadImages sets it to
        /// false and the SurveyCheckedIn message clears it.
        /// </summary>
        private bool _checkingIn;

        /// <summary>
        /// Computed once in Init through AllAnswersValid; GetRecords does not recompute it.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        /// <summary>
        /// Each count property scans its list again on every read, so the numbers follow the lists
        /// as GetRecords last loaded them.
        /// </summary>
        public int SurveysTotal
        {
            get { return Surveys.Count(); }
        }
        /// <summary>
        /// Surveys have only a total and a Dirty count; no New or Deleted count is exposed for
        /// them.
        /// </summary>
        public int SurveysModified
        {
            get { return Surveys.Where(a => a.RecordState == RecordState.Dirty).Count(); }
        }

        public int LocationsTotal
        {
            get { return Locations.Count(); }
        }
        /// <summary>
        /// Example: Locations in states New, New, Dirty, Deleted give LocationsTotal 4,
        /// LocationsNew 2, LocationsModified 1 and LocationsDeleted 1.
        /// </summary>
        public int LocationsNew
        {
            get { return Locations.Where(l => l.RecordState == RecordState.New).Count(); }
        }
        public int LocationsModified
        {
            get { return Locations.Where(l => l.RecordState == RecordState.Dirty).Count(); }
        }
        public int LocationsDeleted
        {
            get { return Locations.Where(l => l.RecordState == RecordState.Deleted).Count(); }
        }

        public int AssessmentsTotal
        {
            get { return Assessments.Count(); }
        }
        public int AssessmentsNew
        {
            get { return Assessments.Where(a => a.RecordState == RecordState.New).Count(); }
        }
        public int AssessmentsModified
        {
            get { return Assessments.Where(a => a.RecordState == RecordState.Dirty).Count(); }
        }
        public int AssessmentsDeleted
        {
            get { return Assessments.Where(a => a.RecordState == RecordState.Deleted).Count(); }
        }

        public int AssetsTotal
        {
            get { return Assets.Count(); }
        }
        public int AssetsNew
        {
            get { return Assets.Where(a => a.RecordState == RecordState.New).Count(); }
        }
        public int AssetsModified
        {
            get { return Assets.Where(a => a.RecordState == RecordState.Dirty).Count(); }
        }
        public int AssetsDeleted
        {
            get { return Assets.Where(a => a.RecordState == RecordState.Deleted).Count(); }
        }

        /// <summary>
        /// Table data, gallery links, assessment photo links, documents and failures repeat the
        /// same total, New, Dirty and Deleted pattern over their own lists.
        /// </summary>
        public int TableDataTotal
        {
            get { return TableData.Count(); }
        }
        public int TableDataNew
        {
            get { return TableData.Where(td => td.RecordState == RecordState.New).Count(); }            
        }
        public int TableDataModified
        {
            get { return TableData.Where(td => td.RecordState == RecordState.Dirty).Count(); }
        }
        public int TableDataDeleted
        {
            get { return TableData.Where(td => td.RecordState == RecordState.Deleted).Count(); }
        }

        public int GalleryTotal
        {
            get { return GalleryAssigns.Count(); }
        }
        public int GalleryNew
        {
            get { return GalleryAssigns.Where(g => g.RecordState == RecordState.New).Count(); }    
        }
        public int GalleryModified
        {
            get { return GalleryAssigns.Where(g => g.RecordState == RecordState.Dirty).Count(); }             
        }
        public int GalleryDeleted
        {
            get { return GalleryAssigns.Where(g => g.RecordState == RecordState.Deleted).Count(); }
        }

        /// <summary>
        /// Assessment photo counts are taken from AssessmentDocAssigns, the assessment-to-document
        /// links, not from Documents.
        /// </summary>
        public int AssmntPhotosTotal
        {
            get { return AssessmentDocAssigns.Count(); }
        }
        public int AssmntPhotosNew
        {
            get { return AssessmentDocAssigns.Where(g => g.RecordState == RecordState.New).Count(); }
        }
        public int AssmntPhotosModified
        {
            get { return AssessmentDocAssigns.Where(g => g.RecordState == RecordState.Dirty).Count(); }
        }
        public int AssmntPhotosDeleted
        {
            get { return AssessmentDocAssigns.Where(g => g.RecordState == RecordState.Deleted).Count(); }
        }

        /// <summary>
        /// In single-survey mode Documents can include the survey's cover photo, which GetRecords
        /// appends, so that photo counts here as well.
        /// </summary>
        public int DocumentsTotal
        {
            get { return Documents.Count(); }
        }
        public int DocumentsNew
        {
            get { return Documents.Where(d => d.RecordState == RecordState.New).Count(); }
        }
        public int DocumentsModified
        {
            get { return Documents.Where(d => d.RecordState == RecordState.Dirty).Count(); }
        }
        public int DocumentsDeleted
        {
            get { return Documents.Where(d => d.RecordState == RecordState.Deleted).Count(); }
        }

        public int FailuresTotal
        {
            get { return Failures.Count(); }
        }
        public int FailuresNew
        {
            get { return Failures.Where(f => f.RecordState == RecordState.New).Count(); }
        }
        public int FailuresModified
        {
            get { return Failures.Where(f => f.RecordState == RecordState.Dirty).Count(); }
        }
        public int FailuresDeleted
        {
            get { return Failures.Where(f => f.RecordState == RecordState.Deleted).Count(); }
        }

        /// <summary>
        /// With a survey selected, only rows whose SurveyId matches are counted; otherwise every
        /// row is. Example: SurveyId 7 and rows for surveys 7, 7 and 9 give 2.
        /// </summary>
        public int SurveyDataTotal
        {
            get
            {
                if (SurveyId > 0)
                {
                    return SurveyData.Where(d => d.SurveyId == SurveyId).Count();
                }

                return SurveyData.Count();
            }
        }
        public int SurveyDataModified
        {
            get
            {
                if (SurveyId > 0)
                {
                    return SurveyData.Where(d => d.RecordState == RecordState.Dirty && d.SurveyId == SurveyId).Count();
                }

                return SurveyData.Where(d => d.RecordState == RecordState.Dirty).Count();
            }
        }

        /// <summary>
        /// Same rule keyed on LocationId; since LocationId is only set from a loaded survey,
        /// all-survey mode always counts every row.
        /// </summary>
        public int LocationDataTotal
        {
            get
            {
                if (LocationId > 0)
                {
                    return LocationData.Where(d => d.LocationId == LocationId).Count();
                }

                return LocationData.Count();
            }
        }
        public int LocationDataModified
        {
            get
            {
                if (LocationId > 0)
                {
                    return LocationData.Where(d => d.RecordState == RecordState.Dirty && d.LocationId == LocationId).Count();
                }

                return LocationData.Where(d => d.RecordState == RecordState.Dirty).Count();
            }
        }

        /// <summary>
        /// Stores the injected services and builds the set of uploadable states. If the shared
        /// CheckInLock.ServiceIsRunning holds ManualCheckIn or ManualSync, it is set back to
        /// NoSync; any other value is left as it is.
        /// </summary>
        public SurveyCheckinViewModel(ISurveyService service, ILocationService locationsService, IAssessmentService assessmentService, IAssetService assetService, IAssetAssessmentAssignService assetAssessmentAssignService, IAssessmentTableDataService tableDataService, ISurveyGalleryDocumentAssignService galleryAssignService, IDocumentService docService, IUserService userService, IFailureService failureService, ICorrectiveTaskService correctiveTaskService, ISurveyDataService surveyDataService, IAssessmentDocumentAssignService assDocAssignService, ILocationDataService locationDataService, IAssessmentTypeService assessmentTypeService, IMvxMessenger messenger)
        {
            _service = service;
            _locationsService = locationsService;
            _assessmentService = assessmentService;
            _assetService = assetService;
            _assetAssessmentAssignService = assetAssessmentAssignService;
            _tableDataService = tableDataService;
            _galleryAssignService = galleryAssignService;
            _docService = docService;
            _userService = userService;
            _failureService = failureService;
            _correctiveTaskService = correctiveTaskService;
            _surveyDataService = surveyDataService;
            _assDocAssignService = assDocAssignService;
            _locationDataService = locationDataService;
            _assessmentTypeService = assessmentTypeService;
            _messenger = messenger;

            _statesToCheckIn = new[] {RecordState.New, RecordState.Dirty, RecordState.Deleted};

            if (CheckInLock.ServiceIsRunning == SyncType.ManualCheckIn || CheckInLock.ServiceIsRunning == SyncType.ManualSync)
            {
                CheckInLock.ServiceIsRunning = SyncType.NoSync;
            }
        }

        /// <summary>
        /// The userId argument is used only when App.CurrentUser is still null; otherwise the user
        /// already set in App wins and _userId is taken from it.
        /// </summary>
        public void Init(int userId, int surveyId)
        {
            if (App.CurrentUser == null)
            {
                App.CurrentUser = _userService.GetOneById(userId);
            }

            _userId = App.CurrentUser.Id;
            SurveyId = surveyId;
            // Cleared before GetRecords so that LocationId is either set from the loaded survey or
            // stays zero in all-survey mode.
            LocationId = 0;
            GetRecords();

            // Runs after GetRecords because it reads the freshly loaded Assessments and Failures.
            IsValid = AllAnswersValid();
        }

        /// <summary>
        /// Fills every list in one of two modes chosen by SurveyId. In single-survey mode it loads
        /// the one survey and its related records, and in all-survey mode it loads every record of
        /// each kind.
        /// </summary>
        public void GetRecords()
        {
            if (SurveyId > 0)
            {
                // If loading the survey throws, the method drops to all-survey mode by zeroing
                // SurveyId and calling itself again; that second call always takes the else
                // branch, so it recurses only once. A null survey ends up here too, because
                // reading LocationId from it throws inside the try.
                try
                {
                    Surveys = new List<Survey>(1) {_service.GetOneById(SurveyId)};
                    LocationId = Surveys[0].LocationId;
                }
                catch
                {
                    SurveyId = 0;
                    GetRecords();
                    return;
                }
                
                // Locations and Assets are fetched by the survey's site guid, so they cover the
                // whole site and not just this survey, while LocationData is fetched for the
                // survey's own location.
                Locations = _locationsService.GetAllLocationsBySiteGuid(Surveys[0].SiteGuid);
                Assessments = _assessmentService.GetAllByAssessmentSurveyId(Surveys[0].Id);
                Assets = _assetService.GetAllForSiteBySiteGuid(Surveys[0].SiteGuid);
                // Asset links are fetched by the guids of the assessments loaded on the line
                // above, so this must come after Assessments is filled.
                AssetAssessmentAssigns = _assetAssessmentAssignService.GetAllByAssessmentGuids(Assessments.Select(a => a.Guid));
                TableData = _tableDataService.GetAllBySurveyId(Surveys[0].Id);
                GalleryAssigns = _galleryAssignService.GetAllBySurveyId(Surveys[0].Id);
                Documents = _docService.GetAllBySurveyId(Surveys[0].Id);
                Failures = _failureService.GetAllBySurveyId(Surveys[0].Id);
                CorrectiveTasks = _correctiveTaskService.GetAllBySurveyId(Surveys[0].Id);
                SurveyData = _surveyDataService.GetAllBySurveyId(Surveys[0].Id);
                AssessmentDocAssigns = _assDocAssignService.GetBySurveyId(Surveys[0].Id);
                LocationData = _locationDataService.GetAllByLocationId(LocationId);

                // A survey with a non-empty CoverPhotoGuid gets its cover document appended to
                // Documents when it is found, so it is counted and, if its state qualifies,
                // uploaded with the rest.
                if (Surveys[0].CoverPhotoGuid != Guid.Empty)
                {
                    Document coverPhoto = _docService.FindByGuid(Surveys[0].CoverPhotoGuid);
                    if (coverPhoto != null)
                    {
                        Documents.Add(coverPhoto);
                    }
                }
            }
            else
            {
                // Only the survey list is copied with ToList; the other lists are used as the
                // services return them.
                Surveys = _service.GetAll().ToList();
                Locations = _locationsService.GetAll();
                Assessments = _assessmentService.GetAll();
                Assets = _assetService.GetAll();
                AssetAssessmentAssigns = _assetAssessmentAssignService.GetAll();
                TableData = _tableDataService.GetAll();
                GalleryAssigns = _galleryAssignService.GetAll();
                Documents = _docService.GetAll();
                Failures = _failureService.GetAll();
                CorrectiveTasks = _correctiveTaskService.GetAll();
                SurveyData = _surveyDataService.GetAll();
                AssessmentDocAssigns = _assDocAssignService.GetAll();
                LocationData = _locationDataService.GetAll();
            }
                
            // Tells bindings that every property may have changed, so all the count properties are
            // read again after a reload.
            RaiseAllPropertiesChanged();
        }

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// A check-in sends every loaded survey whatever its state, together with the changed
        /// records of the other kinds.
        /// </summary>
        public void CheckIn()
        {
            UploadSurvey(SyncType.ManualCheckIn);
        }

        /// <summary>
        /// With no survey selected, the whole sync is handed to ISurveyService.SyncAll and none of
        /// the loaded lists are used; otherwise the loaded records are uploaded as a ManualSync.
        /// </summary>
        public void Sync()
        {
            if (SurveyId == 0)
            {
                _service.SyncAll(SyncType.ManualSync);
            }
            else
            {
                UploadSurvey(SyncType.ManualSync);
            }
        }

        /// <summary>
        /// Raises no change notification, so bindings see a new value only when they read it again.
        /// </summary>
        public bool CheckInProgress
        {
            get { return _checkingIn; }
        }

        /// <summary>
        /// Returns false at the first assessment whose ResultCode is 1 or -4 and that has no
        /// Failure with its Guid as AssessmentGuid. Example: assessment A with ResultCode 1 and
        /// assessment B with ResultCode 0, with one failure linked to A, gives true; with no
        /// failure for A, false. No assessments gives true.
        /// </summary>
        private bool AllAnswersValid()
        {
            foreach (Assessment assessment in Assessments.Where(x => x.ResultCode == 1 || x.ResultCode == -4))
            {
                if(!Failures.Any(x=>x.AssessmentGuid == assessment.Guid)) 
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets an array of new and modified records and uploads to the server for processing
        /// </summary>
        private void UploadSurvey(SyncType syncType)
        {
            // When the service reports a sync of this type already running, the call returns
            // without publishing anything.
            if (_service.CheckIfSyncInProgress(syncType))
            {
                return;
            }

            // The flag is set before the prerequisite check, so each early return below sets it
            // back to NoSync.
            _service.SetSyncInProgress(syncType);

            // With no device, user or service client, a failed SurveyCheckedIn message is
            // published whose text starts with the app state, and nothing is sent.
            if (App.Device == null || App.CurrentUser == null || App.ServiceClient == null)
            {
                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.SurveyCheckedIn,
                    Success = false,
                    Message = App.GetAppState() + AppResources.Fatal_Error,
                    CheckIn = false
                });

                _service.SetSyncInProgress(SyncType.NoSync);

                return;
            }


            _checkingIn = syncType == SyncType.ManualCheckIn;

            int recordCount;
            int imageErrorCount = 0;
            // Example: with 3 loaded surveys of which 1 is Dirty, recordCount is 3 for a check-in
            // and 1 for a sync, so a check-in with any survey loaded never counts as having
            // nothing to send.
            if (_checkingIn)
            {
                recordCount = Surveys.Count();
            }
            else
            {
                recordCount = Surveys.Where(l => l.RecordState == RecordState.Dirty).Count();
            }

            // Each kind is cut down to uploadable states. Asset-assessment links are split into
            // New ones to add and Deleted ones to remove, and Dirty links are not sent.
            List<Location> locations = Locations.Where(l => _statesToCheckIn.Contains(l.RecordState)).ToList();
            List<Assessment> assessments = Assessments.Where(a => _statesToCheckIn.Contains(a.RecordState)).ToList();
            List<Asset> assets = Assets.Where(ast => _statesToCheckIn.Contains(ast.RecordState)).ToList();
            List<AssetAssessmentAssign> assAss = AssetAssessmentAssigns.Where(ast => ast.RecordState == RecordState.New).ToList();
            List<AssetAssessmentAssign> assAssDelete = AssetAssessmentAssigns.Where(ast => ast.RecordState == RecordState.Deleted).ToList();
            List<AssessmentTableData> assTableData = TableData.Where(td => _statesToCheckIn.Contains(td.RecordState)).ToList();
            List<SurveyGalleryDocumentAssign> gallAss = GalleryAssigns.Where(sgda => _statesToCheckIn.Contains(sgda.RecordState)).ToList();
            List<Document> documents = Documents.Where(doc => _statesToCheckIn.Contains(doc.RecordState)).ToList();
            List<Failure> failures = Failures.Where(fail => _statesToCheckIn.Contains(fail.RecordState)).ToList();
            List<CorrectiveTask> corTasks = CorrectiveTasks.Where(cor => _statesToCheckIn.Contains(cor.RecordState)).ToList();
            List<SurveyData> surveyData = SurveyData.Where(sd => _statesToCheckIn.Contains(sd.RecordState)).ToList();
            List<AssessmentDocumentAssign> assDocAss = AssessmentDocAssigns.Where(sd => _statesToCheckIn.Contains(sd.RecordState)).ToList();
            List<LocationData> locData = LocationData.Where(sd => _statesToCheckIn.Contains(sd.RecordState)).ToList();

            // Gets the filtered lists before they are mapped, so whatever it changes in them is
            // carried into the request and into SetUpSyncComplete.
            _service.AddLinkedAssessmentsForFailures(failures, assessments);
            
            // Dirty documents are sent as metadata only, with FileName set to the "!UPDATE-ONLY!"
            // marker and no bytes. Other documents carry the file read from FilePath, and a
            // non-Dirty document with a null FilePath is dropped.
            List<DocumentDTO> docsDTO = new List<DocumentDTO>(documents.Count());
            foreach (Document doc in documents)
            {
                DocumentDTO dto = Mapper.Map<DocumentDTO>(doc);
                try
                {
                    if (doc.RecordState == RecordState.Dirty)
                    {
                        dto.FileName = "!UPDATE-ONLY!";
                        docsDTO.Add(dto);
                    }
                    else if (doc.FilePath != null)
                    {
                        dto.DocumentData = File.ReadAllBytes(doc.FilePath);
                        docsDTO.Add(dto);
                    }
                }
                catch (Exception ex)
                {
                    // Only the first read failure publishes a Warning, marked as a success so the
                    // upload goes on. Later failures are only counted and reported to App Center,
                    // and a failed document is not added to docsDTO. Example: three missing files
                    // give one warning, imageErrorCount 3 and three tracked errors.
                    if (imageErrorCount == 0)
                    {
                        _messenger.Publish(new SurveyCheckInMessage(this)
                        {
                            Stage = CheckInStage.Warning,
                            Success = true,
                            Message = ex.Message,
                            CheckIn = _checkingIn
                        });
                    }

                    imageErrorCount++;
                    Crashes.TrackError(ex);
                 }
            }

            // Surveys goes in unfiltered, unlike the other arrays, so even unchanged surveys
            // travel with every upload.
            var completePlusNoUITablesCheckIn = new SurveyCheckInRequest
            {
                Surveys = Mapper.Map<SurveyDTO[]>(Surveys),
                Locations = Mapper.Map<LocationDTO[]>(locations),
                Assessments = Mapper.Map<AssessmentDTO[]>(assessments),
                Assets = Mapper.Map<AssetDTO[]>(assets),
                AssetAssessmentAssigns = Mapper.Map<AssetAssessmentAssignDTO[]>(assAss),
                AssetAssessmentAssignsToDelete = Mapper.Map<AssetAssessmentAssignDTO[]>(assAssDelete),
                TableData = Mapper.Map<AssessmentTableDataDTO[]>(assTableData),
                GalleryAssigns = Mapper.Map<SurveyGalleryDocumentAssignDTO[]>(gallAss),
                Documents = docsDTO.ToArray(),
                Failures = Mapper.Map<FailureDTO[]>(failures),
                Correctives = Mapper.Map<CorrectiveTaskDTO[]>(corTasks),
                SurveyData = Mapper.Map<SurveyDataDTO[]>(surveyData),
                AssessmentDocAssigns = Mapper.Map<AssessmentDocumentAssignDTO[]>(assDocAss),
                LocationData = Mapper.Map<LocationDataDTO[]>(locData),
                CheckIn = _checkingIn
            };

            // When nothing at all would be sent, a NothingToSync message with the check-in or sync
            // wording is published, the flag is cleared, and the server is not contacted.
            if (recordCount == 0 &&
                completePlusNoUITablesCheckIn.Locations.Count() == 0 &&
                completePlusNoUITablesCheckIn.Assessments.Count() == 0 &&
                completePlusNoUITablesCheckIn.Assets.Count() == 0 &&
                completePlusNoUITablesCheckIn.AssetAssessmentAssigns.Count() == 0 &&
                completePlusNoUITablesCheckIn.AssetAssessmentAssignsToDelete.Count() == 0 &&
                completePlusNoUITablesCheckIn.TableData.Count() == 0 &&
                completePlusNoUITablesCheckIn.GalleryAssigns.Count() == 0 &&
                completePlusNoUITablesCheckIn.Documents.Count() == 0 &&
                completePlusNoUITablesCheckIn.Failures.Count() == 0 &&
                completePlusNoUITablesCheckIn.Correctives.Count() == 0 &&
                completePlusNoUITablesCheckIn.SurveyData.Count() == 0 &&
                completePlusNoUITablesCheckIn.AssessmentDocAssigns.Count() == 0 &&
                completePlusNoUITablesCheckIn.LocationData.Count() == 0
                )
            {
                string retMessage;
                if (_checkingIn)
                {
                    retMessage = AppResources.NothingCheckIn;
                }
                else
                {
                    retMessage = AppResources.NothingSync;
                }
                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.NothingToSync,
                    Success = false,
                    Message = retMessage,
                    CheckIn = _checkingIn
                });

                _service.SetSyncInProgress(SyncType.NoSync);

                return;
            }

            // Only a sync registers the sent records with SetUpSyncComplete. A check-in does not.
            // A document left out of the request keeps its state for a later sync.
            if (!_checkingIn)
            {
                // The document list passed on is cut to those whose Guid reached docsDTO, and
                // Surveys again goes in unfiltered.
                _service.SetUpSyncComplete(new SurveyAllData(Surveys, locations, assessments, assTableData, assAss, assets, gallAss, documents.Where(d => docsDTO.Any(x => x.Guid == d.Guid)).ToList(), failures, corTasks, surveyData, assDocAss, locData));
            }

            // Subscribes before handing the request to the service, so the SurveyCheckedIn stage
            // can clear _checkingIn; the handler runs on a thread-pool thread.
            _checkInToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SurveyCheckInMessageReceived);

            string xml = JsonSerializer.SerializeToString(completePlusNoUITablesCheckIn);
            _service.CheckIn(completePlusNoUITablesCheckIn);
        }

        /// <summary>
        /// Always runs as a ManualSync and sends at most imageCount photo links. Pending gallery
        /// links fill the slots first and assessment photo links fill the rest. Example: imageCount
        /// 5 with 3 pending gallery links takes 2 assessment links; with 7 gallery links it takes 5
        /// of them and no assessment links; imageCount 0 sends no links.
        /// </summary>
        public void UploadImages(int imageCount)
        {
            SyncType syncType = SyncType.ManualSync;

            if (_service.CheckIfSyncInProgress(syncType))
            {
                return;
            }

            _service.SetSyncInProgress(syncType);

            if (App.Device == null || App.CurrentUser == null || App.ServiceClient == null)
            {
                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.SurveyCheckedIn,
                    Success = false,
                    Message = App.GetAppState() + AppResources.Fatal_Error,
                    CheckIn = false
                });

                _service.SetSyncInProgress(SyncType.NoSync);

                return;
            }

            // This path is never a check-in, so the request and its messages always carry CheckIn
            // false.
            _checkingIn = false;
            int surveyCount = Surveys.Where(a => a.RecordState == RecordState.Dirty).Count();

            // Kinds that this upload does not send stay as empty lists, and they are still passed
            // to SetUpSyncComplete in that form.
            List<Location> locations = new List<Location>();
            List<Assessment> assessments = new List<Assessment>();
            List<Asset> assets = new List<Asset>();
            List<AssetAssessmentAssign> assAss = new List<AssetAssessmentAssign>();
            List<AssetAssessmentAssign> assAssDelete = new List<AssetAssessmentAssign>();
            List<AssessmentTableData> assTableData = new List<AssessmentTableData>();
            List<SurveyGalleryDocumentAssign> gallAss = GalleryAssigns.Where(sgda => _statesToCheckIn.Contains(sgda.RecordState)).Take(imageCount).ToList();
            List<Document> documents = new List<Document>();
            List<Failure> failures = new List<Failure>();
            List<CorrectiveTask> corTasks = new List<CorrectiveTask>();
            List<SurveyData> surveyData = new List<SurveyData>();
            List<LocationData> locData = new List<LocationData>();
            List<AssessmentDocumentAssign> assDocAss;
            if (gallAss.Count == imageCount)
            {
                assDocAss = new List<AssessmentDocumentAssign>();
            }
            else
            {
                assDocAss = AssessmentDocAssigns.Where(assDa => _statesToCheckIn.Contains(assDa.RecordState)).Take(imageCount - gallAss.Count).ToList();
            }
            
            // A link's document is added only when it is in an uploadable state; a link whose
            // document is not found that way is still sent, without its document.
            foreach (SurveyGalleryDocumentAssign galleryAssign in gallAss)
            {
                Document document = Documents.Where(doc => _statesToCheckIn.Contains(doc.RecordState) && doc.Guid == galleryAssign.DocumentGuid).FirstOrDefault();
                if (document != null)
                {
                    documents.Add(document);
                }
            }
            // Each assessment photo also brings its parent. A link with a FailureGuid adds that
            // failure and the failure's assessment, each only once; otherwise the assessment named
            // by AssessmentGuid is added. First needs the linked failure and assessment to be in
            // the loaded lists, and these parents are taken whatever their RecordState.
            foreach (AssessmentDocumentAssign assDocAress in assDocAss)
            {
                Document document = Documents.Where(doc => _statesToCheckIn.Contains(doc.RecordState) && doc.Guid == assDocAress.DocumentGuid).FirstOrDefault();
                if (document != null)
                {
                    documents.Add(document);
                }

                if (assDocAress.FailureGuid.HasValue)
                {
                    if (!failures.Exists(fal => fal.Guid == assDocAress.FailureGuid.Value))
                    {
                        Failure fail = Failures.Where(fal => fal.Guid == assDocAress.FailureGuid.Value).First();
                        failures.Add(fail);
                        if (!assessments.Exists(ass => ass.Guid == fail.AssessmentGuid))
                        {
                            assessments.Add(Assessments.Where(ass => ass.Guid == fail.AssessmentGuid).First());
                        }
                    }
                }
                else
                {
                    if (!assessments.Exists(ass => ass.Guid == assDocAress.AssessmentGuid.Value))
                    {
                        assessments.Add(Assessments.Where(ass => ass.Guid == assDocAress.AssessmentGuid.Value).First());
                    }
                }                
            }

            // Same document conversion as in UploadSurvey, except that every read failure
            // publishes its own Warning instead of only the first.
            List<DocumentDTO> docsDTO = new List<DocumentDTO>(documents.Count());
            foreach (Document doc in documents)
            {
                DocumentDTO dto = Mapper.Map<DocumentDTO>(doc);
                try
                {
                    if (doc.RecordState == RecordState.Dirty)
                    {
                        dto.FileName = "!UPDATE-ONLY!";
                        docsDTO.Add(dto);
                    }
                    else if (doc.FilePath != null)
                    {
                            dto.DocumentData = File.ReadAllBytes(doc.FilePath);
                        docsDTO.Add(dto);
                    }
                }
                catch (Exception ex)
                {
                    _messenger.Publish(new SurveyCheckInMessage(this)
                    {
                        Stage = CheckInStage.Warning,
                        Success = true,
                        Message = ex.Message,
                        CheckIn = false
                    });

                    Crashes.TrackError(ex);
                }
            }

            // Only surveys, assessments, gallery links, documents, failures and assessment photo
            // links are set on this request; its other arrays are not assigned here.
            var completePlusNoUITablesImageUpload = new SurveyCheckInRequest
            {
                Surveys = Mapper.Map<SurveyDTO[]>(Surveys),
                Assessments = Mapper.Map<AssessmentDTO[]>(assessments),
                GalleryAssigns = Mapper.Map<SurveyGalleryDocumentAssignDTO[]>(gallAss),
                Documents = docsDTO.ToArray(),
                Failures = Mapper.Map<FailureDTO[]>(failures),
                AssessmentDocAssigns = Mapper.Map<AssessmentDocumentAssignDTO[]>(assDocAss),
                
                CheckIn = false
            };

            // The nothing-to-send test skips assessments and failures, since this method only adds
            // them as parents of photo links.
            if (surveyCount == 0 && completePlusNoUITablesImageUpload.GalleryAssigns.Count() == 0 && completePlusNoUITablesImageUpload.AssessmentDocAssigns.Count() == 0 && completePlusNoUITablesImageUpload.Documents.Count() == 0)
            {
                string retMessage = AppResources.NothingSync;
                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.NothingToSync,
                    Success = false,
                    Message = retMessage,
                    CheckIn = false
                });

                _service.SetSyncInProgress(SyncType.NoSync);

                return;
            }
            
            // Image uploads always count as a sync, so the sent records are registered with
            // SetUpSyncComplete; a document left out of the request keeps its state.
            _service.SetUpSyncComplete(new SurveyAllData(Surveys, locations, assessments, assTableData, assAss, assets, gallAss, documents.Where(d => docsDTO.Any(x => x.Guid == d.Guid)).ToList(), failures, corTasks, surveyData, assDocAss, locData));

            // Subscribes before sending, as UploadSurvey does, so the SurveyCheckedIn stage clears
            // _checkingIn.
            _checkInToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>(SurveyCheckInMessageReceived);
            _service.CheckIn(completePlusNoUITablesImageUpload);
        }

        /// <summary>
        /// Every other stage is ignored, so warnings and NothingToSync messages leave _checkingIn
        /// unchanged.
        /// </summary>
        private void SurveyCheckInMessageReceived(SurveyCheckInMessage msg)
        {
            if (msg.Stage == CheckInStage.SurveyCheckedIn)
            {
                _checkingIn = false;
            }
        }

        /// <summary>
        /// Filled by GetRecords like the other lists but used only for uploads; it has no count
        /// properties.
        /// </summary>
        public List<AssetAssessmentAssign> AssetAssessmentAssigns { get; set; }

        /// <summary>
        /// Releases only the subscription held in _checkInToken. Nulling the token afterwards means
        /// that calling it again does nothing.
        /// </summary>
        public void UnsubscribeAllMessages()
        {
            if (_checkInToken != null)
            {
                _messenger.Unsubscribe<SurveyCheckInMessage>(_checkInToken);
            }
            _checkInToken = null;
        }
    }
}
