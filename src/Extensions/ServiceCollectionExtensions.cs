/*
 * Registers the framework in the container and prepares the database during the registration call
 * itself. A distributed cache is always registered: Redis when it is configured, otherwise an
 * in-memory cache. When the database is disabled, the method stops after the cache. Otherwise it
 * registers the scoped context, the generic repository and validator, AutoMapper and the services.
 * It then opens a temporary context to create the schema, optionally dropping the database first.
 */
using Common.EntityFramework.Services;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Options;
using Common.Frame.Profiles;
using Common.Frame.Services.Account;
using Common.Frame.Services.Account.Interfaces;
using Common.Frame.Services.Cache;
using Common.Frame.Services.Cache.Interfaces;
using Common.Frame.Services.Frame;
using Common.Frame.Services.Frame.Interfaces;
using Common.Frame.Services.Trace;
using Common.Frame.Services.Trace.Interfaces;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;

namespace Common.Frame.Extensions;

/// <summary>
/// 服务注册扩展
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// 注册框架：缓存、数据库上下文、仓储、映射、验证器与各服务，并创建数据库结构
    /// </summary>
    /// <param name="services">服务集合</param>
    /// <param name="option">框架选项</param>
    /// <returns>服务集合</returns>
    public static IServiceCollection AddFrame(this IServiceCollection services, FrameOption option)
    {
        // Redis is used only when the cache is enabled and its provider is Redis. In every other
        // case, including a disabled cache, the memory cache is registered, so IDistributedCache
        // can still be resolved.
        if (option.Cache.IsEnable && option.Cache.Provider == Enums.Cache.Provider.Redis)
        {
            services.AddStackExchangeRedisCache(o => o.Configuration = option.Cache.ConnectionString);
        }
        else
        {
            services.AddDistributedMemoryCache();
        }

        // With the database off, no context, services or schema are set up; only the cache is
        // registered.
        if (!option.Database.IsEnable) return services;

        // Each scope gets a new context, and all of them share the same DatabaseOption instance.
        services.AddScoped(_ => new FrameContext(option.Database));
        services.AddScoped(typeof(IRepository<,>), typeof(Repository<,>));
        services.AddAutoMapper(cfg => cfg.AddProfile<FrameProfile>());
        // An InlineValidator with no rules added passes every object, so each type can resolve a
        // validator.
        services.AddScoped(typeof(IValidator<>), typeof(InlineValidator<>));
        services.AddScoped<IOrgService, OrgService>();
        services.AddScoped<IPermissionService, PermissionService>();
        services.AddScoped<IRoleService, RoleService>();
        services.AddScoped<IUserService, UserService>();
        services.AddScoped<IConfigService, ConfigService>();
        services.AddScoped<IDictService, DictService>();
        services.AddScoped<IDictItemService, DictItemService>();
        services.AddScoped<INoticeService, NoticeService>();
        services.AddScoped<IDataService, DataService>();
        services.AddScoped<IDataAuditService, DataAuditService>();
        services.AddScoped<IUserActionService, UserActionService>();

        // This context is created outside the container and disposed when the method returns,
        // before the provider is built.
        using var context = new FrameContext(option.Database);
        // EnsureDeleted drops the whole database. EnsureCreated makes no schema changes to a
        // database that already exists, so model changes reach the database only after a reset.
        if (option.Database.IsResetData) context.Database.EnsureDeleted();
        context.Database.EnsureCreated();
        return services;
    }
}
