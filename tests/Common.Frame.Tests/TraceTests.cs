/*
 * Tests data auditing and the cleanup methods for audit and user-action records. The audit test
 * adds, modifies and deletes an org with auditing on, then checks the JSON snapshots and the
 * assembly recorded as the caller. The cleanup tests seed one record per entry in Ages and call
 * cutoffs in an order where each removes what earlier calls left.
 */
using System.Text.Json;

namespace Common.Frame.Tests;

public class TraceTests
{
    /// <summary>
    /// Record ages in days; 0.04 days is about an hour, younger than every cutoff used except
    /// DeleteAllAsync.
    /// </summary>
    private static readonly double[] Ages = [100, 40, 10, 2, 0.04];

    [Fact]
    public async Task DataAudit_RecordsEverySavedRowWithOldValuesOnlyForUpdates()
    {
        // Auditing is switched on only for this host; the seeded host further down records
        // nothing.
        using var f = new FrameHost(dataAudit: true);
        var org = new OrgEntity { Id = "A", ParentId = "Root", Code = "a", Name = "Old" };
        f.Db.Orgs.Add(org);
        f.Db.SaveChanges();
        org.Name = "New";
        f.Db.SaveChanges();
        f.Db.Orgs.Remove(org);
        f.Db.SaveChanges();
        var audits = f.Get<IDataAuditService>().ToList(e => e.TableName == "Orgs").OrderBy(e => e.CreateAt).ToList();
        Assert.Equal(["Added", "Modified", "Deleted"], audits.Select(e => e.EntityState));
        // CurrentValue is the row as JSON; a Deleted entry keeps the last saved Name, New.
        Assert.Equal(["Old", "New", "New"], audits.Select(e => Name(e.CurrentValue)));
        // Only the Modified entry has an OriginalValue, and it holds the name from before the
        // change.
        Assert.Equal([null, "Old", null], audits.Select(e => e.OriginalValue == null ? null : Name(e.OriginalValue)));
        // the action names the assembly that asked for the save, past the repository that hands it on
        Assert.All(audits, e => Assert.Equal(typeof(TraceTests).Assembly.ToString(), e.CurrentAction));
        f.Add(new OrgEntity { Id = "B", ParentId = "Root", Code = "b", Name = "B" }, new UserEntity { Id = "u", Username = "u" });
        await f.Get<IOrgService>().UserAddAsync("B", ["u"]);
        // When the save goes through OrgService, the recorded action is that service's assembly.
        Assert.Equal(typeof(IOrgService).Assembly.ToString(), f.Get<IDataAuditService>().FirstOrDefault(e => e.TableName == "UserOrgs")!.CurrentAction);

        using var quiet = FrameHost.Seeded();
        Assert.Empty(quiet.Get<IDataAuditService>().ToList(e => true));
    }

    /// <summary>
    /// Reads the Name property from a JSON snapshot; it throws if the property is absent.
    /// </summary>
    private static string? Name(string json) => JsonDocument.Parse(json).RootElement.GetProperty("Name").GetString();

    [Fact]
    public async Task AuditCleanup_DeletesRecordsOlderThanEachCutoff()
    {
        using var f = new FrameHost();
        f.Add([.. Ages.Select(day => new DataAuditEntity { TableName = "t", EntityState = "Added", CurrentValue = "{}", CurrentAction = "a", CreateAt = DateTime.Now.AddDays(-day) })]);
        var audit = f.Get<IDataAuditService>();
        // M3 takes the 100-day record, M1 the 40, W1 the 10 and D1 the 2; a half-day cutoff finds
        // nothing, and DeleteAllAsync takes the last one.
        int[] deleted = [await audit.DeleteM3Async(), await audit.DeleteM1Async(), await audit.DeleteW1Async(), await audit.DeleteD1Async(), await audit.DeleteDayAsync(0.5), await audit.DeleteAllAsync()];
        Assert.Equal([1, 1, 1, 1, 0, 1], deleted);
        Assert.Empty(audit.ToList(e => true));
    }

    [Fact]
    public async Task UserActionCleanup_DeletesRecordsOlderThanEachCutoff()
    {
        using var f = new FrameHost();
        f.Add([.. Ages.Select(day => new UserActionEntity { CreateAt = DateTime.Now.AddDays(-day) })]);
        var action = f.Get<IUserActionService>();
        // the default of 30 days takes the 40-day-old record, which DeleteM1Async would have taken too
        int[] deleted = [await action.DeleteM3Async(), await action.DeleteDayAsync(), await action.DeleteW1Async(), await action.DeleteM1Async(), await action.DeleteD1Async(), await action.DeleteDayAsync(0.5), await action.DeleteAllAsync()];
        // After the default call, W1 takes the 10-day record, M1 finds nothing, D1 takes the 2-day
        // one, the half-day cutoff finds nothing, and DeleteAllAsync takes the last.
        Assert.Equal([1, 1, 1, 0, 1, 0, 1], deleted);
    }
}
