/*
 * An MvvmCross view model that receives the gallery assignment, document, survey, user and
 * messenger services through its constructor and keeps them in fields. When the screen is opened,
 * the shown code only makes sure App.CurrentUser is set.
 */
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    public class EditPhotoViewModel : MvxViewModel
    {
		private ISurveyGalleryDocumentAssignService _service;
		private IDocumentService _docService;
		private ISurveyService _surveyService;
		private IUserService _userService;
		private IMvxMessenger _messenger;

		public EditPhotoViewModel(ISurveyGalleryDocumentAssignService service, IDocumentService docService,
            ISurveyService surveyService, IUserService userService, IMvxMessenger messenger)
		{
			_service = service;
			_docService = docService;
			_surveyService = surveyService;
			_userService = userService;
			_messenger = messenger;
		}

		/// <summary>
		/// MvvmCross calls Init with the navigation values after construction. The user is loaded
		/// by userId only when App.CurrentUser is null, so a user already set there is kept.
		/// </summary>
		public void Init(int userId, int surveyId)
		{
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
		}
    }
}
