using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack.Text;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    /*
      * 
      * AssessmentTypeAssignment is the Go-Between model / table for the Many-Many relationship between assets and assessment types
      * An Asset can have many assessment types (Survey questions)
      * An assessment type (Survey Question) can apply to many assets
      * 
      * For example - 
      Assessment Type "Number of Trap Points" might only have a "Rodents" asset type assigned 
              ... but not a "Pigeon" or "Fly" asset type assigned for the AssessmentTypeAssignment - so the "Number of Trap Points" question is NOT assigned to these asset types
      * 
      */
    public class AssetTypeService : IAssetTypeService
    {
        private IAssetTypeRepository _repo;
        private IAssessmentTypeRepository _assTypeRepo;
        private IAssessmentTypeAssetTypeAssignRepository _assignRepo;
        private Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger _messenger;

        public AssetTypeService(IAssetTypeRepository repo, IAssessmentTypeAssetTypeAssignRepository assignRepo, IAssessmentTypeRepository assTypeRepo, Cirrious.MvvmCross.Plugins.Messenger.IMvxMessenger messenger)
        {
            _repo = repo;
            _assignRepo = assignRepo;
            _assTypeRepo = assTypeRepo;
            _messenger = messenger;
        }

        public List<AssetType> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<AssetType> GetAllForModuleId(int moduleId)
        {
            return _repo.GetAllByModuleId(moduleId).ToList();
        }

        public void GetAssetTypesAndAssignsForModules(IEnumerable<int> moduledIds)
        {
            try
            {
               
                // The request is asynchronous: the outcome arrives through the callbacks, so
                // "Started" below only means the post was issued, and the catch covers only
                // failures while sending it.
                App.ServiceClient.PostAsync<AssetTypeResponse>(
                new AssetTypeRequest() { ModulesIds = moduledIds.ToArray() },
           new Action<AssetTypeResponse>(this.OnGotAssetTypeSuccess),
           new Action<AssetTypeResponse, Exception>(this.OnGotAssetTypeFailure));
                _messenger.Publish(new SurveyCheckoutMessage(this) { Message = string.Empty, Stage = SurveyMobile.Core.Messages.CheckoutStage.UpdatingAssetTypesStarted, Success = true });
            }
            catch (Exception e)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this) { Message = e.Message, Stage = SurveyMobile.Core.Messages.CheckoutStage.UpdatingAssetTypesStarted, Success = false });
            }
        }

        public AssetType GetOneById(int id)
        {
            return _repo.GetById(id);
        }

        /// <summary>
        /// Either the response or the exception may be null; missing parts become empty text, so
        /// the message can be just a space.
        /// </summary>
        public void OnGotAssetTypeFailure(AssetTypeResponse response, Exception ex)
        {
            _messenger.Publish(new SurveyCheckoutMessage(this) { Message = (response == null ? string.Empty : response.Message) + " " + (ex == null ? string.Empty : ex.Message), Stage = SurveyMobile.Core.Messages.CheckoutStage.UpdatingAssetTypesCompleted, Success = false });
        }

        /// <summary>
        /// Ids already held locally are updated and the rest inserted, so local asset types that
        /// are not in the response are kept. Assignments are instead replaced wholesale with the
        /// server's set.
        /// </summary>
        public void OnGotAssetTypeSuccess(AssetTypeResponse response)
        {
            try
            {             //get all (local)...
                // Loaded once before the loop so each dto is matched by Id against the state
                // before this sync.
                var all = _repo.GetAll().ToList();
                var newList = new List<AssetType>();
                var updateList = new List<AssetType>();

                foreach (var dto in response.AssetTypes)
                {
                    var at = Mapper.Map<AssetType>(dto);
                    //if the asset type from the api is NOT found locally...
                    if (all.Find(cat => cat.Id == dto.Id) == null)
                    {
                        //...add it to the 'NEW' list
                        newList.Add(at);
                    }
                    else
                    {   //update the record
                        updateList.Add(at);
                    }
                }
                _repo.AddMany(newList);
                _repo.UpdateMany(updateList);
                // Runs after the asset types are saved so the replaced assignments refer to types
                // that exist locally.
                _assignRepo.DeleteAndInsertMany(Mapper.Map<AssessmentTypeAssetTypeAssign[]>(response.Assigns));
                _messenger.Publish(new SurveyCheckoutMessage(this) { Message = string.Empty, Stage = SurveyMobile.Core.Messages.CheckoutStage.UpdatingAssetTypesCompleted, Success = true });
            }
            catch (Exception ex)
            {
                _messenger.Publish(new SurveyCheckoutMessage(this) { Message = ex.Message, Stage = SurveyMobile.Core.Messages.CheckoutStage.UpdatingAssetTypesCompleted, Success = false });
            }
        }

        /// <summary>
        /// Returns assignments only for assessment types that belong to this module.
        /// </summary>
        public List<AssessmentTypeAssetTypeAssign> GetAssetTypeAssignsForModule(int moduleId)
        {
            var assTypes = _assTypeRepo.GetAllByModuleId(moduleId).ToList();
            return _assignRepo.GetAllForAssessmentTypes(assTypes).ToList();
        }
    }
}
