// 替代开发方自有库 Common.Service（无法获取）：实体基类，只含本库调用的成员。
namespace Common.Service.Entities;

/// <summary>
/// 实体基类
/// </summary>
public class BaseEntity
{
    /// <summary>
    /// 标识，默认为新的 Guid 字符串
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString();
}

/// <summary>
/// 审计实体基类
/// </summary>
public class AuditEntity : BaseEntity
{
    /// <summary>
    /// 是否启用
    /// </summary>
    public bool IsEnable { get; set; } = true;

    /// <summary>
    /// 是否删除
    /// </summary>
    public bool IsDelete { get; set; }

    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime CreateAt { get; set; } = DateTime.Now;
}
