using Common.Service.Entities;

namespace Common.Frame.Entities.Account;

/// <summary>
/// 权限实体
/// </summary>
public class PermissionEntity : AuditEntity
{
    /// <summary>
    /// 父级 Id，顶级权限为 "Root"
    /// </summary>
    public string? ParentId { get; set; }

    /// <summary>
    /// 父级
    /// </summary>
    public PermissionEntity? Parent { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 图标
    /// </summary>
    public string? Icon { get; set; }

    /// <summary>
    /// 路由目标
    /// </summary>
    public string? Target { get; set; }

    /// <summary>
    /// 排序号
    /// </summary>
    public int SortNumber { get; set; }

    /// <summary>
    /// 职位权限
    /// </summary>
    public List<RolePermissionEntity> RolePermissions { get; set; } = [];
}
