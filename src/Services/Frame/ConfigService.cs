/*
 * Looks up configuration entries by key through the repository set inherited from AuditService,
 * with a synchronous and an asynchronous form of each lookup. The predicates upper-case both the
 * stored Key and the argument, so the match ignores case: "Theme" and "THEME" find the same row.
 * The FirstOrDefault methods map the first matching entity to ConfigDto, while the Any methods
 * only report whether a match exists.
 */
using System.Linq.Expressions;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Frame;
using Common.Frame.Entities.Frame;
using Common.Frame.Services.Frame.Interfaces;
using Common.EntityFramework.Extensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Service.Service;
using AutoMapper;
using FluentValidation;
using Microsoft.EntityFrameworkCore;

namespace Common.Frame.Services.Frame;

/// <summary>
/// 配置服务
/// </summary>
public class ConfigService : AuditService<FrameContext, ConfigEntity, ConfigDto>, IConfigService
{
    public ConfigService(
        IRepository<FrameContext, ConfigEntity> repository,
        IMapper mapper,
        IValidator<ConfigDto> validator)
        : base(repository, mapper, validator)
    {
    }

    /// <summary>
    /// 根据key获取内容
    /// </summary>
    public ConfigDto? FirstOrDefaultByKey(string key)
    {
        var query = Repository.Set();
        // When no row matches, the null result goes to the mapper, which is why the return type is
        // nullable.
        return Mapper.Map<ConfigDto>(query.FirstOrDefault(e => e.Key.ToUpper() == key.ToUpper()));
    }

    /// <summary>
    /// 根据key获取内容
    /// </summary>
    public async Task<ConfigDto?> FirstOrDefaultByKeyAsync(string key)
    {
        var query = Repository.Set();
        // The query is awaited before mapping, so only the fetched entity, and no query, reaches
        // the mapper.
        var first = await query.FirstOrDefaultAsync(e => e.Key.ToUpper() == key.ToUpper());
        return Mapper.Map<ConfigDto>(first);
    }

    /// <summary>
    /// 根据key获取键值是否含有匹配项
    /// </summary>
    public bool AnyKey(string key)
    {
        var query = Repository.Set();
        // This is only an existence check, with no entity loaded or mapped.
        return query.Any(e => e.Key.ToUpper() == key.ToUpper());
    }

    /// <summary>
    /// 根据key获取键值是否含有匹配项
    /// </summary>
    public async Task<bool> AnyKeyAsync(string key)
    {
        var query = Repository.Set();
        return await query.AnyAsync(e => e.Key.ToUpper() == key.ToUpper());
    }
}
