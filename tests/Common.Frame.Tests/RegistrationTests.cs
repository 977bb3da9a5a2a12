/*
 * Checks what AddFrame does. With default options it resolves the services and seeds a Root org
 * and a Root permission. A second call keeps existing data unless IsResetData is set. With Redis
 * caching it registers a RedisCache, and FrameContext chooses its EF Core provider from
 * DatabaseOption.
 */
using Common.Frame.Services.Account;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.StackExchangeRedis;

namespace Common.Frame.Tests;

public class RegistrationTests
{
    [Fact]
    public void AddFrame_CreatesTheSchemaAndResolvesEveryService()
    {
        // This is a bare host without seeded data, so only what AddFrame itself creates exists.
        using var f = new FrameHost();
        Assert.IsType<OrgService>(f.Get<IOrgService>());
        foreach (var type in new[] { typeof(IPermissionService), typeof(IRoleService), typeof(IUserService), typeof(IConfigService), typeof(IDictService),
            typeof(IDictItemService), typeof(INoticeService), typeof(IDataService), typeof(IDataAuditService), typeof(IUserActionService) })
        {
            // For these services the test checks only that the resolved object implements the
            // requested interface, not its concrete class.
            Assert.Contains(type, f.Get<IServiceProvider>().GetRequiredService(type).GetType().GetInterfaces());
        }
        // The org table and the permission table each get a row whose id and code are Root.
        Assert.Equal("Root", f.Get<IOrgService>().FirstOrDefault("Root")!.Code);
        Assert.Equal("Root", f.Get<IPermissionService>().FirstOrDefault("Root")!.Code);
        // The default options give the in-memory distributed cache.
        Assert.IsType<MemoryDistributedCache>(f.Get<IDistributedCache>());
    }

    [Fact]
    public void AddFrame_KeepsDataUnlessIsResetData()
    {
        using var f = FrameHost.Seeded();
        // Running AddFrame again on a new collection with the same option leaves the three seeded
        // users in place.
        new ServiceCollection().AddFrame(f.Option);
        Assert.Equal(3, f.Db.Users.Count());
        f.Option.Database.IsResetData = true;
        new ServiceCollection().AddFrame(f.Option);
        // With IsResetData set, the same call wipes the users and reseeds only the Root org.
        Assert.Empty(f.Db.Users);
        Assert.Equal(["Root"], f.Db.Orgs.Select(e => e.Id));
    }

    [Fact]
    public void AddFrame_FollowsTheCacheAndDatabaseOptions()
    {
        var option = new FrameOption();
        option.Cache.IsEnable = true;
        option.Cache.Provider = Enums.Cache.Provider.Redis;
        option.Cache.ConnectionString = "localhost";
        using var provider = new ServiceCollection().AddFrame(option).BuildServiceProvider();
        Assert.IsAssignableFrom<RedisCache>(provider.GetRequiredService<IDistributedCache>());
        // With only these cache options set, no IOrgService is registered.
        Assert.Null(provider.GetService<IOrgService>());
        using var context = new FrameContext(new DatabaseOption { Provider = Enums.Database.Provider.PostgreSQL, ConnectionString = "Host=localhost" });
        Assert.Equal("Npgsql.EntityFrameworkCore.PostgreSQL", context.Database.ProviderName);
    }
}
