// 替代开发方自有库 Common.NETCore（无法获取）：通用扩展，只含本库调用的成员。
using System.Globalization;
using System.Text.Json;

namespace Common.NETCore.Extensions;

/// <summary>
/// 通用扩展
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// 序列化为 JSON
    /// </summary>
    public static string? ToJson(this object? value) => value == null ? null : JsonSerializer.Serialize(value, value.GetType());

    /// <summary>
    /// 按指定格式转换为时间字符串
    /// </summary>
    public static string ToDateTimeString(this DateTime value, string format) => value.ToString(format, CultureInfo.InvariantCulture);
}
