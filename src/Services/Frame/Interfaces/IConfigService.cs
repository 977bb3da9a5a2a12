using Common.Frame.Dtos.Frame;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Frame.Interfaces;

/// <summary>
/// 配置服务接口
/// </summary>
public interface IConfigService : IAuditService<ConfigDto>
{
    /// <summary>
    /// 根据key获取内容
    /// </summary>
    ConfigDto? FirstOrDefaultByKey(string key);

    /// <summary>
    /// 根据key获取内容
    /// </summary>
    Task<ConfigDto?> FirstOrDefaultByKeyAsync(string key);

    /// <summary>
    /// 根据key获取键值是否含有匹配项
    /// </summary>
    bool AnyKey(string key);

    /// <summary>
    /// 根据key获取键值是否含有匹配项
    /// </summary>
    Task<bool> AnyKeyAsync(string key);
}
