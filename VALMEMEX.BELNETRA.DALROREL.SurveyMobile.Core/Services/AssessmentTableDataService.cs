/*
 * Reads, saves and deletes assessment table cells through the table data repository, and refreshes
 * the location cells of a survey. Most reads pass through to the repository and copy the result
 * with ToList. Writes stamp each cell with the current time and App.CurrentUser.Id, so a current
 * user must be set before SaveMany or UpdateLocationNamesForSurvey runs. The column repository
 * tells which cells belong to location columns, and the asset service supplies each cell's asset
 * and its computed location name.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AssessmentTableDataService : IAssessmentTableDataService
    {
        private IAssessmentTableDataRepository _repo;
        private IAssessmentTableColumnRepository _colRepo;
        private IAssetService _assetService;

        public AssessmentTableDataService(IAssessmentTableDataRepository repo, IAssessmentTableColumnRepository colrepo, IAssetService assetService)
        {
            _repo = repo;
            _colRepo = colrepo;
            _assetService = assetService;
        }
        public List<AssessmentTableData> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<AssessmentTableData> GetAllBySurveyId(int surveyId)
        {
            // Returns the repository's list itself, with no ToList copy.
            return _repo.GetAllBySurveyId(surveyId);
        }



        public List<AssessmentTableData> GetAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid)
        {
            return _repo.GetAllForAssessmentAndAsset(assessmentGuid, assetGuid).ToList();
        }

        public List<AssessmentTableData> GetAllForAssessmentAndRow(Guid assessmentGuid, int row)
        {
            return _repo.GetAllForAssessmentAndRow(assessmentGuid, row).ToList();
        }

        public List<AssessmentTableData> GetAllForAssessment(Guid assessmentGuid)
        {
            return _repo.GetAllForAssessment(assessmentGuid).ToList();
        }

        public List<AssessmentTableData> GetAllForAssessmentWhereAssetExists(Guid assessmentGuid)
        {
            return _repo.GetAllForAssessmentWhereAssetExists(assessmentGuid).ToList();
        }

        public List<AssessmentTableData> SaveMany(IEnumerable<AssessmentTableData> cells)
        {
            foreach (AssessmentTableData c in cells)
            {
                // Clean cells become Dirty, and New or any other state is left as it is.
                c.RecordState = c.RecordState == RecordState.Clean ? RecordState.Dirty : c.RecordState;
                c.LastUpdated = DateTime.Now;
                c.LastUpdatedByUserId = App.CurrentUser.Id;
            }
            // The cells are stamped before UpdateMany so the stored rows carry the new time and
            // user. The count UpdateMany returns is dropped, and the cells themselves are returned
            // as a list.
            UpdateMany(cells);

            return cells.ToList();
        }

        public int UpdateMany(IEnumerable<AssessmentTableData> cells)
        {
            return _repo.UpdateMany(cells);
        }

        public int DeleteOne(AssessmentTableData assessmentTableData)
        {
            return _repo.Delete(assessmentTableData);
        }

        public int DeleteAllForAssessmentAndAsset(Guid assessmentGuid, Guid assetGuid)
        {
            // Looks up every cell for the assessment and asset pair, then deletes them in one
            // DeleteMany call and returns its result.
            return _repo.DeleteMany(_repo.GetAllForAssessmentAndAsset(assessmentGuid, assetGuid));
        }


        /// <summary>
        /// Rewrites each location-column cell in the survey to its asset's current location name
        /// and returns how many cells changed.
        /// </summary>
        public int UpdateLocationNamesForSurvey(int surveyId)
        {
            List<AssessmentTableData> Data = _repo.GetAllBySurveyId(surveyId);

            int count = 0;
            foreach (AssessmentTableData d in Data)
            {
                var column = _colRepo.GetById(d.ColumnHeaderId);
                if (column.IsLocation)
                {
                    var asset = _assetService.FindByGuid(d.AssetGuid);
                    // A cell whose asset can't be found is skipped and keeps its old text.
                    if (asset != null)
                    {
                        string newValue = _assetService.GetLocationName(asset, surveyId);
                        // Only differing values are written, so the count holds just real changes;
                        // for example, three location cells with one outdated name give 1.
                        if (d.Data != newValue)
                        {
                            count++;
                            d.Data = newValue;
                            // Clean cells become Dirty while New keeps its state, like the
                            // asset-side rename.
                            d.RecordState = d.RecordState == RecordState.Clean ? RecordState.Dirty : d.RecordState;
                            d.LastUpdated = DateTime.Now;
                            d.LastUpdatedByUserId = App.CurrentUser.Id;
                            _repo.Update(d);
                        }
                    }
                }
            }

            return count;
        }
    }
}
