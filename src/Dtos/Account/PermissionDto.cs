using Common.Service.Dtos;

namespace Common.Frame.Dtos.Account;

/// <summary>
/// 权限数据传输对象
/// </summary>
public class PermissionDto : AuditDto
{
    /// <summary>
    /// 父级 Id，顶级权限为 "Root"
    /// </summary>
    public string? ParentId { get; set; }

    /// <summary>
    /// 父级名称
    /// </summary>
    public string? ParentName { get; set; }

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
}
