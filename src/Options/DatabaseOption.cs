using Common.Frame.Enums.Database;

namespace Common.Frame.Options;

/// <summary>
/// 数据库选项
/// </summary>
public class DatabaseOption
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

    /// <summary>
    /// 是否启用拆分查询
    /// </summary>
    public bool EnableSplitQuery { get; set; }

    /// <summary>
    /// 是否启用检查
    /// </summary>
    public bool EnableChecks { get; set; }

    /// <summary>
    /// 是否启用敏感数据日志
    /// </summary>
    public bool EnableSensitiveDataLogging { get; set; }

    /// <summary>
    /// 是否启用详细错误
    /// </summary>
    public bool EnableDetailedErrors { get; set; }

    /// <summary>
    /// 是否启用数据审计
    /// </summary>
    public bool EnableDataAudit { get; set; }

    /// <summary>
    /// 是否重置数据
    /// </summary>
    public bool IsResetData { get; set; }
}
