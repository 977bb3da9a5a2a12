using Common.Frame.Enums.Cache;

namespace Common.Frame.Options;

/// <summary>
/// 缓存选项
/// </summary>
public class CacheOption
{
    /// <summary>
    /// 是否启用
    /// </summary>
    public bool IsEnable { get; set; }

    /// <summary>
    /// 提供程序
    /// </summary>
    public Provider Provider { get; set; }

    /// <summary>
    /// 连接字符串
    /// </summary>
    public string ConnectionString { get; set; } = null!;
}
