// 替代开发方自有库 Common.Service（无法获取）：数据传输对象基类，只含本库调用的成员。
namespace Common.Service.Dtos;

/// <summary>
/// 数据传输对象基类
/// </summary>
public class BaseDto
{
    /// <summary>
    /// 标识
    /// </summary>
    public string Id { get; set; } = null!;
}

/// <summary>
/// 审计数据传输对象基类
/// </summary>
public class AuditDto : BaseDto
{
    /// <summary>
    /// 是否启用
    /// </summary>
    public bool IsEnable { get; set; }

    /// <summary>
    /// 是否删除
    /// </summary>
    public bool IsDelete { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime CreateAt { get; set; }
}
