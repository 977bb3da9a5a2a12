/*
 * Cache-aside lookups over a distributed cache: each method first reads the entry under the
 * caller's cache key and returns it if present. On a miss it loads the data, writes it back under
 * the same key and returns it. Entity data comes from the filtered queryable returned by Set<Dto,
 * Entity>(), and configuration comes from the config service. Each synchronous method has an async
 * twin that follows the same steps, so a change to one should be mirrored in the other.
 */
using AutoMapper;
using Common.AspNetCore.Extensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Frame;
using Common.Frame.Entities.Frame;
using Common.Frame.Services.Cache.Interfaces;
using Common.Frame.Services.Frame.Interfaces;
using Common.Service.Dtos;
using Common.Service.Entities;
using Common.Service.Service;
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Distributed;
using System.Linq.Expressions;
using System.Reflection;

namespace Common.Frame.Services.Cache;

/// <summary>
/// 万能数据服务（数据缓存、数据汇总、配置信息）实现
/// </summary>
public class DataService (IRepository<FrameContext, AuditEntity> repository, IMapper mapper, IValidator<AuditDto> validator,
    IDistributedCache distributedCache, IConfigService configService)
    : AuditService<FrameContext, AuditEntity, AuditDto>(repository, mapper, validator), IDataService
{
    /// <summary>
    /// 缓存服务
    /// </summary>
    public IDistributedCache DistributedCache { get; } = distributedCache; // 缓存服务

    /// <summary>
    /// 配置服务
    /// </summary>
    public IConfigService ConfigService { get; } = configService; // 配置服务

    #region GetToList 获取指定类型数据集合
    /// <summary>
    /// A null cache read counts as a miss. After a miss, the filtered list is cached even when it
    /// is empty, so an empty result keeps being served until that cache entry is removed.
    /// </summary>
    public List<Dto> GetToList<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity
    {
        // 从缓存获取数据
        var result = DistributedCache.Get<List<Dto>>(cacheKey);
        if (result == null)
        {
            // The filter is an expression over the Dto type, applied to the queryable from
            // Set<Dto, Entity>(). The collection expression runs the query and collects the rows
            // into a list.
            result = [.. Set<Dto, Entity>().Where(whereExpressionDto)];
            DistributedCache.Set(cacheKey, result); // 设置缓存数据
        }
        return result;
    }
    public async Task<List<Dto>> GetToListAsync<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity
    {
        // 从缓存获取数据
        var result = await DistributedCache.GetAsync<List<Dto>>(cacheKey);
        if (result == null)
        {
            result = await Set<Dto, Entity>().Where(whereExpressionDto).ToListAsync();
            await DistributedCache.SetAsync(cacheKey, result); // 设置缓存数据
        }
        return result;
    }
    #endregion

    #region GetDto 获取指定类型数据
    /// <summary>
    /// Unlike the list methods, a missing row is never cached. Each later call with the same key
    /// goes back to the query until a match exists.
    /// </summary>
    public Dto? GetFirstOrDefault<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity
    {
        // 从缓存获取数据
        var result = DistributedCache.Get<Dto>(cacheKey);
        if (result == null)
        {
            result = Set<Dto, Entity>().Where(whereExpressionDto).FirstOrDefault();
            if (result != null)
            {
                DistributedCache.Set(cacheKey, result); // 设置缓存数据
            }
        }
        return result;
    }
    /// <summary>
    /// Async twin of GetFirstOrDefault. A null result is returned without being cached.
    /// </summary>
    public async Task<Dto?> GetFirstOrDefaultAsync<Dto, Entity>(string cacheKey, Expression<Func<Dto, bool>> whereExpressionDto) where Dto : BaseDto where Entity : BaseEntity
    {
        // 从缓存获取数据
        var result = await DistributedCache.GetAsync<Dto>(cacheKey);
        if (result == null)
        {
            result = await Set<Dto, Entity>().Where(whereExpressionDto).FirstOrDefaultAsync();
            if (result != null)
            {
                await DistributedCache.SetAsync(cacheKey, result); // 设置缓存数据
            }
        }
        return result;
    }

    #endregion

    #region GetConfigDto 获取Config配置信息
    /// <summary>
    /// Builds a Dto by treating each public property name as a config key. For example, with
    /// properties SiteName and Logo and a single config row with Key "SiteName" and Value "Demo",
    /// SiteName becomes "Demo" and Logo is assigned null.
    /// </summary>
    public Dto? GetConfigToDto<Dto>(string cacheKey) where Dto : new()
    {
        // 从缓存获取数据
        var result = DistributedCache.Get<Dto>(cacheKey);
        if (result == null)
        {
            result = new Dto();
            PropertyInfo[] props = result.GetType().GetProperties();
            var keys = props.Select(e => e.Name);
            // One config query fetches all rows whose key matches any property name, so the loop
            // below matches them in memory without further queries.
            List<ConfigDto> configDtos = ConfigService.ToList(e => keys.Contains(e.Key));
            foreach (var prop in props)
            {
                // If several rows share a key, the first one returned wins.
                var value = configDtos.FirstOrDefault(e => e.Key == prop.Name)?.Value;
                prop.SetValue(result, value);
            }
            // The built Dto is cached even when no keys matched, so later calls return it without
            // querying the config service.
            DistributedCache.Set(cacheKey, result); // 设置缓存数据
        }

        return result;
    }
    public async Task<Dto?> GetConfigToDtoAsync<Dto>(string cacheKey) where Dto : new()
    {
        // 从缓存获取数据
        var result = await DistributedCache.GetAsync<Dto>(cacheKey);
        if (result == null)
        {
            result = new Dto();
            PropertyInfo[] props = result.GetType().GetProperties();
            var keys = props.Select(e => e.Name);
            List<ConfigDto> configDtos = await ConfigService.ToListAsync(e => keys.Contains(e.Key));
            foreach (var prop in props)
            {
                var value = configDtos.FirstOrDefault(e => e.Key == prop.Name)?.Value;
                prop.SetValue(result, value);
            }
            await DistributedCache.SetAsync(cacheKey, result); // 设置缓存数据
        }
        return result;
    }
    #endregion

    #region GetConfigValue 获取Config配置值
    /// <summary>
    /// Stores the raw string value rather than a serialized object. The cache key and the config
    /// key are separate, so callers choose how entries are named. A missing config value returns
    /// null and is not cached.
    /// </summary>
    public string? GetConfigToValue(string cacheKey, string configKey)
    {
        // 从缓存获取数据
        var result = DistributedCache.GetString(cacheKey);
        if (result == null)
        {
            result = ConfigService.FirstOrDefaultByKey(configKey)?.Value;
            if (result != null)
            {
                DistributedCache.SetString(cacheKey, result); // 设置缓存数据
            }
        }
        return result;
    }
    /// <summary>
    /// Async twin of GetConfigToValue with the same null handling.
    /// </summary>
    public async Task<string?> GetConfigToValueAsync(string cacheKey, string configKey)
    {
        // 从缓存获取数据
        var result = await DistributedCache.GetStringAsync(cacheKey);
        if (result == null)
        {
            result = (await ConfigService.FirstOrDefaultByKeyAsync(configKey))?.Value;
            if (result != null)
            {
                await DistributedCache.SetStringAsync(cacheKey, result); // 设置缓存数据
            }
        }

        return result;
    }

    #endregion
}
