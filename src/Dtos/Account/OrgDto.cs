using Common.Service.Dtos;

namespace Common.Frame.Dtos.Account;

/// <summary>
/// 组织数据传输对象
/// </summary>
public class OrgDto : AuditDto
{
    /// <summary>
    /// 父级 Id，顶级组织为 "Root"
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
}
