// 替代开发方自有库 Common.EntityFramework（无法获取）：仓储实现，只含本库调用的成员。
using System.Linq.Expressions;
using Common.EntityFramework.Services.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;

namespace Common.EntityFramework.Services;

/// <summary>
/// 仓储
/// </summary>
/// <param name="dbContext">数据库上下文</param>
public class Repository<TContext, TEntity>(TContext dbContext) : IRepository<TContext, TEntity> where TContext : DbContext where TEntity : class
{
    /// <inheritdoc/>
    public TContext DbContext { get; } = dbContext;

    /// <inheritdoc/>
    public IQueryable<TEntity> Set() => DbContext.Set<TEntity>();

    /// <inheritdoc/>
    public IQueryable<T> Set<T>() where T : class => DbContext.Set<T>();

    /// <inheritdoc/>
    public IRepository<TContext, T> GetRepository<T>() where T : class => new Repository<TContext, T>(DbContext);

    /// <inheritdoc/>
    public async Task BeginAsync() => await DbContext.Database.BeginTransactionAsync();

    /// <inheritdoc/>
    public async Task<int> CommitAsync()
    {
        var count = await DbContext.SaveChangesAsync();
        await DbContext.Database.CommitTransactionAsync();
        // 工作单元到此结束，之后的读取来自数据库，而不是已跟踪的旧值
        DbContext.ChangeTracker.Clear();
        return count;
    }

    /// <inheritdoc/>
    public async Task RollbackAsync()
    {
        if (DbContext.Database.CurrentTransaction != null) await DbContext.Database.RollbackTransactionAsync();
        DbContext.ChangeTracker.Clear();
    }

    /// <inheritdoc/>
    public Task<TEntity?> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate) => Set().FirstOrDefaultAsync(predicate);

    /// <inheritdoc/>
    public Task<List<TEntity>> ToListAsync(Expression<Func<TEntity, bool>> predicate) => Set().Where(predicate).ToListAsync();

    /// <inheritdoc/>
    public void Add(List<TEntity> entities) => DbContext.Set<TEntity>().AddRange(entities);

    /// <inheritdoc/>
    public Task AddAsync(List<TEntity> entities) => DbContext.Set<TEntity>().AddRangeAsync(entities);

    /// <inheritdoc/>
    public void Delete(Expression<Func<TEntity, bool>> predicate) => DbContext.Set<TEntity>().RemoveRange(Set().Where(predicate));

    /// <inheritdoc/>
    public async Task DeleteAsync(Expression<Func<TEntity, bool>> predicate) => DbContext.Set<TEntity>().RemoveRange(await ToListAsync(predicate));

    /// <inheritdoc/>
    public Task DeleteAsync(List<TEntity> entities)
    {
        DbContext.Set<TEntity>().RemoveRange(entities);
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public Task<int> ExecuteUpdateAsync(Expression<Func<TEntity, bool>> predicate, Action<UpdateSettersBuilder<TEntity>> setters) => Set().Where(predicate).ExecuteUpdateAsync(setters);

    /// <inheritdoc/>
    public Task<int> ExecuteDeleteAsync(Expression<Func<TEntity, bool>> predicate) => Set().Where(predicate).ExecuteDeleteAsync();
}
