using Common.Frame.Dtos.Account;
using Common.Frame.Models.Account;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Account.Interfaces;

/// <summary>
/// 权限服务接口
/// </summary>
public interface IPermissionService : IAuditService<PermissionDto>
{
    /// <summary>
    /// 通过UserId获取数据
    /// </summary>
    List<PermissionDto> GetListByUserId(string userId);

    /// <summary>
    /// 通过UserId异步获取数据
    /// </summary>
    Task<List<PermissionDto>> GetListByUserIdAsync(string userId);

    /// <summary>
    /// 通过UserId获取树状数据
    /// </summary>
    List<Permission> GetTreeByUserId(string userId, string parentId = "Root");

    /// <summary>
    /// 通过UserId异步获取树状数据
    /// </summary>
    Task<List<Permission>> GetTreeByUserIdAsync(string userId, string parentId = "Root");

    /// <summary>
    /// 获取所有子级菜单ID(含自己)
    /// </summary>
    List<string> GetChildrenIds(List<string> keyValues);

    /// <summary>
    /// 异步获取所有子级菜单ID(含自己)
    /// </summary>
    Task<List<string>> GetChildrenIdsAsync(List<string> keyValues);

    /// <summary>
    /// 通过UserId和Target获取数据
    /// </summary>
    Task<List<PermissionDto>> GetTargetAsync(string userId, string target);

    /// <summary>
    /// 通过UserId和Target检查是否有权限
    /// </summary>
    Task<bool> CheckTargetAsync(string userId, string target);
}
