/*
 * Creates, reads, saves and deletes survey assessments and their table data by working through a
 * set of repositories, plus an asset service that supplies location names and asset lookups. A
 * heading is added as a parent record together with its child question records. Table rows are
 * keyed by row number and vertical table instances by instance number. When a row or instance is
 * removed, the later ones are shifted down by one so numbering stays gapless. The row and instance
 * builders look up the assessment record for a type and survey, so AddHeading or an equivalent
 * insert must have created it first. Most writes stamp App.CurrentUser, so a signed-in user is
 * expected whenever they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    /// <summary>
    /// Stateless apart from the injected repositories. Each call reads what it needs from storage
    /// and writes its changes back straight away, so callers get persisted records rather than
    /// cached ones.
    /// </summary>
    public class AssessmentService : IAssessmentService
    {
        /// <summary>
        /// Repository for Assessment records. Every read, insert, update and delete of assessments
        /// in this class goes through it, except where a helper method here wraps the call.
        /// </summary>
        private IAssessmentRepository _repo;
        private IAssessmentDocumentAssignRepository _assDocRepo;
        private IAssessmentTableColumnRepository _tableColumnsRepo;
        private IAssessmentTableDataRepository _tableDataRepo;
        private IAssessmentTypeRepository _assessmentTypeRepo;
        private IAssetAssessmentAssignRepository _assetAssessmentAssignRepo;
        private ILocationRepository _locationRepo;
        private ISurveyRepository _surveyRepo;
        private IAssetService _assetService;
        /// <summary>
        /// Captured once at construction. It stays 0 when no user is signed in at that moment.
        /// </summary>
        private int _userId;

        public AssessmentService(IAssessmentRepository repo, IAssessmentDocumentAssignRepository assDocRepo, IAssessmentTableColumnRepository tableColumnsRepo, IAssessmentTableDataRepository tableDataRepo, 
            IAssessmentTypeRepository assessmentTypeRepo, IAssetAssessmentAssignRepository assetAssessmentAssignRepo, ILocationRepository locationRepo, ISurveyRepository surveyRepo, IAssetService assetService)
        {
            _repo = repo;
            _assDocRepo = assDocRepo;
            _tableColumnsRepo = tableColumnsRepo;
            _tableDataRepo = tableDataRepo;
            _assessmentTypeRepo = assessmentTypeRepo;
            _assetAssessmentAssignRepo = assetAssessmentAssignRepo;
            _locationRepo = locationRepo;
            _surveyRepo = surveyRepo;
            _assetService = assetService;
            // Guards the user lookup so that building the service with no signed-in user does not
            // fail.
            if (App.CurrentUser != null)
            {
                _userId = App.CurrentUser.Id;
            }
        }

        public List<Assessment> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<Assessment> GetAllByAssessmentSurveyId(int surveyID)
        {
            return _repo.GetAllByAssessmentSurveyId(surveyID).ToList();
        }

        public int GetAllAssessmentCountByLocationAndSurvey(Assessment heading)
        {
            return _repo.GetAllAssessmentCountByLocationAndSurvey(heading);
        }

        public int GetUnAnsweredAssessmentCountByLocationAndSurvey(Assessment heading)
        {
            return _repo.GetUnAnsweredAssessmentCountByLocationAndSurvey(heading);
        }

        public List<Assessment> GetAllAssessmentsForAssetAndRecordStates(Guid assetGuid, IEnumerable<RecordState> recordStates)
        {
            // Materialised with ToList, so the caller gets a fixed snapshot rather than a query
            // that runs again each time it is enumerated.
            List<Assessment> assessments = _repo.GetAllByAssetGuidAndRecordStates(assetGuid, recordStates).ToList();

            return assessments;
        }
        public List<Assessment> GetAllByAssessmentTypedIdsAndSurveyId(IEnumerable<int> assessmentTypeIds, int surveyId)
        {
            return _repo.GetAllByAssessmentTypedIdsAndSurveyId(assessmentTypeIds, surveyId).ToList();
        }

        /// <summary>
        /// Resolves the direct child types of a heading and loads the survey's assessments for
        /// those types. Each one has its AssessmentType attached, and the result is sorted so the
        /// questions of one instance are grouped in the type's display order.
        /// </summary>
        public List<Assessment> GetAllByParentAssessmentTypedIdAndSurveyId(int parentAssessmentTypeId, int surveyId)
        {
            var childAssessmentTypes = _assessmentTypeRepo.GetAllByParentId(parentAssessmentTypeId);
            int[] assessmentTypeIds = childAssessmentTypes.Select(ast => ast.Id).ToArray();

            var assessments = _repo.GetAllByAssessmentTypedIdsAndSurveyId(assessmentTypeIds, surveyId).ToList();

            foreach (var assessment in assessments)
            {
                // A match always exists, because the assessments were fetched by exactly these
                // type ids. First therefore finds the type that owns each record.
                assessment.AssessmentType = childAssessmentTypes.Where(ast => ast.Id == assessment.AssessmentTypeId).First();
            }

            // Order the results of assessment
            assessments = assessments.OrderBy(ins => ins.Instance).ThenBy(asmt => asmt.AssessmentType.Order).ToList();

            return assessments;
        }

        public List<Assessment> GetAllByAssessmentTypedIdsInstanceAndSurveyId(IEnumerable<int> assessmentTypeIds, int instance, int surveyId)
        {
            return _repo.GetAllByAssessmentTypedIdsInstanceAndSurveyId(assessmentTypeIds, instance, surveyId).ToList();
        }

        public IList<AssetAssessmentAssign> GetAllAssetAssignmentsForAsset(Guid assetGuid)
        {
            return _assetAssessmentAssignRepo.GetAllByAssetGuid(assetGuid);
        }

        public IList<AssetAssessmentAssign> GetAllAssetAssignmentsForAssessment(Guid assessmentGuid)
        {
            return _assetAssessmentAssignRepo.GetAllByAssessmentGuid(assessmentGuid);
        }

        public int AddMany(IEnumerable<Assessment> assessments)
        {
            return _repo.AddAssessments(assessments);
        }

        /// <summary>
        /// Removes the heading's child question records and the heading record itself, but only
        /// those tied to the given location. A null location falls back to the survey's site, which
        /// matches the default location that AddHeading uses.
        /// </summary>
        public void RemoveHeading(int surveyId, int headingId, Guid? locationGuid)
        {

            // get all questions and remove attached questions with location guid
            if (locationGuid == null)
                locationGuid = _surveyRepo.GetById(surveyId).SiteGuid;
            // Only direct child types of the heading are matched here. Records whose type sits one
            // level further down are not part of this selection.
            var questions = GetAllByParentAssessmentTypedIdAndSurveyId((headingId), surveyId).Where(x => x.LocationGuid == locationGuid);

            foreach (var question in questions)
            {
                DeleteOne(question);
            }

            // get all tables and remove with attached location
            var tables = GetAllByAssessmentTypedIdsAndSurveyId(new List<int>() {headingId}, surveyId).Where(x => x.LocationGuid == locationGuid);

            foreach (var table in tables)
            {
                DeleteOne(table);
            }

        }

        /// <summary>
        /// Builds the heading record and one record per child question type, all at instance 1 with
        /// state New. The whole set is inserted in one AddMany call. A null locationGuid means the
        /// survey's site location.
        /// </summary>
        public void AddHeading(int surveyId, int headingId, Guid? locationGuid = null)
        {
            var assessments = new List<Assessment>();

            Survey survey = _surveyRepo.GetById(surveyId);

            Assessment heading = new Assessment()
            {
                Guid = Guid.NewGuid(),
                AssessmentTypeId = (int)headingId,
                LocationGuid = locationGuid == null ? survey.SiteGuid : locationGuid.Value,
                SurveyId = surveyId,
                Instance = 1,
                RecordState = RecordState.New,
                LastUpdated = DateTime.Now,
                LastUpdatedByUserId = App.CurrentUser.Id,
            };

            assessments.Add(heading);

            // Walks the heading's direct child types. Vertical table types also pull in their own
            // children, so they yield two levels of records.
            foreach (var item in _assessmentTypeRepo.GetAllByParentId(heading.AssessmentTypeId))
            {
                // Reset for each child type, so a Yes set for one type never carries over to the
                // next.
                var result = AssessmentResultCode.NotAnswered;

                // A vertical table gets a parent record plus one record per column question. Both
                // start as NotAnswered, and AddVerticalTableInstance later reuses that instance-1
                // parent for the first row.
                if (item.QuestionType == QuestionType.VerticalTable || item.QuestionType == QuestionType.VerticalTableNonAsset)
                {
                    // add vertical table parent
                    assessments.Add(new Assessment
                    {
                        Guid = Guid.NewGuid(),
                        AssessmentTypeId = item.Id,
                        LocationGuid = survey.SiteGuid,
                        AssessmentResultCode = result,
                        SurveyId = surveyId,
                        Instance = 1,
                        RecordState = RecordState.New,
                        LastUpdated = DateTime.Now,
                        LastUpdatedByUserId = App.CurrentUser.Id
                    });

                    foreach (var child in _assessmentTypeRepo.GetAllByParentId(item.Id))
                    {
                        assessments.Add(new Assessment
                        {
                            Guid = Guid.NewGuid(),
                            AssessmentTypeId = child.Id,
                            LocationGuid = locationGuid == null ? survey.SiteGuid : locationGuid.Value,
                            AssessmentResultCode = result,
                            SurveyId = surveyId,
                            Instance = 1,
                            RecordState = RecordState.New,
                            LastUpdated = DateTime.Now,
                            LastUpdatedByUserId = App.CurrentUser.Id
                        });
                    }

                }
                else
                {
                    // These question kinds start with a Yes result. Any other kind keeps the
                    // NotAnswered default set above.
                    if (item.QuestionType == QuestionType.Standard || item.QuestionType == QuestionType.StandardTable || item.QuestionType == QuestionType.GeneralAssessmentInformation
                    || item.QuestionType == QuestionType.StandardTableNonAsset)
                    {
                        result = AssessmentResultCode.Yes;

                    }

                    assessments.Add(new Assessment
                    {
                        Guid = Guid.NewGuid(),
                        AssessmentTypeId = item.Id,
                        LocationGuid = locationGuid == null ? survey.SiteGuid : locationGuid.Value,
                        AssessmentResultCode = result,
                        SurveyId = surveyId,
                        Instance = 1,
                        RecordState = RecordState.New,
                        LastUpdated = DateTime.Now,
                        LastUpdatedByUserId = App.CurrentUser.Id
                    });

                }
            }

            // The heading and all its child records are written together in one batch, after the
            // list is complete.
            AddMany(assessments);

        }

        /// <summary>
        /// Appends one row of table data for an asset under the survey's assessment of this type
        /// and returns that assessment. The assessment must already exist, because its Guid is read
        /// right away.
        /// </summary>
        public Assessment AddTableRow(int surveyId, AssessmentType assessmentType, Models.Asset asset, Location location)
        {
            // determine if assessment exists row 1 for this survey instance
            // add new table rows
            var assessmentTableData = new List<AssessmentTableData>();

            // One AssessmentTableData cell is created for each column of the type, with ColumnNo
            // taken from the column's Order.
            var columns = _tableColumnsRepo.GetAllByAssessmentTypeIds(new int[] { assessmentType.Id }).ToList();
            var assessment = GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessmentType.Id }, surveyId).FirstOrDefault();
            // The new row number is one past the highest row already held by an asset. For
            // example, asset rows 1, 2 and 3 give row 4. With no asset rows, DefaultIfEmpty yields
            // 0, so the first row becomes 1. Rows with an empty AssetGuid are left out of this
            // maximum.
            var rowNo = _tableDataRepo.GetAllForAssessment(assessment.Guid).Where(at => at.AssetGuid != Guid.Empty).Select(atd => atd.RowNo).DefaultIfEmpty().Max();
            rowNo++;

            string locationName = _assetService.GetLocationName(asset, surveyId);
            string text = string.Empty;

            foreach (var column in columns)
            {
                // Location and asset columns are filled in from the asset. The named columns below
                // repeat the asset's existing value for that column name, and every other cell
                // starts empty.
                if (column.IsLocation)
                {
                    text = locationName;
                }
                else if (column.IsAsset)
                {
                    text = asset.AssetIdentifier;
                }
                else
                {
                    if (column.Name == "Sample Number" || column.Name == "Time") // Sample number and time display the value from previously added columns.
                    {
                        text = _tableDataRepo.GetDataForAssetByColumnName(asset.Guid, column.Name);
                    }
                    else
                        text = string.Empty;
                }
                

                assessmentTableData.Add(new AssessmentTableData
                {
                    Guid = Guid.NewGuid(),
                    AssessmentGuid = assessment.Guid,
                    AssessmentTypeId = assessmentType.Id,
                    AssetGuid = asset.Guid,
                    ColumnHeaderId = column.Id,
                    ColumnNo = column.Order,
                    RowNo = rowNo,
                    Data = text,
                    LastUpdated = DateTime.Now,
                    LastUpdatedByUserId = App.CurrentUser.Id,
                    RecordState = RecordState.New
                });
            }

            _tableDataRepo.AddMany(assessmentTableData);
            // The asset is linked to the assessment only when no link exists yet, so adding a
            // second row for the same asset does not create a duplicate link.
            if (_assetAssessmentAssignRepo.GetAllByAssetGuidAndAssessmentGuid(asset.Guid, assessment.Guid).Count == 0)
                _assetAssessmentAssignRepo.Add(new AssetAssessmentAssign
                {
                    Guid = Guid.NewGuid(),
                    AssessmentGuid = assessment.Guid,
                    AssetGuid = asset.Guid,
                    RecordState = RecordState.New
                });

            return assessment;

        }

        /// <summary>
        /// Appends an empty row to a table whose rows are not tied to an asset, and returns the new
        /// row number so the caller can address its cells.
        /// </summary>
        public int AddNonAssetTableRow(int surveyId, AssessmentType assessmentType)
        {
            // determine if assessment exists row 1 for this survey instance
            // add new table rows
            var assessmentTableData = new List<AssessmentTableData>();

            var columns = _tableColumnsRepo.GetAllByAssessmentTypeIds(new int[] { assessmentType.Id }).ToList();
            var assessment = GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessmentType.Id }, surveyId).FirstOrDefault();
            // Unlike AddTableRow, this takes the maximum over every row of the assessment. For
            // example, rows 1 and 2 give row 3, and an empty table gives row 1.
            var rowNo = _tableDataRepo.GetAllForAssessment(assessment.Guid).Select(atd => atd.RowNo).DefaultIfEmpty().Max();
            rowNo++;

            foreach (var column in columns)
            {

                assessmentTableData.Add(new AssessmentTableData
                {
                    Guid = Guid.NewGuid(),
                    AssessmentGuid = assessment.Guid,
                    AssessmentTypeId = assessmentType.Id,
                    AssetGuid = Guid.Empty,
                    ColumnHeaderId = column.Id,
                    ColumnNo = column.Order,
                    RowNo = rowNo,
                    Data = String.Empty,
                    LastUpdated = DateTime.Now,
                    LastUpdatedByUserId = App.CurrentUser.Id,
                    RecordState = RecordState.New
                });
            }

            _tableDataRepo.AddMany(assessmentTableData);


            return rowNo;

        }

        /// <summary>
        /// Adds or fills the next instance of a vertical table for an asset, locates it at the
        /// asset's location, links the asset to it and returns the instance's parent record.
        /// </summary>
        public Assessment AddVerticalTableInstance(int surveyId, AssessmentType assessmentType, Models.Asset asset)
        {
            Location assetLocation = _locationRepo.GetByGuid(asset.LocationGuid);
            var assessments = GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessmentType.Id }, surveyId);

            // Only instances already marked Yes count as used. If AddHeading left instance 1 as
            // NotAnswered, the maximum is 0, the target becomes 1, and that existing record is
            // reused. With instances 1 and 2 at Yes, the target is 3.
            int instanceMax = assessments.Where(a => a.AssessmentResultCode == AssessmentResultCode.Yes).Select(a => a.Instance).DefaultIfEmpty().Max();
            ++instanceMax;

            var assess = new List<Assessment>();

            // add instances of all assessment questions for this asset
            var vtAssessment = assessments.Where(a => a.Instance == instanceMax).FirstOrDefault();

            // No record exists for the target instance, so a new parent and one Yes record per
            // child question type are created with that instance number, and all of them are
            // inserted in one batch.
            if (vtAssessment == null)
            {
                vtAssessment = new Assessment
                {
                    Guid = Guid.NewGuid(),
                    AssessmentTypeId = assessmentType.Id,
                    LocationGuid = assetLocation.Guid,
                    AssessmentResultCode = AssessmentResultCode.Yes,
                    SurveyId = surveyId,
                    Instance = instanceMax,
                    RecordState = RecordState.New,
                    LastUpdated = DateTime.Now,
                    LastUpdatedByUserId = App.CurrentUser.Id,
                    ResultText = assetLocation.Name
                };

                //Add in all child questions
                foreach (var child in _assessmentTypeRepo.GetAllByParentId(assessmentType.Id))
                {
                    assess.Add(new Assessment
                    {
                        Guid = Guid.NewGuid(),
                        AssessmentTypeId = child.Id,
                        LocationGuid = assetLocation.Guid,
                        AssessmentResultCode = AssessmentResultCode.Yes,
                        SurveyId = surveyId,
                        Instance = instanceMax,
                        RecordState = RecordState.New,
                        LastUpdated = DateTime.Now,
                        LastUpdatedByUserId = App.CurrentUser.Id
                    });
                }
                assess.Add(vtAssessment);
                AddMany(assess);
            }
            else
            {
                // Reuses the existing instance record, typically the one AddHeading created, by
                // moving it to the asset's location and marking it answered.
                vtAssessment.LocationGuid = assetLocation.Guid;
                vtAssessment.AssessmentResultCode = AssessmentResultCode.Yes;
                vtAssessment.LastUpdated = DateTime.Now;
                vtAssessment.LastUpdatedByUserId = App.CurrentUser.Id;
                vtAssessment.ResultText = assetLocation.Name;

                // A record that has not been stored yet keeps the New state. Any other state
                // becomes Dirty.
                if (vtAssessment.RecordState != RecordState.New)
                    vtAssessment.RecordState = RecordState.Dirty;

                _repo.UpdateOne(vtAssessment);
            }

            // add asset assess
            _assetAssessmentAssignRepo.Add(new AssetAssessmentAssign
            {
                Guid = Guid.NewGuid(),
                AssessmentGuid = vtAssessment.Guid,
                AssetGuid = asset.Guid,
                RecordState = RecordState.New,
            });

            return vtAssessment;
        }

        /// <summary>
        /// Adds the next instance of a vertical table that is not tied to an asset, at the given
        /// location. Instance 1 is filled in place while it is still unanswered. At least one
        /// record of the type must exist in the survey, because assessments[0] is read directly.
        /// </summary>
        public Assessment AddVerticalTableNonAssetInstance(int surveyId, AssessmentType assessmentType, Location location)
        {

            int instanceMax = 0;

            var assessments = GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessmentType.Id }, surveyId);

            // With one record, instance 1 counts as used only if it or any of its instance-1 child
            // questions has an answer. An unanswered one leaves instanceMax at 0, so the target is
            // 1 and the record is reused.
            if (assessments.Count < 2)
            {
                if (IsFirstInstanceOfVerticalTableNonAssetAnswered(assessments[0]))
                {
                    instanceMax = 1;
                }
            }
            else
            {
                // With two or more records, the highest instance number counts as used. For
                // example, instances 1, 2 and 3 give a new instance 4.
                foreach (var assessment in assessments)
                {
                    if (assessment.Instance > instanceMax)
                    {
                        instanceMax = assessment.Instance;
                    }
                }
            }

            // add new row
            ++instanceMax;

            // add instances of all assessment questions for this asset

            Assessment vtAssessment;

            // Any target above 1 is a fresh instance made of a parent and one Yes record per child
            // question type, inserted in one batch.
            if (instanceMax > 1)
            {
                var assess = new List<Assessment>();

                vtAssessment = new Assessment
                {
                    Guid = Guid.NewGuid(),
                    AssessmentTypeId = assessmentType.Id,
                    LocationGuid = location.Guid,
                    AssessmentResultCode = AssessmentResultCode.Yes,
                    SurveyId = surveyId,
                    Instance = instanceMax,
                    RecordState = RecordState.New,
                    LastUpdated = DateTime.Now,
                    LastUpdatedByUserId = App.CurrentUser.Id,
                    ResultText = location.Name
                };

                foreach (var child in _assessmentTypeRepo.GetAllByParentId(assessmentType.Id))
                {
                    assess.Add(new Assessment
                    {
                        Guid = Guid.NewGuid(),
                        AssessmentTypeId = child.Id,
                        LocationGuid = location.Guid,
                        AssessmentResultCode = AssessmentResultCode.Yes,
                        SurveyId = surveyId,
                        Instance = instanceMax,
                        RecordState = RecordState.New,
                        LastUpdated = DateTime.Now,
                        LastUpdatedByUserId = App.CurrentUser.Id
                    });

                }

                assess.Add(vtAssessment);

                AddMany(assess);
            }
            else
            {
                // The target is 1, so the single existing record becomes the first row instead of
                // a new one being added.
                vtAssessment = assessments[0];
                vtAssessment.LocationGuid = location.Guid;
                vtAssessment.AssessmentResultCode = AssessmentResultCode.Yes;
                vtAssessment.LastUpdated = DateTime.Now;
                vtAssessment.LastUpdatedByUserId = App.CurrentUser.Id;
                vtAssessment.ResultText = location.Name;

                if (vtAssessment.RecordState != RecordState.New)
                    vtAssessment.RecordState = RecordState.Dirty;

                _repo.UpdateOne(vtAssessment);
            }

            return vtAssessment;
        }

        /// <summary>
        /// Persists a batch. Draft records are inserted, everything else is updated, and each
        /// record's timestamp and user are refreshed. The same objects are returned as a list.
        /// </summary>
        public List<Assessment> SaveMany(IEnumerable<Assessment> assessments)
        {
            var user = App.CurrentUser;
            // Drafts have to be picked out before the loop, because the loop changes their state
            // to New and they could no longer be told apart afterwards.
            var drafts = assessments.Where(a => a.RecordState == RecordState.Draft).ToList();

            foreach (var assessment in assessments)
            {
                // Clean records become Dirty so that they are picked up for sync. Drafts (never
                // stored) become New and are inserted below; New records stay New, and other
                // states are left as they are.
                assessment.RecordState = assessment.RecordState == RecordState.Clean ? RecordState.Dirty : assessment.RecordState == RecordState.Draft ? RecordState.New : assessment.RecordState;

                assessment.LastUpdated = DateTime.Now;
                assessment.LastUpdatedByUserId = App.CurrentUser.Id;
            }
            // Except uses the default equality comparer, so the objects held in drafts are removed
            // from the update set and go only to AddMany.
            UpdateMany(assessments.Except(drafts));
            AddMany(drafts);

            return assessments.ToList();
        }

        /// <summary>
        /// Marks a Clean record Dirty, stamps the time and user, and always writes it back with an
        /// update. Any other state is left unchanged.
        /// </summary>
        public Assessment SaveOne(Assessment assessment)
        {
            assessment.RecordState = assessment.RecordState == RecordState.Clean ? RecordState.Dirty : assessment.RecordState;

            assessment.LastUpdated = DateTime.Now;
            assessment.LastUpdatedByUserId = App.CurrentUser.Id;

            _repo.UpdateOne(assessment);

            return assessment;
        }

        /// <summary>
        /// Returns the repository's result for the batch update unchanged.
        /// </summary>
        public int UpdateMany(IEnumerable<Assessment> assessments)
        {
            return _repo.UpdateMany(assessments);
        }

        /// <summary>
        /// Returns the repository's result for the single delete unchanged.
        /// </summary>
        public int DeleteOne(Assessment assessment)
        {
            return _repo.DeleteAssessment(assessment);
        }

        public int DeleteMany(IEnumerable<Assessment> assessments)
        {
            return _repo.DeleteMany(assessments);
        }

        /// <summary>
        /// Works out from the asset's type whether the assessment is a standard table or a vertical
        /// table, and removes the asset's entry in it. For any other question type, nothing is
        /// done.
        /// </summary>
        public void DeleteAssessment(Assessment assessment, Models.Asset asset)
        {
            // determine table type
            asset.LoadAssetType();
            // The asset type and its assessment types are loaded first, so the lookup below can
            // find this assessment's type. The type is expected to be among them, because its
            // QuestionType is read without a null check.
            asset.AssetType.LoadAssessmentTypes();

            var assessmentType = asset.AssetType.AssessmentTypes.Where(at => at.Id == assessment.AssessmentTypeId).FirstOrDefault();

            if (assessmentType.QuestionType == QuestionType.StandardTable)
            {
                DeleteStandardTable(assessment, asset, assessmentType.ParentId);
            }
            else if (assessmentType.QuestionType == QuestionType.VerticalTable)
            {
                DeleteVerticalTable(assessment, asset, assessmentType.ParentId);
            }
        }
        
        /// <summary>
        /// Deletes every table row that belongs to this asset under the assessment, closes the gap
        /// in row numbering, then drops the asset's links to the assessment.
        /// </summary>
        private void DeleteStandardTable(Assessment assessment, Models.Asset asset, int AssessmentTypeParentId)
        {
            var existingRows = _tableDataRepo.GetAllForAssessmentAndAsset(assessment.Guid, asset.Guid).ToList();
            int rowNumber = 0;
            if (existingRows != null && existingRows.Count > 0)
            {
                // The row number of the first returned row sets where renumbering starts. With no
                // rows it stays 0, and RenumberRemainingRows then does nothing.
                rowNumber = existingRows[0].RowNo;
            }

            // delete table rows
            _tableDataRepo.DeleteMany(existingRows);

            //renumber remaining rows
            RenumberRemainingRows(assessment.Guid, rowNumber);

            // remove ALL asset/assessment links
            _assetAssessmentAssignRepo.DeleteMany(_assetAssessmentAssignRepo.GetAllByAssetGuidAndAssessmentGuid(asset.Guid, assessment.Guid));

        }

        /// <summary>
        /// Moves every row numbered above the given row down by one. For example, deleting row 2
        /// from rows 1 to 4 turns rows 3 and 4 into 2 and 3. A row of 0 means nothing was removed,
        /// so nothing is shifted.
        /// </summary>
        private void RenumberRemainingRows(Guid assessmentGuid, int row)
        {
            // renumber remaining rows
            var remainingRows = _tableDataRepo.GetAllForAssessment(assessmentGuid).Where(a => a.RowNo > row).ToList();

            if (row > 0 && remainingRows != null && remainingRows.Count > 0)
            {
                foreach (var remainingRow in remainingRows)
                {
                    remainingRow.RowNo--;
                    remainingRow.LastUpdatedByUserId = App.CurrentUser.Id;
                    remainingRow.LastUpdated = DateTime.Now;

                    // Rows that were never stored keep the New state. Any other row becomes Dirty
                    // so the change is written back.
                    if (remainingRow.RecordState != RecordState.New)
                        remainingRow.RecordState = RecordState.Dirty;
                }
                _tableDataRepo.UpdateMany(remainingRows);
            }
        }

        /// <summary>
        /// The asset's links to this instance are removed afterwards, whichever branch the
        /// non-asset delete took.
        /// </summary>
        private void DeleteVerticalTable(Assessment assessment, Models.Asset asset, int AssessmentTypeParentId)
        {
            // The instance goes as a non-asset one does: removed, with the following instances
            // renumbered, or cleared back to the site when it is the survey's only instance, so
            // that the table itself stays in place.
            DeleteVerticalTableNonAsset(assessment);

            // remove ALL asset/assessment links
            _assetAssessmentAssignRepo.DeleteMany(_assetAssessmentAssignRepo.GetAllByAssetGuidAndAssessmentGuid(asset.Guid, assessment.Guid));

        }

        /// <summary>
        /// Shifts every instance above the given one down by one for the listed types. It is called
        /// after that instance's records are deleted, so the numbering closes up.
        /// </summary>
        private void RenumberRemainingInstances(int[] assessmentTypes, int instance, int surveyId)
        {
            // renumber remaining rows
            var betweenTheseAssessments = GetAllByAssessmentTypedIdsAndSurveyId(assessmentTypes, surveyId);

            // The highest instance still present after the delete. For example, with instances 1,
            // 3 and 4 left after instance 2 was removed, this gives 4.
            int instanceMax = betweenTheseAssessments.Select(a => a.Instance).DefaultIfEmpty().Max();

            // No records of these types remain, so there is nothing to renumber.
            if (instanceMax == 0)
            {
                // no assesessment yet for this instanceMax
                return;
            }

            // Raising the bound to the removed instance makes the do-while below run only once
            // when nothing lies above it.
            if (instanceMax < instance)
            {
                instanceMax = instance;
            }

            // Each pass loads one instance number and moves it down by one. With the example
            // above, instance 3 becomes 2, then 4 becomes 3, and the loop stops once it has
            // handled instance 4.
            do
            {
                instance++;
                var remainingAssessments = GetAllByAssessmentTypedIdsInstanceAndSurveyId(assessmentTypes, instance, surveyId);

                if (remainingAssessments != null && remainingAssessments.Count > 0)
                {
                    foreach (var remainingAssessment in remainingAssessments)
                    {
                        remainingAssessment.Instance = instance - 1;
                        remainingAssessment.LastUpdated = DateTime.Now;
                        remainingAssessment.LastUpdatedByUserId = App.CurrentUser.Id;

                        if (remainingAssessment.RecordState != RecordState.New)
                            remainingAssessment.RecordState = RecordState.Dirty;
                    }
                    _repo.UpdateMany(remainingAssessments);
                }
            }
            while (instance < instanceMax);
        }

        /// <summary>
        /// Deletes every cell in one row of a non-asset table, then moves the later rows up by one.
        /// A row of 0 deletes matching cells but shifts nothing.
        /// </summary>
        public void DeleteStandardTableNonAsset(Assessment assessment, int row)
        {
            // determine table type

            var existingRows = _tableDataRepo.GetAllForAssessmentAndRow(assessment.Guid, row).ToList();

            // delete table rows
            _tableDataRepo.DeleteMany(existingRows);

            // renumber remaining rows
            RenumberRemainingRows(assessment.Guid, row);

        }

        /// <summary>
        /// Removes one instance of a vertical table, meaning the parent record and its child
        /// question records at that instance number, then closes the gap in numbering. If the
        /// survey has only one instance, that instance is cleared instead of deleted.
        /// </summary>
        public void DeleteVerticalTableNonAsset(Assessment assessment)
        {
            var childAssessmentTypes = _assessmentTypeRepo.GetAllByParentId(assessment.AssessmentTypeId).ToList();
            int[] assessmentTypes1 = childAssessmentTypes.Select(id => id.Id).ToArray();

            int[] assessmentTypes2 = { assessment.AssessmentTypeId };

            // Child type ids followed by the parent's own id. Deleting and renumbering use this
            // combined set, so parent and children stay on matching instance numbers.
            int[] assessmentTypes = assessmentTypes1.Concat(assessmentTypes2).ToArray();

            // Counts the parent records of this type in the survey, which is one record per
            // instance.
            var numberOfInstances = GetAllByAssessmentTypedIdsAndSurveyId(new int[] { assessment.AssessmentTypeId }, assessment.SurveyId).Count;

            // With a single instance, the record is reset rather than removed. It is moved back to
            // the site, set to NotAnswered and has its text cleared, so the table itself remains
            // in the survey.
            if (numberOfInstances == 1)
            {
                assessment.LocationGuid = _surveyRepo.GetById(assessment.SurveyId).SiteGuid;
                assessment.ResultCode = (int)AssessmentResultCode.NotAnswered;
                assessment.Comments = String.Empty; 
                assessment.ResultText = String.Empty;
                assessment.LastUpdatedByUserId = App.CurrentUser.Id;
                assessment.LastUpdated = DateTime.Now;

                if (assessment.RecordState != RecordState.New)
                    assessment.RecordState = RecordState.Dirty;

                //Delete the subquestion instance values/comments.  This is ok to delete since we have already saved the comments to whatever they entered in the database by this point, so there is no data loss.
                var assessmentsSearch = GetAllByAssessmentTypedIdsAndSurveyId(assessmentTypes1, assessment.SurveyId);

                foreach (var assessmentSearch in assessmentsSearch)
                {
                    assessmentSearch.ResultCode = (int)AssessmentResultCode.NotAnswered;
                    assessmentSearch.Comments = string.Empty;
                    assessmentSearch.ResultText = string.Empty;
                    assessmentSearch.LastUpdatedByUserId = App.CurrentUser.Id;
                    assessmentSearch.LastUpdated = DateTime.Now;

                    if (assessmentSearch.RecordState != RecordState.New)
                        assessmentSearch.RecordState = RecordState.Dirty;
                }

                //Save the results of the deletion.  Reset the location guid to the location of the site. Reset the result code back to Not Answered
                _repo.UpdateOne(assessment);
                // The parent is saved with UpdateOne and the cleared child records with
                // UpdateMany. The method then returns, so none of the delete path runs.
                UpdateMany(assessmentsSearch);
                return;
            }
                
            
            // delete all instances of the header
            DeleteMany(GetAllByAssessmentTypedIdsInstanceAndSurveyId(assessmentTypes, assessment.Instance, assessment.SurveyId));

            // renumber remaining instances
            RenumberRemainingInstances(assessmentTypes, assessment.Instance, assessment.SurveyId);

        }

        #region Preview Methods
        /// <summary>
        /// Loads the survey's heading records and attaches each one's AssessmentType, looked up one
        /// at a time by id.
        /// </summary>
        public IList<Assessment> GetAllHeadingsBySurveyId(int surveyId)
        {
            var headingAssessments = _repo.GetAllHeadingsBySurveyId(surveyId);

            foreach (var heading in headingAssessments)
            {
                heading.AssessmentType = _assessmentTypeRepo.GetById(heading.AssessmentTypeId);
            }

            return headingAssessments;
        }

        /// <summary>
        /// Loads the heading by Guid and returns, for each of its child question types, the first
        /// record at the given location in this survey, with the type attached. Types with no
        /// record there are skipped. The order follows the child types as the repository returns
        /// them.
        /// </summary>
        public IList<Assessment> GetAllQuestionsForHeading(int surveyId, Guid assessmentHeadingGUID, Guid locationGuid)
        {
            var questions = new List<Assessment>();

            var header = _repo.GetByGuid(assessmentHeadingGUID);

            var questionTypes = _assessmentTypeRepo.GetAllByParentId(header.AssessmentTypeId);

            foreach (var type in questionTypes)
            {
                var assessment = _repo.GetAllByAssessmentTypedIdsAndSurveyId(new int[] { type.Id }, surveyId, locationGuid).FirstOrDefault();

                if (assessment != null)
                {
                    assessment.AssessmentType = type;
                    questions.Add(assessment);
                }
            }

            return questions;

        }
        /// <summary>
        /// Loads one assessment and attaches its AssessmentType. The record is expected to exist,
        /// because its fields are read straight away.
        /// </summary>
        public Assessment GetByGuid(Guid assessmentGUID)
        {
            var assessment = _repo.GetByGuid(assessmentGUID);
            assessment.AssessmentType = _assessmentTypeRepo.GetById(assessment.AssessmentTypeId);

            return assessment;
        }
        /// <summary>
        /// Same as the single-argument overload, but also fills LocationName from the given
        /// location. That location and the assessment are both expected to exist.
        /// </summary>
        public Assessment GetByGuid(Guid assessmentGUID, Guid locationGUID)
        {
            var assessment = _repo.GetByGuid(assessmentGUID);
            assessment.LocationName = _locationRepo.GetByGuid(locationGUID).Name;
            assessment.AssessmentType = _assessmentTypeRepo.GetById(assessment.AssessmentTypeId);

            return assessment;
        }

        /// <summary>
        /// Treats instance 1 as answered when the parent's ResultCode is anything other than
        /// NotAnswered, or when any instance-1 child question in the same survey is. This decides
        /// whether AddVerticalTableNonAssetInstance reuses instance 1 or starts a new one.
        /// </summary>
        public bool IsFirstInstanceOfVerticalTableNonAssetAnswered(Assessment verticalTableNonAsset)
        {
            bool isFirstInstanceAnswered = false;
            if (verticalTableNonAsset.ResultCode != (int)AssessmentResultCode.NotAnswered)
            {
                //If the first parent question is answered, it doesn't matter what subquestions have answers, the first instance is technically answered
                return true;
            }

            int[] childQuestionIds = _assessmentTypeRepo.GetAllByParentId(verticalTableNonAsset.AssessmentTypeId).Select(qt => qt.Id).ToArray();
            var firstInstanceSubchildAssessments = _repo.GetAllByAssessmentTypedIdsInstanceAndSurveyId(childQuestionIds, 1, verticalTableNonAsset.SurveyId);

            foreach(var subchildAssessment in firstInstanceSubchildAssessments)
            {
                if(subchildAssessment.ResultCode != (int)AssessmentResultCode.NotAnswered)
                {
                    isFirstInstanceAnswered = true;
                    break;
                }
            }

            return isFirstInstanceAnswered;
        }

        /// <summary>
        /// The photo count is the number of document assignments stored against the assessment.
        /// </summary>
        public int GetPhotoCount(Guid assessmentGuid)
        {
            return _assDocRepo.GetByAssessmentGuid(assessmentGuid).Count;
        }

        /// <summary>
        /// Re-creates the source asset's table entries for the destination asset in the given
        /// survey, and returns how many rows and instances were added.
        /// </summary>
        public int CopyAssessmentsFromAssetToAnother(Guid sourceAsset, Guid destAsset, int surveyId)
        {
            int result = 0;

            // Only records in the Clean, Dirty or New state are copied from the source asset.
            var sourceAssessments = GetAllAssessmentsForAssetAndRecordStates(sourceAsset, new List<RecordState>() { RecordState.Clean, RecordState.Dirty, RecordState.New });

            var dest = _assetService.GetOneByGuid(destAsset);

            foreach (var assessment in sourceAssessments)
            {
                var questionType = _assessmentTypeRepo.GetById(assessment.AssessmentTypeId);

                // For a standard table, a new row is added for the destination asset. Its location
                // and asset columns are filled, and the sample number and time columns take values
                // from the destination asset's existing data. Other cell values from the source
                // are not copied.
                if (questionType.QuestionType == QuestionType.StandardTable)
                {
                    var added = AddTableRow(surveyId, questionType, dest, null);
                    result += 1;
                }
                else if (questionType.QuestionType == QuestionType.VerticalTable)
                {
                    // For a vertical table, a new instance is added for the destination asset. Its
                    // child question answers are then copied from the source instance.
                    var addOne = AddVerticalTableInstance(surveyId, questionType, dest);
                    result += 1;

                    questionType.LoadChildren();

                    // The source answers are read at the source record's instance number, and the
                    // destination answers at the new instance's number.
                    var srcDescendants = GetAllByAssessmentTypedIdsInstanceAndSurveyId(questionType.Children.Select(at => at.Id), assessment.Instance, surveyId);
                    var destDescendants = GetAllByAssessmentTypedIdsInstanceAndSurveyId(questionType.Children.Select(at => at.Id), addOne.Instance, surveyId);

                    foreach (var srcQuestion in srcDescendants)
                    {
                        // Answers are matched by question type. Only ResultCode and ResultText are
                        // copied, and a source question with no counterpart in the new instance is
                        // skipped.
                        var destQuestion = destDescendants.Where(dq => dq.AssessmentTypeId == srcQuestion.AssessmentTypeId).FirstOrDefault();

                        if (destQuestion != null)
                        {
                            destQuestion.ResultCode = srcQuestion.ResultCode;
                            destQuestion.ResultText = srcQuestion.ResultText;
                            _repo.UpdateOne(destQuestion);
                        }

                    }
                }
            }


            return result;
        }
        #endregion

    }
}
