/*
 * Shows the photos attached to an assessment, or to one of its failures, and lets the user add or
 * remove them. Init stores the user and the two guids, and Start calls Refresh. Refresh reloads
 * the assessment, its survey, the assignment links and the documents, then sets the title, details
 * and next photo name depending on whether the failure guid is empty. AddDocument and
 * DeleteDocument change both a Document and its AssessmentDocumentAssign link, call Refresh, and
 * publish a PhotoCountChangedMessage so other screens can update their photo counts.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class AssessmentGalleryViewModel : MvxViewModel
	{
		private IAssessmentDocumentAssignService _service;
		private IAssessmentService _assService;
		private IFailureService _failureService;
		private IDocumentService _docService;
		private ISurveyService _surveyService;
		private IUserService _userService;

		/// <summary>
		/// Set by Refresh. AddDocument reads its ClientId, so documents can only be added after
		/// Start has run.
		/// </summary>
		private Survey _survey { get; set; }

		private int _userId;
		private Guid _assessmentGuid;
		/// <summary>
		/// Guid.Empty selects the assessment's own photos. Any other value selects that failure's
		/// photos, and Refresh and AddDocument both branch on this.
		/// </summary>
		private Guid _failureGuid;
		private string _title;
		private string _details;
		private List<AssessmentDocumentAssign> Assigns { get; set; }
		private Assessment _assessment { get; set; }
		private List<Document> _documents;
		private Failure _failure { get; set; }
		private string _photoName;

		private IMvxMessenger _messenger;
		private MvxCommand<Document> _itemClickedCommand;
		public List<Document> Documents
		{
			get 
			{ 
				return _documents; 
			} 
			private set
			{
				_documents = value;
				RaisePropertyChanged(() => Documents);
			}
		}

		/// <summary>
		/// Counts a null list as empty. The Documents setter only notifies Documents, so Refresh
		/// raises this derived property itself.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if ((Documents == null) || (Documents.Count == 0))
				{
					return true;
				}
				return false;
			}
		}

		public string SurveyDirectoryName
		{
			get
			{
				if (_survey == null)
				{
					return string.Empty;
				}
				return _survey.SurveyDirectory;
			}
		}

		public string Title
		{
			get { return _title; }
		}

		public string Details
		{
			get { return _details; }
		}

		public string PhotoName
		{
			get { return _photoName; }
		}

		public IMvxMessenger Messenger
		{
			get { return _messenger; }
		}

		public ICommand ItemClickedCommand
		{
			get
			{
				_itemClickedCommand = _itemClickedCommand ??
									  new MvxCommand<Document>(document =>
									  {
									  });
				return _itemClickedCommand;
			}
		}

		public AssessmentGalleryViewModel(IAssessmentDocumentAssignService service, 
										  IAssessmentService assService,
											IFailureService failureService,
										  IDocumentService docService,
										  ISurveyService surveyService, 
										  IUserService userService,
										  IMvxMessenger messenger)
		{
			_service = service;
			_assService = assService;
			_failureService = failureService;
			_docService = docService;
			_surveyService = surveyService;
			_userService = userService;
			_messenger = messenger;
		}

		/// <summary>
		/// If App.CurrentUser is already set, the userId argument is not used and the stored id
		/// comes from the existing user.
		/// </summary>
		public void Init(int userId, Guid assessmentGuid, Guid failureGuid)
		{
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}

			_userId = App.CurrentUser.Id;
			_assessmentGuid = assessmentGuid;
			_failureGuid = failureGuid;
		}

		public override void Start()
		{
			base.Start();
			Refresh();
		}

		

		/// <summary>
		/// A document still in the New state has never been uploaded, so both rows are removed.
		/// Otherwise both are kept but marked Deleted with time and user, so the deletion can still
		/// be seen in the stored record state. Refresh runs before the message is published, so
		/// this gallery's list is current when subscribers react.
		/// </summary>
		public void DeleteDocument(Guid documentGuid)
		{
			var document = _docService.GetOneByGuid(documentGuid);
			var assignment = _service.GetByDocumentGuid(documentGuid);

			// the document hasn't been uploaded yet, delete everything
			if (document.RecordState == RecordState.New)
			{
				_service.DeleteOne(assignment);
				_docService.DeleteOne(document);
			}
			// document has been uploaded, mark the records as deleted
			else
			{
				document.LastUpdated = DateTime.Now;
				document.LastUpdatedByUserId = _userId;
				document.RecordState = RecordState.Deleted;

				assignment.LastUpdated = DateTime.Now;
				assignment.LastUpdatedByUserId = _userId;
				assignment.RecordState = RecordState.Deleted;

				_docService.UpdateOne(document);
				_service.UpdateOne(assignment);
			}
			var message = new PhotoCountChangedMessage(this);
			// An assignment without a FailureGuid belongs to the assessment, and this branch
			// expects its AssessmentGuid to be set.
			if (!assignment.FailureGuid.HasValue)
			{
				message.AssessmentGuid = assignment.AssessmentGuid.Value;
			}
			else
			{
				message.FailureGuid = assignment.FailureGuid.Value;
			}
			Refresh();
			_messenger.Publish<PhotoCountChangedMessage>(message);
		}

		/// <summary>
		/// Reloads everything from the services on each call instead of editing the lists in place.
		/// Add, delete and download all rely on this to show their changes.
		/// </summary>
		public void Refresh()
		{
			_assessment = _assService.GetByGuid(_assessmentGuid);
			_survey = _surveyService.GetOneById(_assessment.SurveyId);
			// for assessment photos
			if (_failureGuid.Equals(Guid.Empty))
			{
				Assigns = _service.GetByAssessmentGuid(_assessmentGuid);
				Documents = _docService.GetAllDocumentsByAssessmentId(_assessmentGuid);
				// Title and details are read through properties that raise no change notification.
				// They reflect the last Refresh only when the view reads them.
				_title = AppResources.QuestionPhotos;
				_failure = null;
				// get the assessment type name
				_details = _assessment.AssessmentType.Name;
				// generate photo name
				_photoName = Photos.GeneratePhotoName(Documents, _survey.ProjectCode, AppResources.Photo_Suffix_Question);
			}
			// for non compliance photos
			else
			{
				Assigns = _service.GetByFailureGuid(_failureGuid);
				Documents = _docService.GetAllDocumentsByFailureId(_failureGuid);
				_title = AppResources.NonCompliancePhotos;
				_failure = _failureService.GetByGuid(_failureGuid);
				_details = _failure.Description;
				// generate photo name
				_photoName = Photos.GeneratePhotoName(Documents, _survey.ProjectCode, AppResources.Photo_Suffix_NonCompliance);
			}
			// IsEmpty depends on Documents and needs its own notification.
			RaisePropertyChanged(() => IsEmpty);
		}

		public void DownloadPhoto(Guid docGuid)
		{
			_docService.DownloadDocumentByGuid(docGuid);
		}

		/// <summary>
		/// Finds the document in the list loaded by the last Refresh. If it is not there, nothing
		/// is saved and only the reload runs. Path.GetExtension keeps the dot, so "x/photo.jpg"
		/// gives ".jpg".
		/// </summary>
		public void UpdateViewModelAfterPhotoDownloaded(string filePath, Guid docGuid)
		{
			var doc = Documents.Where(a => a.Guid == docGuid).FirstOrDefault();
			if (doc != null)
			{
				doc.FilePath = filePath;
				doc.FileExtension = Path.GetExtension(filePath);
				_docService.UpdateOne(doc);
			}
			Refresh();
		}

		/// <summary>
		/// The document is saved first so that its Guid exists before the link row points to it.
		/// Exactly one of AssessmentGuid or FailureGuid is set, using the same empty-guid rule as
		/// Refresh. The message carries the same guid.
		/// </summary>
		public void AddDocument(string filePath, string description, string name)
		{
			var message = new PhotoCountChangedMessage(this);
			var document = _docService.CreateNewDocument(filePath, description, name, _survey.ClientId);
			_docService.SaveNewOrExisting(document);

			var assignment = new AssessmentDocumentAssign();
			assignment.Guid = Guid.NewGuid();
			assignment.DocumentGuid = document.Guid;
			if (_failureGuid.Equals(Guid.Empty))
			{
				assignment.AssessmentGuid = _assessmentGuid;
				message.AssessmentGuid = _assessmentGuid;
			}
			else
			{
				assignment.FailureGuid = _failureGuid;
				message.FailureGuid = _failureGuid;
			}
			assignment.LastUpdated = DateTime.Now;
			assignment.LastUpdatedByUserId = _userId;
			// The new link starts as New, matching a document that has not been uploaded yet.
			assignment.RecordState = RecordState.New;
			_service.AddOne(assignment);
			Refresh();
			_messenger.Publish<PhotoCountChangedMessage>(message);
		}
	}
}
