/*
 * Wraps the location repository with change tracking and survey-link upkeep. Writes stamp the
 * current time and user and move Clean records to Dirty, and adding a location also creates
 * location survey rows for its site. Deleting a stored record becomes a soft delete through
 * Update. Reads return repository results as lists, and the tree and integrity check are built
 * from site locations with plant, equipment and fixtures excluded. Central-database fetches are
 * asynchronous, so results and failures reach callers only as GotLocationsMessage publications on
 * the messenger.
 */
using AutoMapper;
using Cirrious.MvvmCross.Plugins.Messenger;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Messages;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Tree;
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEMEX.BELNETRA.DALROREL.DTO.Responses;
using VALMEMEX.BELNETRA.DALROREL.DTO.Requests;
using ServiceStack.ServiceClient.Web;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services
{
	public class LocationService : ILocationService
	{
		private readonly ILocationRepository _repo;
		private readonly IAssessmentTableDataRepository _assessmentTableDataRepo;
		private readonly ILocationSurveyRepository _locSurveyRepo;
		private IMvxMessenger _messenger;

		public LocationService(ILocationRepository repo, IAssessmentTableDataRepository assessmentTableDataRepo,
			ILocationSurveyRepository locSurveyRepo, IMvxMessenger messenger)
		{
			_repo = repo;
			_assessmentTableDataRepo = assessmentTableDataRepo;
			_locSurveyRepo = locSurveyRepo;
			_messenger = messenger;
		}

		public int Add(Location location)
		{
			var result = _repo.Add(location);

			//Add the newly added location to the location survey table by site
			_locSurveyRepo.AddLocationSurveysBySite(0, location.SiteGuid, location.Guid);
			return result;
		}

        /// <summary>
        /// Returns 0 for an already deleted location. A New record is removed from the repository,
        /// and any other state is marked Deleted and saved, so the row stays stored.
        /// </summary>
        public int Delete(Location location)
		{
            //We just ignore already deleted locations
            if(location.RecordState == RecordState.Deleted)
                return 0;


			//otherwise, record state is not current new then put it into the deleted state
            if (location.RecordState == RecordState.New)
            {
                return _repo.Delete(location);
            }
            else
            {
                location.RecordState = RecordState.Deleted;
                // The state is already Deleted, so Update's Clean-to-Dirty rule leaves it alone
                // but still stamps time and user.
                return Update(location);
            }
		}

		/// <summary>
		/// Unlike Delete, this removes the rows through the repository whatever their record state.
		/// </summary>
		public int DeleteMany(IEnumerable<Location> locations)
		{
			return _repo.DeleteMany(locations);
		}

		public List<Location> GetAll()
		{
			return _repo.GetAll().ToList();
		}

		public List<Location> GetAllLocationsByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates)
		{
			return _repo.GetAllByParentGuidAndRecordStates(parentGuid, recordStates).ToList();
		}

		public List<Location> GetAllLocationsByParentGuidAndRecordStates(Guid parentGuid, IEnumerable<RecordState> recordStates, IEnumerable<LocationType> locationTypesToExclude)
		{
			return _repo.GetAllByParentGuidAndRecordStates(parentGuid, recordStates, locationTypesToExclude).ToList();
		}

		public List<Location> GetAllLocationsBySiteGuid(Guid guid)
		{
			return _repo.GetAllForSite(guid).ToList();
		}

		public List<Location> GetAllLocationsBySiteGuid(Guid guid, IEnumerable<LocationType> locationTypesToExclude)
		{
			return _repo.GetAllForSite(guid, locationTypesToExclude).ToList();
		}

		public List<Location> GetAllLocationsBySiteGuids(IEnumerable<Guid> guids)
		{
			return _repo.GetAllForSites(guids.ToList()).ToList();
		}

		public Location GetOneByGuid(Guid guid)
		{
			return _repo.GetByGuid(guid);
		}

		public Location FindByGuid(Guid guid)
		{
			return _repo.FindByGuid(guid);
		}

		public LocationTreeNode LoadLocationsTreeBySiteGuid(Guid siteGuid)
		{
			// Plant, equipment and fixtures locations are excluded, so they never appear in the
			// tree.
			return LocationTreeNode.CreateLocationTree(this.GetAllLocationsBySiteGuid(siteGuid, new[] { LocationType.PlantOrEquipmentOrFixtures }));
		}

		/// <summary>
		/// Only Clean becomes Dirty; New, Dirty and Deleted are kept, so an unsynced New record
		/// stays New. App.CurrentUser must be set before calling.
		/// </summary>
		public int Update(Location location)
		{
			location.LastUpdated = DateTime.Now;
			location.LastUpdatedById = App.CurrentUser.Id;
			location.RecordState = location.RecordState == RecordState.Clean ? RecordState.Dirty : location.RecordState;
			return _repo.Update(location);
		}

		public int UpdateMany(IEnumerable<Location> locations)
		{
			foreach (var location in locations)
			{
				location.LastUpdated = DateTime.Now;
				location.LastUpdatedById = App.CurrentUser.Id;
				location.RecordState = location.RecordState == RecordState.Clean ? RecordState.Dirty : location.RecordState;
			}

			return _repo.UpdateMany(locations);
		}

		/// <summary>
		/// Returns one message per broken rule, and an empty list means none were found. A location
		/// counts as a site when its SiteGuid equals its own Guid.
		/// </summary>
		public List<string> CheckLocationIntegrity(Guid siteGuid)
		{
			var isSite = false;
			var result = new List<string>();

			var children = GetAllLocationsBySiteGuid(siteGuid, new[] { LocationType.PlantOrEquipmentOrFixtures });

			foreach (Location loc in children)
			{
				if (loc.SiteGuid == loc.Guid)
				{ 
					//THE LOCATION IS A SITE
					isSite = true;

					//CHECK TO MAKE SURE ITS A SITE LOCATION TYPE
					if (loc.LocationType != LocationType.Site)
					{
						result.Add($"Location '{loc.Name}' is not of location type 'Site'");
					}
				}
				else
				{
					// Reset on every location so the Building rule only applies to the site's own
					// children.
					isSite = false;
				}

				loc.LoadLiveChildren();
				foreach (Location child in loc.GetLoadedChildren())
				{
					// The checks are else-if, so a site's children are tested only against the
					// Building rule. For example, a site typed Building with a Floor child reports
					// "not of location type 'Building'" and skips the Floor rule.
					if (isSite && child.LocationType != LocationType.Building)
					{ //DIRECT CHILDREN OF SITE MUST BE BUILDING
						result.Add($"Location '{child.Name}' is not of location type 'Building'");
					}
					else if (loc.LocationType == LocationType.Building && child.LocationType != LocationType.Floor)
					{ //DIRECT CHILDREN OF A BUILDING MUST BE FLOOR
						result.Add($"Location '{child.Name}' is not of location type 'Floor'");
					}
					else if(loc.LocationType == LocationType.Floor && child.LocationType != LocationType.Room)
					{ //DIRECT CHILDREN OF A FLOOR MUST BE ROOM
						result.Add($"Location '{child.Name}' is not of location type 'Room'");
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns at once, and the result arrives later through OnGotLocationsSuccess or
		/// OnGotLocationsFailure.
		/// </summary>
		public void GetLocationsByParentFromCentralDb(int parentId)
		{
			try
			{
				var request = new LocationListRequest()
				{
					Device = Mapper.Map<DeviceDTO>(App.Device),
					ParentId = parentId
				};

				App.ServiceClient.PostAsync<LocationListResponse>(request, OnGotLocationsSuccess, OnGotLocationsFailure);
			}
			catch (Exception ex)
			{
				// Request failures are published as GotLocationsMessage with an empty location
				// list.
				var message = new GotLocationsMessage(this)
				{
					Message = ex.Message,
					Success = false,
					Locations = new List<Location>()
				};
				_messenger.Publish(message);
			}
		}

		/// <summary>
		/// The exception text and the response text are joined with no separator, so "Timeout" and
		/// "Busy" become "TimeoutBusy".
		/// </summary>
		public void OnGotLocationsFailure(LocationListResponse response, Exception ex)
		{
			var message = new GotLocationsMessage(this)
			{
				Message = ex.Message + (response == null ? string.Empty : response.Message),
				Success = false,
				Locations = new List<Location>()
			};

			_messenger.Publish(message);
		}

		/// <summary>
		/// Any exception while reading or mapping the response is turned into a failed message with
		/// an empty list.
		/// </summary>
		public void OnGotLocationsSuccess(LocationListResponse response)
		{
			try
			{
				var message = new GotLocationsMessage(this)
				{
					Success = response.Success,
					Message = response.Message,
					Locations = Mapper.Map<List<Location>>(response.Locations)
				};

				_messenger.Publish(message);
			}
			catch (Exception ex)
			{
				var message = new GotLocationsMessage(this)
				{
					Message = ex.Message,
					Success = false,
					Locations = new List<Location>()
				};

				_messenger.Publish(message);
			}
		}

		/// <summary>
		/// The new Order is one past the highest Order among the parent's live children, counting
		/// from 1. With child orders 3 and 5 the copy gets 6, and with no children it gets 2.
		/// </summary>
		public Guid Copy(Guid fromLocation, Guid toParentLocation, string locationName)
		{
			int order = 1;
			var parentLocation = _repo.GetByGuid(toParentLocation);
			parentLocation.LoadLiveChildren();
			foreach (var c in parentLocation.GetLoadedChildren())
			{
				if (c.Order >= order)
				{
					order = c.Order;
				}
			}
			order++;

			// The loaded source object is changed in place and added with a fresh Guid and no
			// LocationId. Its children are not copied, and no location survey rows are made
			// because the repository is called directly rather than through Add.
			var location = _repo.GetByGuid(fromLocation);
			location.LocationId = null;
			location.Guid = Guid.NewGuid();
			location.ParentGuid = toParentLocation;
			location.Name = locationName;
			location.Order = order;
			location.RecordState = RecordState.New;
			location.LastUpdated = DateTime.Now;
			location.LastUpdatedById = App.CurrentUser.Id;
			_repo.Add(location);
			return location.Guid;
		}
	}
}
