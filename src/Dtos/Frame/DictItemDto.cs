using Common.Service.Dtos;

namespace Common.Frame.Dtos.Frame;

/// <summary>
/// 字典子项数据传输对象
/// </summary>
public class DictItemDto : AuditDto
{
    /// <summary>
    /// 字典 Id
    /// </summary>
    public string DictId { get; set; } = null!;

    /// <summary>
    /// 字典
    /// </summary>
    public DictDto? Dict { get; set; }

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
