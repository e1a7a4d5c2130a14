// The replacement survey web service's data (stand-in for the real service's database), loaded
// from seed.json at start and kept in memory; check-ins change it until the process ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Microsoft.Extensions.Configuration;
using VALMEMEX.BELNETRA.DALROREL.DTO;

namespace MobileNLWebService
{
    /// <summary>An assessor with the plain password the app sends in Auth.</summary>
    public class SeedUser : UserDTO
    {
        public string Password { get; set; }
    }

    /// <summary>A survey-data or location-data question; the service makes one answer row per survey (site) from it.</summary>
    public class DataType
    {
        public int Id;
        public int ModuleId;
        public string Name;
        public string Translation;
        public int PromptTypeId;
        public int Order;
    }

    public class Seed
    {
        public int MinimumBuildNumber;
        public bool AllowDevices;
        /// <summary>LastUpdated of every record that leaves its own out.</summary>
        public DateTime SeedDate;

        public List<SeedUser> Users = new List<SeedUser>();
        public List<ClientDTO> Clients = new List<ClientDTO>();
        public List<LocationDTO> Locations = new List<LocationDTO>();
        public List<SurveyDTO> Surveys = new List<SurveyDTO>();

        public List<AssessmentTypeDTO> AssessmentTypes = new List<AssessmentTypeDTO>();
        public List<AssessmentTableColumnDTO> AssessmentTableColumns = new List<AssessmentTableColumnDTO>();
        public List<AssetTypeDTO> AssetTypes = new List<AssetTypeDTO>();
        public List<AssessmentTypeAssetTypeAssignsDTO> AssetTypeAssigns = new List<AssessmentTypeAssetTypeAssignsDTO>();
        public List<FailureTypeDTO> FailureTypes = new List<FailureTypeDTO>();
        public List<ActionTypeDTO> ActionTypes = new List<ActionTypeDTO>();
        public List<SkillTypeDTO> SkillTypes = new List<SkillTypeDTO>();
        public List<PriorityOffsetDTO> PriorityOffsets = new List<PriorityOffsetDTO>();
        public List<DataType> SurveyDataTypes = new List<DataType>();
        public List<SurveyDataTypeResponseDTO> SurveyDataTypeResponses = new List<SurveyDataTypeResponseDTO>();
        public List<DataType> LocationDataTypes = new List<DataType>();
        public List<LocationDataTypeResponseDTO> LocationDataTypeResponses = new List<LocationDataTypeResponseDTO>();
        public List<AutoTextDTO> AutoTexts = new List<AutoTextDTO>();

        public List<DocumentDTO> Documents = new List<DocumentDTO>();
        public List<AssessmentDTO> Assessments = new List<AssessmentDTO>();
        public List<AssetDTO> Assets = new List<AssetDTO>();
        public List<AssetAssessmentAssignDTO> AssetAssessmentAssigns = new List<AssetAssessmentAssignDTO>();
        public List<AssessmentTableDataDTO> TableData = new List<AssessmentTableDataDTO>();
        public List<FailureDTO> Failures = new List<FailureDTO>();
        public List<CorrectiveTaskDTO> Correctives = new List<CorrectiveTaskDTO>();
        public List<SurveyGalleryDocumentAssignDTO> GalleryAssigns = new List<SurveyGalleryDocumentAssignDTO>();
        public List<AssessmentDocumentAssignDTO> AssessmentDocAssigns = new List<AssessmentDocumentAssignDTO>();
        public List<SurveyDataDTO> SurveyData = new List<SurveyDataDTO>();
        public List<LocationDataDTO> LocationData = new List<LocationDataDTO>();

        /// <summary>
        /// Reads the file; MinimumBuildNumber and AllowDevices may be overridden by configuration
        /// (e.g. --MinimumBuildNumber 5 --AllowDevices false). Fills LastUpdated where the file left
        /// it out, takes a location's missing SiteGuid from its top ancestor, and makes the survey-data
        /// and location-data rows the file does not hold.
        /// </summary>
        public static Seed Load(string path, IConfiguration config)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), SurveyStore.Json);
            if (int.TryParse(config["MinimumBuildNumber"], out var min)) seed.MinimumBuildNumber = min;
            if (bool.TryParse(config["AllowDevices"], out var allow)) seed.AllowDevices = allow;

            foreach (var field in typeof(Seed).GetFields())
            {
                var prop = field.FieldType.IsGenericType ? field.FieldType.GetGenericArguments()[0].GetProperty("LastUpdated") : null;
                if (prop == null) continue;
                foreach (var item in (IEnumerable)field.GetValue(seed))
                {
                    if ((DateTime)prop.GetValue(item) == default(DateTime)) prop.SetValue(item, seed.SeedDate);
                }
            }

            foreach (var location in seed.Locations.Where(l => l.SiteGuid == Guid.Empty))
            {
                var root = location;
                while (root.ParentGuid != Guid.Empty) root = seed.Locations.First(l => l.Guid == root.ParentGuid);
                location.SiteGuid = root.Guid;
            }

            foreach (var survey in seed.Surveys)
            {
                var site = seed.Locations.First(l => l.Guid == survey.SiteGuid);
                survey.LocationId = site.LocationId.Value;
                foreach (var type in seed.SurveyDataTypes)
                {
                    var row = seed.SurveyData.FirstOrDefault(d => d.SurveyId == survey.Id && d.SurveyDataTypeId == type.Id);
                    if (row == null)
                    {
                        row = new SurveyDataDTO { Guid = Guid.NewGuid(), SurveyId = survey.Id, SurveyDataTypeId = type.Id, Text = string.Empty, LastUpdated = seed.SeedDate };
                        seed.SurveyData.Add(row);
                    }
                    if (row.SurveyDataId == 0) row.SurveyDataId = seed.SurveyData.Max(d => d.SurveyDataId) + 1;
                    row.Name = type.Name; row.Translation = type.Translation; row.PromptTypeId = type.PromptTypeId; row.Order = type.Order;
                }
                foreach (var type in seed.LocationDataTypes.Where(t => t.ModuleId == survey.ModuleId))
                {
                    var row = seed.LocationData.FirstOrDefault(d => d.LocationId == site.LocationId && d.LocationDataTypeId == type.Id);
                    if (row == null)
                    {
                        row = new LocationDataDTO { Guid = Guid.NewGuid(), LocationId = site.LocationId.Value, LocationDataTypeId = type.Id, LastUpdated = seed.SeedDate };
                        seed.LocationData.Add(row);
                    }
                    if (row.LocationDataId == 0) row.LocationDataId = seed.LocationData.Max(d => d.LocationDataId) + 1;
                    row.Name = type.Name; row.Translation = type.Translation; row.PromptTypeId = type.PromptTypeId; row.Order = type.Order; row.ModuleId = type.ModuleId;
                }
            }
            return seed;
        }
    }
}
