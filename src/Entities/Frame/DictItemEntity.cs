using Common.Service.Entities;

namespace Common.Frame.Entities.Frame;

/// <summary>
/// 字典子项实体
/// </summary>
public class DictItemEntity : AuditEntity
{
    /// <summary>
    /// 字典 Id
    /// </summary>
    public string DictId { get; set; } = null!;

    /// <summary>
    /// 字典
    /// </summary>
    public DictEntity? Dict { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 值
    /// </summary>
    public string? Value { get; set; }

    /// <summary>
    /// 排序号
    /// </summary>
    public int SortNumber { get; set; }
}
