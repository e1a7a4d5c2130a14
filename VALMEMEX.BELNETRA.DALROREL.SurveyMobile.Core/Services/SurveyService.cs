/*
 * Keeps a mobile survey app's local store in step with a web service through two message-driven
 * pipelines. Checkout refreshes lookup tables (assessment types, table columns, failure, action
 * and skill types and more), downloads and saves surveys, and locks them. Sync collects every New,
 * Dirty or Deleted record, posts it, then cleans or deletes the local copies. Each server call
 * goes through App.ServiceClient.PostAsync with success and failure callbacks, and progress is
 * reported by publishing SurveyCheckoutMessage or SurveyCheckInMessage. The static
 * CheckInLock.ServiceIsRunning flag, one subscription token, a retry count and the pending request
 * are shared across calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class SurveyService : ISurveyService
    {
        private readonly ISurveyRepository _repo;
        private readonly ILocationRepository _locationRepo;
        private readonly IAssessmentTypeRepository _atRepo;
        private readonly IAssessmentTableColumnRepository _columnRepo;
        private readonly IAssessmentRepository _assessmentRepo;
        private readonly IAssessmentTableDataRepository _tdRepo;
        private readonly IAssetRepository _assetRepo;
        private readonly IAssetAssessmentAssignRepository _assetAssAssignRepo;
        private readonly IDocumentRepository _docRepo;
        private readonly ISurveyGalleryDocumentAssignRepository _galleryAssignsRepo;
        private readonly IFailureTypeRepository _failureTypeRepo;
        private readonly IActionTypeRepository _actionTypeRepo;
        private readonly ISkillTypeRepository _skillTypeRepo;
        private readonly IFailureRepository _failureRepo;
        private readonly ICorrectiveTaskRepository _correctiveRepo;
        private readonly IPriorityOffsetRepository _priorityOffsetRepo;
        private readonly ISurveyDataRepository _surveyDataRepo;
        private readonly ILocationDataRepository _locationDataRepo;
        private readonly ISurveyDataTypeResponseRepository _surveyDataTypeResponseRepo;
        private readonly ILocationDataTypeResponseRepository _locationDataTypeResponseRepo;
        private readonly IAssessmentDocumentAssignRepository _assessmentDocAssignRepo;
        private readonly IServiceStackAuthenticationService _authService;
        private readonly IMvxMessenger _messenger;
        /// <summary>
        /// Token of the single SurveyCheckInMessage subscription that waits for the
        /// DeletingLocalData stage. CheckIn and SetUpSyncComplete both replace it, and their
        /// handlers clear it after acting once.
        /// </summary>
        private MvxSubscriptionToken _surveyCheckInMessageToken;
        /// <summary>
        /// Counts the retries already spent on the pending check-in. OnSurveyCheckedInFailure
        /// allows one re-authenticated retry while it is below 1, and both check-in callbacks reset
        /// it to 0.
        /// </summary>
        private int _surveyCheckInErrorCount;
        /// <summary>
        /// The last request handed to CheckIn. It is kept so that an unauthorised failure can
        /// resend the same object, and it is cleared on success.
        /// </summary>
        private SurveyCheckInRequest _surveyCheckInRequest;

        public SurveyService(ISurveyRepository repo,
                             ILocationRepository locationRepo,
                             IAssessmentTypeRepository atRepo,
                             IAssessmentTableColumnRepository columnRepo,
                             IAssessmentRepository assessmentRepo,
                             IAssessmentTableDataRepository tdRepo,
                             IAssetRepository assetRepo,
                             IAssetAssessmentAssignRepository assetAssAssignRepo,
                             IDocumentRepository docRepo,
                             ISurveyGalleryDocumentAssignRepository galleryAssignsRepo,
                             ISkillTypeRepository skillTypeRepo,
                             IFailureTypeRepository failureTypeRepo,
                             IActionTypeRepository actionTypeRepo,
                             IFailureRepository failureRepo,
                             ICorrectiveTaskRepository correctiveRepo,
                             IPriorityOffsetRepository priorityOffsetRepo,
                             ISurveyDataRepository surveyDataRepo,
                             ILocationDataRepository locationDataRepo,
                             ISurveyDataTypeResponseRepository surveyDataTypeResponseRepo,
                             ILocationDataTypeResponseRepository locationDataTypeResponseRepo,
                             IAssessmentDocumentAssignRepository assessmentDocAssignRepo,
                             IServiceStackAuthenticationService authService,
                             IMvxMessenger messenger)
        {
            _repo = repo;
            _locationRepo = locationRepo;
            _atRepo = atRepo;
            _columnRepo = columnRepo;
            _assessmentRepo = assessmentRepo;
            _tdRepo = tdRepo;
            _assetRepo = assetRepo;
            _assetAssAssignRepo = assetAssAssignRepo;
            _docRepo = docRepo;
            _galleryAssignsRepo = galleryAssignsRepo;
            _skillTypeRepo = skillTypeRepo;
            _failureTypeRepo = failureTypeRepo;
            _actionTypeRepo = actionTypeRepo;
            _failureRepo = failureRepo;
            _correctiveRepo = correctiveRepo;
            _priorityOffsetRepo = priorityOffsetRepo;
            _surveyDataRepo = surveyDataRepo;
            _locationDataRepo = locationDataRepo;
            _surveyDataTypeResponseRepo = surveyDataTypeResponseRepo;
            _locationDataTypeResponseRepo = locationDataTypeResponseRepo;
            _assessmentDocAssignRepo = assessmentDocAssignRepo;
            _authService = authService;
            _messenger = messenger;

            // ServiceIsRunning is reached through the type name, so it is shared state. Building
            // this service releases any sync flag that was left set, which lets the next SyncAll
            // proceed.
            CheckInLock.ServiceIsRunning = SyncType.NoSync;
        }

        /// <summary>
        /// Drops the current check-in subscription, if there is one, so a new handler never runs
        /// beside an older one. Both subscribing methods call this first.
        /// </summary>
        private void UnsubscribeToken()
        {
            if (_surveyCheckInMessageToken != null)
            {
                _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInMessageToken);
                _surveyCheckInMessageToken = null;
            }
        }

        /// <summary>
        /// Sends a check-in or sync request. Any Device already on the request is replaced by a
        /// mapping of App.Device, stamped with the current user's id. For a real check-in
        /// (request.CheckIn true), it first subscribes a handler that deletes local survey data
        /// once the server accepts the request. For a sync (false), it relies on the subscription
        /// already made by SetUpSyncComplete. The request is stored for one possible retry before
        /// posting.
        /// </summary>
        public void CheckIn(SurveyCheckInRequest request)
        {
            request.Device = Mapper.Map<DeviceDTO>(App.Device);
            request.Device.CurrentUserId = App.CurrentUser.Id;

            if (request.CheckIn)
            {
                UnsubscribeToken();
                // The handler runs on a thread-pool thread. It reacts only to DeletingLocalData
                // messages flagged as check-ins, which OnSurveyCheckedInSuccess publishes with the
                // server's CheckIn value. Sync replies carry CheckIn false and are left to the
                // other handler.
                _surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>((message) =>
                {
                    if (message.Stage == CheckInStage.DeletingLocalData && message.CheckIn)
                    {
                        if (message.Success)
                        {
                            try
                            {
                                // Only the local data of the first survey in the request is
                                // deleted. An empty Surveys array throws here, and that failure is
                                // reported through the catch below.
                                _repo.DeleteSurveyData(request.Surveys[0].Id);
                                _messenger.Publish(new SurveyCheckInMessage(this)
                                {
                                    Stage = CheckInStage.SurveyCheckedIn,
                                    Success = true,
                                    Message = string.Empty,
                                    CheckIn = request.CheckIn
                                });
                            }
                            catch (Exception ex)
                            {
                                _messenger.Publish(new SurveyCheckInMessage(this)
                                {
                                    Stage = CheckInStage.SurveyCheckedIn,
                                    Success = false,
                                    Message = ex.Message,
                                    CheckIn = request.CheckIn
                                });

                                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                            }
                        }

                        // The sync flag is released and the handler unsubscribes itself whether or
                        // not the server reported success, so it acts on at most one
                        // DeletingLocalData message.
                        CheckInLock.ServiceIsRunning = SyncType.NoSync;
                        _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInMessageToken);
                        _surveyCheckInMessageToken = null;
                    }
                });
            }

            // SurveyDataUploading is published before the post, so listeners see the upload start
            // even when PostAsync throws straight away.
            _messenger.Publish(new SurveyCheckInMessage(this)
            {
                Stage = CheckInStage.SurveyDataUploading,
                Success = true,
                Message = string.Empty,
                CheckIn = request.CheckIn
            });

            _surveyCheckInRequest = request;

            CheckInToWebService(request);
        }

        /// <summary>
        /// Starts checkout by announcing the assessment-type stage and then refreshing assessment
        /// types for the given modules. The later stages (table columns, failure types, download,
        /// lock) are separate public methods, and each one reports its own start and completion
        /// messages.
        /// </summary>
        public void CheckoutSurveys(IEnumerable<int> surveyIds, IEnumerable<int> moduleIds)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.UpdatingAssessmentTypesStarted,
                Message = string.Empty,
                Success = true,
            });

            RefreshAssessmnetTypesForModules(moduleIds);
        }

        public int DeleteOne(Survey survey)
        {
            return _repo.DeleteSurvey(survey);
        }

        public IList<Survey> GetAll()
        {
            return _repo.GetAll();
        }

        /// <summary>
        /// Builds one list row per stored survey, joined to its site Location by SiteGuid. A survey
        /// whose site cannot be found still gets a row, built from a placeholder Location whose
        /// name carries the error text, and InvalidSite is set. In that case SiteGuid and Locked
        /// come from the placeholder, not from the survey.
        /// </summary>
        public IList<SurveyAndSiteViewModel> GetAllSureyAndSiteViewModels()
        {
            var surveys = _repo.GetAll();
            var result = new List<SurveyAndSiteViewModel>(surveys.Count);

            foreach (var survey in surveys)
            {
                var site = _locationRepo.FindByGuid(survey.SiteGuid);

                var invalidSiteLocation = (site == null);

                site = site ?? new Location { Name = "Error: Site Location not found!" };

                var viewModel = new SurveyAndSiteViewModel()
                {
                    Id = survey.Id,
                    ModuleId = survey.ModuleId,
                    ModuleShortCode = survey.ModuleShortCode,
                    ProjectCode = survey.ProjectCode,
                    AssessmentDate = survey.AssessmentDate,
                    SiteGuid = site.Guid,
                    SiteName = site.Name,
                    Locked = site.Locked,
                    InvalidSite = invalidSiteLocation
                };

                result.Add(viewModel);
            }

            return result;
        }

        public Survey GetOneById(int id)
        {
            return _repo.GetById(id);
        }

        /// <summary>
        /// Asks the server for the surveys of one client and assessor. The result arrives only as a
        /// GotSurveysMessage, which the callbacks publish on completion. An exception thrown while
        /// starting the post is published the same way, with Success false and an empty survey
        /// list.
        /// </summary>
        public void GetSurveysForClientAndAssessor(int clientId, int userId)
        {
            try
            {
                App.ServiceClient.PostAsync(new GetSurveysForClientAndAssessorRequest
                {
                    Device = Mapper.Map<DeviceDTO>(App.Device),
                    AssessorId = userId,
                    ClientId = clientId
                },
                OnGotSurveysForClientAndAssessorSuccess,
                OnGotSurveysForClientAndAssessorFailure);
            }
            catch (Exception ex)
            {
                var errorMessage = new GotSurveysMessage(this)
                {
                    Message = ex.Message,
                    Success = false,
                    Surveys = new List<Survey>(0)
                };

                _messenger.Publish(errorMessage);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// ex.Message and the response's message are joined with no separator. A null response adds
        /// nothing.
        /// </summary>
        public void OnGotSurveysForClientAndAssessorFailure(GetSurveysForClientAndAssessorResponse response, Exception ex)
        {
            var failureMessage = new GotSurveysMessage(this)
            {
                Message = ex.Message + (response == null ? string.Empty : response.Message),
                Success = false,
                Surveys = new List<Survey>(0)
            };

            _messenger.Publish(failureMessage);
        }

        /// <summary>
        /// Maps the returned survey DTOs to local Survey objects and passes the server's Success
        /// and Message through unchanged. Nothing is saved here. A mapping error becomes a failed
        /// GotSurveysMessage with an empty list.
        /// </summary>
        public void OnGotSurveysForClientAndAssessorSuccess(GetSurveysForClientAndAssessorResponse response)
        {
            try
            {
                var surveys = new List<Survey>(response.Surveys.Count());

                var message = new GotSurveysMessage(this)
                {
                    Success = response.Success,
                    Message = response.Message,
                    Surveys = Mapper.Map<List<Survey>>(response.Surveys)
                };

                _messenger.Publish(message);

            }
            catch (Exception ex)
            {
                _messenger.Publish(new GotSurveysMessage(this)
                {
                    Message = ex.Message,
                    Success = false,
                    Surveys = new List<Survey>()
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Posts the request, and the outcome arrives in OnSurveyCheckedInSuccess or
        /// OnSurveyCheckedInFailure. If the post throws synchronously, the sync flag is released
        /// and a failed SurveyCheckedIn message is published with CheckIn left at its default.
        /// </summary>
        private void CheckInToWebService(SurveyCheckInRequest request)
        {
            try
            {
                App.ServiceClient.PostAsync(request,
                                OnSurveyCheckedInSuccess,
                                OnSurveyCheckedInFailure);
            }
            catch (Exception ex)
            {
                CheckInLock.ServiceIsRunning = SyncType.NoSync;

                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.SurveyCheckedIn,
                    Message = ex.Message,
                    Success = false
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void OnSurveyCheckedInFailure(SurveyCheckInResponse response, Exception ex)
        {
            // strange authentication issue with serivce stack
            // it should be refreshing when the status code is unauthorised but it
            // somehow recycles the previously authenticated user when surpassing
            // certain odds.  Repeating the login will refresh the connection.

            if (_surveyCheckInErrorCount < 1 && _surveyCheckInRequest != null)
            {
                // The count is raised before the unauthorised test, so at most one retry happens
                // per request. A first failure that is not unauthorised, or any second failure,
                // falls through to the final report below, which resets the count.
                _surveyCheckInErrorCount++;

                if (ServiceStackAuthHelper.IsUnauthorised(ex))
                {
                    // AuthenticateSync blocks this callback until the login finishes, so the
                    // resend goes out with the refreshed session. The sync flag stays set during
                    // the retry.
                    _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                    CheckInToWebService(_surveyCheckInRequest);
                    return;
                }
            }

            // Reached on a non-unauthorised error or a second failure. The flag is released, the
            // counter is reset, and the server's message is preferred over the exception's when a
            // response exists. No DeletingLocalData message follows, so the waiting handler does
            // not run and local records keep their states.
            CheckInLock.ServiceIsRunning = SyncType.NoSync;
            _surveyCheckInErrorCount = 0;

            _messenger.Publish(new SurveyCheckInMessage(this)
            {
                Stage = CheckInStage.SurveyCheckedIn,
                Message = response == null ? ex.Message : response.Message,
                Success = false
            });
        }

        /// <summary>
        /// Hands the server's verdict to the subscribed completion handler by publishing
        /// DeletingLocalData. That handler, not this callback, cleans or deletes local data and
        /// releases the sync flag. Success and CheckIn are copied from the response, so a response
        /// with Success false makes the handler skip its writes but still release the flag.
        /// </summary>
        private void OnSurveyCheckedInSuccess(SurveyCheckInResponse response)
        {
            _surveyCheckInRequest = null;
            _surveyCheckInErrorCount = 0;

            _messenger.Publish(new SurveyCheckInMessage(this)
            {
                Stage = CheckInStage.DeletingLocalData,
                Message = response.Message,
                Success = response.Success,
                CheckIn = response.CheckIn
            });
        }

        /// <summary>
        /// Reports the failure-type stage as completed without success. The response and exception
        /// messages are joined with a space, and either may be null.
        /// </summary>
        public void OnGotFailureTypesFailure(FailureTypesResponse response, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.UpdatingFailureTypesCompleted,
                Success = false,
                Message = (response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message)
            });
        }

        /// <summary>
        /// Merges the server's lookup data into the local store, one block per collection, and
        /// skips a block when the server sent none. Each block matches incoming DTOs to stored
        /// rows, maps each DTO afresh, and sorts them into adds and updates; the mapped object, not
        /// the stored one, goes to the repository. Skill types match on SkillTypeId across all
        /// stored rows, failure and action types on Id among rows for response.ModuleIds, and both
        /// response types on Id. The completion message is published only after every block has
        /// run.
        /// </summary>
        public void OnGotFailureTypesSuccess(FailureTypesResponse response)
        {
            if (response.SkillTypes.Count() > 0)
            {
                var skillTypes = _skillTypeRepo.GetAll();

                var toAdd = new List<SkillType>();
                var toUpdate = new List<SkillType>();

                foreach (var dto in response.SkillTypes)
                {
                    var localData = skillTypes.Where(st => st.SkillTypeId == dto.SkillTypeId).FirstOrDefault();
                    var skillType = Mapper.Map<SkillType>(dto);

                    if (localData == null)
                    {
                        toAdd.Add(skillType);
                    }
                    else
                    {
                        toUpdate.Add(skillType);
                    }
                }

                _skillTypeRepo.AddMany(toAdd);
                _skillTypeRepo.UpdateMany(toUpdate);
            }

            if (response.FailureTypes.Count() > 0)
            {
                var failureTypes = _failureTypeRepo.GetAllByModuleIds(response.ModuleIds);

                var toAdd = new List<FailureType>();
                var toUpdate = new List<FailureType>();

                foreach (var dto in response.FailureTypes)
                {
                    var localData = failureTypes.Where(at => at.Id == dto.FailureTypeId).FirstOrDefault();
                    var failureType = Mapper.Map<FailureType>(dto);

                    if (localData == null)
                    {
                        toAdd.Add(failureType);
                    }
                    else
                    {
                        toUpdate.Add(failureType);
                    }
                }

                _failureTypeRepo.AddMany(toAdd);
                _failureTypeRepo.UpdateMany(toUpdate);
            }

            if (response.ActionTypes.Count() > 0)
            {
                var actionTypes = _actionTypeRepo.GetAllByModuleIds(response.ModuleIds);

                var toAdd = new List<ActionType>();
                var toUpdate = new List<ActionType>();
                var toDelete = new List<ActionType>();

                // Active state decides what happens to each action type. An unknown active type is
                // added and an unknown inactive one is ignored; a known active type is updated and
                // a known inactive one is deleted. For example, with stored Ids 3 and 5 and
                // incoming 3 active, 5 inactive, 9 active and 11 inactive, 3 is updated, 5
                // deleted, 9 added and 11 dropped.
                foreach (var dto in response.ActionTypes)
                {
                    var localData = actionTypes.Where(at => at.Id == dto.ActionTypeId).FirstOrDefault();
                    var actionType = Mapper.Map<ActionType>(dto);

                    if (localData == null)
                    {
                        if (dto.IsActive) { toAdd.Add(actionType); }
                    }
                    else if (dto.IsActive)
                    {
                        toUpdate.Add(actionType);
                    }
                    else
                    {
                        toDelete.Add(actionType);
                    }
                }

                _actionTypeRepo.AddMany(toAdd);
                _actionTypeRepo.UpdateMany(toUpdate);
                _actionTypeRepo.DeleteMany(toDelete);
            }

            if (response.TaskOffsets.Count() > 0)
            {
                var priorityOffsets = _priorityOffsetRepo.GetAllByModuleIds(response.ModuleIds);

                var toAdd = new List<PriorityOffset>();
                var toUpdate = new List<PriorityOffset>();

                foreach (var dto in response.TaskOffsets)
                {
                    // Priority offsets are not matched by Id. A stored row is the same one when
                    // both ModuleId and Severity agree, so an incoming offset with the same pair
                    // updates that row rather than adding another.
                    var localData = priorityOffsets.Where(off => off.ModuleId == dto.ModuleId && off.Severity == dto.Severity).FirstOrDefault();
                    var priorityOffset = Mapper.Map<PriorityOffset>(dto);

                    if (localData == null)
                    {
                        toAdd.Add(priorityOffset);
                    }
                    else
                    {
                        toUpdate.Add(priorityOffset);
                    }
                }

                _priorityOffsetRepo.AddMany(toAdd);
                _priorityOffsetRepo.UpdateMany(toUpdate);
            }

            if (response.SurveyDataTypeResponses.Count() > 0)
            {
                var surveyDataTypeResponses = _surveyDataTypeResponseRepo.GetAll();

                var toAdd = new List<SurveyDataTypeResponse>();
                var toUpdate = new List<SurveyDataTypeResponse>();

                foreach (var dto in response.SurveyDataTypeResponses)
                {
                    var localData = surveyDataTypeResponses.Where(sdtr => sdtr.Id == dto.Id).FirstOrDefault();
                    var surveyDataTypeResponse = Mapper.Map<SurveyDataTypeResponse>(dto);

                    if (localData == null)
                    {
                        toAdd.Add(surveyDataTypeResponse);
                    }
                    else
                    {
                        toUpdate.Add(surveyDataTypeResponse);
                    }
                }

                _surveyDataTypeResponseRepo.AddMany(toAdd);
                _surveyDataTypeResponseRepo.UpdateMany(toUpdate);
            }

            if (response.LocationDataTypeResponses.Count() > 0)
            {
                var locationDataTypeResponses = _locationDataTypeResponseRepo.GetAll();

                var toAdd = new List<LocationDataTypeResponse>();
                var toUpdate = new List<LocationDataTypeResponse>();

                foreach (var dto in response.LocationDataTypeResponses)
                {
                    var localData = locationDataTypeResponses.Where(sdtr => sdtr.Id == dto.Id).FirstOrDefault();
                    var locationDataTypeResponse = Mapper.Map<LocationDataTypeResponse>(dto);

                    if (localData == null)
                    {
                        toAdd.Add(locationDataTypeResponse);
                    }
                    else
                    {
                        toUpdate.Add(locationDataTypeResponse);
                    }
                }

                _locationDataTypeResponseRepo.AddMany(toAdd);
                _locationDataTypeResponseRepo.UpdateMany(toUpdate);
            }

            // Success is set to true here whatever response.Success says, unlike in the
            // assessment-type callback.
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.UpdatingFailureTypesCompleted,
                Success = true,
                Message = response.Message
            });
        }

        /// <summary>
        /// Uses the same message shape as the failure-type failure callback, for the
        /// assessment-type stage.
        /// </summary>
        public void OnGotAssessmentTypesFailure(AssessmentTypeResponse response, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.UpdatingAssessmentTypesCompleted,
                Success = false,
                Message = (response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message)
            });
        }

        /// <summary>
        /// Merges assessment types with the same active-state rules as action types. New active
        /// rows are added through AddAssessmentTypes, known active ones are updated, known inactive
        /// ones are deleted, and new inactive ones are ignored. Stored rows are read only for
        /// response.ModuleIds. The completion message carries the server's Success and Message, and
        /// any exception during the merge is reported as a failed completion instead.
        /// </summary>
        public void OnGotAssessmentTypesSuccess(AssessmentTypeResponse response)
        {
            try
            {
                if (response.AssessmentTypes.Count() > 0)
                {
                    var assessmentTypes = _atRepo.GetAllByModuleIds(response.ModuleIds);

                    var toAdd = new List<AssessmentType>();
                    var toUpdate = new List<AssessmentType>();
                    var toDelete = new List<AssessmentType>();

                    foreach (var dto in response.AssessmentTypes)
                    {
                        var localData = assessmentTypes.Where(at => at.Id == dto.Id).FirstOrDefault();
                        var assessmentType = Mapper.Map<AssessmentType>(dto);

                        if (localData == null)
                        {
                            if (dto.IsActive) { toAdd.Add(assessmentType); }
                        }
                        else if (dto.IsActive)
                        {
                            toUpdate.Add(assessmentType);
                        }
                        else
                        {
                            toDelete.Add(assessmentType);
                        }
                    }

                    _atRepo.AddAssessmentTypes(toAdd);
                    _atRepo.UpdateMany(toUpdate);
                    _atRepo.DeleteMany(toDelete);
                }

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingAssessmentTypesCompleted,
                    Success = response.Success,
                    Message = response.Message
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingAssessmentTypesCompleted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        public void OnGotTableColumnsFailure(AssessmentTableColumnResponse response, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.UpdatingTableTypesCompleted,
                Success = false,
                Message = (response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message)
            });
        }

        /// <summary>
        /// Merges assessment table columns for response.AssessmentTypeIds. Unlike the type merges,
        /// an unknown column is added whatever its IsActive value; only known columns are updated
        /// or deleted according to it. A null or empty Columns collection skips the merge but still
        /// publishes completion.
        /// </summary>
        public void OnGotTableColumnsSuccess(AssessmentTableColumnResponse response)
        {
            try
            {
                if ((response.Columns != null) && (response.Columns.Count() > 0))
                {
                    var columns = _columnRepo.GetAllByAssessmentTypeIds(response.AssessmentTypeIds);

                    var toAdd = new List<AssessmentTableColumn>();
                    var toUpdate = new List<AssessmentTableColumn>();
                    var toDelete = new List<AssessmentTableColumn>();

                    foreach (var dto in response.Columns)
                    {
                        var localData = columns.Where(at => at.Id == dto.Id).FirstOrDefault();
                        var column = Mapper.Map<AssessmentTableColumn>(dto);

                        if (localData == null)
                        {
                            toAdd.Add(column);
                        }
                        else if (dto.IsActive)
                        {
                            toUpdate.Add(column);
                        }
                        else
                        {
                            toDelete.Add(column);
                        }
                    }

                    _columnRepo.AddAssessmentTableColumns(toAdd);
                    _columnRepo.UpdateMany(toUpdate);
                    _columnRepo.DeleteMany(toDelete);
                }

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingTableTypesCompleted,
                    Success = response.Success,
                    Message = response.Message
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingAssessmentTypesCompleted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Requests table-column changes for table-style assessment types in the given modules. It
        /// sends the id and LastUpdated of each locally stored column for those types, plus the
        /// type ids themselves. OnGotTableColumnsSuccess merges the reply, and a local failure
        /// before the post is reported as a failed UpdatingTableTypesStarted stage.
        /// </summary>
        public void RefreshAssessmentTables(IEnumerable<int> moduleIds)
        {
            // Only assessment types with question type ids 7, 8 or 14 (the tables) have table columns requested.
            var questionTypeIds = new[] { 7, 8, 14 };

            try
            {
                var assessmentTypes = _atRepo.GetAllByModuleIdsAndQuestionTypeId(moduleIds, questionTypeIds);
                var columns = _columnRepo.GetAllByAssessmentTypeIds(assessmentTypes.Select(at => at.Id));

                App.ServiceClient.PostAsync(new AssessmentTableColumnRequest
                {
                    Columns = columns.Select(c => new IdAndLastUpdatedDTO { Id = c.Id, LastUpdated = c.LastUpdated }).ToArray(),
                    AssessmentTypeIds = assessmentTypes.Select(at => at.Id).ToArray()
                },
                OnGotTableColumnsSuccess,
                OnGotTableColumnsFailure);
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingTableTypesStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sends the module ids together with the id and LastUpdated of each stored assessment type
        /// in them, and lets OnGotAssessmentTypesSuccess merge the reply. Errors raised before the
        /// post call returns, such as a failing local read, are reported against the Started stage.
        /// Server failures arrive as the Completed stage.
        /// </summary>
        public void RefreshAssessmnetTypesForModules(IEnumerable<int> moduleIds)
        {
            try
            {
                var assessmentTypes = _atRepo.GetAllByModuleIds(moduleIds);

                App.ServiceClient.PostAsync(new AssessmentTypesRequest
                {
                    ModuleIds = moduleIds.ToArray(),
                    Types = assessmentTypes.Select(at => new IdAndLastUpdatedDTO { Id = at.Id, LastUpdated = at.LastUpdated }).ToArray()
                },
                OnGotAssessmentTypesSuccess,
                OnGotAssessmentTypesFailure);
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingAssessmentTypesStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds one request that covers several lookup sets. It sends id and LastUpdated pairs
        /// for stored action and failure types, but only the latest update time for skill types and
        /// for the two data-type response tables. useNL is passed through unchanged, and
        /// OnGotFailureTypesSuccess merges the reply.
        /// </summary>
        public void RefreshFailureTypesForModules(IEnumerable<int> moduleIds, bool useNL)
        {
            try
            {
                var actionTypesArray = _actionTypeRepo
                                        .GetAllByModuleIds(moduleIds)
                                        .Select(at => new IdAndLastUpdatedDTO { Id = at.Id, LastUpdated = at.LastUpdated })
                                        .ToArray();

                var failureTypesArray = _failureTypeRepo
                                        .GetAllByModuleIds(moduleIds)
                                        .Select(at => new IdAndLastUpdatedDTO { Id = at.Id, LastUpdated = at.LastUpdated })
                                        .ToArray();

                var request = new FailureTypesRequest
                {
                    ModuleIds = moduleIds.ToArray(),
                    ActionTypes = actionTypesArray,
                    FailureTypes = failureTypesArray,
                    LastSkillTypeUpdate = _skillTypeRepo.GetMaxLastUpdate(),
                    LastSurveyDataTypeResponseUpdate = _surveyDataTypeResponseRepo.GetSurveyDataTypeResponseMaxLastUpdate(),
                    LastLocationDataTypeResponseUpdate = _locationDataTypeResponseRepo.GetLocationDataTypeResponseMaxLastUpdate(),
                    UseNL = useNL
                };

                App.ServiceClient.PostAsync(
                    request,
                    OnGotFailureTypesSuccess,
                    OnGotFailureTypesFailure);
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.UpdatingFailureTypesStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Reports the download stage as completed without success, joining the response and
        /// exception messages with a space.
        /// </summary>
        public void OnDownLoadSurveysFailure(DownloadSurveysResponse response, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.DownLoadSurveyDataCompleted,
                Success = false,
                Message = (response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message)
            });
        }

        /// <summary>
        /// Publishes the download result and, only on success, a SurveysDataDownloadedMessage
        /// carrying the whole response. Nothing is written to the local store here;
        /// SaveDownloadedSurveys is a separate method.
        /// </summary>
        public void OnDownLoadSurveysSuccess(DownloadSurveysResponse response)
        {
            try
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataCompleted,
                    Success = response.Success,
                    Message = response.Message
                });

                if (response.Success)
                {
                    _messenger.Publish(new SurveysDataDownloadedMessage(this)
                    {
                        SurveysData = response
                    });
                }
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataCompleted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Requests full data for the given surveys and tells the server which locations are
        /// already held, by LocationId and LastUpdated. LocationId is nullable and read with
        /// .Value, so a location without one throws inside the initializer before the post. That
        /// error is reported as a failed DownLoadSurveyDataStarted message.
        /// </summary>
        public void DownLoadSurveys(IEnumerable<int> surveyIds, IEnumerable<Location> existingLocations)
        {
            try
            {
                App.ServiceClient.PostAsync(new DownloadSurveysRequest
                {
                    Device = Mapper.Map<DeviceDTO>(App.Device),
                    SurveyIds = surveyIds.ToArray(),
                    ExistingLocations = existingLocations.Select(l => new IdAndLastUpdatedDTO { Id = l.LocationId.Value, LastUpdated = l.LastUpdated }).ToArray()
                },
                OnDownLoadSurveysSuccess,
                OnDownLoadSurveysFailure);

                // Published after PostAsync returns, so this start message is sent only when the
                // post call itself did not throw.
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataStarted,
                    Success = true,
                    Message = string.Empty
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Works like the overload above, but posts a DownloadSurveysByBuildingsRequest that also
        /// carries buildingIds. It shares the same callbacks and messages.
        /// </summary>
        public void DownLoadSurveys(IEnumerable<int> surveyIds, IEnumerable<Location> existingLocations, IEnumerable<int> buildingIds)
        {
            try
            {
                App.ServiceClient.PostAsync(new DownloadSurveysByBuildingsRequest
                {
                    Device = Mapper.Map<DeviceDTO>(App.Device),
                    SurveyIds = surveyIds.ToArray(),
                    BuildingIds = buildingIds.ToArray(),
                    ExistingLocations = existingLocations.Select(l => new IdAndLastUpdatedDTO { Id = l.LocationId.Value, LastUpdated = l.LastUpdated }).ToArray()
                },
                OnDownLoadSurveysSuccess,
                OnDownLoadSurveysFailure);

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataStarted,
                    Success = true,
                    Message = string.Empty
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.DownLoadSurveyDataStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks the server to lock the given surveys for this device. The Started message follows a
        /// post call that did not throw. The Completed messages come from OnSurveysLockedSuccess or
        /// OnSurveysLockedFailure.
        /// </summary>
        public void LockSurveys(IEnumerable<int> surveyIds)
        {
            try
            {
                App.ServiceClient.PostAsync(new LockSurveysRequest
                {
                    Device = Mapper.Map<DeviceDTO>(App.Device),
                    SurveyIds = surveyIds.ToArray()
                },
                OnSurveysLockedSuccess,
                OnSurveysLockedFailure);

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.LockingSurveyStarted,
                    Success = true,
                    Message = string.Empty
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.LockingSurveyStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Building-scoped form of LockSurveys. It posts a LockSurveysByBuildingRequest with both
        /// id lists to the same callbacks.
        /// </summary>
        public void LockSurveys(IEnumerable<int> surveyIds, IEnumerable<int> buildingIds)
        {
            try
            {
                App.ServiceClient.PostAsync(new LockSurveysByBuildingRequest
                {
                    Device = Mapper.Map<DeviceDTO>(App.Device),
                    BuildingIds = buildingIds.ToArray(),
                    SurveyIds = surveyIds.ToArray()
                },
                OnSurveysLockedSuccess,
                OnSurveysLockedFailure);

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.LockingSurveyStarted,
                    Success = true,
                    Message = string.Empty
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.LockingSurveyStarted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// A transport failure reports only the exception's message; the response object is not
        /// read.
        /// </summary>
        private void OnSurveysLockedFailure(LockSurveysResponse obj, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.LockingSurveyCompleted,
                Success = false,
                Message = ex.Message
            });
        }

        /// <summary>
        /// A response that arrives with Success false is still treated as a failure: the server's
        /// message is published and the method stops. On success, LockingSurveyCompleted is
        /// followed by CheckoutStage.Completed, so locking is the final checkout stage.
        /// </summary>
        private void OnSurveysLockedSuccess(LockSurveysResponse obj)
        {
            if (!obj.Success)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.LockingSurveyCompleted,
                    Success = false,
                    Message = obj.Message
                });

                return;
            }

            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.LockingSurveyCompleted,
                Success = true,
                Message = string.Empty
            });

            _messenger.Publish(new SurveyCheckoutMessage(this)
            {
                Stage = CheckoutStage.Completed,
                Success = true,
                Message = string.Empty
            });
        }

        /// <summary>
        /// Writes downloaded survey data to the local store between the SavingSurveyDataStarted and
        /// SavingSurveyDataCompleted messages, then renumbers table-data rows. Any exception,
        /// whether from the save or from the renumbering, is reported as a failed completion.
        /// </summary>
        public void SaveDownloadedSurveys(SurveyAllData surveyAllData)
        {
            try
            {
                SetLocationsForSurveysWithNone(surveyAllData);

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.SavingSurveyDataStarted,
                    Success = true,
                    Message = string.Empty
                });

                _repo.SaveDownloadedSurveys(surveyAllData);

                // Renumbering follows the bulk save. Any cell it changes is written again through
                // _tdRepo.Update with RecordState set to Dirty.
                RecalculateRowNumbers(surveyAllData.TableData);

                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.SavingSurveyDataCompleted,
                    Success = true,
                    Message = string.Empty
                });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this)
                {
                    Stage = CheckoutStage.SavingSurveyDataCompleted,
                    Success = false,
                    Message = ex.Message
                });

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        protected void SetLocationsForSurveysWithNone(SurveyAllData surveyAllData)
        {
            var locationsToUpdate = new List<Location>();

            foreach (var survey in surveyAllData.Surveys)
            {
                if (survey.DisciplineId == 1 || survey.DisciplineId == 2)
                {
                    foreach (var location in surveyAllData.Locations)
                    {
                        if (location.SurveyId == survey.Id)
                        {
                            locationsToUpdate.Add(location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the shared flag directly, without the busy check that SyncAll performs through
        /// CheckIfSyncInProgress.
        /// </summary>
        public void SetSyncInProgress(SyncType syncType)
        {
            CheckInLock.ServiceIsRunning = syncType;
        }

        /// <summary>
        /// Makes sure each failure's parent assessment travels with it in a sync. A parent that is
        /// Clean, and so was not picked up by record state, is marked Dirty in memory and appended.
        /// The change is not saved here; SetUpSyncComplete later sets it Clean and stores it.
        /// Contains relies on the Assessment type's equality to spot a parent already appended for
        /// an earlier failure.
        /// </summary>
        public void AddLinkedAssessmentsForFailures(List<Failure> failures, List<Assessment> assessments)
        {
            Assessment assessment;
            foreach (Failure f in failures)
            {
                assessment = _assessmentRepo.GetByGuid(f.AssessmentGuid);
                if (assessment != null && !assessments.Contains(assessment) && assessment.RecordState == RecordState.Clean)
                {
                    assessment.RecordState = RecordState.Dirty;
                    assessments.Add(assessment);
                }
                assessment = null;
            }
        }


        /// <summary>
        /// Runs one sync pass over every locally changed record. The steps run in order: busy check
        /// and lock, app-state check, gathering records, adding failure parents, capping images for
        /// automatic syncs, reading document files, and the empty-pass check. Only after all of
        /// these is the completion handler subscribed and the request sent. Every early return
        /// after the lock is taken sets the flag back to NoSync; otherwise the completion handler
        /// or a failure callback does.
        /// </summary>
        public void SyncAll(SyncType syncType)
        {
            if (CheckIfSyncInProgress(syncType))
            {
                return;
            }

            CheckInLock.ServiceIsRunning = syncType;

            // Without a device, a user or a service client the request cannot be built, so the
            // lock is released and the pass ends.
            if (App.Device == null || App.CurrentUser == null || App.ServiceClient == null)
            {
                if (syncType != SyncType.AutomaticSync) //only going to try and sync again for automatic syncs
                {
                    _messenger.Publish(new SurveyCheckInMessage(this)
                    {
                        Stage = CheckInStage.SurveyCheckedIn,
                        Success = false,
                        Message = App.GetAppState() + "\n\rThere has been a fatal error.  Please restart the app.",
                        CheckIn = false
                    });
                }

                CheckInLock.ServiceIsRunning = SyncType.NoSync;
                return;
            }

            // New, Dirty and Deleted are the states gathered for sending. Clean rows are left out,
            // except for surveys, which are all sent, and for parents added on behalf of failures.
            var recordStates = new[] { RecordState.New, RecordState.Dirty, RecordState.Deleted };

            var device = new DeviceDTO
            {
                Id = App.Device.Id,
                UniqueDeviceID = App.Device.UniqueDeviceID,
                BuildNumber = App.Device.BuildNumber,
                DeviceName = App.Device.DeviceName,
                CurrentUserId = App.CurrentUser.Id
            };

            // Every stored survey goes into the request whatever its state. dirtyLocations counts
            // the Dirty surveys among them and is the only survey test in the empty-pass check
            // below, so surveys alone start a sync only when one of them is Dirty.
            var surveys = GetAll().ToList();
            var dirtyLocations = surveys.Count(l => l.RecordState == RecordState.Dirty);

            var locations = _locationRepo.GetAllByRecordStates(recordStates);
            var assessments = _assessmentRepo.GetAllByRecordStates(recordStates);
            var assets = _assetRepo.GetAllByRecordStates(recordStates);
            var assAssigns = _assetAssAssignRepo.GetAllByRecordStates(recordStates);
            // Deleted asset assessment assigns are also part of assAssigns, so they appear in both
            // AssetAssessmentAssigns and AssetAssessmentAssignsToDelete.
            var deleteAssAssigns = _assetAssAssignRepo.GetAllByRecordStates(new[] { RecordState.Deleted });
            var tableData = _tdRepo.GetAllByRecordStates(recordStates);
            var galleryAssigns = _galleryAssignsRepo.GetAllByRecordStates(recordStates);
            var documents = _docRepo.GetAllByRecordStates(recordStates);
            var failures = _failureRepo.GetAllByRecordStates(recordStates);
            var correctives = _correctiveRepo.GetAllByRecordStates(recordStates);
            var surveyData = _surveyDataRepo.GetAllByRecordStates(recordStates);
            var locationData = _locationDataRepo.GetAllByRecordStates(recordStates);
            var assessmenthDocAssigns = _assessmentDocAssignRepo.GetAllByRecordStates(recordStates);

            AddLinkedAssessmentsForFailures(failures, assessments);

            if (syncType == SyncType.AutomaticSync)
            {
                // Automatic syncs send at most five image assignments per pass. The lists are
                // replaced through ref, so the trimmed sets feed both the request and the
                // completion handler, and the rest stay in a changed state for later passes.
                RestrictNumberOfImages(5, ref documents, ref galleryAssigns, ref assessmenthDocAssigns, recordStates);
            }

            var documentsToCheckIn = new List<DocumentDTO>();

            // Dirty documents are sent as metadata only, marked by the FileName value below. New
            // or Deleted documents have their bytes read from FilePath. A non-Dirty document with
            // a null FilePath is left out. A read error drops only that document, and the sync
            // goes on.
            foreach (var doc in documents)
            {
                var docDTO = Mapper.Map<DocumentDTO>(doc);

                try
                {
                    if (doc.RecordState == RecordState.Dirty)
                    {
                        docDTO.FileName = "!UPDATE-ONLY!";
                        documentsToCheckIn.Add(docDTO);
                    }
                    else if (doc.FilePath != null)
                    {
                        // The whole file is read into memory and carried in the request.
                        docDTO.DocumentData = File.ReadAllBytes(doc.FilePath);
                        documentsToCheckIn.Add(docDTO);
                    }
                }
                catch (Exception ex)
                {
                    // Automatic syncs stay quiet here. Manual ones get a Warning stage with
                    // Success true, so the user is told while the pass continues.
                    if (syncType != SyncType.AutomaticSync)
                    {
                        _messenger.Publish(new SurveyCheckInMessage(this)
                        {
                            Stage = CheckInStage.Warning,
                            Success = true,
                            Message = ex.Message,
                            CheckIn = false
                        });
                    }

                    Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                }
            }

            // CheckIn false marks this request as a sync. The handler from SetUpSyncComplete acts
            // on the reply, and locally it deletes only certain records that are in Deleted state.
            var request = new SurveyCheckInRequest
            {
                Device = device,
                Surveys = Mapper.Map<SurveyDTO[]>(surveys),
                Locations = Mapper.Map<LocationDTO[]>(locations),
                Assessments = Mapper.Map<AssessmentDTO[]>(assessments),
                Assets = Mapper.Map<AssetDTO[]>(assets),
                AssetAssessmentAssigns = Mapper.Map<AssetAssessmentAssignDTO[]>(assAssigns),
                AssetAssessmentAssignsToDelete = Mapper.Map<AssetAssessmentAssignDTO[]>(deleteAssAssigns),
                TableData = Mapper.Map<AssessmentTableDataDTO[]>(tableData),
                GalleryAssigns = Mapper.Map<SurveyGalleryDocumentAssignDTO[]>(galleryAssigns),
                Documents = documentsToCheckIn.ToArray(),
                Failures = Mapper.Map<FailureDTO[]>(failures),
                Correctives = Mapper.Map<CorrectiveTaskDTO[]>(correctives),
                SurveyData = Mapper.Map<SurveyDataDTO[]>(surveyData),
                LocationData = Mapper.Map<LocationDataDTO[]>(locationData),
                AssessmentDocAssigns = Mapper.Map<AssessmentDocumentAssignDTO[]>(assessmenthDocAssigns),
                CheckIn = false
            };

            // The pass counts as empty when no survey is Dirty and every other gathered set has no
            // entries after image capping and file reading. Documents are counted after reading,
            // so a pass whose only documents failed to load counts as empty.
            if (dirtyLocations == 0 && request.Locations.Count() == 0
                && request.Assessments.Count() == 0
                && request.Assets.Count() == 0
                && request.AssetAssessmentAssigns.Count() == 0
                && request.AssetAssessmentAssignsToDelete.Count() == 0
                && request.TableData.Count() == 0
                && request.GalleryAssigns.Count() == 0
                && request.Documents.Count() == 0
                && request.Failures.Count() == 0
                && request.Correctives.Count() == 0
                && request.AssessmentDocAssigns.Count() == 0
                && request.SurveyData.Count() == 0
                && request.LocationData.Count() == 0)
            {
                if (syncType != SyncType.AutomaticSync) //dont bother showing anything for something that will be auto synced in background
                {
                    _messenger.Publish(new SurveyCheckInMessage(this)
                    {
                        Stage = CheckInStage.NothingToSync,
                        Success = false,
                        Message = "Nothing to sync!",
                        CheckIn = false
                    });
                }

                // The lock is released here because no callback or handler will run for this pass.
                CheckInLock.ServiceIsRunning = SyncType.NoSync;
                return;
            }

            // The completion handler is subscribed before the request is sent. This ensures the
            // DeletingLocalData message from a fast response cannot arrive with no listener. Only
            // the documents sent are cleaned; a skipped one keeps its state for a later sync.
            SetUpSyncComplete(new SurveyAllData(surveys, locations, assessments, tableData, assAssigns,
                                                assets, galleryAssigns, documents.Where(d => documentsToCheckIn.Any(c => c.Guid == d.Guid)).ToList(), failures, correctives, surveyData,
                                                assessmenthDocAssigns, locationData));

            CheckIn(request);
        }

        /// <summary>
        /// Caps the images in one pass at maxImageCount. Slots are filled with gallery assigns
        /// first and assessment-document assigns after, and documents is rebuilt from the kept
        /// assigns whose document is in one of recordStates. For example, with a cap of 5, 3
        /// gallery assigns and 4 assessment assigns keep 3 plus 2. With 6 gallery assigns, 5 are
        /// kept and no assessment assigns.
        /// </summary>
        private void RestrictNumberOfImages(int maxImageCount,
                                            ref List<Document> documents,
                                            ref List<SurveyGalleryDocumentAssign> galleryAssigns,
                                            ref List<AssessmentDocumentAssign> assDocAssigns,
                                            RecordState[] recordStates)
        {
            // The test is strict, so a total exactly equal to the cap still takes the rebuild
            // path. On that path, documents not referenced by any kept assign, and Clean documents
            // behind kept assigns, are left out of the pass.
            if (galleryAssigns.Count + assDocAssigns.Count < maxImageCount)
            {
                return;
            }

            documents = new List<Document>();

            galleryAssigns = galleryAssigns.Take(maxImageCount).ToList();

            if (galleryAssigns.Count == maxImageCount)
            {
                assDocAssigns = new List<AssessmentDocumentAssign>();
            }
            else
            {
                assDocAssigns = assDocAssigns.Take(maxImageCount - galleryAssigns.Count).ToList();
            }

            foreach (var assign in galleryAssigns)
            {
                var doc = _docRepo.FindByGuid(assign.DocumentGuid);
                if (doc != null && recordStates.Contains(doc.RecordState))
                {
                    documents.Add(doc);
                }
            }

            foreach (var assign in assDocAssigns)
            {
                var doc = _docRepo.FindByGuid(assign.DocumentGuid);
                if (doc != null && recordStates.Contains(doc.RecordState))
                {
                    documents.Add(doc);
                }
            }
        }

        /// <summary>
        /// Returns true when any sync holds the flag, which tells the caller to stop. Only manual
        /// attempts are told, through a Busy message whose CheckIn flag says whether the running
        /// job is a manual check-in. Automatic attempts are turned away silently.
        /// </summary>
        public bool CheckIfSyncInProgress(SyncType syncTypeAttempt)
        {
            var syncTypeCurrent = CheckInLock.ServiceIsRunning;

            if (syncTypeCurrent == SyncType.NoSync)
            {
                return false;
            }

            if (syncTypeAttempt == SyncType.ManualCheckIn || syncTypeAttempt == SyncType.ManualSync)
            {
                _messenger.Publish(new SurveyCheckInMessage(this)
                {
                    Stage = CheckInStage.Busy,
                    Success = true,
                    Message = string.Empty,
                    CheckIn = syncTypeCurrent == SyncType.ManualCheckIn
                });
            }

            return true;
        }

        /// <summary>
        /// Subscribes the handler that finishes a sync once the server accepts it, replacing any
        /// earlier subscription. It acts only on a DeletingLocalData message with CheckIn false, on
        /// a thread-pool thread. It works on the same objects SyncAll gathered, so their in-memory
        /// states are what get written. It runs once: the flag is released and the subscription is
        /// dropped even when the server or a local write fails.
        /// </summary>
        public void SetUpSyncComplete(SurveyAllData surveyAllData)
        {
            UnsubscribeToken();
            _surveyCheckInMessageToken = _messenger.SubscribeOnThreadPoolThread<SurveyCheckInMessage>((message) =>
            {
                if (message.Stage == CheckInStage.DeletingLocalData && !message.CheckIn)
                {
                    if (message.Success)
                    {
                        try
                        {
                            // Surveys are written one at a time and always set Clean, including
                            // those that had not changed.
                            foreach (var sur in surveyAllData.Surveys)
                            {
                                sur.RecordState = RecordState.Clean;
                                _repo.UpdateOne(sur);
                            }

                            // Locations, assessments, assets and table data are set Clean whatever
                            // their state, and they have no delete step.
                            foreach (var l in surveyAllData.Locations)
                            {
                                l.RecordState = RecordState.Clean;
                            }

                            _locationRepo.UpdateMany(surveyAllData.Locations);

                            foreach (var a in surveyAllData.Assessments)
                            {
                                a.RecordState = RecordState.Clean;
                            }

                            _assessmentRepo.UpdateMany(surveyAllData.Assessments);

                            foreach (var a in surveyAllData.Assets)
                            {
                                a.RecordState = RecordState.Clean;
                            }

                            _assetRepo.UpdateMany(surveyAllData.Assets);

                            foreach (var asa in surveyAllData.AstAssAssigns)
                            {
                                if (asa.RecordState != RecordState.Deleted)
                                {
                                    asa.RecordState = RecordState.Clean;
                                }
                            }

                            _assetAssAssignRepo.UpdateMany(surveyAllData.AstAssAssigns);
                            // Deleted asset assessment assigns keep their state above, so this
                            // filter finds them and removes them locally.
                            _assetAssAssignRepo.DeleteMany(surveyAllData.AstAssAssigns.Where(g => g.RecordState == RecordState.Deleted));

                            foreach (var atd in surveyAllData.TableData)
                            {
                                atd.RecordState = RecordState.Clean;
                            }

                            _tdRepo.UpdateMany(surveyAllData.TableData);

                            // Uses the same pattern as the asset assessment assigns above: Deleted
                            // rows keep their state through the update and are then removed.
                            foreach (var sgda in surveyAllData.GalleryAssigns)
                            {
                                if (sgda.RecordState != RecordState.Deleted)
                                {
                                    sgda.RecordState = RecordState.Clean;
                                }
                            }

                            _galleryAssignsRepo.UpdateMany(surveyAllData.GalleryAssigns);
                            _galleryAssignsRepo.DeleteMany(surveyAllData.GalleryAssigns.Where(g => g.RecordState == RecordState.Deleted));

                            foreach (var d in surveyAllData.Documents)
                            {
                                if (d.RecordState != RecordState.Deleted)
                                {
                                    d.RecordState = RecordState.Clean;
                                }
                            }

                            _docRepo.UpdateMany(surveyAllData.Documents);
                            _docRepo.DeleteMany(surveyAllData.Documents.Where(g => g.RecordState == RecordState.Deleted));

                            // Synced is set on every failure, Deleted ones included, before the
                            // update and delete.
                            foreach (var f in surveyAllData.Failures)
                            {
                                f.Synced = true;
                                if (f.RecordState != RecordState.Deleted)
                                {
                                    f.RecordState = RecordState.Clean;
                                }
                            }

                            _failureRepo.UpdateMany(surveyAllData.Failures);
                            _failureRepo.DeleteMany(surveyAllData.Failures.Where(g => g.RecordState == RecordState.Deleted));

                            foreach (var c in surveyAllData.Correctives)
                            {
                                c.Synced = true;
                                if (c.RecordState != RecordState.Deleted)
                                {
                                    c.RecordState = RecordState.Clean;
                                }
                            }

                            _correctiveRepo.UpdateMany(surveyAllData.Correctives);
                            _correctiveRepo.DeleteMany(surveyAllData.Correctives.Where(g => g.RecordState == RecordState.Deleted));

                            // Survey data and location data rows in Deleted state keep that state
                            // and are updated, but they have no delete step here.
                            foreach (var sd in surveyAllData.SurveyData)
                            {
                                if (sd.RecordState != RecordState.Deleted)
                                {
                                    sd.RecordState = RecordState.Clean;
                                }
                            }

                            _surveyDataRepo.UpdateMany(surveyAllData.SurveyData);

                            foreach (var adda in surveyAllData.AssessmentDocAssigns)
                            {
                                if (adda.RecordState != RecordState.Deleted)
                                {
                                    adda.RecordState = RecordState.Clean;
                                }
                            }

                            _assessmentDocAssignRepo.UpdateMany(surveyAllData.AssessmentDocAssigns);
                            _assessmentDocAssignRepo.DeleteMany(surveyAllData.AssessmentDocAssigns.Where(g => g.RecordState == RecordState.Deleted));

                            foreach (var ld in surveyAllData.LocationData)
                            {
                                if (ld.RecordState != RecordState.Deleted)
                                {
                                    ld.RecordState = RecordState.Clean;
                                }
                            }

                            _locationDataRepo.UpdateMany(surveyAllData.LocationData);

                            // Signals the end of the sync to listeners. Its stage is not
                            // DeletingLocalData, so it does not re-enter either handler.
                            _messenger.Publish(new SurveyCheckInMessage(this)
                            {
                                Stage = CheckInStage.SurveyCheckedIn,
                                Success = true,
                                Message = string.Empty
                            });
                        }
                        catch (Exception ex)
                        {
                            _messenger.Publish(new SurveyCheckInMessage(this)
                            {
                                Stage = CheckInStage.SurveyCheckedIn,
                                Success = false,
                                Message = ex.Message
                            });

                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    }

                    // Runs whether or not the server reported success and whether or not the
                    // writes above threw.
                    CheckInLock.ServiceIsRunning = SyncType.NoSync;
                    _messenger.Unsubscribe<SurveyCheckInMessage>(_surveyCheckInMessageToken);
                    _surveyCheckInMessageToken = null;
                }
            });
        }

        public int UpdateOne(Survey survey)
        {
            return _repo.UpdateOne(survey);
        }

        public void DeleteSurveyData(int surveyId)
        {
            _repo.DeleteSurveyData(surveyId);
        }

        /// <summary>
        /// Flags each incoming survey whose site is already taken. A survey clashes if another
        /// incoming survey with a different Id shares its SiteGuid, or if any stored survey has
        /// that SiteGuid; the stored check does not compare Ids. For example, incoming surveys 1
        /// and 2 on site A clash with each other. Incoming survey 3 on site B clashes if any stored
        /// survey is on B, even one with Id 3.
        /// </summary>
        public List<SurveyAndSiteViewModel> CheckForClashingSites(IEnumerable<SurveyAndSiteViewModel> surveys)
        {
            var allSurveysFromDbAndDownloadingList = GetAll().ToList();

            var clashingSites = new List<SurveyAndSiteViewModel>();

            foreach (var survey in surveys)
            {
                if (surveys.Where(s => s.SiteGuid == survey.SiteGuid && s.Id != survey.Id).Count() > 0)
                {
                    clashingSites.Add(survey);
                }
                else if (allSurveysFromDbAndDownloadingList.Where(s => s.SiteGuid == survey.SiteGuid).Count() > 0)
                {
                    clashingSites.Add(survey);
                }
            }

            return clashingSites;
        }

        /// <summary>
        /// Puts the AssessmentTableData into row/column order and updates the RowNumbers if needed.
        /// Assumption this is only done once on download, and once the app has downloaded the data it will either
        /// merge cleanly on subsequent syncs or the users will check in all their data thus giving the data merging opportunity
        /// </summary>
        /// <param name="cells"></param>
        private void RecalculateRowNumbers(IEnumerable<AssessmentTableData> cells)
        {
            //breakdown by assessmentguid first
            foreach (var assmntGuid in cells.Select(atd => atd.AssessmentGuid).Distinct().ToList())
            {
                // rowNo holds the previous cell's column number, not a row, and starting it at 0
                // means the first cell never counts as a wrap. expectedRowNo is the compacted row
                // the current cell should have, starting from 1. lastServerRowNo keeps the
                // previous cell's stored row.
                var rowNo = 0;
                var expectedRowNo = 1;
                int? lastServerRowNo = null;
                // OrderBy buffers and sorts the cells before the first one is returned, so
                // rewriting RowNo inside the loop does not reorder the cells still to come.
                foreach (var atd in cells.Where(atd => atd.AssessmentGuid == assmntGuid).OrderBy(rn => rn.RowNo).ThenBy(cn => cn.ColumnNo))
                {
                    // A column number lower than the previous one means the ordered sequence has
                    // wrapped onto the next row. A change of stored row number also starts a new
                    // row. Equal column numbers within the same stored row do not advance the row,
                    // so duplicate columns stay on the same row.
                    if (atd.ColumnNo < rowNo || (lastServerRowNo.HasValue && atd.RowNo != lastServerRowNo.Value))
                    {
                        expectedRowNo++;
                    }
                    // Saved before the rewrite below, so the next comparison uses the stored row
                    // number rather than the compacted one.
                    lastServerRowNo = atd.RowNo;

                    // Gaps are closed by writing the expected row back and marking the cell Dirty
                    // so the next sync sends it. For example, stored cells (row 2, col 1), (2, 2),
                    // (5, 1), (5, 2) become rows 1, 1, 2, 2. Cells already numbered 1, 1, 2, 2 are
                    // left untouched.
                    if (atd.RowNo != expectedRowNo)
                    {
                        atd.RowNo = expectedRowNo;
                        atd.RecordState = RecordState.Dirty;
                        _tdRepo.Update(atd);
                    }
                    rowNo = atd.ColumnNo;
                }
            }
        }
    }
}
