/*
 * Builds the single AutoMapper configuration used to copy data between the service's DTO types and
 * the app's local model types. App.Initialize calls Configure, which passes a set of profiles to
 * Mapper.Initialize; each profile declares its maps with CreateMap in its constructor. Most pairs
 * are mapped in both directions, so a record converts from DTO to model and back, while a few are
 * one-way. Members are matched by name unless a ForMember call pairs differently named ones.
 */
using AutoMapper;
using Cirrious.CrossCore.Core;
using VALMEMEX.BELNETRA.DALROREL.DTO;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Models;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.Repositories;
using VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core.ViewModels;
using System.Security.Cryptography;

namespace VALMEMEX.BELNETRA.DALROREL.SurveyMobile.Core
{
    /// <summary>
    /// Holds only Configure; the profile classes below are separate types that Configure
    /// instantiates.
    /// </summary>
    public static class AutoMapperCoreConfiguration
    {
        /// <summary>
        /// All profiles are registered in one Mapper.Initialize call, and each profile defines its
        /// maps in its constructor. A profile that is defined but not added here contributes
        /// no maps.
        /// </summary>
        public static void Configure()
        {
            Mapper.Initialize(config =>
                {
                    // AutoMapper 8 also takes Enumerable's private helpers (MaxInteger and the like)
                    // as source extension methods; on .NET 10 their type constraints make it throw
                    // when it looks at a collection type, so only the public ones are kept.
                    ((System.Collections.Generic.List<System.Reflection.MethodInfo>)((AutoMapper.Configuration.IProfileConfiguration)config).SourceExtensionMethods).RemoveAll(m => !m.IsPublic);
                    // Each profile's constructor runs at this new, so its CreateMap calls become
                    // part of the one configuration built by this call.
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

    /// <summary>
    /// Two-way map relying only on same-named members. The profiles that follow use the same
    /// pattern except where a comment says otherwise.
    /// </summary>
    public class AssessmentProfile : Profile
    {
        public AssessmentProfile()
        {
            CreateMap<AssessmentDTO, Assessment>();
            CreateMap<Assessment, AssessmentDTO>();
        }
    }

    public class AssessmentDocumentAssignProfile : Profile
    {
        public AssessmentDocumentAssignProfile()
        {
            CreateMap<AssessmentDocumentAssignDTO, AssessmentDocumentAssign>();
            CreateMap<AssessmentDocumentAssign, AssessmentDocumentAssignDTO>();
        }
    }

    public class AssessmentTableColumnProfile : Profile
    {
        public AssessmentTableColumnProfile()
        {
            CreateMap<AssessmentTableColumnDTO, AssessmentTableColumn>();
            CreateMap<AssessmentTableColumn, AssessmentTableColumnDTO>();
        }
    }

    public class AssessmentTableDataProfile : Profile
    {
        public AssessmentTableDataProfile()
        {
            CreateMap<AssessmentTableDataDTO, AssessmentTableData>();
            CreateMap<AssessmentTableData, AssessmentTableDataDTO>();
        }
    }

    /// <summary>
    /// Maps only from DTO to model, so this configuration has no map from AssessmentType back to
    /// AssessmentTypeDTO, and such a Mapper.Map call would throw.
    /// </summary>
    public class AssessmentTypeProfile : Profile
    {
        public AssessmentTypeProfile()
        {
            CreateMap<AssessmentTypeDTO, AssessmentType>();
        }
    }

    /// <summary>
    /// The DTO type name is plural and the model singular, but the two still map both ways by
    /// matching member names.
    /// </summary>
    public class AssessmentTypeAssetTypeAssignProfile : Profile
    {
        public AssessmentTypeAssetTypeAssignProfile()
        {
            CreateMap<AssessmentTypeAssetTypeAssignsDTO, AssessmentTypeAssetTypeAssign>();
            CreateMap<AssessmentTypeAssetTypeAssign, AssessmentTypeAssetTypeAssignsDTO>();
        }
    }

    public class AssetProfile : Profile
    {
        public AssetProfile()
        {
            CreateMap<AssetDTO, Asset>();
            CreateMap<Asset, AssetDTO>();
        }
    }

    public class AssetAssessmentAssignProfile : Profile
    {
        public AssetAssessmentAssignProfile()
        {
            CreateMap<AssetAssessmentAssignDTO, AssetAssessmentAssign>();
            CreateMap<AssetAssessmentAssign, AssetAssessmentAssignDTO>();
        }
    }

    public class AssetTypeProfile : Profile
    {
        public AssetTypeProfile()
        {
            CreateMap<AssetTypeDTO, AssetType>();
            CreateMap<AssetType, AssetTypeDTO>();
        }
    }

    public class AutoTextProfile : Profile
    {
        public AutoTextProfile()
        {
            CreateMap<AutoTextDTO, AutoText>();
            CreateMap<AutoText, AutoTextDTO>();
        }
    }

    public class CorrectiveProfile : Profile
    {
        public CorrectiveProfile()
        {
            CreateMap<CorrectiveTaskDTO, CorrectiveTask>();
            CreateMap<CorrectiveTask, CorrectiveTaskDTO>();
        }
    }

    /// <summary>
    /// Lists the model-to-DTO map first, unlike the other profiles; the order of CreateMap calls
    /// within a profile makes no difference to the result.
    /// </summary>
    public class DeviceProfile : Profile
    {
        public DeviceProfile()
        {
            CreateMap<Device, DeviceDTO>();
            CreateMap<DeviceDTO, Device>();
        }
    }

    public class DocumentProfile : Profile
    {
        public DocumentProfile()
        {
            CreateMap<DocumentDTO, Document>();
            CreateMap<Document, DocumentDTO>();
        }
    }

    public class FailureProfile : Profile
    {
        public FailureProfile()
        {
            CreateMap<FailureDTO, Failure>();
            CreateMap<Failure, FailureDTO>();
        }
    }

    public class FailureTypeProfile : Profile
    {
        public FailureTypeProfile()
        {
            // Skill types and priority offsets are mapped one-way, from DTO to model, and only
            // through this profile.
            CreateMap<SkillTypeDTO, SkillType>();
            CreateMap<PriorityOffsetDTO, PriorityOffset>();
            // The DTO carries its key in FailureTypeId, so Id is taken from there: a DTO with
            // FailureTypeId 7 becomes a FailureType with Id 7, and other members still match by
            // name. ActionType below is handled the same way with ActionTypeId, and both maps are
            // one-way.
            CreateMap<FailureTypeDTO, FailureType>()
                .ForMember(vm => vm.Id, m => m.MapFrom(dto => dto.FailureTypeId));
            CreateMap<ActionTypeDTO, ActionType>()
                .ForMember(vm => vm.Id, m => m.MapFrom(dto => dto.ActionTypeId));
        }
    }

    public class LocationProfile : Profile
    {
        public LocationProfile()
        {
            // Both directions rename the same field. LastUpdatedUserId 12 on the DTO becomes
            // LastUpdatedById 12 on the model and maps back to LastUpdatedUserId 12, so a round
            // trip keeps it.
            CreateMap<LocationDTO, Core.Models.Location>()
                .ForMember(vm => vm.LastUpdatedById, m => m.MapFrom(dto => dto.LastUpdatedUserId));
            CreateMap<Core.Models.Location,LocationDTO>()
                .ForMember(vm => vm.LastUpdatedUserId, m => m.MapFrom(dto => dto.LastUpdatedById));
        }
    }

    public class UserProfile : Profile
    {
        public UserProfile()
        {
            CreateMap<UserDTO, Core.Models.User>();
            CreateMap<Core.Models.User, UserDTO>();
            // Besides the two-way DTO map, a user model can be turned straight into
            // UserListItemViewModel, one-way, with members matched by name.
            CreateMap<Core.Models.User, UserListItemViewModel>();
        }
    }
}
