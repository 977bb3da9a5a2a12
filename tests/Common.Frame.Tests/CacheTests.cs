/*
 * Checks that the data service keeps what it reads under the cache key the caller gives, so rows
 * changed in the database afterwards are not seen through that key, while a read that found
 * nothing is tried again. Each test reads, changes config rows directly through the context, and
 * reads the same keys again.
 */
using Common.Frame.Dtos.Frame;

namespace Common.Frame.Tests;

public class CacheTests
{
    /// <summary>
    /// Filled from config rows by property name; the seed has no row with key Other.
    /// </summary>
    public class Settings
    {
        public string? Title { get; set; }
        public string? Mode { get; set; }
        public string? Other { get; set; }
    }

    /// <summary>
    /// Writes straight to the context, past the service and its cache, adding the row when the key
    /// is missing.
    /// </summary>
    private static void SetConfig(FrameHost f, string key, string value)
    {
        var config = f.Db.Configs.SingleOrDefault(e => e.Key == key) ?? f.Db.Configs.Add(new ConfigEntity { Key = key }).Entity;
        config.Value = value;
        f.Db.SaveChanges();
    }

    [Fact]
    public async Task CachedData_IsReadOnceThenServedFromTheCache()
    {
        using var f = FrameHost.Seeded();
        var data = f.Get<IDataService>();
        Assert.Equal(["T"], data.GetToList<ConfigDto, ConfigEntity>("titles", e => e.Key == "Title").Select(e => e.Value));
        Assert.Equal("M", data.GetFirstOrDefault<ConfigDto, ConfigEntity>("mode", e => e.Key == "Mode")!.Value);
        Assert.Null(await data.GetFirstOrDefaultAsync<ConfigDto, ConfigEntity>("extra", e => e.Key == "Extra"));
        SetConfig(f, "Title", "T2");
        SetConfig(f, "Mode", "M2");
        SetConfig(f, "Extra", "E");
        // The key titles decides, not the predicate: the value cached by the earlier synchronous
        // read is served to this async call, still T.
        Assert.Equal(["T"], (await data.GetToListAsync<ConfigDto, ConfigEntity>("titles", e => e.Key == "Title")).Select(e => e.Value));
        Assert.Equal("M", (await data.GetFirstOrDefaultAsync<ConfigDto, ConfigEntity>("mode", e => e.Key == "Mode"))!.Value);
        // a missing record is not cached, so it is read again
        Assert.Equal("E", data.GetFirstOrDefault<ConfigDto, ConfigEntity>("extra", e => e.Key == "Extra")!.Value);
    }

    [Fact]
    public async Task CachedConfig_FillsADtoOrGivesOneValue()
    {
        using var f = FrameHost.Seeded();
        var data = f.Get<IDataService>();
        var settings = data.GetConfigToDto<Settings>("settings")!;
        Assert.Equal(("T", "M", null), (settings.Title, settings.Mode, settings.Other));
        // The config key Title is found although asked for as TITLE.
        Assert.Equal("T", data.GetConfigToValue("title", "TITLE"));
        Assert.Null(await data.GetConfigToValueAsync("other", "Other"));
        SetConfig(f, "Title", "T2");
        SetConfig(f, "Other", "O");
        // settings was cached before the change, so Title stays T.
        Assert.Equal("T", (await data.GetConfigToDtoAsync<Settings>("settings"))!.Title);
        Assert.Equal("T", await data.GetConfigToValueAsync("title", "Title"));
        // other gave null before, and that was not kept, so the new row O is read.
        Assert.Equal("O", data.GetConfigToValue("other", "Other"));
    }
}
