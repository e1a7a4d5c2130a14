/*
 * Bundles thirteen model collections, from surveys and locations to failures and document links,
 * into one object so a whole survey dataset can be passed as a single value; every property keeps
 * a public setter, so the bundle can be changed after construction.
 */
using System.Collections.Generic;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models
{
    public class SurveyAllData
    {
        public IEnumerable<Survey> Surveys { get; set; }
        public IEnumerable<Location> Locations { get; set; }
        public IEnumerable<Assessment> Assessments { get; set; }
        public IEnumerable<AssessmentTableData> TableData { get; set; }
        public IEnumerable<AssetAssessmentAssign> AstAssAssigns { get; set; }
        public IEnumerable<Asset> Assets { get; set; }
        public IEnumerable<SurveyGalleryDocumentAssign> GalleryAssigns { get; set; }
        public IEnumerable<Document> Documents { get; set; }
        public IEnumerable<Failure> Failures { get; set; }
        public IEnumerable<CorrectiveTask> Correctives { get; set; }
        public IEnumerable<SurveyData> SurveyData { get; set; }
        public IEnumerable<AssessmentDocumentAssign> AssessmentDocAssigns { get; set; }
        public IEnumerable<LocationData> LocationData { get; set; }

        /// <summary>
        /// Each sequence is stored as given, with no copying, null check or enumeration, so a lazy
        /// LINQ query passed here runs again each time its property is enumerated; pass a list or
        /// array to keep a fixed snapshot. Every parameter has a distinct element type, so swapping
        /// two arguments fails to compile instead of mixing the data.
        /// </summary>
        public SurveyAllData(IEnumerable<Survey> surveys, IEnumerable<Location> locations, IEnumerable<Assessment> assessments, 
                                IEnumerable<AssessmentTableData> tableData, IEnumerable<AssetAssessmentAssign> astAssAssigns, 
                                IEnumerable<Asset> assets, IEnumerable<SurveyGalleryDocumentAssign> galleryAssigns,
                                IEnumerable<Document> documents, IEnumerable<Failure> failures, 
                                IEnumerable<CorrectiveTask> correctives, IEnumerable<SurveyData> surveyData, IEnumerable<AssessmentDocumentAssign> assessmentDocAssigns,
                                IEnumerable<LocationData> locationData)
        {
            Surveys = surveys;
            Locations = locations;
            Assessments = assessments;
            TableData = tableData;
            AstAssAssigns = astAssAssigns;
            Assets = assets;
            GalleryAssigns = galleryAssigns;
            Documents = documents;
            Failures = failures;
            Correctives = correctives;
            SurveyData = surveyData;
            AssessmentDocAssigns = assessmentDocAssigns;
            LocationData = locationData;
        }
    }
}
