using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 职位权限实体
/// </summary>
public class RolePermissionEntity : BaseEntity
{
    /// <summary>
    /// 职位 Id
    /// </summary>
    public string RoleId { get; set; } = null!;

    /// <summary>
    /// 权限 Id
    /// </summary>
    public string PermissionId { get; set; } = null!;

    /// <summary>
    /// 职位
    /// </summary>
    public RoleEntity Role { get; set; } = null!;

    /// <summary>
    /// 权限
    /// </summary>
    public PermissionEntity Permission { get; set; } = null!;
}
