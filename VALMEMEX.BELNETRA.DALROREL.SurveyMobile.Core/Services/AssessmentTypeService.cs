/*
 * Looks up assessment types by ids, module, parent, asset type or module for assets, each with one
 * repository call. Most list queries are copied with ToList, but GetAllHeadingsForModule returns
 * the repository's list directly.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class AssessmentTypeService : IAssessmentTypeService
    {
        private IAssessmentTypeRepository _repo;
        private Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;

        public AssessmentTypeService(IAssessmentTypeRepository repo, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
        {
            _repo = repo;
            _messenger = messenger;
        }

        public List<AssessmentType> GetAllByIds(IEnumerable<int> ids)
        {
            return _repo.GetAllByIds(ids).ToList();
        }

        public List<AssessmentType> GetAllByModuleId(int moduleId)
        {
            return _repo.GetAllByModuleId(moduleId).ToList();
        }

        public List<AssessmentType> GetAllByParentId(int parentId)
        {
            return _repo.GetAllByParentId(parentId).ToList();
        }

        public List<AssessmentType> GetAllByModuleIdForAssets(int moduleId)
        {
            return _repo.GetAllByModuleIdForAssets(moduleId).ToList();
        }

        public List<AssessmentType> GetAllForAssetTypeId(int asssetTypeId)
        {
            return _repo.GetAllForAssetTypeId(asssetTypeId).ToList();
        }

        public AssessmentType GetOneById(int id)
        {
            // Returns whatever the repository gives for the id, without further handling here.
            return _repo.GetById(id);
        }

        public List<AssessmentType> GetAllHeadingsForModule(int moduleId)
        {
            // Wraps the one module id and the fixed question type id 0 in single-element arrays so
            // that the repository's multi-id query can be reused.
            return _repo.GetAllByModuleIdsAndQuestionTypeId(new int[] { moduleId }, new int[] { 0 });
        }
    }
}
