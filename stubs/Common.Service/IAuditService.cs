// 替代开发方自有库 Common.Service（无法获取）：审计服务接口，只含调用方经接口使用的成员。
using System.Linq.Expressions;

namespace Common.Service.Services.Interfaces;

/// <summary>
/// 审计服务接口
/// </summary>
/// <typeparam name="TDto">数据传输对象类型</typeparam>
public interface IAuditService<TDto>
{
    /// <summary>
    /// 根据主键获取一个
    /// </summary>
    TDto? FirstOrDefault(string keyValue);

    /// <summary>
    /// 根据主键异步获取一个
    /// </summary>
    Task<TDto?> FirstOrDefaultAsync(string keyValue);

    /// <summary>
    /// 根据条件获取一个
    /// </summary>
    TDto? FirstOrDefault(Expression<Func<TDto, bool>> whereExpressionDto);

    /// <summary>
    /// 根据条件异步获取一个
    /// </summary>
    Task<TDto?> FirstOrDefaultAsync(Expression<Func<TDto, bool>> whereExpressionDto);

    /// <summary>
    /// 根据条件获取列表
    /// </summary>
    List<TDto> ToList(Expression<Func<TDto, bool>> whereExpressionDto);

    /// <summary>
    /// 根据条件异步获取列表
    /// </summary>
    Task<List<TDto>> ToListAsync(Expression<Func<TDto, bool>> whereExpressionDto);
}
