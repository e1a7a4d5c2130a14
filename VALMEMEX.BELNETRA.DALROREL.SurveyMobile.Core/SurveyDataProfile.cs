/*
 * Registers AutoMapper maps for survey data. It maps DTO to model and model to view model, both in
 * both directions, so a response can travel from the service to the screen and back.
 */
using System.Collections.Generic;
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class SurveyDataProfile : Profile
	{
		public SurveyDataProfile()
		{
			CreateMap<SurveyDataDTO, SurveyData>().ReverseMap();
			CreateMap<SurveyDataTypeResponseDTO, SurveyDataTypeResponse>().ReverseMap();
			CreateMap<SurveyDataTypeResponse, SurveyDataTypeResponseViewModel>().ReverseMap();
		}
	}
}
