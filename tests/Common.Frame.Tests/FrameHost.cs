/*
 * Builds the framework the way a caller does, by running AddFrame on a service collection over a
 * SQLite file in the temp folder, and hands out services from one scope. Seeded stores a fixed set
 * of orgs, users, permissions, roles, configs, dicts and notices from which the other tests trace
 * their expected values. Dispose releases the scope and the provider and then removes the file, so
 * each host, and thus each test, has its own database.
 */
global using Common.Frame.Contexts;
global using Common.Frame.Entities.Account;
global using Common.Frame.Entities.Frame;
global using Common.Frame.Entities.Trace;
global using Common.Frame.Extensions;
global using Common.Frame.Options;
global using Common.Frame.Services.Account.Interfaces;
global using Common.Frame.Services.Cache.Interfaces;
global using Common.Frame.Services.Frame.Interfaces;
global using Common.Frame.Services.Trace.Interfaces;
global using Common.Service.Pager.Models;
global using Microsoft.Extensions.DependencyInjection;

namespace Common.Frame.Tests;

/// <summary>
/// 像调用方一样用 AddFrame 注册框架（临时文件中的 SQLite），按接口取服务
/// </summary>
public sealed class FrameHost : IDisposable
{
    /// <summary>
    /// The Guid in the name keeps hosts that run at the same time apart.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), $"frame-{Guid.NewGuid():N}.db");
    private readonly ServiceProvider provider;
    /// <summary>
    /// Every Get resolves from this one scope, so a scoped service is the same instance for the
    /// host's whole life.
    /// </summary>
    private readonly IServiceScope scope;

    public FrameOption Option { get; } = new();

    /// <summary>
    /// dataAudit sets Option.Database.EnableDataAudit; Seeded leaves it off.
    /// </summary>
    public FrameHost(bool dataAudit = false)
    {
        Option.Database.IsEnable = true;
        // With Pooling=False a closed connection is really closed, so no pooled connection keeps
        // the file open when Dispose deletes it.
        Option.Database.ConnectionString = $"Data Source={file};Pooling=False";
        Option.Database.EnableDataAudit = dataAudit;
        // Option must be filled in before this call, since AddFrame receives it here.
        provider = new ServiceCollection().AddFrame(Option).BuildServiceProvider();
        scope = provider.CreateScope();
    }

    public T Get<T>() where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    public FrameContext Db => Get<FrameContext>();

    /// <summary>
    /// 存入实体，再清空跟踪，之后的读取都来自数据库
    /// </summary>
    public void Add(params object[] entities)
    {
        Db.AddRange(entities);
        Db.SaveChanges();
        Db.ChangeTracker.Clear();
    }

    /// <summary>
    /// 组织 A(A1)、B；用户 u1 Alice（在 A）、u2 bob（系统用户，在 B）、u3 carl（停用）；
    /// 权限 P(P1)、Q（停用）；职位 R（u1、u3，授 P、P1、Q）、R2（停用，u1，授 P1）；
    /// 配置、字典与公告。
    /// </summary>
    public static FrameHost Seeded()
    {
        var host = new FrameHost();
        // One Add call, so every row is saved by a single SaveChanges; ParentId Root refers to no
        // org or permission stored here, and Q sets no SortNumber.
        host.Add(
            new OrgEntity { Id = "A", ParentId = "Root", Code = "a", Name = "OrgA" },
            new OrgEntity { Id = "A1", ParentId = "A", Code = "a1", Name = "OrgA1" },
            new OrgEntity { Id = "B", ParentId = "Root", Code = "b", Name = "OrgB" },
            new UserEntity { Id = "u1", Username = "Alice" },
            new UserEntity { Id = "u2", Username = "bob", Name = "Bob", IsSystem = true },
            new UserEntity { Id = "u3", Username = "carl", IsEnable = false },
            new UserOrgEntity { UserId = "u1", OrgId = "A" },
            new UserOrgEntity { UserId = "u2", OrgId = "B" },
            new PermissionEntity { Id = "P", ParentId = "Root", Code = "p", Name = "PermP", Target = "/p", SortNumber = 2 },
            new PermissionEntity { Id = "P1", ParentId = "P", Code = "p1", Target = "/p1", SortNumber = 1 },
            new PermissionEntity { Id = "Q", ParentId = "Root", Code = "q", Target = "/q", IsEnable = false },
            new RoleEntity { Id = "R", Code = "r" },
            new RoleEntity { Id = "R2", Code = "r2", IsEnable = false },
            new UserRoleEntity { UserId = "u1", RoleId = "R" },
            new UserRoleEntity { UserId = "u3", RoleId = "R" },
            new UserRoleEntity { UserId = "u1", RoleId = "R2" },
            new RolePermissionEntity { RoleId = "R", PermissionId = "P" },
            new RolePermissionEntity { RoleId = "R", PermissionId = "P1" },
            new RolePermissionEntity { RoleId = "R", PermissionId = "Q" },
            new RolePermissionEntity { RoleId = "R2", PermissionId = "P1" },
            new ConfigEntity { Key = "Title", Value = "T" },
            new ConfigEntity { Key = "Mode", Value = "M" },
            new DictEntity { Id = "D", Code = "d", Name = "Dict" },
            new DictEntity { Id = "D2", Code = "d2" },
            new DictItemEntity { DictId = "D", Name = "x", SortNumber = 2 },
            new DictItemEntity { DictId = "D", Name = "y", SortNumber = 1 },
            new DictItemEntity { DictId = "D2", Name = "z" },
            new NoticeEntity { Id = "N1", UserId = "u1", Title = "all", Target = "All" },
            new NoticeEntity { Id = "N2", UserId = "u1", Title = "some", TargetUsers = ["u2", "u3"] },
            new NoticeEntity { Id = "N3", UserId = "u1", Title = "none" });
        return host;
    }

    public void Dispose()
    {
        // The scope goes before the provider that made it, and the file is deleted only after
        // both.
        scope.Dispose();
        provider.Dispose();
        File.Delete(file);
    }
}
