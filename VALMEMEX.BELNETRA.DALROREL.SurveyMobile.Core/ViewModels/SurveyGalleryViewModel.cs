/*
 * Shows one survey's photo gallery. Init resolves the current user and loads the survey, then
 * Refresh reloads the assignment records linking documents to the survey, the three document lists
 * and a suggested photo name. The click and double-click commands find the assignment whose
 * document guid matches the tapped document and pass both to whichever handler the view has
 * attached. AddDocument stores a new document and its assignment, and DeleteDocument removes both,
 * then reloads. Init has to run before the other members, because each query reads Survey.Id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.CrossCore;
using Cirrious.CrossCore.IoC;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class SurveyGalleryViewModel: MvxViewModel
	{
		private readonly ISurveyGalleryDocumentAssignService _service;
		private readonly IDocumentService _docService;
		private readonly ISurveyService _surveyService;
		private IUserService _userService;

		private int _userId;

		private Survey Survey { get; set; }

		/// <summary>
		/// Assignment records for this survey, reloaded by Refresh. The commands and DeleteDocument
		/// look them up by document guid.
		/// </summary>
		private List<SurveyGalleryDocumentAssign> Assigns { get; set; }

		private List<Document> m_documents;

		public List<Document> Documents
		{
			get { return m_documents; }
			private set
			{
				m_documents = value;
				RaisePropertyChanged(() => Documents);
			}
		}

		private List<Document> m_AssessmentDocuments;

		public List<Document> AssessmentDocuments
		{
			get { return m_AssessmentDocuments; }
			private set
			{
				m_AssessmentDocuments = value;
				RaisePropertyChanged(() => AssessmentDocuments);
			}
		}

		private List<Document> m_FailureDocuments;

		public List<Document> FailureDocuments
		{
			get { return m_FailureDocuments; }
			private set
			{
				m_FailureDocuments = value;
				RaisePropertyChanged(() => FailureDocuments);
			}
		}

		/// <summary>
		/// Reads the field directly, so Refresh raises the change by name. The Documents setter
		/// announces only Documents itself.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (m_documents == null || m_documents.Count == 0)
					return true;
				else
					return false;
			}
		}

		public bool IsEmptyAssessment
		{
			get
			{
				if (m_AssessmentDocuments == null || m_AssessmentDocuments.Count == 0)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Set only in Refresh, from the current Documents list and the survey's project code.
		/// </summary>
		private string _photoName;

		public string PhotoName
		{
			get
			{
				return _photoName;
			}
		}

		public bool IsEmptyFailure
		{
			get
			{
				if (m_FailureDocuments == null || m_FailureDocuments.Count == 0)
					return true;
				else
					return false;
			}
		} 

		public string SurveyDirectoryName
		{
			get
			{
				if (Survey == null)
					return string.Empty;
				return Survey.SurveyDirectory;
			}
		}

		private IMvxMessenger _messenger;

		public IMvxMessenger Messenger
		{
			get { return _messenger; }
		}

		#region Bindable Props
		public delegate void GalleryItemClickHandler(object sender, GalleryItemClickEventArgs e);

		public GalleryItemClickHandler OnGalleryItemClick;

		private MvxCommand<Document> _itemDoubleClickedCommand;

		public ICommand ItemDoubleClickedCommand
		{
			get
			{
				// FirstOrDefault passes a null assignment when no record matches the document.
				// Nothing happens when no handler is attached.
				_itemDoubleClickedCommand = _itemDoubleClickedCommand ?? new MvxCommand<Document>(document =>
				{
					if (OnGalleryItemDoubleClick != null)
						OnGalleryItemDoubleClick(this, new GalleryItemClickEventArgs(Assigns.Where(a => a.DocumentGuid == document.Guid).FirstOrDefault(), document));
				});
				return _itemDoubleClickedCommand;
			}
		}

		public delegate void GalleryItemDoubleClickHandler(object sender, GalleryItemClickEventArgs e);

		public GalleryItemDoubleClickHandler OnGalleryItemDoubleClick;

		private MvxCommand<Document> _itemClickedCommand;

		public ICommand ItemClickedCommand
		{
			get
			{
				_itemClickedCommand = _itemClickedCommand ?? new MvxCommand<Document>(document =>
				{
					if (OnGalleryItemClick != null)
					{
						// Checking Any before First gives the same result as the double-click
						// path: the assignment when one exists, otherwise null.
						if (this.Assigns.Any(a => a.DocumentGuid == document.Guid))
							OnGalleryItemClick(this, new GalleryItemClickEventArgs(Assigns.Where(a => a.DocumentGuid == document.Guid).First(), document));
						else
							OnGalleryItemClick(this, new GalleryItemClickEventArgs(null, document));
					}
				});
				return _itemClickedCommand;
			}
		}
		#endregion

		public SurveyGalleryViewModel(ISurveyGalleryDocumentAssignService service, IDocumentService docService, ISurveyService surveyService, IUserService userService, IMvxMessenger messenger)
		{
			_service = service;
			_docService = docService;
			_surveyService = surveyService;
			_userService = userService;
			_messenger = messenger;
		}

		/// <summary>
		/// When App.CurrentUser is already set, userId is not used and _userId takes the stored
		/// user's Id.
		/// </summary>
		public void Init(int userId, int surveyId)
		{
			// In case we start from a deep link, populate the App.User
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;

			Survey = _surveyService.GetOneById(surveyId);

			Refresh();
		}

		public override void Start()
		{
			base.Start();
		}

		public void DeleteDocument(Guid documentGuid)
		{
			// First throws if either lookup finds nothing. The document is deleted before its
			// assignment is looked up, so a missing assignment throws after that deletion and
			// Refresh is not reached.
			Documents.Where(a => a.Guid == documentGuid).First().Delete();
			Assigns.Where(a => a.DocumentGuid == documentGuid).First().Delete();
			Refresh();
		}

		public void Refresh()
		{
			// The document lists are loaded before the photo name is built, because
			// GeneratePhotoName reads the freshly assigned Documents.
			Assigns = _service.GetAllBySurveyId(Survey.Id);
			Documents = _docService.GetAllForSurveyGallery(Survey.Id);
			AssessmentDocuments = _docService.GetOnlyAssessmentDocumentsBySurveyId(Survey.Id);
			FailureDocuments = _docService.GetOnlyFailuresDocumentsBySurveyId(Survey.Id);
			_photoName = Photos.GeneratePhotoName(Documents, Survey.ProjectCode, AppResources.Photo_Suffix_Survey);
			// The three IsEmpty properties are computed, so they are announced here after all
			// lists have been replaced.
			RaisePropertyChanged("IsEmpty");
			RaisePropertyChanged("IsEmptyAssessment");
			RaisePropertyChanged("IsEmptyFailure");
		}

		public void DownloadCoverPhoto(Guid docGuid)
		{
			// download document and simultaneous save to sqlite and to local file system
			// we could do this live for now since it's also "cached" to the device
			_docService.DownloadDocumentByGuid(docGuid);
		}

		public void UpdateViewModelAfterPhotoDownloaded(string filePath, Guid docGuid)
		{
			// A guid that is not in Documents leaves the database untouched, but the lists are
			// still reloaded.
			Document doc = Documents.Where(a => a.Guid == docGuid).FirstOrDefault();
			if (doc != null)
			{
				doc.FilePath = filePath;
				// Path.GetExtension keeps the dot, so "photos/a.jpg" stores ".jpg".
				doc.FileExtension = Path.GetExtension(filePath);
				_docService.UpdateOne(doc);
			}

			Refresh();
		}

		public void AddDocument(string filePath, string description, string name)
		{
			// use document service to create new document
			Document doc = _docService.CreateNewDocument(filePath, description, name, Survey.ClientId);
			// save new document to db etc
			_docService.SaveNewOrExisting(doc);

			// now we need to make a survey assign
			SurveyGalleryDocumentAssign assign = new SurveyGalleryDocumentAssign() { SurveyId = Survey.Id, DocumentGuid = doc.Guid };
			// The assignment ties doc.Guid to Survey.Id. The bound lists show the new photo only
			// after Refresh is called.
			_service.SaveNewOrExisting(assign);
		}
	}
}
