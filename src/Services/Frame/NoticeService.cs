/*
 * Manages notices and their per-user delivery rows: queries page a sender's own notices or a
 * user's received or unread published notices, while the write methods publish, revoke or mark
 * notices read. Publishing fans a notice out into one user-notice row per target user and stamps
 * it Published, and revoking deletes those rows and stamps it Revoked. Each write method wraps its
 * loop in one repository transaction, commits at the end and rolls back and rethrows on any
 * exception.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Common.Frame.Contexts;
using Common.Frame.Entities.Frame;
using Common.Frame.Dtos.Frame;
using Common.Frame.Services.Frame.Interfaces;
using Common.EntityFramework.Services.Interfaces;
using FluentValidation;
using System.Linq.Expressions;
using Common.Frame.Entities.Account;
using Common.Service.Service;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Microsoft.EntityFrameworkCore;

namespace Common.Frame.Services.Frame;

/// <summary>
/// 公告服务
/// </summary>
public class NoticeService : AuditService<FrameContext, NoticeEntity, NoticeDto>, INoticeService
{
    /// <param name="repository"></param>
    /// <param name="mapper"></param>
    /// <param name="validator"></param>
    public NoticeService(IRepository<FrameContext, NoticeEntity> repository, IMapper mapper, IValidator<NoticeDto> validator)
        : base(repository, mapper, validator)
    {
    }

    /// <summary>
    /// 获取分页数据
    /// </summary>
    /// <param name="page">分页参数</param>
    /// <returns></returns>
    public async Task<IPage<NoticeDto>> SendGetPageAsync(string userId, Page page)
    {
        // Filters on the notice's own UserId, so this pages notices owned by that user in any
        // state, including drafts and revoked ones.
        return await Repository
            .Set<NoticeEntity>()
            .AsNoTracking()
            .Where(e => e.UserId == userId)
            .ProjectTo<NoticeDto>(Mapper.ConfigurationProvider)
            .ToPageAsync(page);
    }

    /// <summary>
    /// 获取分页数据
    /// </summary>
    /// <param name="page">分页参数</param>
    /// <returns></returns>
    public async Task<IPage<NoticeDto>> ReceiveGetPageAsync(string userId, Page page)
    {
        // Projects from the user's user-notice rows of Published notices, not from the notices
        // themselves, so it relies on a UserNoticeEntity-to-NoticeDto map in the mapper
        // configuration.
        return await Repository
            .Set<NoticeEntity>()
            .AsNoTracking()
            .Where(e => e.State == "Published")
            .SelectMany(e => e.UserNotices)
            .Where(e => e.UserId == userId)
            .ProjectTo<NoticeDto>(Mapper.ConfigurationProvider)
            .ToPageAsync(page);
    }

    /// <summary>
    /// 获取分页数据
    /// </summary>
    /// <param name="page">分页参数</param>
    /// <returns></returns>
    public async Task<IPage<NoticeDto>> ReceiveNoReadGetPageAsync(string userId, Page page)
    {
        // Same as the received query but keeps only rows whose IsRead is false.
        return await Repository
            .Set<NoticeEntity>()
            .AsNoTracking()
            .Where(e => e.State == "Published")
            .SelectMany(e => e.UserNotices)
            .Where(e => e.UserId == userId && e.IsRead == false)
            .ProjectTo<NoticeDto>(Mapper.ConfigurationProvider)
            .ToPageAsync(page);
    }

    /// <summary>
    /// 通知发布
    /// </summary>
    /// <param name="noticeIds"></param>
    /// <returns></returns>
    public async Task<int> PublishAsync(List<string> noticeIds)
    {
        try
        {
            // Opening the transaction before the loop means a failure on any id undoes the rows
            // and state changes already made for earlier ids.
            await Repository.BeginAsync();
            foreach (var noticeId in noticeIds)
            {
                var notice = await Repository.GetRepository<NoticeEntity>().FirstOrDefaultAsync(e => e.Id == noticeId);
                if (notice == null) continue;
                // Missing or already published ids are skipped silently, so publishing the same id
                // twice does not duplicate user-notice rows.
                if (notice.State == "Published") continue;

                var targetUsers = notice.TargetUsers;
                // For the "All" target the stored TargetUsers list is ignored and replaced by the
                // ids of every user, loaded into memory.
                if (notice.Target == "All")
                {
                    targetUsers = (await Repository.GetRepository<UserEntity>().ToListAsync(e => true))
                        .Select(e => e.Id)
                        .ToArray();
                }

                // With no targets the notice gets no rows and its State stays unchanged, so it can
                // be published later.
                if (targetUsers != null && targetUsers.Any())
                {
                    var userNotices = targetUsers.Select(e => new UserNoticeEntity
                    {
                        NoticeId = noticeId,
                        UserId = e
                    })
                    .ToList();
                    await Repository.GetRepository<UserNoticeEntity>().AddAsync(userNotices);

                    // State and PublishTime, in local time, are set only after the rows are
                    // queued.
                    await Repository.GetRepository<NoticeEntity>()
                        .ExecuteUpdateAsync(
                        e => e.Id == noticeId,
                        s => s
                        .SetProperty(b => b.State, "Published")
                        .SetProperty(b => b.PublishTime, DateTime.Now));
                }
            }
            // Returns whatever count CommitAsync yields for the whole batch.
            return await Repository.CommitAsync();
        }
        catch
        {
            // Rethrowing after the rollback passes the original exception up to the caller.
            await Repository.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// 通知撤消
    /// </summary>
    /// <param name="noticeIds"></param>
    /// <returns></returns>
    public async Task<int> RevokeAsync(List<string> noticeIds)
    {
        try
        {
            await Repository.BeginAsync();
            foreach (var noticeId in noticeIds)
            {
                // No state check here: an unpublished or unknown id still gets its State set to
                // Revoked. A revoked notice is no longer "Published", so a later PublishAsync on
                // it creates fresh user-notice rows.
                await Repository.GetRepository<UserNoticeEntity>().DeleteAsync(e => e.NoticeId == noticeId);
                await Repository.GetRepository<NoticeEntity>()
                    .ExecuteUpdateAsync(
                    e => e.Id == noticeId,
                    s => s
                    .SetProperty(b => b.State, "Revoked")
                    .SetProperty(b => b.RevokeTime, DateTime.Now));
            }
            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// 通知已读
    /// </summary>
    /// <param name="noticeIds"></param>
    /// <returns></returns>
    public async Task<int> ReadByNoticeAsync(List<string> noticeIds)
    {
        try
        {
            await Repository.BeginAsync();
            foreach (var noticeId in noticeIds)
            {
                // Marks every recipient's row for the notice as read, re-stamping ReadTime even on
                // rows already read.
                await Repository.GetRepository<UserNoticeEntity>()
                    .ExecuteUpdateAsync(
                    e => e.NoticeId == noticeId,
                    s => s
                    .SetProperty(b => b.IsRead, true)
                    .SetProperty(b => b.ReadTime, DateTime.Now));
            }

            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }
    /// <summary>
    /// 通知已读
    /// </summary>
    /// <param name="userIds"></param>
    /// <returns></returns>
    public async Task<int> ReadByUserAsync(List<string> userIds)
    {
        try
        {
            await Repository.BeginAsync();
            foreach (var userId in userIds)
            {
                // Marks all of this user's notice rows read; since revocation deletes rows, only
                // notices still delivered to the user are affected.
                await Repository.GetRepository<UserNoticeEntity>()
                    .ExecuteUpdateAsync(
                    e => e.UserId == userId,
                    s => s
                    .SetProperty(b => b.IsRead, true)
                    .SetProperty(b => b.ReadTime, DateTime.Now));
            }

            // All users in the list are committed together or, on failure, none are.
            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }
}
