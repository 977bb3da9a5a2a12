using Common.Service.Dtos;

namespace Common.Frame.Dtos.Frame;

/// <summary>
/// 公告数据传输对象
/// </summary>
public class NoticeDto : AuditDto
{
    /// <summary>
    /// 发布人 Id
    /// </summary>
    public string UserId { get; set; } = null!;

    /// <summary>
    /// 标题
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// 内容
    /// </summary>
    public string? Content { get; set; }

    /// <summary>
    /// 状态
    /// </summary>
    public string? State { get; set; }

    /// <summary>
    /// 目标
    /// </summary>
    public string? Target { get; set; }

    /// <summary>
    /// 目标用户 Id
    /// </summary>
    public string[]? TargetUsers { get; set; }

    /// <summary>
    /// 发布时间
    /// </summary>
    public DateTime? PublishTime { get; set; }

    /// <summary>
    /// 撤消时间
    /// </summary>
    public DateTime? RevokeTime { get; set; }
}
