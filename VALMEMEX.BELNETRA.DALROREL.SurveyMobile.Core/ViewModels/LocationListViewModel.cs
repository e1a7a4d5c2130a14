/*
 * Shows the child locations of one parent location in a survey's location tree and reports the one
 * the user picks. Init must run first: it resolves the current user, loads the survey and its
 * location tree, then finds the parent node by guid and loads its children, sorted. When a
 * location is picked, a LocationSelectedMessage carrying the location type passed to Init and the
 * selected location is published, and the view closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class LocationListViewModel
		: MvxViewModel
	{
		Survey _survey;
		ILocationService _locationService;
		ISurveyService _surveyService;
		IUserService _userService;
		IMvxMessenger _messenger;

		List<Location> _locations;
		Location _selectedLocation;
		int _userId;
		LocationType _locationType;

		public LocationListViewModel(
			ILocationService locationService, 
			ISurveyService surveyService, 
			IUserService userService, 
			IMvxMessenger messenger)
		{
			_locationService = locationService;
			_surveyService = surveyService;
			_userService = userService;
			_messenger = messenger;
		}

		public void Init(int userId, int surveyId, Guid parentLocationGuid, LocationType locationType)
		{
			if (App.CurrentUser == null)
			{
				App.CurrentUser = _userService.GetOneById(userId);
			}
			_userId = App.CurrentUser.Id;

			_locationType = locationType;

			//Get the survey, complete with Locations
			_survey = _surveyService.GetOneById(surveyId);
			// The tree has to be loaded before GetAllChildLocationsByParentGuid traverses it.
			_survey.LoadLocationTree();

			GetAllChildLocationsByParentGuid(parentLocationGuid);
		}

		public List<Location> Locations
		{
			get
			{
				return _locations;
			}
			set
			{
				_locations = value;
				RaisePropertyChanged(() => Locations);
			}
		}

		public LocationType LocationType
		{
			get
			{
				return _locationType;
			}
		}

		/// <summary>
		/// The setter raises no change notification; LocationSelected sends whatever value was set
		/// last.
		/// </summary>
		public Location SelectedLocation
		{
			get
			{
				return _selectedLocation;
			}
			set
			{
				_selectedLocation = value;
			}
		}

		MvxCommand _locationSelectedCommand;

		public ICommand LocationSelectedCommand
		{
			get
			{
				_locationSelectedCommand = _locationSelectedCommand ?? new MvxCommand(LocationSelected);
				return _locationSelectedCommand;
			}
		}

		void LocationSelected()
		{
			var msg = new LocationSelectedMessage(this);
			msg.DestinationType = _locationType;
			msg.Location = SelectedLocation;
			msg.Selected = true;
			_messenger.Publish(msg);

			Close(this);
		}

		void GetAllChildLocationsByParentGuid(Guid parentGuid)
		{
			List<Location> children = null;
			// The callback returns true for the node whose location guid matches the parent and
			// captures that node's children.
			_survey.LocationsTree.Traverse(
				node =>
				{
					if (node.Location.Guid == parentGuid)
					{
						children = node.GetChildLocations();
						return true;
					}
					return false;
				},
				true);
			// Locations with the same Order are sorted by Name, so two locations with Order 1
			// appear alphabetically.
			Locations = children.OrderBy(l => l.Order).ThenBy(l => l.Name).ToList();
			foreach (var l in Locations)
			{
				// Rooms load their live assets, and every other location type loads its live
				// children.
				if (l.LocationType == LocationType.Room)
				{
					l.LoadLiveAssets();
				}
				else
				{
					l.LoadLiveChildren();
				}
			}
		}
	}
}
