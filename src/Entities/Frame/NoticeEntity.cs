using Common.Service.Entities;

namespace Common.Frame.Entities.Frame;

/// <summary>
/// 公告实体
/// </summary>
public class NoticeEntity : AuditEntity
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
    /// 状态，发布后为 "Published"，撤消后为 "Revoked"
    /// </summary>
    public string? State { get; set; }

    /// <summary>
    /// 目标，"All" 表示所有用户，否则为 TargetUsers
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

    /// <summary>
    /// 用户公告
    /// </summary>
    public List<UserNoticeEntity> UserNotices { get; set; } = [];
}
