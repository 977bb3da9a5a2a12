/*
 * AutoMapper profile with one-way maps from entities to their DTOs; no reverse maps are declared.
 * Most members match by name. OrgDto and PermissionDto get ParentName by flattening Parent.Name,
 * so it stays null unless Parent was loaded. Two maps are customized: user organizations, and the
 * notices a user receives.
 */
using AutoMapper;
using Common.Frame.Dtos.Account;
using Common.Frame.Dtos.Frame;
using Common.Frame.Dtos.Trace;
using Common.Frame.Entities.Account;
using Common.Frame.Entities.Frame;
using Common.Frame.Entities.Trace;

namespace Common.Frame.Profiles;

/// <summary>
/// 框架映射配置
/// </summary>
public class FrameProfile : Profile
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public FrameProfile()
    {
        CreateMap<OrgEntity, OrgDto>();
        // Orgs takes the Org of each UserOrgs row, so it holds only the join rows present on the
        // source entity.
        CreateMap<UserEntity, UserDto>().ForMember(d => d.Orgs, o => o.MapFrom(s => s.UserOrgs.Select(e => e.Org)));
        CreateMap<RoleEntity, RoleDto>();
        CreateMap<PermissionEntity, PermissionDto>();
        CreateMap<ConfigEntity, ConfigDto>();
        CreateMap<DictEntity, DictDto>();
        CreateMap<DictItemEntity, DictItemDto>();
        // The UserNoticeEntity map below needs this map for IncludeMembers. That map sets UserId
        // explicitly from Notice because UserNoticeEntity has its own UserId, the recipient, which
        // would otherwise match by name.
        CreateMap<NoticeEntity, NoticeDto>();
        // 用户收到的公告：取公告本身的成员，Id 为公告的 Id
        CreateMap<UserNoticeEntity, NoticeDto>()
            .IncludeMembers(s => s.Notice)
            .ForMember(d => d.Id, o => o.MapFrom(s => s.NoticeId))
            .ForMember(d => d.UserId, o => o.MapFrom(s => s.Notice.UserId));
        CreateMap<DataAuditEntity, DataAuditDto>();
        CreateMap<UserActionEntity, UserActionDto>();
    }
}
