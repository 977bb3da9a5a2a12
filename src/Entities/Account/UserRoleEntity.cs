using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 用户职位实体
/// </summary>
public class UserRoleEntity : BaseEntity
{
    /// <summary>
    /// 用户 Id
    /// </summary>
    public string UserId { get; set; } = null!;

    /// <summary>
    /// 职位 Id
    /// </summary>
    public string RoleId { get; set; } = null!;

    /// <summary>
    /// 用户
    /// </summary>
    public UserEntity User { get; set; } = null!;

    /// <summary>
    /// 职位
    /// </summary>
    public RoleEntity Role { get; set; } = null!;
}
