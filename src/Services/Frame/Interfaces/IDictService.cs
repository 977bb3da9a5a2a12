using Common.Frame.Dtos.Frame;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Frame.Interfaces;

/// <summary>
/// 字典服务接口
/// </summary>
public interface IDictService : IAuditService<DictDto>
{
}
