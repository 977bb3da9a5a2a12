using Common.Frame.Dtos.Frame;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Frame.Interfaces;

/// <summary>
/// 公告服务接口
/// </summary>
public interface INoticeService : IAuditService<NoticeDto>
{
    /// <summary>
    /// 获取发送的分页数据
    /// </summary>
    Task<IPage<NoticeDto>> SendGetPageAsync(string userId, Page page);

    /// <summary>
    /// 获取接收的分页数据
    /// </summary>
    Task<IPage<NoticeDto>> ReceiveGetPageAsync(string userId, Page page);

    /// <summary>
    /// 获取接收未读的分页数据
    /// </summary>
    Task<IPage<NoticeDto>> ReceiveNoReadGetPageAsync(string userId, Page page);

    /// <summary>
    /// 通知发布
    /// </summary>
    Task<int> PublishAsync(List<string> noticeIds);

    /// <summary>
    /// 通知撤消
    /// </summary>
    Task<int> RevokeAsync(List<string> noticeIds);

    /// <summary>
    /// 按通知设为已读
    /// </summary>
    Task<int> ReadByNoticeAsync(List<string> noticeIds);

    /// <summary>
    /// 按用户设为已读
    /// </summary>
    Task<int> ReadByUserAsync(List<string> userIds);
}
