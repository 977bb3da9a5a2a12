using System.ComponentModel;

namespace Common.Frame.Enums.Database;

/// <summary>
/// 提供程序枚举
/// </summary>
public enum Provider
{
    /// <summary>
    /// SQLite
    /// </summary>
    [Description("SQLite")]
    SQLite,

    /// <summary>
    /// PostgreSQL
    /// </summary>
    [Description("PostgreSQL")]
    PostgreSQL
}
