/*
 * Removes user-action records older than a chosen age, or all of them, through bulk deletes on the
 * inherited repository. The fixed-period methods and DeleteDayAsync only differ in the cutoff they
 * compute from DateTime.Now before delegating to DeleteBeforeAsync. That helper deletes rows whose
 * CreateAt is strictly earlier than the cutoff, while DeleteAllAsync matches every row. Each
 * returns the repository's task, and its count, directly.
 */
using Common.Frame.Contexts;
using Common.Frame.Dtos.Trace;
using Common.Frame.Entities.Trace;
using Common.Frame.Services.Trace.Interfaces;
using Common.EntityFramework.Services.Interfaces;
using Common.Service.Service;
using AutoMapper;
using FluentValidation;

namespace Common.Frame.Services.Trace;

/// <summary>
/// 操作记录服务
/// </summary>
public class UserActionService : AuditService<FrameContext, UserActionEntity, UserActionDto>, IUserActionService
{
    public UserActionService(
        IRepository<FrameContext, UserActionEntity> repository,
        IMapper mapper,
        IValidator<UserActionDto> validator)
        : base(repository, mapper, validator)
    {
    }

    /// <summary>
    /// 删除三个月以前的
    /// </summary>
    public Task<int> DeleteM3Async()
    {
        return DeleteBeforeAsync(DateTime.Now.AddMonths(-3));
    }

    /// <summary>
    /// 删除一个月以前的
    /// </summary>
    public Task<int> DeleteM1Async()
    {
        // Month arithmetic clamps the day: called on 31 March, the cutoff becomes 28 or 29
        // February.
        return DeleteBeforeAsync(DateTime.Now.AddMonths(-1));
    }

    /// <summary>
    /// 删除一周以前的
    /// </summary>
    public Task<int> DeleteW1Async()
    {
        // Seven days is exactly 168 hours back from now, unlike the month variants, whose span
        // varies.
        return DeleteBeforeAsync(DateTime.Now.AddDays(-7));
    }

    /// <summary>
    /// 删除一天以前的
    /// </summary>
    public Task<int> DeleteD1Async()
    {
        return DeleteBeforeAsync(DateTime.Now.AddDays(-1));
    }

    /// <summary>
    /// 删除指定天数以前的
    /// </summary>
    public Task<int> DeleteDayAsync(double day = 30)
    {
        // With the default of 30, rows older than 30 days go. Fractional values work, so 1.5 means
        // 36 hours.
        return DeleteBeforeAsync(DateTime.Now.AddDays(-day));
    }

    /// <summary>
    /// 删除所有
    /// </summary>
    public Task<int> DeleteAllAsync()
    {
        return Repository.ExecuteDeleteAsync(e => true);
    }

    private Task<int> DeleteBeforeAsync(DateTime before)
    {
        // CreateAt is compared with a local-time cutoff, so both must use the same clock basis for
        // the age to hold.
        return Repository.ExecuteDeleteAsync(e => e.CreateAt < before);
    }
}
