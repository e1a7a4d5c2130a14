/*
 * Returns the data for the requested surveys as flat arrays linked by Guids and ids. It covers
 * locations, assessments, table cells, assets, asset links, gallery and assessment document links,
 * documents with their bytes, failures, correctives, and survey and location data, plus a success
 * flag and a message.
 */
using System;

namespace VALMEMEX.BELNETRA.DALROREL.DTO.Responses
{
	public class DownloadSurveysResponse
	{
		public Boolean Success { get; set; }
		public String Message { get; set; }

		public LocationDTO[] Locations { get; set; }
		public AssessmentDTO[] Assessments { get; set; }
		public AssessmentTableDataDTO[] AssessmentTableData { get; set; }
		public AssetDTO[] Assets { get; set; }
        public AssetAssessmentAssignDTO[] AssetAssessmentAssigns { get; set; }
        public SurveyGalleryDocumentAssignDTO[] SurveyGalleryDocumentAssigns { get; set; }
        public DocumentDTO[] Documents { get; set; }
        public FailureDTO[] Failures { get; set; }
        public CorrectiveTaskDTO[] Correctives { get; set; }
        public SurveyDataDTO[] SurveyData { get; set; }
        public AssessmentDocumentAssignDTO[] AssessmentDocumentAssigns { get; set; }
        public LocationDataDTO[] LocationData { get; set; }

		/// <summary>
		/// Only the first five arrays start empty. The gallery link, document, failure, corrective,
		/// survey data, assessment document link and location data arrays stay null unless set, so
		/// readers must allow for null there.
		/// </summary>
		public DownloadSurveysResponse()
		{
			Locations = new LocationDTO[] { };
			Assessments = new AssessmentDTO[] { };
			AssessmentTableData = new AssessmentTableDataDTO[] { };
            Assets = new AssetDTO[] { };
            AssetAssessmentAssigns = new AssetAssessmentAssignDTO[] { };
		}
	}
}
