using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 组织实体
/// </summary>
public class OrgEntity : AuditEntity
{
    /// <summary>
    /// 父级 Id，顶级组织为 "Root"
    /// </summary>
    public string? ParentId { get; set; }

    /// <summary>
    /// 父级
    /// </summary>
    public OrgEntity? Parent { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 组织用户
    /// </summary>
    public List<UserOrgEntity> UserOrgs { get; set; } = [];
}
