/*
 * Uploads a batch of survey work in one call, along with the device and a CheckIn flag that the
 * reply also carries. The batch covers surveys, locations, assessments, assets and their links,
 * table cells, documents with their gallery and assessment links, failures, correctives, and
 * survey and location data. Its arrays match those of DownloadSurveysResponse, some under shorter
 * names, and it adds Surveys and AssetAssessmentAssignsToDelete.
 */
using System;
using ServiceStack.ServiceHost;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Requests
{
    public class SurveyCheckInRequest : IReturn<SurveyCheckInResponse>
    {
		public DeviceDTO Device { get; set; }
		public SurveyDTO[] Surveys { get; set; }
		public LocationDTO[] Locations { get; set; }
		public AssessmentDTO[] Assessments { get; set; }
		public AssetDTO[] Assets { get; set; }
        public AssetAssessmentAssignDTO[] AssetAssessmentAssigns { get; set; }
        /// <summary>
        /// Same pair type as AssetAssessmentAssigns, kept in a separate array so that links to
        /// remove are not mixed with links to keep.
        /// </summary>
        public AssetAssessmentAssignDTO[] AssetAssessmentAssignsToDelete { get; set; }
		public AssessmentTableDataDTO[] TableData { get; set; }
        public SurveyGalleryDocumentAssignDTO[] GalleryAssigns { get; set; }
        public DocumentDTO[] Documents { get; set; }
        public FailureDTO[] Failures { get; set; }
        public CorrectiveTaskDTO[] Correctives { get; set; }
        public SurveyDataDTO[] SurveyData { get; set; }
        public AssessmentDocumentAssignDTO[] AssessmentDocAssigns { get; set; }
        public LocationDataDTO[] LocationData { get; set; }
        public Boolean CheckIn { get; set; }

        /// <summary>
        /// Every array starts empty, so a sender fills only the collections it needs. Device stays
        /// null and CheckIn stays false until set.
        /// </summary>
        public SurveyCheckInRequest()
        {
            Surveys = new SurveyDTO[] { };
            Locations = new LocationDTO[] { };
            Assessments = new AssessmentDTO[] { };
            Assets = new AssetDTO[] { };
            AssetAssessmentAssigns = new AssetAssessmentAssignDTO[] { };
            AssetAssessmentAssignsToDelete = new AssetAssessmentAssignDTO[] { };
            TableData = new AssessmentTableDataDTO[] { };
            GalleryAssigns = new SurveyGalleryDocumentAssignDTO[] { };
            Documents = new DocumentDTO[] { };
            Failures = new FailureDTO[] { };
            Correctives = new CorrectiveTaskDTO[] { };
            SurveyData = new SurveyDataDTO[] { };
            AssessmentDocAssigns = new AssessmentDocumentAssignDTO[] { };
            LocationData = new LocationDataDTO[] { };
        }
    }
}
