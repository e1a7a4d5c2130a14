/*
 * Registers AutoMapper maps between the survey DTO and the model in both directions. It also
 * registers a one-way map to the combined survey-and-site view model, which flattens the survey's
 * Site fields into it.
 */
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class SurveyProfile : Profile
	{
		public SurveyProfile()
		{

			CreateMap<SurveyDTO, Survey>();
			CreateMap<Survey, SurveyDTO>();

			// The view model's SiteName, SiteLocked and SiteId are taken from Site.Name,
			// Site.Locked and Site.LocationId.
			CreateMap<Survey, SurveyAndSiteViewModel>()
				.ForMember(vm => vm.SiteName, s => s.MapFrom(survey => survey.Site.Name))
				.ForMember(vm => vm.SiteLocked, s => s.MapFrom(survey => survey.Site.Locked))
				.ForMember(vm => vm.SiteId, s => s.MapFrom(survey => survey.Site.LocationId));
		}
	}
}
