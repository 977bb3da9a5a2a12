// 替代开发方自有库 Common.EntityFramework（无法获取）：查询扩展，只含本库调用的成员。
using System.Linq.Expressions;

namespace Common.EntityFramework.Extensions;

/// <summary>
/// 查询扩展
/// </summary>
public static class QueryableExtensions
{
    /// <summary>
    /// 条件成立时才加上过滤条件
    /// </summary>
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, Expression<Func<T, bool>> predicate, bool condition) =>
        condition ? query.Where(predicate) : query;
}
