// The replacement survey web service's handlers (stand-in for the real service): one Handle method a
// request type of part 001 plus credentials Auth, each answering from the in-memory Seed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ServiceStack.Common.ServiceClient.Web;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace MobileNLWebService
{
    /// <summary>A refusal answered with an HTTP status and {"ResponseStatus":{"Message":...}}.</summary>
    public class ServiceError : Exception
    {
        public ServiceError(int status, string message) : base(message)
        {
            Status = status;
        }

        public int Status { get; }
    }

    public class Caller
    {
        public string SessionId;
        public int UserId;
    }

    public class SurveyStore
    {
        /// <summary>Same settings as the client: names as declared, read case-insensitively, fields included.</summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true };

        /// <summary>The app's RecordState.Deleted; a record sent in that state is removed.</summary>
        private const int Deleted = 4;
        private static readonly string[] Open = { nameof(Auth), nameof(CheckBuildNumberRequest), nameof(RegisterDeviceRequest) };

        private readonly Seed _d;
        private readonly Dictionary<string, MethodInfo> _handlers;
        private readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();
        private readonly List<DeviceDTO> _devices = new List<DeviceDTO>();
        /// <summary>Survey id -> device id holding the whole survey.</summary>
        private readonly Dictionary<int, int> _surveyLocks = new Dictionary<int, int>();
        /// <summary>(survey id, building location id) -> device id holding that building of the survey.</summary>
        private readonly Dictionary<(int Survey, int Building), int> _buildingLocks = new Dictionary<(int, int), int>();

        public SurveyStore(Seed seed)
        {
            _d = seed;
            _handlers = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(m => m.Name == "Handle")
                .ToDictionary(m => m.GetParameters()[0].ParameterType.Name);
        }

        /// <summary>Reads the body as the named request type and runs its handler, one request at a time.</summary>
        public object Dispatch(string name, string body, Caller caller)
        {
            if (!_handlers.TryGetValue(name, out var handler))
                throw new ServiceError(404, "Unknown request type " + name);
            var request = JsonSerializer.Deserialize(string.IsNullOrWhiteSpace(body) ? "{}" : body, handler.GetParameters()[0].ParameterType, Json);
            lock (this)
            {
                if (!Open.Contains(name))
                {
                    if (caller.SessionId == null || !_sessions.TryGetValue(caller.SessionId, out caller.UserId))
                        throw new ServiceError(401, "Not authenticated");
                }
                return handler.Invoke(this, new[] { request, caller });
            }
        }

        // ---- device, build, auth, users ----

        private AuthResponse Handle(Auth r, Caller c)
        {
            var user = _d.Users.FirstOrDefault(u => string.Equals(u.UserName, r.UserName, StringComparison.OrdinalIgnoreCase));
            if (!string.Equals(r.provider, "credentials", StringComparison.OrdinalIgnoreCase) || user == null || user.Password != r.Password)
                throw new ServiceError(401, "Invalid UserName or Password");
            var id = Guid.NewGuid().ToString("N");
            _sessions[id] = user.Id;
            return new AuthResponse { SessionId = id, UserName = user.UserName };
        }

        private CheckBuildNumberResponse Handle(CheckBuildNumberRequest r, Caller c)
        {
            var ok = r.BuildNumber >= _d.MinimumBuildNumber;
            return new CheckBuildNumberResponse
            {
                Success = ok,
                Message = ok ? string.Empty : $"Build {r.BuildNumber} is older than the minimum build {_d.MinimumBuildNumber}. Please update the app."
            };
        }

        private RegisterDeviceResponse Handle(RegisterDeviceRequest r, Caller c)
        {
            var sent = r.Device ?? new DeviceDTO();
            var device = FindDevice(sent);
            if (device == null)
            {
                device = Clone(sent);
                device.Id = _devices.Count + 1;
                device.IsAllowed = _d.AllowDevices;
                _devices.Add(device);
            }
            device.BuildNumber = sent.BuildNumber;
            device.DeviceName = sent.DeviceName ?? device.DeviceName;
            return new RegisterDeviceResponse
            {
                Success = true,
                Message = device.IsAllowed ? string.Empty : $"Device {device.Id} is registered but not allowed.",
                Device = Clone(device)
            };
        }

        private LoginResponse Handle(LoginRequest r, Caller c)
        {
            var user = string.IsNullOrEmpty(r.UserName)
                ? _d.Users.First(u => u.Id == c.UserId)
                : _d.Users.FirstOrDefault(u => string.Equals(u.UserName, r.UserName, StringComparison.OrdinalIgnoreCase));
            if (user == null)
                return new LoginResponse { Success = false, Message = $"Unknown user {r.UserName}" };
            return new LoginResponse
            {
                Success = true,
                Message = string.Empty,
                User = UserOut(user),
                Assessors = r.GetAllAssessors ? _d.Users.Select(UserOut).ToArray() : new UserDTO[0]
            };
        }

        // ---- clients, surveys, locations ----

        private GetClientsForAssessorResponse Handle(GetClientsForAssessorRequest r, Caller c)
        {
            var clientIds = _d.Surveys.Where(s => s.AssessorId == r.UserId).Select(s => s.ClientId).ToList();
            return new GetClientsForAssessorResponse
            {
                Success = true,
                Message = string.Empty,
                Clients = _d.Clients.Where(cl => clientIds.Contains(cl.Id)).Select(Clone).ToArray()
            };
        }

        private GetSurveysForClientAndAssessorResponse Handle(GetSurveysForClientAndAssessorRequest r, Caller c)
        {
            return new GetSurveysForClientAndAssessorResponse
            {
                Success = true,
                Message = string.Empty,
                Surveys = _d.Surveys.Where(s => s.ClientId == r.ClientId && s.AssessorId == r.AssessorId).Select(SurveyOut).ToArray()
            };
        }

        private LocationListResponse Handle(LocationListRequest r, Caller c)
        {
            var parent = _d.Locations.FirstOrDefault(l => l.LocationId == r.ParentId);
            if (parent == null)
                return new LocationListResponse { Success = false, Message = $"Location {r.ParentId} not found" };
            return new LocationListResponse
            {
                Success = true,
                Message = string.Empty,
                Locations = _d.Locations.Where(l => l.ParentGuid == parent.Guid && l.Guid != parent.Guid)
                    .OrderBy(l => l.Order).Select(l => LocationOut(l, r.SurveyId ?? 0)).ToArray()
            };
        }

        // ---- check-out: download and lock ----

        private DownloadSurveysResponse Handle(DownloadSurveysRequest r, Caller c)
        {
            return Download(r.SurveyIds, r.ExistingLocations, null);
        }

        private DownloadSurveysResponse Handle(DownloadSurveysByBuildingsRequest r, Caller c)
        {
            return Download(r.SurveyIds, r.ExistingLocations, r.BuildingIds ?? new int[0]);
        }

        /// <summary>
        /// Every record of the surveys (or, with buildingIds, of the site and those buildings' subtrees)
        /// except locations the device already holds with a LastUpdated at least as new as ours.
        /// </summary>
        private DownloadSurveysResponse Download(int[] surveyIds, IdAndLastUpdatedDTO[] existing, int[] buildingIds)
        {
            var res = new DownloadSurveysResponse { Success = true, Message = string.Empty };
            var locations = new List<LocationDTO>();
            var assessments = new List<AssessmentDTO>();
            var tableData = new List<AssessmentTableDataDTO>();
            var assets = new List<AssetDTO>();
            var assetAssigns = new List<AssetAssessmentAssignDTO>();
            var galleryAssigns = new List<SurveyGalleryDocumentAssignDTO>();
            var documents = new List<DocumentDTO>();
            var failures = new List<FailureDTO>();
            var correctives = new List<CorrectiveTaskDTO>();
            var surveyData = new List<SurveyDataDTO>();
            var docAssigns = new List<AssessmentDocumentAssignDTO>();
            var locationData = new List<LocationDataDTO>();

            foreach (var id in surveyIds ?? new int[0])
            {
                var survey = _d.Surveys.FirstOrDefault(s => s.Id == id);
                if (survey == null)
                    return new DownloadSurveysResponse { Success = false, Message = $"Survey {id} not found" };
                var site = SiteOf(survey);
                var scope = buildingIds == null
                    ? _d.Locations.Where(l => l.SiteGuid == site.Guid || l.Guid == site.Guid).ToList()
                    : new[] { site }.Concat(_d.Locations.Where(l => l.SiteGuid == site.Guid && l.LocationId.HasValue && buildingIds.Contains(l.LocationId.Value))
                        .SelectMany(b => Subtree(b))).Distinct().ToList();
                var guids = new HashSet<Guid>(scope.Select(l => l.Guid));

                locations.AddRange(scope.Where(l => !(existing ?? new IdAndLastUpdatedDTO[0])
                    .Any(e => e.Id == l.LocationId && e.LastUpdated >= l.LastUpdated.AddSeconds(-1))).Select(l => LocationOut(l, survey.Id)));

                var surveyAssessments = _d.Assessments.Where(a => a.SurveyId == survey.Id && guids.Contains(a.LocationGuid)).ToList();
                var assessmentGuids = new HashSet<Guid>(surveyAssessments.Select(a => a.Guid));
                var surveyFailures = _d.Failures.Where(f => assessmentGuids.Contains(f.AssessmentGuid)).ToList();
                var failureGuids = new HashSet<Guid>(surveyFailures.Select(f => f.Guid));
                var surveyDocAssigns = _d.AssessmentDocAssigns.Where(a => (a.AssessmentGuid.HasValue && assessmentGuids.Contains(a.AssessmentGuid.Value))
                    || (a.FailureGuid.HasValue && failureGuids.Contains(a.FailureGuid.Value))).ToList();
                var surveyGallery = _d.GalleryAssigns.Where(g => g.SurveyId == survey.Id).ToList();
                var documentGuids = new HashSet<Guid>(surveyGallery.Select(g => g.DocumentGuid).Concat(surveyDocAssigns.Select(a => a.DocumentGuid)));
                documentGuids.Add(survey.CoverPhotoGuid);

                assessments.AddRange(surveyAssessments.Select(Clone));
                failures.AddRange(surveyFailures.Select(Clone));
                docAssigns.AddRange(surveyDocAssigns.Select(Clone));
                galleryAssigns.AddRange(surveyGallery.Select(Clone));
                var surveyAssets = _d.Assets.Where(a => guids.Contains(a.LocationGuid)).ToList();
                var assetGuids = new HashSet<Guid>(surveyAssets.Select(a => a.Guid));
                assets.AddRange(surveyAssets.Select(Clone));
                tableData.AddRange(_d.TableData.Where(t => assessmentGuids.Contains(t.AssessmentGuid) && (t.AssetGuid == Guid.Empty || assetGuids.Contains(t.AssetGuid))).Select(Clone));
                assetAssigns.AddRange(_d.AssetAssessmentAssigns.Where(a => assessmentGuids.Contains(a.AssessmentGuid) && assetGuids.Contains(a.AssetGuid)).Select(Clone));
                correctives.AddRange(_d.Correctives.Where(t => assessmentGuids.Contains(t.AssessmentGuid) || failureGuids.Contains(t.FailureGuid)).Select(Clone));
                surveyData.AddRange(_d.SurveyData.Where(s => s.SurveyId == survey.Id).Select(Clone));
                locationData.AddRange(_d.LocationData.Where(l => l.LocationId == site.LocationId && l.ModuleId == survey.ModuleId).Select(Clone));
                // Document content comes by DocumentRequest; the download carries the records only.
                documents.AddRange(_d.Documents.Where(d => documentGuids.Contains(d.Guid)).Select(d => { var copy = Clone(d); copy.DocumentData = null; return copy; }));
            }

            res.Locations = locations.GroupBy(l => l.Guid).Select(g => g.First()).ToArray();
            res.Assessments = assessments.ToArray();
            res.AssessmentTableData = tableData.ToArray();
            res.Assets = assets.GroupBy(a => a.Guid).Select(g => g.First()).ToArray();
            res.AssetAssessmentAssigns = assetAssigns.ToArray();
            res.SurveyGalleryDocumentAssigns = galleryAssigns.ToArray();
            res.Documents = documents.GroupBy(d => d.Guid).Select(g => g.First()).ToArray();
            res.Failures = failures.ToArray();
            res.Correctives = correctives.ToArray();
            res.SurveyData = surveyData.ToArray();
            res.AssessmentDocumentAssigns = docAssigns.ToArray();
            res.LocationData = locationData.GroupBy(l => l.Guid).Select(g => g.First()).ToArray();
            return res;
        }

        private LockSurveysResponse Handle(LockSurveysRequest r, Caller c)
        {
            return Lock(r.Device, r.SurveyIds, null);
        }

        private LockSurveysResponse Handle(LockSurveysByBuildingRequest r, Caller c)
        {
            return Lock(r.Device, r.SurveyIds, r.BuildingIds ?? new int[0]);
        }

        /// <summary>
        /// Locks all the surveys (or those buildings of them) to the device, or none: a survey, or a
        /// building of it, held by another device refuses the whole request.
        /// </summary>
        private LockSurveysResponse Lock(DeviceDTO device, int[] surveyIds, int[] buildingIds)
        {
            var me = DeviceKey(device);
            surveyIds = surveyIds ?? new int[0];
            foreach (var id in surveyIds)
            {
                if (!_d.Surveys.Any(s => s.Id == id))
                    return new LockSurveysResponse { Success = false, Message = $"Survey {id} not found" };
                if (_surveyLocks.TryGetValue(id, out var holder) && holder != me)
                    return new LockSurveysResponse { Success = false, Message = $"Survey {id} is checked out to another device ({holder})." };
                var held = _buildingLocks.FirstOrDefault(b => b.Key.Survey == id && b.Value != me && (buildingIds == null || buildingIds.Contains(b.Key.Building)));
                if (held.Value != 0)
                    return new LockSurveysResponse { Success = false, Message = $"Building {held.Key.Building} of survey {id} is checked out to another device ({held.Value})." };
            }
            foreach (var id in surveyIds)
            {
                if (buildingIds == null) _surveyLocks[id] = me;
                else foreach (var building in buildingIds) _buildingLocks[(id, building)] = me;
            }
            return new LockSurveysResponse { Success = true, Message = string.Empty };
        }

        // ---- reference data ----

        private AssessmentTypeResponse Handle(AssessmentTypesRequest r, Caller c)
        {
            var modules = r.ModuleIds ?? new int[0];
            return new AssessmentTypeResponse
            {
                Success = true,
                Message = string.Empty,
                ModuleIds = modules,
                AssessmentTypes = _d.AssessmentTypes.Where(t => modules.Contains(t.ModuleId) && Changed(t.Id, t.LastUpdated, r.Types)).Select(Clone).ToArray()
            };
        }

        private AssessmentTableColumnResponse Handle(AssessmentTableColumnRequest r, Caller c)
        {
            var typeIds = r.AssessmentTypeIds ?? new int[0];
            return new AssessmentTableColumnResponse
            {
                Success = true,
                Message = string.Empty,
                AssessmentTypeIds = typeIds,
                Columns = _d.AssessmentTableColumns.Where(col => typeIds.Contains(col.AssessmentTypeId) && Changed(col.Id, col.LastUpdated, r.Columns)).Select(Clone).ToArray()
            };
        }

        private AssetTypeResponse Handle(AssetTypeRequest r, Caller c)
        {
            var typeIds = TypeIdsOf(r.ModulesIds);
            var assigns = _d.AssetTypeAssigns.Where(a => typeIds.Contains(a.AssessmentTypeId)).ToList();
            return new AssetTypeResponse
            {
                Success = true,
                Message = string.Empty,
                Assigns = assigns.Select(Clone).ToArray(),
                AssetTypes = _d.AssetTypes.Where(t => assigns.Any(a => a.AssetTypeId == t.Id)).Select(Clone).ToArray()
            };
        }

        private FailureTypesResponse Handle(FailureTypesRequest r, Caller c)
        {
            var modules = r.ModuleIds ?? new int[0];
            var typeIds = TypeIdsOf(modules);
            var failureTypes = _d.FailureTypes.Where(f => typeIds.Contains(f.AssessmentTypeId)).ToList();
            return new FailureTypesResponse
            {
                Success = true,
                Message = string.Empty,
                ModuleIds = modules,
                FailureTypes = failureTypes.Where(f => Changed(f.FailureTypeId, f.LastUpdated, r.FailureTypes)).Select(Clone).ToArray(),
                ActionTypes = _d.ActionTypes.Where(a => failureTypes.Any(f => f.FailureTypeId == a.FailureTypeId) && Changed(a.ActionTypeId, a.LastUpdated, r.ActionTypes)).Select(Clone).ToArray(),
                SkillTypes = _d.SkillTypes.Where(s => s.LastUpdated > r.LastSkillTypeUpdate).Select(Clone).ToArray(),
                TaskOffsets = _d.PriorityOffsets.Where(p => modules.Contains(p.ModuleId)).Select(Clone).ToArray(),
                SurveyDataTypeResponses = _d.SurveyDataTypeResponses.Where(s => s.LastUpdated > r.LastSurveyDataTypeResponseUpdate).Select(Clone).ToArray(),
                LocationDataTypeResponses = _d.LocationDataTypeResponses.Where(l => l.LastUpdated > r.LastLocationDataTypeResponseUpdate).Select(Clone).ToArray()
            };
        }

        private AutoTextResponse Handle(AutoTextRequest r, Caller c)
        {
            return new AutoTextResponse { Success = true, Message = string.Empty, AutoTexts = _d.AutoTexts.Select(Clone).ToArray() };
        }

        private DocumentResponse Handle(DocumentRequest r, Caller c)
        {
            var document = _d.Documents.FirstOrDefault(d => d.Guid == r.DocumentGuid);
            return document == null
                ? new DocumentResponse { Success = false, Message = $"Document {r.DocumentGuid} not found" }
                : new DocumentResponse { Success = true, Message = string.Empty, Document = Clone(document) };
        }

        // ---- check-in ----

        /// <summary>
        /// Stores every record sent (by Guid; new ones get the next id, those sent as Deleted go);
        /// with CheckIn the device's locks on the sent surveys are released.
        /// </summary>
        private SurveyCheckInResponse Handle(SurveyCheckInRequest r, Caller c)
        {
            foreach (var sent in r.Surveys ?? new SurveyDTO[0])
            {
                var survey = _d.Surveys.FirstOrDefault(s => s.Id == sent.Id);
                if (survey == null) continue;
                survey.ConsultantNotes = sent.ConsultantNotes;
                survey.CoverPhotoGuid = sent.CoverPhotoGuid;
                survey.ThermometerRef = sent.ThermometerRef;
                survey.StopwatchRef = sent.StopwatchRef;
                survey.CameraRef = sent.CameraRef;
                survey.NullAssetsExist = sent.NullAssetsExist;
                if (sent.AssessmentDate != default(DateTime)) survey.AssessmentDate = sent.AssessmentDate;
                if (sent.LastUpdated > survey.LastUpdated) survey.LastUpdated = sent.LastUpdated;
            }

            Store(_d.Locations, r.Locations, x => x.Guid, x => x.LocationId, (x, id) => x.LocationId = id);
            Store(_d.Assessments, r.Assessments, x => x.Guid, x => x.AssessmentId, (x, id) => x.AssessmentId = id);
            Store(_d.Assets, r.Assets, x => x.Guid, x => x.AssetId, (x, id) => x.AssetId = id);
            Store(_d.TableData, r.TableData, x => x.Guid, x => x.AssessmentTableDataId, (x, id) => x.AssessmentTableDataId = id);
            Store(_d.GalleryAssigns, r.GalleryAssigns, x => x.Guid, x => x.Id, (x, id) => x.Id = id);
            Store(_d.Documents, r.Documents, x => x.Guid, x => x.Id, (x, id) => x.Id = id, (sent, old) =>
            {
                if (sent.FileName == "!UPDATE-ONLY!")
                {
                    sent.FileName = old?.FileName;
                    sent.DocumentData = old?.DocumentData;
                }
            });
            Store(_d.Failures, r.Failures, x => x.Guid, x => x.FailureId, (x, id) => x.FailureId = id);
            Store(_d.Correctives, r.Correctives, x => x.Guid, x => x.CorrectiveId, (x, id) => x.CorrectiveId = id);
            Store(_d.SurveyData, r.SurveyData, x => x.Guid, x => x.SurveyDataId, (x, id) => x.SurveyDataId = id);
            Store(_d.LocationData, r.LocationData, x => x.Guid, x => x.LocationDataId, (x, id) => x.LocationDataId = id);
            Store(_d.AssessmentDocAssigns, r.AssessmentDocAssigns, x => x.Guid, x => 1, (x, id) => { });

            foreach (var pair in r.AssetAssessmentAssignsToDelete ?? new AssetAssessmentAssignDTO[0])
                _d.AssetAssessmentAssigns.RemoveAll(a => a.AssetGuid == pair.AssetGuid && a.AssessmentGuid == pair.AssessmentGuid);
            foreach (var pair in r.AssetAssessmentAssigns ?? new AssetAssessmentAssignDTO[0])
            {
                var removed = (r.AssetAssessmentAssignsToDelete ?? new AssetAssessmentAssignDTO[0]).Any(a => a.AssetGuid == pair.AssetGuid && a.AssessmentGuid == pair.AssessmentGuid);
                if (!removed && !_d.AssetAssessmentAssigns.Any(a => a.AssetGuid == pair.AssetGuid && a.AssessmentGuid == pair.AssessmentGuid))
                    _d.AssetAssessmentAssigns.Add(Clone(pair));
            }

            if (r.CheckIn)
            {
                var me = DeviceKey(r.Device);
                foreach (var survey in r.Surveys ?? new SurveyDTO[0])
                {
                    if (_surveyLocks.TryGetValue(survey.Id, out var holder) && holder == me) _surveyLocks.Remove(survey.Id);
                    foreach (var key in _buildingLocks.Where(b => b.Key.Survey == survey.Id && b.Value == me).Select(b => b.Key).ToList())
                        _buildingLocks.Remove(key);
                }
            }
            return new SurveyCheckInResponse { Success = true, Message = string.Empty, CheckIn = r.CheckIn };
        }

        private static void Store<T>(List<T> list, T[] items, Func<T, Guid> key, Func<T, int?> getId, Action<T, int> setId, Action<T, T> merge = null)
        {
            var state = typeof(T).GetProperty("RecordStateId");
            foreach (var sent in items ?? new T[0])
            {
                var index = list.FindIndex(x => key(x) == key(sent));
                var old = index >= 0 ? list[index] : default(T);
                if (state != null && (int)state.GetValue(sent) == Deleted)
                {
                    if (index >= 0) list.RemoveAt(index);
                    continue;
                }
                var copy = Clone(sent);
                merge?.Invoke(copy, old);
                if ((getId(copy) ?? 0) <= 0)
                    setId(copy, index >= 0 && (getId(old) ?? 0) > 0 ? getId(old).Value : list.Select(x => getId(x) ?? 0).DefaultIfEmpty(0).Max() + 1);
                if (index >= 0) list[index] = copy;
                else list.Add(copy);
            }
        }

        // ---- helpers ----

        private static T Clone<T>(T value)
        {
            return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize<T>(value, Json), Json);
        }

        /// <summary>True unless the device lists this id with a LastUpdated at least as new.</summary>
        private static bool Changed(int id, DateTime lastUpdated, IdAndLastUpdatedDTO[] held)
        {
            return held == null || !held.Any(h => h.Id == id && h.LastUpdated >= lastUpdated);
        }

        private List<int> TypeIdsOf(int[] modules)
        {
            return _d.AssessmentTypes.Where(t => (modules ?? new int[0]).Contains(t.ModuleId)).Select(t => t.Id).ToList();
        }

        /// <summary>The user with PasswordBlob made the way the app makes it (PBKDF2 of the password salted with RowGUID).</summary>
        private static UserDTO UserOut(SeedUser user)
        {
            var dto = Clone<UserDTO>(user);
            dto.PasswordBlob = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(user.Password), user.RowGUID.ToByteArray(), 1000, HashAlgorithmName.SHA1, 16);
            return dto;
        }

        private SurveyDTO SurveyOut(SurveyDTO survey)
        {
            var dto = Clone(survey);
            dto.Site = LocationOut(SiteOf(survey), survey.Id);
            dto.Locked = _surveyLocks.ContainsKey(survey.Id);
            return dto;
        }

        /// <summary>A copy for the survey; Locked when a building lock holds it, or, for a site, when a survey of it is locked whole.</summary>
        private LocationDTO LocationOut(LocationDTO location, int surveyId)
        {
            var dto = Clone(location);
            dto.SurveyId = surveyId;
            dto.Locked = _buildingLocks.Keys.Any(k => k.Building == location.LocationId)
                || _surveyLocks.Keys.Any(id => _d.Surveys.Any(s => s.Id == id && s.SiteGuid == location.Guid));
            return dto;
        }

        private LocationDTO SiteOf(SurveyDTO survey)
        {
            return _d.Locations.First(l => l.Guid == survey.SiteGuid);
        }

        private IEnumerable<LocationDTO> Subtree(LocationDTO root)
        {
            yield return root;
            foreach (var child in _d.Locations.Where(l => l.ParentGuid == root.Guid && l.Guid != root.Guid))
                foreach (var l in Subtree(child))
                    yield return l;
        }

        private DeviceDTO FindDevice(DeviceDTO sent)
        {
            if (sent == null) return null;
            return _devices.FirstOrDefault(d => sent.Id.HasValue && d.Id == sent.Id)
                ?? _devices.FirstOrDefault(d => sent.UniqueDeviceID != null && d.UniqueDeviceID != null && d.UniqueDeviceID.SequenceEqual(sent.UniqueDeviceID));
        }

        /// <summary>The registered id of the calling device (its own Id when it never registered here).</summary>
        private int DeviceKey(DeviceDTO sent)
        {
            return FindDevice(sent)?.Id ?? sent?.Id ?? 0;
        }
    }
}
