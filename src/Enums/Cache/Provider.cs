using System.ComponentModel;

namespace Common.Frame.Enums.Cache;

/// <summary>
/// 提供程序枚举
/// </summary>
public enum Provider
{
    /// <summary>
    /// 内存
    /// </summary>
    [Description("内存")]
    Memory,

    /// <summary>
    /// Redis
    /// </summary>
    [Description("Redis")]
    Redis
}
