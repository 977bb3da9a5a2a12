// 替代开发方自有库 Common.Service（无法获取）：审计服务基类，只含本库调用的成员。
using System.Linq.Expressions;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Service.Dtos;
using Common.Service.Entities;
using Common.Service.Services.Interfaces;
using FluentValidation;
using Microsoft.EntityFrameworkCore;

namespace Common.Service.Service;

/// <summary>
/// 审计服务基类
/// </summary>
/// <param name="repository">仓储</param>
/// <param name="mapper">映射器</param>
/// <param name="validator">验证器</param>
public class AuditService<TContext, TEntity, TDto>(IRepository<TContext, TEntity> repository, IMapper mapper, IValidator<TDto> validator)
    : IAuditService<TDto>
    where TContext : DbContext
    where TEntity : BaseEntity
    where TDto : BaseDto
{
    /// <summary>
    /// 仓储
    /// </summary>
    public IRepository<TContext, TEntity> Repository { get; } = repository;

    /// <summary>
    /// 映射器
    /// </summary>
    public IMapper Mapper { get; } = mapper;

    /// <inheritdoc/>
    public virtual TDto? FirstOrDefault(string keyValue) => FirstOrDefault(e => e.Id == keyValue);

    /// <inheritdoc/>
    public virtual Task<TDto?> FirstOrDefaultAsync(string keyValue) => FirstOrDefaultAsync(e => e.Id == keyValue);

    /// <inheritdoc/>
    public virtual TDto? FirstOrDefault(Expression<Func<TDto, bool>> whereExpressionDto) => Query().FirstOrDefault(whereExpressionDto);

    /// <inheritdoc/>
    public virtual async Task<TDto?> FirstOrDefaultAsync(Expression<Func<TDto, bool>> whereExpressionDto) => await Query().FirstOrDefaultAsync(whereExpressionDto);

    /// <inheritdoc/>
    public virtual List<TDto> ToList(Expression<Func<TDto, bool>> whereExpressionDto) => [.. Query().Where(whereExpressionDto)];

    /// <inheritdoc/>
    public virtual Task<List<TDto>> ToListAsync(Expression<Func<TDto, bool>> whereExpressionDto) => Query().Where(whereExpressionDto).ToListAsync();

    /// <summary>
    /// 是否存在满足条件的数据
    /// </summary>
    public bool Any(Expression<Func<TDto, bool>> whereExpressionDto) => Query().Any(whereExpressionDto);

    /// <summary>
    /// 异步判断是否存在满足条件的数据
    /// </summary>
    public Task<bool> AnyAsync(Expression<Func<TDto, bool>> whereExpressionDto) => Query().AnyAsync(whereExpressionDto);

    /// <summary>
    /// 把满足条件的每一行的指定成员设为指定值
    /// </summary>
    /// <param name="whereExpressionDto">过滤条件</param>
    /// <param name="setters">成员与值</param>
    /// <returns>更新的行数</returns>
    public async Task<int> UpdateAsync(Expression<Func<TDto, bool>> whereExpressionDto, params (Expression<Func<TDto, object>> Member, object Value)[] setters)
    {
        var ids = await Query().Where(whereExpressionDto).Select(e => e.Id).ToListAsync();
        var entities = await Repository.Set().Where(e => ids.Contains(e.Id)).ToListAsync();
        foreach (var entity in entities)
        {
            foreach (var (member, value) in setters)
            {
                // 值类型成员会被包在 Convert 里
                var body = member.Body is UnaryExpression unary ? unary.Operand : member.Body;
                Repository.DbContext.Entry(entity).Property(((MemberExpression)body).Member.Name).CurrentValue = value;
            }
        }
        await Repository.DbContext.SaveChangesAsync();
        return entities.Count;
    }

    /// <summary>
    /// 指定实体的数据集，投影为指定数据传输对象
    /// </summary>
    public IQueryable<Dto> Set<Dto, Entity>() where Entity : class => Repository.Set<Entity>().ProjectTo<Dto>(Mapper.ConfigurationProvider);

    private IQueryable<TDto> Query() => Repository.Set().ProjectTo<TDto>(Mapper.ConfigurationProvider);
}
