using Common.Service.Entities;

namespace Common.Frame.Entities.Trace;

/// <summary>
/// 操作记录实体
/// </summary>
public class UserActionEntity : AuditEntity
{
    /// <summary>
    /// 用户 Id
    /// </summary>
    public string? UserId { get; set; }

    /// <summary>
    /// 操作
    /// </summary>
    public string? Action { get; set; }
}
