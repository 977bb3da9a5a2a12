using Common.Service.Entities;

namespace Common.Frame.Entities.Frame;

/// <summary>
/// 配置实体
/// </summary>
public class ConfigEntity : AuditEntity
{
    /// <summary>
    /// 键
    /// </summary>
    public string Key { get; set; } = null!;

    /// <summary>
    /// 值
    /// </summary>
    public string? Value { get; set; }
}
