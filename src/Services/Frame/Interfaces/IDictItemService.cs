using Common.Frame.Dtos.Frame;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Frame.Interfaces;

/// <summary>
/// 字典子项服务接口
/// </summary>
public interface IDictItemService : IAuditService<DictItemDto>
{
    /// <summary>
    /// 分页字典子项列表视图模型
    /// </summary>
    Task<IPage<DictItemDto>> ToPageAsync(string dictId, Page page);
}
