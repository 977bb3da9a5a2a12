using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 职位实体
/// </summary>
public class RoleEntity : AuditEntity
{
    /// <summary>
    /// 编码
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 职位用户
    /// </summary>
    public List<UserRoleEntity> UserRoles { get; set; } = [];

    /// <summary>
    /// 职位权限
    /// </summary>
    public List<RolePermissionEntity> RolePermissions { get; set; } = [];
}
