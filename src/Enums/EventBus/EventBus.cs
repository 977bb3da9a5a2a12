using System.ComponentModel;

namespace Common.Frame.Enums.EventBus;

/// <summary>
/// 存储提供程序枚举
/// </summary>
public enum StorageProvider
{
    /// <summary>
    /// 内存存储
    /// </summary>
    [Description("内存")]
    InMemoryStorage,

    /// <summary>
    /// PostgreSQL
    /// </summary>
    [Description("PostgreSQL")]
    PostgreSql,

    /// <summary>
    /// SQL Server
    /// </summary>
    [Description("SQL Server")]
    SqlServer
}

/// <summary>
/// 传输提供程序枚举
/// </summary>
public enum TransportProvider
{
    /// <summary>
    /// 内存
    /// </summary>
    [Description("内存")]
    InMemoryMessageQueue,

    /// <summary>
    /// RabbitMQ
    /// </summary>
    [Description("RabbitMQ")]
    RabbitMQ,

    /// <summary>
    /// Redis Streams
    /// </summary>
    [Description("Redis Streams")]
    RedisStreams,

    /// <summary>
    /// Kafka
    /// </summary>
    [Description("Kafka")]
    Kafka
}
