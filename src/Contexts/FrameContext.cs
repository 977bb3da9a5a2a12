/*
 * Entity Framework Core context for all framework tables. Each instance takes its provider,
 * connection and switches from the DatabaseOption passed to its constructor in OnConfiguring. It
 * registers Npgsql for PostgreSQL and SQLite for any other provider value. The query-splitting
 * mode and the diagnostic flags come from the same option, and the audit interceptor is attached
 * when auditing is enabled. The model seeds "Root" rows so that top-level rows have a parent to
 * reference. AddFrame builds this context both for scoped use and to create the schema.
 */
using Common.Frame.Entities.Account;
using Common.Frame.Entities.Frame;
using Common.Frame.Entities.Trace;
using Common.Frame.Enums.Database;
using Common.Frame.Interceptors;
using Common.Frame.Options;
using Microsoft.EntityFrameworkCore;

namespace Common.Frame.Contexts;

/// <summary>
/// 框架数据库上下文
/// </summary>
/// <param name="option">数据库选项</param>
public class FrameContext(DatabaseOption option) : DbContext
{
    /// <summary>
    /// 组织
    /// </summary>
    public DbSet<OrgEntity> Orgs => Set<OrgEntity>();

    /// <summary>
    /// 用户
    /// </summary>
    public DbSet<UserEntity> Users => Set<UserEntity>();

    /// <summary>
    /// 职位
    /// </summary>
    public DbSet<RoleEntity> Roles => Set<RoleEntity>();

    /// <summary>
    /// 权限
    /// </summary>
    public DbSet<PermissionEntity> Permissions => Set<PermissionEntity>();

    /// <summary>
    /// 用户组织
    /// </summary>
    public DbSet<UserOrgEntity> UserOrgs => Set<UserOrgEntity>();

    /// <summary>
    /// 用户职位
    /// </summary>
    public DbSet<UserRoleEntity> UserRoles => Set<UserRoleEntity>();

    /// <summary>
    /// 职位权限
    /// </summary>
    public DbSet<RolePermissionEntity> RolePermissions => Set<RolePermissionEntity>();

    /// <summary>
    /// 配置
    /// </summary>
    public DbSet<ConfigEntity> Configs => Set<ConfigEntity>();

    /// <summary>
    /// 字典
    /// </summary>
    public DbSet<DictEntity> Dicts => Set<DictEntity>();

    /// <summary>
    /// 字典子项
    /// </summary>
    public DbSet<DictItemEntity> DictItems => Set<DictItemEntity>();

    /// <summary>
    /// 公告
    /// </summary>
    public DbSet<NoticeEntity> Notices => Set<NoticeEntity>();

    /// <summary>
    /// 用户公告
    /// </summary>
    public DbSet<UserNoticeEntity> UserNotices => Set<UserNoticeEntity>();

    /// <summary>
    /// 数据审计记录
    /// </summary>
    public DbSet<DataAuditEntity> DataAudits => Set<DataAuditEntity>();

    /// <summary>
    /// 操作记录
    /// </summary>
    public DbSet<UserActionEntity> UserActions => Set<UserActionEntity>();

    /// <inheritdoc/>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Split mode runs a separate SQL query per included collection instead of one joined
        // query. The same value is used for either provider.
        var splitting = option.EnableSplitQuery ? QuerySplittingBehavior.SplitQuery : QuerySplittingBehavior.SingleQuery;
        // Only PostgreSQL takes this branch; SQLite and any other enum value fall through to
        // UseSqlite.
        if (option.Provider == Provider.PostgreSQL)
        {
            // 代码存入的是 DateTime.Now（本地时间），按原样接受
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            // AppContext.SetSwitch sets a process-wide switch, so it affects every Npgsql use in
            // the process, not only this context. It is set again each time a context is
            // configured.
            optionsBuilder.UseNpgsql(option.ConnectionString, o => o.UseQuerySplittingBehavior(splitting));
        }
        else
        {
            optionsBuilder.UseSqlite(option.ConnectionString, o => o.UseQuerySplittingBehavior(splitting));
        }
        // The three flags are copied from the option as they are, so false turns each feature off
        // explicitly.
        optionsBuilder
            .EnableThreadSafetyChecks(option.EnableChecks)
            .EnableSensitiveDataLogging(option.EnableSensitiveDataLogging)
            .EnableDetailedErrors(option.EnableDetailedErrors);
        // A new interceptor is created each time a context is configured, so no interceptor
        // instance is shared between contexts. Without the flag, saves on this context run no
        // audit interceptor.
        if (option.EnableDataAudit) optionsBuilder.AddInterceptors(new DataAuditInterceptor());
    }

    /// <inheritdoc/>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // 顶级组织与权限的 ParentId 为 "Root"，ParentId 又是外键，所以须有 Id 为 "Root" 的根行
        modelBuilder.Entity<OrgEntity>().HasData(new OrgEntity { Id = "Root", Code = "Root", Name = "Root" });
        // Seed rows are part of the model, so EnsureCreated inserts both "Root" rows together with
        // the tables.
        modelBuilder.Entity<PermissionEntity>().HasData(new PermissionEntity { Id = "Root", Code = "Root", Name = "Root" });
    }
}
