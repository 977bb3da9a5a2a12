using Common.Frame.Enums.EventBus;

namespace Common.Frame.Options;

/// <summary>
/// 事件总线选项
/// </summary>
public class EventBusOption
{
    /// <summary>
    /// 是否启用
    /// </summary>
    public bool IsEnable { get; set; }

    /// <summary>
    /// 存储提供程序
    /// </summary>
    public StorageProvider StorageProvider { get; set; }

    /// <summary>
    /// 存储连接字符串
    /// </summary>
    public string StorageConnectionString { get; set; } = null!;

    /// <summary>
    /// 传输提供程序
    /// </summary>
    public TransportProvider TransportProvider { get; set; }

    /// <summary>
    /// 传输连接字符串
    /// </summary>
    public string TransportConnectionString { get; set; } = null!;
}
