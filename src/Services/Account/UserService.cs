using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Common.AspNetCore.Helpers;
using Common.AspNetCore.Models;
using Common.EntityFramework.Extensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Account;
using Common.Frame.Entities.Account;
using Common.Frame.Services.Account.Interfaces;
using Common.NETCore.Extensions;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Service;
using Common.Service.Services.Interfaces;
using FluentValidation;
using Microsoft.AspNetCore.Identity;

namespace Common.Frame.Services.Account;

/// <summary>
/// 用户服务
/// </summary>
/// <param name="repository">仓储</param>
/// <param name="mapper">映射器</param>
/// <param name="validator">验证器</param>
public class UserService(
    IRepository<FrameContext, UserEntity> repository,
    IMapper mapper,
    IValidator<UserDto> validator
) : AuditService<FrameContext, UserEntity, UserDto>(repository, mapper, validator), IUserService
{
    #region 查询方法

    /// <summary>
    /// 页查询
    /// </summary>
    /// <param name="orgId">组织Id</param>
    /// <param name="page">页参数</param>
    /// <returns>页数据</returns>
    public async Task<IPage<UserDto>> ToPageAsync(string orgId, Page page) =>
        await Repository.Set()
            .ProjectTo<UserDto>(Mapper.ConfigurationProvider)
            .WhereIf(
                e => e.Orgs.Any(e => e.Id == orgId),
                !string.IsNullOrWhiteSpace(orgId) && orgId != "Root"
            )
            .ToPageAsync(page);

    /// <summary>
    /// 页查询
    /// </summary>
    /// <param name="page">页参数</param>
    /// <returns>页数据</returns>
    public async Task<IPage<UserDto>> SelectGetPageAsync(Page page) =>
        await Repository.Set()
            .ProjectTo<UserDto>(Mapper.ConfigurationProvider)
            .Where(e => e.IsEnable)
            .ToPageAsync(page);

    /// <summary>
    /// 根据用户名获取实体
    /// </summary>
    /// <param name="username">用户名</param>
    /// <returns>用户</returns>
    public UserDto? GetEntityByUsername(string username) =>
        FirstOrDefault(e => e.Username.ToUpper() == username.ToUpper());

    /// <summary>
    /// 根据用户名获取实体
    /// </summary>
    /// <param name="username">用户名</param>
    /// <returns>用户</returns>
    public async Task<UserDto?> GetEntityByUsernameAsync(string username) =>
        await FirstOrDefaultAsync(e => e.Username.ToUpper() == username.ToUpper());

    /// <summary>
    /// 用户名是否存在
    /// </summary>
    /// <param name="username">用户名</param>
    /// <returns>是否存在</returns>
    public bool ExistUsername(string username) =>
        Any(e => e.Username.ToUpper() == username.ToUpper());

    /// <summary>
    /// 用户名是否存在
    /// </summary>
    /// <param name="username">用户名</param>
    /// <returns>是否存在</returns>
    public async Task<bool> ExistUsernameAsync(string username) =>
        await AnyAsync(e => e.Username.ToUpper() == username.ToUpper());

    #endregion

    #region 更新方法

    /// <summary>
    /// 设置密码
    /// </summary>
    /// <param name="keyValue">主键</param>
    /// <param name="password">密码</param>
    /// <returns>影响行数</returns>
    public async Task<int> PasswordAsync(string keyValue, string password) =>
        await UpdateAsync(
            e => e.Id == keyValue,
            new (Expression<Func<UserDto, object>>, object)[] { (e => e.Password, password) }
        );

    /// <summary>
    /// 设置密码
    /// </summary>
    /// <param name="keyValues">主键集合</param>
    /// <param name="password">密码</param>
    /// <returns>影响行数</returns>
    public async Task<int> PasswordAsync(List<string> keyValues, string password) =>
        await UpdateAsync(
            e => keyValues.Contains(e.Id),
            new (Expression<Func<UserDto, object>>, object)[] { (e => e.Password, password) }
        );

    #endregion

    #region 身份方法

    /// <summary>
    /// 转换为用户身份
    /// </summary>
    /// <param name="userDto">用户</param>
    /// <returns>用户身份</returns>
    public UserIdentity ToUserIdentity(UserDto userDto) =>
        new()
        {
            Id = userDto.Id,
            Username = userDto.Username,
            Name = userDto.Name,
            IsSystem = userDto.IsSystem,
            Time = DateTime.Now.ToDateTimeString("yyyy/MM/dd HH:mm:ss")
        };

    /// <summary>
    /// 转换为声明集合
    /// </summary>
    /// <param name="userDto">用户</param>
    /// <returns>声明集合</returns>
    public List<Claim> ToClaims(UserDto userDto) => IdentityHelper.ToClaims(ToUserIdentity(userDto));

    #endregion
}
