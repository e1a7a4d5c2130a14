/*
 * Drives a login screen that either signs a user in or, when the current device is not yet
 * allowed, asks the device service to register it. Login branches on App.Device.IsAllowed. The
 * allowed path subscribes OnLogin to LoginMessage and passes the credentials and the UI-supplied
 * OnEncodePassword delegate to the user service. The other path subscribes
 * CheckDeviceAllowedCompleted to DeviceRegisteredMessage and calls RegisterDevice. Results arrive
 * through the messenger callbacks rather than as return values. The device properties all read the
 * shared static App.Device, which UpdateCoreDevice replaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;


namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class LoginViewModel : MvxViewModel
	{
		public delegate byte[] EncodePassword(string password, Guid rowguid);

		public delegate void DeviceCheckEventHandler(Object sender, DeviceCheckEventArgs e);

		/// <summary>
		/// The UI project must assign this before Login runs on an allowed device; Login throws if
		/// it is still null.
		/// </summary>
		public EncodePassword OnEncodePassword;

		/// <summary>
		/// Raised from CheckDeviceAllowedCompleted and carries the DeviceRegisteredMessage fields.
		/// </summary>
		public event DeviceCheckEventHandler OnDeviceCheck;
	
		#region Private fields

		// UserService to authenticate user credentials.
		private IUserService _UserService;
		private IDeviceService _DeviceService;
		private ISurveyService _surveyService;

		// Messenger so that we can tell the rest of the app the user has successfully logged in.
		private IMvxMessenger m_messenger;

		private MvxCommand _loginCommand;
		private MvxCommand _registerCommand;

		private List<User> m_allUsers;
		public IMvxMessenger Messenger { get { return m_messenger; } }

		#endregion

		#region Constructor
		public LoginViewModel(IUserService userService, IDeviceService deviceService, ISurveyService surveyService, IMvxMessenger messenger)
		{
			_UserService   = userService;
			_DeviceService = deviceService;
			_surveyService = surveyService;
			m_messenger    = messenger;
			PassWord       = string.Empty;
		}
		#endregion

		#region Commands

		public System.Windows.Input.ICommand LoginCommand
		{
			get
			{
				// Created once and cached, so every binding gets the same command instance.
				_loginCommand = _loginCommand ?? new MvxCommand(Login);
				return _loginCommand;
			}
		}

		public System.Windows.Input.ICommand RegisterCommand
		{
			get
			{
				// This path calls RegisterDevice without subscribing to DeviceRegisteredMessage,
				// so CheckDeviceAllowedCompleted only runs if Login subscribed earlier.
				_registerCommand = _registerCommand ?? new MvxCommand(RegisterDevice);
				return _registerCommand;
			}
		}
		#endregion


		public List<User> AllUsers
		{ 
			get 
			{ 
				// Null until Start has loaded the users.
				return m_allUsers; 
			} 
		}
	
		#region Properties

		private string _userName;
		private string _passWord;
		public string UserName
		{
			get
			{ 
				return _userName; 
			}
			set
			{ 
				_userName = value;
				RaisePropertyChanged( () => UserName ); 
			}
		}

		public string PassWord
		{
			get
			{ 
				return _passWord; 
			}
			set
			{ 
				_passWord = value;
				RaisePropertyChanged( () => PassWord ); 
			}
		}

		public string DeviceId
		{
			get
			{
				// Id is nullable; null, zero and negative values all count as unregistered and
				// show the resource text instead of a number.
				if (App.Device.Id == null || App.Device.Id <= 0)
					return Resx.AppResources.DeviceNotRegistered; 
				else
					return App.Device.Id.ToString();
			}
		}

		public string DeviceName
		{
			get
			{
				return App.Device.DeviceName;
			}
		}

		public string DeviceUniqueId
		{
			get
			{
				// Joins the parts of UniqueDeviceID with no separator.
				return string.Join(string.Empty, App.Device.UniqueDeviceID);
			}
		}

		public string DeviceAllowed
		{
			get
			{
				// An unregistered device shows DeviceId's not-registered text. A registered but
				// disallowed device gets the support message followed by its id; for example, id
				// 42 yields that message then "42".
				if (!App.Device.IsAllowed)
				{
					if (App.Device.Id == null || App.Device.Id <= 0)
						return DeviceId;
					else
						return Resx.AppResources.PleaseContactSupportDeviceID + DeviceId;
				}
				else
					return "Yes";
			}
		}

		public string BuildNumber
		{
			get
			{
				return App.Device.BuildNumber.ToString();
			}
		}

		public string VersionName
		{
			get
			{
				return App.Device.VersionName;
			}
		}

		public string TestWebService
		{
			get
			{
				var key = "https://dit.survey.example/MobileNLWebService";
				// With the fixed address above, none of the three checks match, so this currently
				// returns an empty string.
				if (key.ToLower().Contains("test") ||
					key.ToLower().EndsWith(":61658") ||
				    key.ToLower().Contains("devserver"))
				                  
					return string.Format(Resx.AppResources.ConnectedTo,
                                         "https://dit.survey.example/MobileNLWebService");
				else
				{
					return string.Empty;
				}
			}
		}

		public string TestChangeset
		{
			get
            {
                return string.Empty;
            }
		}
		#endregion

		#region Life Cycle Overrides

		public override void Start()
		{
			// Loads every user once; the list is a snapshot and is not refreshed afterwards.
			m_allUsers = _UserService.GetAll().ToList<User>(); 
			base.Start();
		}

		public bool IsSyncInProgress()
		{
			return _surveyService.CheckIfSyncInProgress(SyncType.AutomaticSync);
		}

		#endregion

		#region Actions

		MvxSubscriptionToken _loginToken;
		MvxSubscriptionToken _registerToken;

		// Unsubscribe to all messages from services we've used.
		public void UnsubscribeAllMessages()
		{
			// A null token means there is no subscription of that kind to remove.
			if (_registerToken != null)
				m_messenger.Unsubscribe<DeviceRegisteredMessage>(_registerToken);
			if (_loginToken != null)
				m_messenger.Unsubscribe<LoginMessage>(_loginToken);
		}

		protected void CheckDeviceAllowedCompleted(DeviceRegisteredMessage message)
		{
			// If device is allowed, update to allow selection of a User.
			App.Device.IsAllowed = message.IsAllowed;

			// Send Event to the UI to update the value.
			if (OnDeviceCheck != null)
				OnDeviceCheck(this, new DeviceCheckEventArgs { DeviceId = message.DeviceId,
					IsAllowed = message.IsAllowed,
					Success = message.Success,
					Message = message.Message });

			// This message doesn't need to be subscribed to any longer.
			Messenger.Unsubscribe<DeviceRegisteredMessage>(_registerToken);
			// Clearing the token lets a later Login subscribe again through its ?? check.
			_registerToken = null;
		}

		public void Login()
		{
			// Log in when the device is allowed; otherwise try to register the device.
			if (App.Device.IsAllowed)
			{
				// The ?? keeps a single subscription across repeated taps, so one LoginMessage
				// does not reach OnLogin several times.
				_loginToken = _loginToken ?? m_messenger.Subscribe<LoginMessage>(OnLogin);
				// This check runs after subscribing, so a throw still leaves the LoginMessage
				// subscription in place.
				if (OnEncodePassword == null)
				{
					throw new NullReferenceException("Must set encode password from UI project");
				}
				// Login does nothing with the outcome itself; OnLogin handles the LoginMessage.
				_UserService.Login(UserName, PassWord, OnEncodePassword);
			}
			else
			{
				// Subscribe to get information about checking to see if device is allowed. This is needed immediately after initialization when deciding to allow login or not.
				_registerToken = _registerToken ?? Messenger.Subscribe<DeviceRegisteredMessage>(CheckDeviceAllowedCompleted);
				RegisterDevice();
			}

		}

		public void OnLogin(LoginMessage message)
		{
			// Failed logins are ignored here, and the subscription stays, so the next attempt's
			// message still reaches OnLogin.
			if (message.Success)
			{	
				// Unsubscribes before navigating, so this closed view model stops receiving
				// messages.
				UnsubscribeAllMessages();
				// User Logged in. Let's proceed to Survey Select
				ShowViewModel<SurveysViewModel>(new { App.CurrentUser.Id});
				Close(this);
			}

		}

		public void RegisterDevice()
		{
			_DeviceService.RegisterDevice();
		}

		public void UpdateCoreDevice(Device device)
		{
			// Only the three properties below are re-raised; DeviceName, BuildNumber and
			// VersionName keep their old bound values until rebound.
			App.Device = device;
			RaisePropertyChanged(() => DeviceId);
			RaisePropertyChanged(() => DeviceAllowed);
			RaisePropertyChanged(() => DeviceUniqueId);
		}

		#endregion

	}
}
