using System.ComponentModel;

namespace Common.Frame.Enums.CronTask;

/// <summary>
/// 提供程序枚举
/// </summary>
public enum Provider
{
    /// <summary>
    /// 内存
    /// </summary>
    [Description("内存")]
    InMemory,

    /// <summary>
    /// PostgreSQL
    /// </summary>
    [Description("PostgreSQL")]
    PostgreSQL,

    /// <summary>
    /// SQL Server
    /// </summary>
    [Description("SQL Server")]
    SqlServer,

    /// <summary>
    /// SQLite
    /// </summary>
    [Description("SQLite")]
    SQLite,

    /// <summary>
    /// MySQL
    /// </summary>
    [Description("MySQL")]
    MySql,
}
