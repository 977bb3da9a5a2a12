/*
 * Exercises the config, dictionary and notice services against a freshly seeded host, resolving
 * each service through f.Get and sometimes reading rows straight from f.Db. The notice tests
 * depend on the order of their calls: publish, read and revoke each change state that the later
 * assertions inspect.
 */
namespace Common.Frame.Tests;

public class FrameTests
{
    [Fact]
    public async Task ConfigByKey_IgnoresCase()
    {
        // Each test builds its own seeded host and disposes it at the end.
        using var f = FrameHost.Seeded();
        var config = f.Get<IConfigService>();
        // The lowercase "title" and the uppercase "MODE" both match, in both the sync and async
        // forms, so key lookup ignores case.
        Assert.Equal("T", config.FirstOrDefaultByKey("title")!.Value);
        Assert.Equal("M", (await config.FirstOrDefaultByKeyAsync("MODE"))!.Value);
        // A missing key gives null rather than throwing, and AnyKey reports false for it.
        Assert.Null(config.FirstOrDefaultByKey("none"));
        Assert.True(config.AnyKey("TITLE"));
        Assert.False(await config.AnyKeyAsync("none"));
    }

    [Fact]
    public async Task DictionaryItems_AreSortedAndCarryTheDictionary()
    {
        using var f = FrameHost.Seeded();
        var item = f.Get<IDictItemService>();
        // Paging by dictionary id "D" returns only x and y; Order makes the check independent of
        // the page's own ordering.
        var page = await item.ToPageAsync("D", new Page());
        Assert.Equal(["x", "y"], page.Items.Select(e => e.Name).Order());
        // Every paged item has its Dict navigation loaded, so the name can be read without another
        // query.
        Assert.All(page.Items, e => Assert.Equal("Dict", e.Dict!.Name));
        // The exact order z, y, x is asserted here, so a change to the service's sort would break
        // this line.
        Assert.Equal(["z", "y", "x"], item.ToList(e => true).Select(e => e.Name));
        Assert.Equal(["y", "x"], (await item.ToListAsync(e => e.DictId == "D")).Select(e => e.Name));
        // x belongs to dictionary d and z to d2, so FirstOrDefault loads the right Dict across
        // both dictionaries.
        Assert.Equal("d", item.FirstOrDefault(e => e.Name == "x")!.Dict!.Code);
        Assert.Equal("d2", (await item.FirstOrDefaultAsync(e => e.Name == "z"))!.Dict!.Code);
    }

    [Fact]
    public async Task Dictionaries_AreLookedUp()
    {
        using var f = FrameHost.Seeded();
        var dict = f.Get<IDictService>();
        Assert.Equal(["d", "d2"], dict.ToList(e => true).Select(e => e.Code).Order());
        // Lookup works both by id ("D") and by predicate; the code d2 maps to id D2.
        Assert.Equal("Dict", dict.FirstOrDefault("D")!.Name);
        Assert.Equal("D2", (await dict.FirstOrDefaultAsync(e => e.Code == "d2"))!.Id);
    }

    [Fact]
    public async Task NoticePublish_ReachesItsTargetsAndRevokeWithdrawsIt()
    {
        using var f = FrameHost.Seeded();
        var notice = f.Get<INoticeService>();
        await notice.PublishAsync(["N1", "N2", "N3"]);
        await notice.PublishAsync(["N1"]);
        var states = notice.ToList(e => true).OrderBy(e => e.Id).ToList();
        // After ordering by id, N1 and N2 are Published with a publish time, while N3 keeps a null
        // state and no time.
        Assert.Equal(["Published", "Published", null], states.Select(e => e.State));
        Assert.Equal([true, true, false], states.Select(e => e.PublishTime != null));
        // "All" reaches every user once, even after a second publish; N3 has no target users
        Assert.Equal(["N1", "N1", "N1", "N2", "N2"], f.Db.UserNotices.Select(e => e.NoticeId).OrderBy(e => e).ToList());
        // Revoking sets the Revoked state and a revoke time, and deletes the notice's UserNotices
        // rows.
        await notice.RevokeAsync(["N2"]);
        var revoked = notice.FirstOrDefault("N2")!;
        Assert.Equal(("Revoked", true), (revoked.State, revoked.RevokeTime != null));
        Assert.DoesNotContain("N2", f.Db.UserNotices.Select(e => e.NoticeId));
    }

    [Fact]
    public async Task NoticeLists_ShowSentReceivedAndUnread()
    {
        using var f = FrameHost.Seeded();
        var notice = f.Get<INoticeService>();
        await notice.PublishAsync(["N1", "N2"]);
        // The sent total for u1 is three, which is more than the two notices just published.
        Assert.Equal(3, (await notice.SendGetPageAsync("u1", new Page())).Total);
        var received = (await notice.ReceiveGetPageAsync("u3", new Page())).Items.OrderBy(e => e.Id).ToList();
        // The received items for u3 carry each notice's title and its sender, u1.
        Assert.Equal([("N1", "all", "u1"), ("N2", "some", "u1")], received.Select(e => (e.Id, e.Title, e.UserId)));
        // u1 has only N1 unread, so u1 is not a target of N2.
        Assert.Equal(["N1"], (await notice.ReceiveNoReadGetPageAsync("u1", new Page())).Items.Select(e => e.Id));
        await notice.RevokeAsync(["N1"]);
        Assert.Equal(["N2"], (await notice.ReceiveGetPageAsync("u3", new Page())).Items.Select(e => e.Id));
        // With N1 revoked, u1 receives nothing at all.
        Assert.Empty((await notice.ReceiveGetPageAsync("u1", new Page())).Items);
    }

    [Fact]
    public async Task NoticeRead_MarksByNoticeOrByUser()
    {
        using var f = FrameHost.Seeded();
        var notice = f.Get<INoticeService>();
        await notice.PublishAsync(["N1", "N2"]);
        // Reading by notice marks N1 as read for its recipients, so u2 is left with only N2
        // unread.
        await notice.ReadByNoticeAsync(["N1"]);
        Assert.Equal(["N2"], (await notice.ReceiveNoReadGetPageAsync("u2", new Page())).Items.Select(e => e.Id));
        await notice.ReadByUserAsync(["u2"]);
        Assert.Empty((await notice.ReceiveNoReadGetPageAsync("u2", new Page())).Items);
        // Reading by user clears only u2's rows; u3 still has N2 unread.
        Assert.Equal(["N2"], (await notice.ReceiveNoReadGetPageAsync("u3", new Page())).Items.Select(e => e.Id));
    }
}
