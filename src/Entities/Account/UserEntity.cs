using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 用户实体
/// </summary>
public class UserEntity : AuditEntity
{
    /// <summary>
    /// 用户名
    /// </summary>
    public string Username { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public string? Password { get; set; }

    /// <summary>
    /// 是否系统用户
    /// </summary>
    public bool IsSystem { get; set; }

    /// <summary>
    /// 用户组织
    /// </summary>
    public List<UserOrgEntity> UserOrgs { get; set; } = [];

    /// <summary>
    /// 用户职位
    /// </summary>
    public List<UserRoleEntity> UserRoles { get; set; } = [];
}
