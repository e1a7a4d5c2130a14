using System.Collections.Generic;

using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Messenger;

using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// Lists the failure type presets for a question's answer; picking one publishes a
	/// FailureTypeSelectedMessage and closes the screen.
	/// </summary>
	public class SelectFailureTypeViewModel : MvxViewModel
	{
		private IFailureService _failureService;
		private IUserService _userService;
		private IMvxMessenger _messenger;

		private List<FailureType> _failureTypes;
		private FailureType _selectedFailureType;
		private int _userId;

		private MvxCommand _failureTypeSelectedCommand;

		public SelectFailureTypeViewModel(IFailureService failureService, IUserService userService, IMvxMessenger messenger)
		{
			_failureService = failureService;
			_userService = userService;
			_messenger = messenger;
		}

		/// <summary>
		/// Loads the presets of the assessment type for the given answer score.
		/// </summary>
		public void Init(int userId, int assessmentTypeId, int resultCode)
		{
			if (App.CurrentUser == null)
				App.CurrentUser = _userService.GetOneById(userId);

			_userId = App.CurrentUser.Id;

			_failureTypes = _failureService.GetFailureTypes(assessmentTypeId, resultCode);
		}

		public List<FailureType> FailureTypes
		{
			get { return _failureTypes; }
			set { _failureTypes = value; RaisePropertyChanged(() => FailureTypes); }
		}

		public FailureType SelectedFailureType
		{
			get { return _selectedFailureType; }
			set { _selectedFailureType = value; RaisePropertyChanged(() => SelectedFailureType); }
		}

		public System.Windows.Input.ICommand FailureTypeSelectedCommand
		{
			get
			{
				_failureTypeSelectedCommand = _failureTypeSelectedCommand ?? new MvxCommand(FailureTypeSelected);
				return _failureTypeSelectedCommand;
			}
		}

		/// <summary>
		/// Publishes the selected preset and closes; with nothing selected it only closes.
		/// </summary>
		private void FailureTypeSelected()
		{
			if (SelectedFailureType != null)
			{
				var message = new FailureTypeSelectedMessage(this);
				message.FailureType = SelectedFailureType;
				_messenger.Publish(message);
			}
			Close(this);
		}
	}
}
