// 替代开发方自有库 Common.EntityFramework（无法获取）：仓储接口，只含本库调用的成员。
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace Common.EntityFramework.Services.Interfaces;

/// <summary>
/// 仓储接口
/// </summary>
/// <typeparam name="TContext">数据库上下文类型</typeparam>
/// <typeparam name="TEntity">实体类型</typeparam>
public interface IRepository<TContext, TEntity> where TContext : DbContext where TEntity : class
{
    /// <summary>
    /// 数据库上下文
    /// </summary>
    TContext DbContext { get; }

    /// <summary>
    /// 实体数据集
    /// </summary>
    IQueryable<TEntity> Set();

    /// <summary>
    /// 指定实体的数据集
    /// </summary>
    IQueryable<T> Set<T>() where T : class;

    /// <summary>
    /// 获取同一上下文与事务下另一实体的仓储
    /// </summary>
    IRepository<TContext, T> GetRepository<T>() where T : class;

    /// <summary>
    /// 开始事务
    /// </summary>
    Task BeginAsync();

    /// <summary>
    /// 保存暂存的更改并提交事务，然后清空跟踪
    /// </summary>
    /// <returns>成功的行数</returns>
    Task<int> CommitAsync();

    /// <summary>
    /// 回滚事务，并丢弃暂存的更改
    /// </summary>
    Task RollbackAsync();

    /// <summary>
    /// 获取满足条件的第一个实体
    /// </summary>
    Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);

    /// <summary>
    /// 获取满足条件的实体列表
    /// </summary>
    Task<List<TEntity>> ToListAsync(Expression<Func<TEntity, bool>> predicate);

    /// <summary>
    /// 暂存添加
    /// </summary>
    void Add(List<TEntity> entities);

    /// <summary>
    /// 异步暂存添加
    /// </summary>
    Task AddAsync(List<TEntity> entities);

    /// <summary>
    /// 暂存删除满足条件的实体
    /// </summary>
    void Delete(Expression<Func<TEntity, bool>> predicate);

    /// <summary>
    /// 异步暂存删除满足条件的实体
    /// </summary>
    Task DeleteAsync(Expression<Func<TEntity, bool>> predicate);

    /// <summary>
    /// 暂存删除指定实体
    /// </summary>
    Task DeleteAsync(List<TEntity> entities);

    /// <summary>
    /// 直接在数据库中更新满足条件的行
    /// </summary>
    /// <returns>受影响的行数</returns>
    Task<int> ExecuteUpdateAsync(Expression<Func<TEntity, bool>> predicate, Action<UpdateSettersBuilder<TEntity>> setters);

    /// <summary>
    /// 直接在数据库中删除满足条件的行
    /// </summary>
    /// <returns>受影响的行数</returns>
    Task<int> ExecuteDeleteAsync(Expression<Func<TEntity, bool>> predicate);
}
