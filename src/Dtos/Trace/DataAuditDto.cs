using Common.Service.Dtos;

namespace Common.Frame.Dtos.Trace;

/// <summary>
/// 数据审计记录数据传输对象
/// </summary>
public class DataAuditDto : AuditDto
{
    /// <summary>
    /// 表名
    /// </summary>
    public string TableName { get; set; } = null!;

    /// <summary>
    /// 实体状态
    /// </summary>
    public string EntityState { get; set; } = null!;

    /// <summary>
    /// 当前值
    /// </summary>
    public string CurrentValue { get; set; } = null!;

    /// <summary>
    /// 原值，只有更新时才有
    /// </summary>
    public string? OriginalValue { get; set; }

    /// <summary>
    /// 当前操作
    /// </summary>
    public string CurrentAction { get; set; } = null!;
}
