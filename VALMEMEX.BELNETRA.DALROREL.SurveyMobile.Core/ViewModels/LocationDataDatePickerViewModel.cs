/*
 * The date-picker form of the location-data view model. It adds no members and hands the
 * LocationData straight to LocationDataBaseViewModel.
 */
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Services;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore.Platform;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Resx;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels
{
	public class LocationDataDatePickerViewModel : LocationDataBaseViewModel
	{
		public LocationDataDatePickerViewModel(LocationData locationData) : base(locationData) { }
	}
}
