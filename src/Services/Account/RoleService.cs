/*
 * Manages a role's users and permissions on top of AuditService, reading through Repository and
 * projecting entities to DTOs with AutoMapper. The write methods share one shape: BeginAsync,
 * changes through GetRepository<T>(), then CommitAsync, whose int they return; on any exception
 * they call RollbackAsync and rethrow. The two tree methods load every permission ordered by
 * SortNumber and the role's own permissions, then pass both to the recursive
 * GetTreeCheckedByParentId, which marks the role's permissions as checked.
 */
using AutoMapper;

using AutoMapper.QueryableExtensions;

using Common.EntityFramework.Extensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Account;
using Common.Frame.Entities.Account;
using Common.Frame.Models.Account;
using Common.Frame.Services.Account.Interfaces;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Service;

using FluentValidation;

using Microsoft.EntityFrameworkCore;

namespace Common.Frame.Services.Account;

/// <summary>
/// 职位服务
/// </summary>
public class RoleService (
    IRepository<FrameContext, RoleEntity> repository,
    IMapper mapper,
    IValidator<RoleDto> validator
) : AuditService<FrameContext, RoleEntity, RoleDto>(repository, mapper, validator), IRoleService
{
    /// <summary>
    /// 获取成员分页列表（异步）
    /// </summary>
    /// <param name="keyValue">职位Id</param>
    /// <param name="page">分页</param>
    /// <returns></returns>
    public async Task<IPage<UserDto>> UserGetPageAsync(string keyValue, Page page)
    {
        // Filters roles by Id, flattens UserRoles to their User and projects to UserDto before
        // ToPageAsync, so paging runs on the projected query; an unknown role id gives an empty
        // page.
        return await (
            from role in Repository.Set<RoleEntity>().AsNoTracking()
            where role.Id == keyValue
            from userRole in role.UserRoles
            select userRole.User
        ).ProjectTo<UserDto>(Mapper.ConfigurationProvider).ToPageAsync(page);
    }

    /// <summary>
    /// 角色添加用户（异步）
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="userIds">UserIds</param>
    /// <returns></returns>
    public async Task<int> UserAddAsync(string keyValue, List<string> userIds)
    {
        try
        {
            await Repository.BeginAsync();
            // Loads the role's current links so users already in the role are skipped. Example:
            // existing A and B with userIds [B, C] adds only C. Repeats inside userIds itself are
            // not collapsed.
            var anyEntities = await Repository.GetRepository<UserRoleEntity>().ToListAsync(e => e.RoleId == keyValue);
            // The existence check runs in memory against anyEntities, one scan per requested user.
            List<UserRoleEntity> entities = [.. userIds.Select(e => new UserRoleEntity()
            {
                RoleId = keyValue,
                UserId = e,
            }).Where(e1 => !anyEntities.Any(e2 => e2.UserId == e1.UserId))];
            await Repository.GetRepository<UserRoleEntity>().AddAsync(entities);
            // Returns whatever count CommitAsync yields.
            return await Repository.CommitAsync();
        }
        catch
        {
            // Rollback comes before the rethrow so partial changes from this call are not
            // committed; `throw;` keeps the original stack trace.
            await Repository.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// 角色删除用户（异步）
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="userIds">UserId</param>
    /// <returns></returns>
    public async Task<int> UserDeleteAsync(string keyValue, List<string> userIds)
    {
        try
        { 
            await Repository.BeginAsync();
            // Loads every link of the role, then keeps only those whose UserId appears in userIds;
            // ids not linked to the role are ignored, and an empty list deletes nothing.
            List<UserRoleEntity> entities = [.. (await Repository.GetRepository<UserRoleEntity>().ToListAsync(e => e.RoleId == keyValue)).Where(e1 => userIds.Any(e2 => e2 == e1.UserId))];
            await Repository.GetRepository<UserRoleEntity>().DeleteAsync(entities);
            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// 角色更新用户（异步）
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="userIds">UserId</param>
    /// <returns></returns>
    public async Task<int> UserUpdateAsync(string keyValue, List<string> userIds)
    {
        try
        {
            await Repository.BeginAsync();
            // Replacement is delete-all-then-add. The order matters: adding first would let this
            // RoleId delete remove the new links too. An empty userIds leaves the role with no
            // users.
            await Repository.GetRepository<UserRoleEntity>().DeleteAsync(e => e.RoleId == keyValue);
            await Repository.GetRepository<UserRoleEntity>().AddAsync([.. userIds.Select(e => new UserRoleEntity() { UserId = e, RoleId = keyValue })]);
            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// 获取职位权限列表
    /// </summary>
    /// <param name="keyValue">职位Id</param>
    /// <returns></returns>
    public List<PermissionDto> PermissionGetDto(string keyValue)
    {
        // Synchronous twin of PermissionGetDtoAsync; the collection expression enumerates the
        // query to run it. Unlike UserGetPageAsync, no AsNoTracking is applied here.
        return [.. (
                from role in Repository.Set<RoleEntity>()
                where role.Id == keyValue
                from rolePermission in role.RolePermissions
                select rolePermission.Permission
            ).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider)
        ];
    }

    /// <summary>
    /// 获取职位权限列表（异步）
    /// </summary>
    /// <param name="keyValue">职位Id</param>
    /// <returns></returns>
    public async Task<List<PermissionDto>> PermissionGetDtoAsync(string keyValue)
    {
        return await (
            from role in Repository.Set<RoleEntity>()
            where role.Id == keyValue
            from rolePermission in role.RolePermissions
            select rolePermission.Permission
        ).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToListAsync();
    }

    /// <summary>
    /// 获取权限树
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="parentId">父级Id</param>
    /// <returns></returns>
    public List<Permission> PermissionGetTree(string keyValue, string parentId = "Root")
    {
        // Loads the whole permission table. Where filters keep this SortNumber order, so every
        // tree level comes out sorted.
        var permissionDtos = (
            from permission in Repository.DbContext.Set<PermissionEntity>().ProjectTo<PermissionDto>(Mapper.ConfigurationProvider)
            orderby permission.SortNumber
            select permission
        ).ToList();
        // The role's assigned permissions serve only to set Checked on tree nodes.
        var rolePermissionDtos = (
            from role in Repository.Set<RoleEntity>()
            where role.Id == keyValue
            from rolePermission in role.RolePermissions
            select rolePermission.Permission
        ).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToList();
        // With the default "Root", the top level is the permissions whose ParentId equals that
        // string.
        return GetTreeCheckedByParentId(permissionDtos, parentId, rolePermissionDtos);
    }

    /// <summary>
    /// 获取权限树（异步）
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="parentId">父级Id</param>
    /// <returns></returns>
    public async Task<List<Permission>> PermissionGetTreeAsync(string keyValue, string parentId = "Root")
    {
        var permissionDtos = await (
            from permission in Repository.DbContext.Set<PermissionEntity>().ProjectTo<PermissionDto>(Mapper.ConfigurationProvider)
            orderby permission.SortNumber
            select permission
        ).ToListAsync();
        var rolePermissionDtos = await (
            from role in Repository.Set<RoleEntity>()
            where role.Id == keyValue
            from rolePermission in role.RolePermissions
            select rolePermission.Permission
        ).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToListAsync();
        return GetTreeCheckedByParentId(permissionDtos, parentId, rolePermissionDtos);
    }

    /// <summary>
    /// 根据ParentId获取权限树集合
    /// </summary>
    /// <param name="permissionDtos"></param>
    /// <param name="parentId"></param>
    /// <param name="rolePermissionDtos"></param>
    /// <returns></returns>
    private List<Permission> GetTreeCheckedByParentId(List<PermissionDto> permissionDtos, string parentId, List<PermissionDto> rolePermissionDtos)
    {
        // Each call picks the permissions whose ParentId equals parentId and recurses with each
        // one's Id for its Children. Example: A (ParentId Root) and A1 (ParentId A) give Root → A
        // → A1, where A has IsParent true and A1 has none. A ParentId cycle would recurse without
        // end. Checked is true when the role holds that permission id, and Open is always true.
        return [.. (
            from permission in permissionDtos
            where permission.ParentId == parentId
            select new Permission()
            {
                // Data keeps the full DTO next to the copied display fields.
                Data = permission,
                Id = permission.Id,
                Code = permission.Code,
                Name = permission.Name,
                Icon = permission.Icon,
                Target = permission.Target,
                Enable = permission.IsEnable,
                Open = true,
                Checked = rolePermissionDtos.Any(rp => rp.Id == permission.Id),
                IsParent = (from r in permissionDtos where r.ParentId == permission.Id select r).Count() > 0,
                Children = [.. GetTreeCheckedByParentId(permissionDtos, permission.Id, rolePermissionDtos)],
            }
        )];
    }

    /// <summary>
    /// 权限更新
    /// </summary>
    /// <param name="keyValue">角色Id</param>
    /// <param name="permissionIds">权限Id集合</param>
    /// <returns></returns>
    public async Task<int> PermissionUpdateAsync(string keyValue, List<string> permissionIds)
    {
        try
        {
            await Repository.BeginAsync();
            // Uses synchronous Delete and Add, unlike the user methods, with the same
            // delete-then-add replacement. An empty permissionIds clears the role's permissions.
            Repository.GetRepository<RolePermissionEntity>().Delete(e => e.RoleId == keyValue);
            Repository.GetRepository<RolePermissionEntity>().Add([.. permissionIds.Select(e => new RolePermissionEntity() { RoleId = keyValue, PermissionId = e })]);
            return await Repository.CommitAsync();
        }
        catch
        {
            await Repository.RollbackAsync();
            throw;
        }
    }
}
