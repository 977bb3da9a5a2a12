using Common.Frame.Dtos.Account;
using Common.Frame.Models.Account;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Account.Interfaces;

/// <summary>
/// 职位服务接口
/// </summary>
public interface IRoleService : IAuditService<RoleDto>
{
    /// <summary>
    /// 获取成员分页列表（异步）
    /// </summary>
    Task<IPage<UserDto>> UserGetPageAsync(string keyValue, Page page);

    /// <summary>
    /// 角色添加用户（异步）
    /// </summary>
    Task<int> UserAddAsync(string keyValue, List<string> userIds);

    /// <summary>
    /// 角色删除用户（异步）
    /// </summary>
    Task<int> UserDeleteAsync(string keyValue, List<string> userIds);

    /// <summary>
    /// 角色更新用户（异步）
    /// </summary>
    Task<int> UserUpdateAsync(string keyValue, List<string> userIds);

    /// <summary>
    /// 获取职位权限列表
    /// </summary>
    List<PermissionDto> PermissionGetDto(string keyValue);

    /// <summary>
    /// 获取职位权限列表（异步）
    /// </summary>
    Task<List<PermissionDto>> PermissionGetDtoAsync(string keyValue);

    /// <summary>
    /// 获取权限树
    /// </summary>
    List<Permission> PermissionGetTree(string keyValue, string parentId = "Root");

    /// <summary>
    /// 获取权限树（异步）
    /// </summary>
    Task<List<Permission>> PermissionGetTreeAsync(string keyValue, string parentId = "Root");

    /// <summary>
    /// 权限更新
    /// </summary>
    Task<int> PermissionUpdateAsync(string keyValue, List<string> permissionIds);
}
