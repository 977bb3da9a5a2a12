using System.Security.Claims;
using Common.AspNetCore.Models;
using Common.Frame.Dtos.Account;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Services.Interfaces;

namespace Common.Frame.Services.Account.Interfaces;

/// <summary>
/// 用户服务接口
/// </summary>
public interface IUserService : IAuditService<UserDto>
{
    /// <summary>
    /// 页查询
    /// </summary>
    Task<IPage<UserDto>> ToPageAsync(string orgId, Page page);

    /// <summary>
    /// 页查询
    /// </summary>
    Task<IPage<UserDto>> SelectGetPageAsync(Page page);

    /// <summary>
    /// 根据用户名获取实体
    /// </summary>
    UserDto? GetEntityByUsername(string username);

    /// <summary>
    /// 根据用户名获取实体
    /// </summary>
    Task<UserDto?> GetEntityByUsernameAsync(string username);

    /// <summary>
    /// 用户名是否存在
    /// </summary>
    bool ExistUsername(string username);

    /// <summary>
    /// 用户名是否存在
    /// </summary>
    Task<bool> ExistUsernameAsync(string username);

    /// <summary>
    /// 设置密码
    /// </summary>
    Task<int> PasswordAsync(string keyValue, string password);

    /// <summary>
    /// 设置密码
    /// </summary>
    Task<int> PasswordAsync(List<string> keyValues, string password);

    /// <summary>
    /// 转换为用户身份
    /// </summary>
    UserIdentity ToUserIdentity(UserDto userDto);

    /// <summary>
    /// 转换为声明集合
    /// </summary>
    List<Claim> ToClaims(UserDto userDto);
}
