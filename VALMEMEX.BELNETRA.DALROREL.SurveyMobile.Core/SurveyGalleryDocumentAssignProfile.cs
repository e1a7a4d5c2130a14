/*
 * Registers AutoMapper maps for gallery document assignments in both directions, between the DTO
 * and the model, as two separate one-way maps.
 */
using AutoMapper;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
	public class SurveyGalleryDocumentAssignProfile : Profile
	{
		public SurveyGalleryDocumentAssignProfile()
		{
		    CreateMap<SurveyGalleryDocumentAssignDTO, SurveyGalleryDocumentAssign>();
		    CreateMap<SurveyGalleryDocumentAssign, SurveyGalleryDocumentAssignDTO>();
		}
	}
}
