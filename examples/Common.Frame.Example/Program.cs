/*
 * Example program that sets up the framework on a SQLite file in the temp folder, with data
 * auditing on and the database rebuilt on every run. It builds a provider and one scope. Through
 * the context it saves three organizations and one user. It then prints the organization tree from
 * IOrgService, adds the user to "RD", and lists every audit record. The save must come before the
 * service calls so that the rows are already in the database.
 */
using Common.Frame.Contexts;
using Common.Frame.Entities.Account;
using Common.Frame.Extensions;
using Common.Frame.Models.Account;
using Common.Frame.Options;
using Common.Frame.Services.Account.Interfaces;
using Common.Frame.Services.Trace.Interfaces;
using Microsoft.Extensions.DependencyInjection;

// 注册框架：SQLite 文件数据库，开启数据审计，每次从空库开始
var option = new FrameOption();
option.Database.IsEnable = true;
option.Database.ConnectionString = $"Data Source={Path.Combine(Path.GetTempPath(), "common-frame-example.db")}";
option.Database.EnableDataAudit = true;
// Reset makes AddFrame drop the file before creating it, so a second run does not fail on the
// fixed Ids "HQ", "RD", "Branch" and "alice".
option.Database.IsResetData = true;
// AddFrame creates the schema during registration, so the database exists before any scope is
// opened.
using var provider = new ServiceCollection().AddFrame(option).BuildServiceProvider();
using var scope = provider.CreateScope();

// 经数据库上下文存入组织与用户
var context = scope.ServiceProvider.GetRequiredService<FrameContext>();
// "HQ" and "Branch" point at the seeded "Root" row, and "RD" points at "HQ", so the tree is two
// levels deep.
context.Orgs.AddRange(
    new OrgEntity { Id = "HQ", ParentId = "Root", Code = "hq", Name = "总部" },
    new OrgEntity { Id = "RD", ParentId = "HQ", Code = "rd", Name = "研发部" },
    new OrgEntity { Id = "Branch", ParentId = "Root", Code = "branch", Name = "分公司" });
context.Users.Add(new UserEntity { Id = "alice", Username = "alice", Name = "Alice" });
context.SaveChanges();

var orgService = scope.ServiceProvider.GetRequiredService<IOrgService>();
Console.WriteLine("组织树：");
Print(orgService.GetTree(), 1);
Console.WriteLine($"研发部添加用户：{await orgService.UserAddAsync("RD", ["alice"])}");

Console.WriteLine("数据审计记录：");
// The predicate e => true matches every record.
foreach (var audit in scope.ServiceProvider.GetRequiredService<IDataAuditService>().ToList(e => true))
{
    Console.WriteLine($"  {audit.TableName} {audit.EntityState} [{audit.CurrentAction}] {audit.CurrentValue}");
}

static void Print(List<Org> orgs, int depth)
{
    foreach (var org in orgs)
    {
        // Indent is depth * 2 spaces: the top level (depth 1) gets 2 spaces and "RD" (depth 2)
        // gets 4.
        Console.WriteLine($"{new string(' ', depth * 2)}{org.Name} ({org.Code})");
        // Recursion stops at an organization whose Children list is empty.
        Print(org.Children, depth + 1);
    }
}
