using System.Linq.Expressions;
using Common.Service.Dtos;
using Common.Service.Entities;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Cache.Interfaces;

/// <summary>
/// 万能数据服务（数据缓存、数据汇总、配置信息）接口
/// </summary>
public interface IDataService : IAuditService<AuditDto>
{
    /// <summary>
    /// 获取指定类型数据集合，先读缓存
    /// </summary>
    List<Dto> GetToList<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity;

    /// <summary>
    /// 异步获取指定类型数据集合，先读缓存
    /// </summary>
    Task<List<Dto>> GetToListAsync<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity;

    /// <summary>
    /// 获取指定类型数据，先读缓存
    /// </summary>
    Dto? GetFirstOrDefault<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity;

    /// <summary>
    /// 异步获取指定类型数据，先读缓存
    /// </summary>
    Task<Dto?> GetFirstOrDefaultAsync<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity;

    /// <summary>
    /// 获取Config配置信息，按属性名取配置值
    /// </summary>
    Dto? GetConfigToDto<Dto>(string cacheKey) where Dto : new();

    /// <summary>
    /// 异步获取Config配置信息，按属性名取配置值
    /// </summary>
    Task<Dto?> GetConfigToDtoAsync<Dto>(string cacheKey) where Dto : new();

    /// <summary>
    /// 获取Config配置值
    /// </summary>
    string? GetConfigToValue(string cacheKey, string configKey);

    /// <summary>
    /// 异步获取Config配置值
    /// </summary>
    Task<string?> GetConfigToValueAsync(string cacheKey, string configKey);
}
