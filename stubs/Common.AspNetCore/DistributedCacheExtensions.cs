// 替代开发方自有库 Common.AspNetCore（无法获取）：分布式缓存扩展，以 JSON 存取对象，只含本库调用的成员。
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;

namespace Common.AspNetCore.Extensions;

/// <summary>
/// 分布式缓存扩展
/// </summary>
public static class DistributedCacheExtensions
{
    /// <summary>
    /// 获取缓存对象，键不存在时为 null
    /// </summary>
    public static T? Get<T>(this IDistributedCache cache, string key)
    {
        var json = cache.GetString(key);
        return json == null ? default : JsonSerializer.Deserialize<T>(json);
    }

    /// <summary>
    /// 异步获取缓存对象，键不存在时为 null
    /// </summary>
    public static async Task<T?> GetAsync<T>(this IDistributedCache cache, string key)
    {
        var json = await cache.GetStringAsync(key);
        return json == null ? default : JsonSerializer.Deserialize<T>(json);
    }

    /// <summary>
    /// 设置缓存对象
    /// </summary>
    public static void Set<T>(this IDistributedCache cache, string key, T value) => cache.SetString(key, JsonSerializer.Serialize(value));

    /// <summary>
    /// 异步设置缓存对象
    /// </summary>
    public static Task SetAsync<T>(this IDistributedCache cache, string key, T value) => cache.SetStringAsync(key, JsonSerializer.Serialize(value));
}
