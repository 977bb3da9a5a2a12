using Common.Service.Entities;

namespace Common.Frame.Entities.Frame;

/// <summary>
/// 字典实体
/// </summary>
public class DictEntity : AuditEntity
{
    /// <summary>
    /// 编码
    /// </summary>
    public string Code { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }
}
