/*
 * Wraps the document repository for local reads and writes and downloads single documents from the
 * server. CreateNewDocument builds an unsaved Document from a file path, and SaveNewOrExisting
 * stamps update details and then adds or updates based on RecordState. DownloadDocumentByGuid
 * posts a request and publishes a GotDocumentMessage from its callbacks. On a first unauthorised
 * failure the service signs in synchronously and retries with _lastDownloadGuid, while _errorCount
 * limits this to one retry per request.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using System.IO;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
    public class DocumentService : IDocumentService
    {
        private readonly IDocumentRepository _repo;
        private IServiceStackAuthenticationService _authService;
        private int _errorCount;
        private IMvxMessenger _messenger;
        /// <summary>
        /// Kept because the failure callback receives only the response and the exception; a newer
        /// download overwrites it, so a retry uses the guid that was requested last.
        /// </summary>
        private Guid _lastDownloadGuid = System.Guid.Empty;

        # region Ctors

        public DocumentService(IDocumentRepository repo, IServiceStackAuthenticationService authService, IMvxMessenger messenger)
        {
            _repo = repo;
            _authService = authService;
            _messenger = messenger;
        }

        #endregion

        #region Public Methods

        public int Add(Document document)
        {
            return _repo.AddDocument(document);
        }

        public int DeleteOne(Document document)
        {
            return _repo.DeleteDocument(document);
        }

        public int DeleteMany(IEnumerable<Document> documents)
        {
            return _repo.DeleteMany(documents);
        }

        public List<Document> GetAll()
        {
            return _repo.GetAll().ToList();
        }

        public List<Document> GetAllForSurveyGallery(int surveyId)
        {
            return _repo.GetAllGalleryDocumentsBySurveyId(surveyId).ToList();
        }

        public List<Document> GetOnlyAssessmentDocumentsBySurveyId(int surveyId)
        {
            return _repo.GetOnlyAssessmentDocumentsBySurveyId(surveyId).ToList();
        }

        public List<Document> GetOnlyFailuresDocumentsBySurveyId(int surveyId)
        {
            return _repo.GetOnlyFailureDocumentsBySurveyId(surveyId).ToList();
        }

        public List<Document> GetAllDocumentsByAssessmentId(Guid assessmentGuid)
        {
            return _repo.GetAllDocumentsByAssessmentId(assessmentGuid).ToList();
        }

        public List<Document> GetAllDocumentsByFailureId(Guid failureGuid)
        {
            return _repo.GetAllDocumentsByFailureId(failureGuid).ToList();
        }

        /// <summary>
        /// Gallery, assessment and failure documents are joined in that order, and no duplicates
        /// are removed.
        /// </summary>
        public List<Document> GetAllBySurveyId(int surveyId)
        {
            var list = _repo.GetAllGalleryDocumentsBySurveyId(surveyId).ToList();
            list.AddRange(_repo.GetAllAssessmentDocumentsBySurveyId(surveyId));
            list.AddRange(_repo.GetAllFailureDocumentsBySurveyId(surveyId));
            return list;
        }

        public Document GetOneByGuid(Guid guid)
        {
            return _repo.GetByGuid(guid);
        }

        public Document FindByGuid(Guid guid)
        {
            return _repo.FindByGuid(guid);
        }

        public int UpdateOne(Document document)
        {
            return _repo.UpdateOne(document);
        }

        public Document CreateNewDocument(string filePath, string description, string name, int clientID)
        {
            // Null or empty paths are rejected, but a path of only spaces passes.
            if (filePath == null || filePath == string.Empty)
            {
                throw new ArgumentException("A file path must be supplied to create a document");
            }
            // Name comes from the name argument with its extension removed ("photo.jpg" gives
            // "photo"), while FileName and FileExtension come from filePath ("/a/pic.png" gives
            // "pic.png" and ".png"); each call gets a new guid.
            return new Document()
            {
                Name = Path.GetFileNameWithoutExtension(name),
                Description = description,
                FileName = Path.GetFileName(filePath),
                FileExtension = Path.GetExtension(filePath),
                FilePath = filePath,
                ClientId = clientID,
                Guid = Guid.NewGuid()
            };
        }

        public int SaveNewOrExisting(Document document)
        {
            // Both branches get the update stamp, which uses the device's local time and the
            // current user's id.
            document.LastUpdated = DateTime.Now;
            document.LastUpdatedByUserId = App.CurrentUser.Id;
            // None marks a document that has never been stored, so it is inserted as New, and an
            // empty guid is replaced first.
            if (document.RecordState == RecordState.None)
            {
                if (document.Guid == Guid.Empty)
                {
                    document.Guid = Guid.NewGuid();
                }
                document.RecordState = RecordState.New;
                return this.Add(document);
            }
            else
            {
                // Only Clean turns into Dirty; New, Dirty and any other state are kept, so a
                // document not yet synced still counts as New.
                document.RecordState = document.RecordState == RecordState.Clean ? RecordState.Dirty : document.RecordState;
                return this.UpdateOne(document);
            }
        }

        public void DownloadDocumentByGuid(Guid guid)
        {
            // Set before the try so both the catch and the async error path can retry with the
            // same guid.
            _lastDownloadGuid = guid;
            try
            {
                App.ServiceClient.PostAsync(
                    new DocumentRequest()
                    {
                        Device = Mapper.Map<DeviceDTO>(App.Device),
                        DocumentGuid = guid
                    },
                    DownloadDocumentComplete,
                    DownloadDocumentError);
            }
            catch(Exception ex)
            {
                DownloadDocumentError(null, ex);
            }
        }

        public void DownloadDocumentComplete(DocumentResponse response)
        {
            // The mapped document and the message are published even when the server reports
            // Success as false.
            var document = Mapper.Map<Document>(response.Document);
            var message = new GotDocumentMessage(this)
            {
                Message = response.Message,
                Success = response.Success,
                Document = document
            };
            _messenger.Publish(message);
            _errorCount = 0;
        }

        public void DownloadDocumentError(DocumentResponse response, Exception ex)
        {
            // Trace: the first 401 sets the count to 1, signs in and downloads _lastDownloadGuid
            // again; a second failure finds the count at 1 and publishes an error, and any other
            // first failure also publishes at once.
            if (_errorCount == 0)
            {
                _errorCount++;
                if (ServiceStackAuthHelper.IsUnauthorised(ex))
                {
                    _authService.AuthenticateSync(App.CurrentUser.UserName, App.CurrentUser.Password);
                    DownloadDocumentByGuid(_lastDownloadGuid);
                    return;
                }
            }

            var message = new GotDocumentMessage(this)
            {
                Message = ex.Message, 
                Success = false, 
                Document = null
            };
            _messenger.Publish(message);
            // Reset so the next download can retry once again.
            _errorCount = 0;
        }

        #endregion
    }
}
