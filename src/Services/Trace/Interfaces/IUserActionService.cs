using Common.Frame.Dtos.Trace;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Trace.Interfaces;

/// <summary>
/// 操作记录服务接口
/// </summary>
public interface IUserActionService : IAuditService<UserActionDto>
{
    /// <summary>
    /// 删除三个月以前的
    /// </summary>
    Task<int> DeleteM3Async();

    /// <summary>
    /// 删除一个月以前的
    /// </summary>
    Task<int> DeleteM1Async();

    /// <summary>
    /// 删除一周以前的
    /// </summary>
    Task<int> DeleteW1Async();

    /// <summary>
    /// 删除一天以前的
    /// </summary>
    Task<int> DeleteD1Async();

    /// <summary>
    /// 删除指定天数以前的
    /// </summary>
    Task<int> DeleteDayAsync(double day = 30);

    /// <summary>
    /// 删除所有
    /// </summary>
    Task<int> DeleteAllAsync();
}
