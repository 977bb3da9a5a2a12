/*
 * Purges data-audit records by age through bulk deletes on the inherited repository. Each
 * age-based method works out a cutoff from the local clock and hands it to DeleteBeforeAsync,
 * which deletes every row whose CreateAt is strictly earlier. DeleteAllAsync clears the table with
 * a predicate that is always true. Every method returns the repository's task, and its count,
 * without awaiting it.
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
/// 数据审计记录服务
/// </summary>
public class DataAuditService : AuditService<FrameContext, DataAuditEntity, DataAuditDto>, IDataAuditService
{
    public DataAuditService(
        IRepository<FrameContext, DataAuditEntity> repository,
        IMapper mapper,
        IValidator<DataAuditDto> validator)
        : base(repository, mapper, validator)
    {
    }

    /// <summary>
    /// 删除三个月以前的
    /// </summary>
    public Task<int> DeleteM3Async()
    {
        // AddMonths clamps to the last valid day, so a call on 31 May gives a cutoff of 28 or 29
        // February.
        return DeleteBeforeAsync(DateTime.Now.AddMonths(-3));
    }

    /// <summary>
    /// 删除一个月以前的
    /// </summary>
    public Task<int> DeleteM1Async()
    {
        return DeleteBeforeAsync(DateTime.Now.AddMonths(-1));
    }

    /// <summary>
    /// 删除一周以前的
    /// </summary>
    public Task<int> DeleteW1Async()
    {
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
        // The day count may be fractional: 0.5 puts the cutoff 12 hours back, and a negative value
        // moves it into the future, so nearly everything is deleted.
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
        // Because the comparison is strict, a row created exactly at the cutoff is kept.
        return Repository.ExecuteDeleteAsync(e => e.CreateAt < before);
    }
}
