/*
 * Registers AutoMapper maps for location data. It maps DTO to model and model to view model, both
 * in both directions, so a record can travel from the service to the screen and back.
 */
using System.Collections.Generic;
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class LocationDataProfile : Profile
	{
		public LocationDataProfile()
		{
			CreateMap<LocationDataDTO, LocationData>().ReverseMap();
			CreateMap<LocationDataTypeResponseDTO, LocationDataTypeResponse>().ReverseMap();
			CreateMap<LocationDataTypeResponse, LocationDataTypeResponseViewModel>().ReverseMap();
		}
	}
}
