using Common.Frame.Dtos.Account;
using Common.Frame.Models.Account;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Account.Interfaces;

/// <summary>
/// 组织服务接口
/// </summary>
public interface IOrgService : IAuditService<OrgDto>
{
    /// <summary>
    /// 根据组织 Id 获取树型结构组织列表
    /// </summary>
    List<Org> GetTree(string parentId = "Root");

    /// <summary>
    /// 根据组织 Id 异步获取树型结构组织列表
    /// </summary>
    Task<List<Org>> GetTreeAsync(string parentId = "Root");

    /// <summary>
    /// 获取指定组织及其所有子级组织的 Id
    /// </summary>
    List<string> GetChildrenIds(List<string> keyValues);

    /// <summary>
    /// 异步获取指定组织及其所有子级组织的 Id
    /// </summary>
    Task<List<string>> GetChildrenIdsAsync(List<string> keyValues);

    /// <summary>
    /// 根据组织 Id 异步分页查询组织拥有的用户列表
    /// </summary>
    Task<IPage<UserDto>> UserGetPageAsync(string keyValue, Page page);

    /// <summary>
    /// 组织添加用户
    /// </summary>
    Task<int> UserAddAsync(string keyValue, List<string> userIds);

    /// <summary>
    /// 组织移除用户
    /// </summary>
    Task<int> UserDeleteAsync(string keyValue, List<string> userIds);

    /// <summary>
    /// 组织更新用户
    /// </summary>
    Task<int> UserUpdateAsync(string keyValue, List<string> userIds);
}
