using System;
using System.Linq;
using System.Windows.Input;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Helpers;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
    /// <summary>
    /// Lets the surveyor copy an asset into its own room under a new name, and reports the request
    /// by a CopyAssetRequestMessage before closing.
    /// </summary>
    public class AssetCopyViewModel : MvxViewModel
    {
        private IAssetService _assetService;
        private ILocationService _locationService;
        private IUserService _userService;
        private IMvxMessenger _messenger;

        private Asset _asset;
        private Guid _locationGuid;
        private string _newAssetName;
        private int _userId;
        private int _surveyId;

        private ObservableDictionary<string, string> _errors = new ObservableDictionary<string, string>();
        public ObservableDictionary<string, string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
            }
        }

        /// <summary>
        /// The new name must be set and must not clash (ignoring case and outer spaces) with a live
        /// asset already in the location.
        /// </summary>
        private void Validate()
        {
            bool nameNotSet = string.IsNullOrWhiteSpace(NewAssetName);
            UpdateError(nameNotSet, "NewAssetName", AppResources.EnterName);

            UpdateError(false, "AssetNameExists", "");
            if (!nameNotSet)
            {
                var location = _locationService.GetOneByGuid(_locationGuid);
                var assets = location.LoadLiveAssets();
                if (assets != null && assets.Any(a => a.AssetIdentifier != null && a.AssetIdentifier.ToUpper().Trim() == NewAssetName.ToUpper().Trim()))
                {
                    UpdateError(true, "AssetNameExists", AppResources.AssetNameAlreadyExists);
                }
            }
        }

        private void UpdateError(bool isInError, string propertyName, string errorMessage)
        {
            if (isInError)
            {
                Errors[propertyName] = errorMessage;
            }
            else
            {
                if (Errors.ContainsKey(propertyName))
                {
                    Errors.Remove(propertyName);
                }
            }
        }

        public bool DataValid
        {
            get { return _errors.Count == 0; }
        }

        public AssetCopyViewModel(IAssetService assetService, ILocationService locationService, IUserService userService, IMvxMessenger messenger)
        {
            _assetService = assetService;
            _locationService = locationService;
            _userService = userService;
            _messenger = messenger;
        }

        /// <summary>
        /// Loads the asset to copy; the copy goes into the asset's own room. thisLocationGuid is the
        /// location the assets tab shows, which may be a floor, building or site above that room.
        /// </summary>
        public void Init(int userId, int surveyId, Guid thisLocationGuid, Guid assetGuid)
        {
            if (App.CurrentUser == null)
                App.CurrentUser = _userService.GetOneById(userId);
            _userId = App.CurrentUser.Id;

            _surveyId = surveyId;
            _asset = _assetService.GetOneByGuid(assetGuid);
            _locationGuid = _asset.LocationGuid;
        }

        public IMvxMessenger Messenger
        {
            get { return _messenger; }
        }

        /// <summary>
        /// The name of the asset being copied.
        /// </summary>
        public string AssetName
        {
            get { return _asset == null ? string.Empty : _asset.AssetIdentifier; }
        }

        public string NewAssetName
        {
            get { return _newAssetName; }
            set
            {
                if (_newAssetName != value)
                {
                    _newAssetName = value;
                    RaisePropertyChanged(() => NewAssetName);
                    Validate();
                }
            }
        }

        private MvxCommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                _saveCommand = _saveCommand ?? new MvxCommand(CopyAsset);
                return _saveCommand;
            }
        }

        private MvxCommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                _cancelCommand = _cancelCommand ?? new MvxCommand(Cancel);
                return _cancelCommand;
            }
        }

        public void GoBack()
        {
            Cancel();
        }

        /// <summary>
        /// Publishes a cancelled message with empty values so the caller always gets a reply.
        /// </summary>
        public void Cancel()
        {
            var reqMessage = new CopyAssetRequestMessage(this)
            {
                FromAsset = Guid.Empty,
                ToLocation = Guid.Empty,
                ToAssetName = String.Empty,
                Cancelled = true
            };

            _messenger.Publish(reqMessage);
            Close(this);
        }

        /// <summary>
        /// Asks for the copy when the new name is valid; otherwise the screen stays open with its
        /// errors.
        /// </summary>
        public void CopyAsset()
        {
            Validate();
            if (DataValid)
            {
                var reqMessage = new CopyAssetRequestMessage(this)
                {
                    FromAsset = _asset.Guid,
                    ToLocation = _locationGuid,
                    ToAssetName = _newAssetName.Trim(),
                    Cancelled = false
                };

                _messenger.Publish(reqMessage);
                Close(this);
            }
        }
    }
}
