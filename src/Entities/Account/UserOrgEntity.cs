using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 用户组织实体
/// </summary>
public class UserOrgEntity : BaseEntity
{
    /// <summary>
    /// 用户 Id
    /// </summary>
    public string UserId { get; set; } = null!;

    /// <summary>
    /// 组织 Id
    /// </summary>
    public string OrgId { get; set; } = null!;

    /// <summary>
    /// 用户
    /// </summary>
    public UserEntity? User { get; set; }

    /// <summary>
    /// 组织
    /// </summary>
    public OrgEntity? Org { get; set; }
}
