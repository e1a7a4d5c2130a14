using AutoMapper;
using Cirrious.CrossCore.Core;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using System.Security.Cryptography;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    public static class AutoMapperCoreConfiguration
    {
        /// <summary>
        /// All profiles are registered in one Mapper.Initialize call, and each profile defines its
        /// maps in its Configure override. A profile that is defined but not added here contributes
        /// no maps.
        /// </summary>
        public static void Configure()
        {
            Mapper.Initialize(config =>
                {
                    config.AddProfile(new AssessmentProfile());
                    config.AddProfile(new AssessmentDocumentAssignProfile());
                    config.AddProfile(new AssessmentTableColumnProfile());
                    config.AddProfile(new AssessmentTableDataProfile());
                    config.AddProfile(new AssessmentTypeProfile());
                    config.AddProfile(new AssessmentTypeAssetTypeAssignProfile());
                    config.AddProfile(new AssetProfile());
                    config.AddProfile(new AssetAssessmentAssignProfile());
                    config.AddProfile(new AssetTypeProfile());
                    config.AddProfile(new AutoTextProfile());
                    config.AddProfile(new CorrectiveProfile());
                    config.AddProfile(new DeviceProfile());
                    config.AddProfile(new DocumentProfile());
                    config.AddProfile(new FailureProfile());
                    config.AddProfile(new FailureTypeProfile());
                    config.AddProfile(new SurveyDataProfile());
                    config.AddProfile(new LocationDataProfile());
                    config.AddProfile(new LocationProfile());
                    config.AddProfile(new SurveyProfile());
                    config.AddProfile(new SurveyGalleryDocumentAssignProfile());
                    config.AddProfile(new UserProfile());
                });
        }
    }

    public class AssessmentProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentDTO, Assessment>();
            Mapper.CreateMap<Assessment, AssessmentDTO>();
        }
    }

    public class AssessmentDocumentAssignProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentDocumentAssignDTO, AssessmentDocumentAssign>();
            Mapper.CreateMap<AssessmentDocumentAssign, AssessmentDocumentAssignDTO>();
        }
    }

    public class AssessmentTableColumnProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentTableColumnDTO, AssessmentTableColumn>();
            Mapper.CreateMap<AssessmentTableColumn, AssessmentTableColumnDTO>();
        }
    }

    public class AssessmentTableDataProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentTableDataDTO, AssessmentTableData>();
            Mapper.CreateMap<AssessmentTableData, AssessmentTableDataDTO>();
        }
    }

    /// <summary>
    /// Only the DTO-to-model direction is mapped, so mapping an AssessmentType back to
    /// AssessmentTypeAssetTypeAssignDTO or AssessmentTypeDTO has no configured map.
    /// </summary>
    public class AssessmentTypeProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentTypeDTO, AssessmentType>();
        }
    }

    public class AssessmentTypeAssetTypeAssignProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssessmentTypeAssetTypeAssignsDTO, AssessmentTypeAssetTypeAssign>();
            Mapper.CreateMap<AssessmentTypeAssetTypeAssign, AssessmentTypeAssetTypeAssignsDTO>();
        }
    }

    public class AssetProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssetDTO, Asset>();
            Mapper.CreateMap<Asset, AssetDTO>();
        }
    }

    public class AssetAssessmentAssignProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssetAssessmentAssignDTO, AssetAssessmentAssign>();
            Mapper.CreateMap<AssetAssessmentAssign, AssetAssessmentAssignDTO>();
        }
    }

    public class AssetTypeProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AssetTypeDTO, AssetType>();
            Mapper.CreateMap<AssetType, AssetTypeDTO>();
        }
    }

    public class AutoTextProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<AutoTextDTO, AutoText>();
            Mapper.CreateMap<AutoText, AutoTextDTO>();
        }
    }

    public class CorrectiveProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<CorrectiveTaskDTO, CorrectiveTask>();
            Mapper.CreateMap<CorrectiveTask, CorrectiveTaskDTO>();
        }
    }

    public class DeviceProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<Device, DeviceDTO>();
            Mapper.CreateMap<DeviceDTO, Device>();
        }
    }

    public class DocumentProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<DocumentDTO, Document>();
            Mapper.CreateMap<Document, DocumentDTO>();
        }
    }

    public class FailureProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<FailureDTO, Failure>();
            Mapper.CreateMap<Failure, FailureDTO>();
        }
    }

    /// <summary>
    /// Besides failure types, this profile also holds the maps for skill types, priority offsets
    /// and action types, all one-way from DTO to model. Removing this profile drops all four.
    /// </summary>
    public class FailureTypeProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<SkillTypeDTO, SkillType>();
            Mapper.CreateMap<PriorityOffsetDTO, PriorityOffset>();
            // The local Id comes from FailureTypeId on the DTO, because the names differ and
            // AutoMapper matches members by name.
            Mapper.CreateMap<FailureTypeDTO, FailureType>()
                .ForMember(vm => vm.Id, m => m.MapFrom(dto => dto.FailureTypeId));
            // Same pattern as above: the local Id is taken from ActionTypeId.
            Mapper.CreateMap<ActionTypeDTO, ActionType>()
                .ForMember(vm => vm.Id, m => m.MapFrom(dto => dto.ActionTypeId));
        }
    }

    /// <summary>
    /// The model's LastUpdatedById and the DTO's LastUpdatedUserId refer to the same value under
    /// different names. Both directions map it explicitly so it survives a round trip.
    /// </summary>
    public class LocationProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<LocationDTO, Core.Models.Location>()
                .ForMember(vm => vm.LastUpdatedById, m => m.MapFrom(dto => dto.LastUpdatedUserId));
            Mapper.CreateMap<Core.Models.Location,LocationDTO>()
                .ForMember(vm => vm.LastUpdatedUserId, m => m.MapFrom(dto => dto.LastUpdatedById));
        }
    }

    /// <summary>
    /// Users map both ways with the DTO, and also one way to UserListItemViewModel for display in
    /// lists.
    /// </summary>
    public class UserProfile : Profile
    {
        protected override void Configure()
        {
            Mapper.CreateMap<UserDTO, Core.Models.User>();
            Mapper.CreateMap<Core.Models.User, UserDTO>();
            Mapper.CreateMap<Core.Models.User, UserListItemViewModel>();
        }
    }
}
