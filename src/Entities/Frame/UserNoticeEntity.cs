using Common.Service.Entities;

namespace Common.Frame.Entities.Frame;

/// <summary>
/// 用户公告实体
/// </summary>
public class UserNoticeEntity : BaseEntity
{
    /// <summary>
    /// 公告 Id
    /// </summary>
    public string NoticeId { get; set; } = null!;

    /// <summary>
    /// 用户 Id
    /// </summary>
    public string UserId { get; set; } = null!;

    /// <summary>
    /// 是否已读
    /// </summary>
    public bool IsRead { get; set; }

    /// <summary>
    /// 已读时间
    /// </summary>
    public DateTime? ReadTime { get; set; }

    /// <summary>
    /// 公告
    /// </summary>
    public NoticeEntity Notice { get; set; } = null!;
}
