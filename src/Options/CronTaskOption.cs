using Common.Frame.Enums.CronTask;

namespace Common.Frame.Options;

/// <summary>
/// 定时任务选项
/// </summary>
public class CronTaskOption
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
