using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	/// <summary>
	/// Base view model for one location data field; reads and writes go straight through to the
	/// wrapped LocationData, so edits change that object in place.
	/// </summary>
	public abstract class LocationDataBaseViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		protected LocationData _locationData;
		protected bool _modified;

		public LocationDataBaseViewModel(LocationData locationData)
		{
			_locationData = locationData;
			_modified = false;
		}

		public LocationData LocationData
		{
			get { return _locationData; }
		}

		public int LocationDataId
		{
			get { return _locationData.LocationDataId; }
		}

		public int PromptTypeId
		{
			get { return _locationData.PromptTypeId; }
		}

		public string LocationDataLabel
		{
			get
			{
				// Cultures whose name starts with "nl" get Translation, as for survey data.
				if (System.Globalization.CultureInfo.CurrentUICulture.Name.ToLower().StartsWith("nl"))
				{
					return _locationData.Translation;
				}
				else
				{
					return _locationData.Name;
				}
			}
		}

		public LocationDataPromptType PromptType
		{
			get { return _locationData.PromptType; }
		}

		public bool Modified
		{
			get { return _modified; }
			set
			{
				_modified = value;
				RaisePropertyChanged(() => Modified);
			}
		}

		public int? ValueId
		{
			get { return _locationData.ValueId; }
			set
			{
				_locationData.ValueId = value;
				this.Modified = true;
				RaisePropertyChanged(() => ValueId);
			}
		}

		public string Text
		{
			get { return _locationData.Text; }
			set
			{
				_locationData.Text = value;
				this.Modified = true;
				RaisePropertyChanged(() => Text);
			}
		}

		public override string ToString()
		{
			return this.LocationDataLabel;
		}
	}

	public class LocationDataDropDownViewModel : LocationDataBaseViewModel
	{
		private List<LocationDataTypeResponseViewModel> _responses;
		private LocationDataTypeResponseViewModel _response;

		/// <summary>
		/// The options are the data type's responses behind a " - " placeholder (Id 0); the
		/// selection is the first option matching the stored id or text.
		/// </summary>
		public LocationDataDropDownViewModel(LocationData locationData, ILocationDataService locationDataService)
			: base(locationData)
		{
			_responses = Mapper.Map<List<LocationDataTypeResponse>, List<LocationDataTypeResponseViewModel>>(locationDataService.GetLocationDataTypeResponses(locationData.LocationDataTypeId));
			_responses.Insert(0, new LocationDataTypeResponseViewModel() { Id = 0, Name = " - " });
			_response = _responses.Where(x => x.Id == 0).FirstOrDefault();
			foreach (var r in _responses)
			{
				if (r.Id == locationData.ValueId || r.Name == locationData.Text)
				{
					_response = r;
					break;
				}
			}
		}

		public List<LocationDataTypeResponseViewModel> ResponseOptions
		{
			get { return _responses; }
			set
			{
				_responses = value;
				this.RaisePropertyChanged(() => ResponseOptions);
			}
		}

		/// <summary>
		/// Setting this stores the response's name as Text and its Id as ValueId.
		/// </summary>
		public LocationDataTypeResponseViewModel Response
		{
			get { return _response; }
			set
			{
				_response = value;
				this.Text = _response.Name;
				this.ValueId = _response.Id;
				this.RaisePropertyChanged(() => Response);
			}
		}
	}

	public class LocationDataSubHeadingViewModel : LocationDataBaseViewModel
	{
		public LocationDataSubHeadingViewModel(LocationData locationData) : base(locationData) { }
	}

	public class LocationDataTextAreaViewModel : LocationDataBaseViewModel
	{
		public LocationDataTextAreaViewModel(LocationData locationData) : base(locationData) { }
	}

	public class LocationDataTextBoxViewModel : LocationDataBaseViewModel
	{
		public LocationDataTextBoxViewModel(LocationData locationData) : base(locationData) { }
	}

	public class LocationDataUnknownViewModel : LocationDataBaseViewModel
	{
		public LocationDataUnknownViewModel(LocationData locationData) : base(locationData) { }

		public string UnknownProp
		{
			// The raw prompt type id as text, for fields whose type has no view model of its own.
			get { return this._locationData.PromptTypeId.ToString(); }
		}
	}

	public class LocationDataTypeResponseViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }

		// The spinner shows ToString
		public override string ToString()
		{
			return Name;
		}
	}
}
