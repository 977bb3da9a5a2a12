using Common.Service.Dtos;

namespace Common.Frame.Dtos.Trace;

/// <summary>
/// 操作记录数据传输对象
/// </summary>
public class UserActionDto : AuditDto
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
