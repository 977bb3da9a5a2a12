/*
 * Answers permission questions for users, reading permissions and users through the Entity
 * Framework repository and shaping the results as DTOs or tree nodes. A user flagged as system is
 * matched against every permission row, with no IsEnable filter applied here. Any other user only
 * gets permissions reached through the chain enabled user, then enabled role, then enabled
 * permission. The tree and child-id methods load a flat list first and then walk its ParentId
 * links recursively in memory, so they never query per node.
 */
using Microsoft.EntityFrameworkCore;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Account;
using Common.Frame.Entities.Account;
using Common.Frame.Models.Account;
using Common.Frame.Services.Account.Interfaces;
using Common.EntityFramework.Extensions;
using Common.EntityFramework.Services.Interfaces;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using FluentValidation;
using Common.Service.Service;

namespace Common.Frame.Services.Account;

/// <summary>
/// 权限服务
/// </summary>
public class PermissionService(IRepository<FrameContext, PermissionEntity> repository, IMapper mapper, IValidator<PermissionDto> validator)
    : AuditService<FrameContext, PermissionEntity, PermissionDto>(repository, mapper, validator), IPermissionService
{
    /// <summary>
    /// 获取一个
    /// </summary>
    /// <param name="keyValue"></param>
    public override PermissionDto? FirstOrDefault(string keyValue)
    {
        // Parent is included so the mapping can fill the parent's fields on the DTO.
        var entity = Repository.Set().Where(e => e.Id == keyValue)
            .Include(e => e.Parent)
            .FirstOrDefault();
        return Mapper.Map<PermissionDto>(entity);
    }

    /// <summary>
    /// 获取一个
    /// </summary>
    /// <param name="keyValue"></param>
    public override async Task<PermissionDto?> FirstOrDefaultAsync(string keyValue)
    {
        var entity = await Repository.Set().Where(e => e.Id == keyValue)
            .Include(e => e.Parent)
            .FirstOrDefaultAsync();
        return Mapper.Map<PermissionDto>(entity);
    }

    /// <summary>
    /// 通过UserId获取数据
    /// </summary>
    public List<PermissionDto> GetListByUserId(string userId)
    {
        // Find checks entities the context already tracks before it queries. An unknown or
        // null-flagged user counts as non-system and then falls to the role query, which returns
        // an empty list for that id.
        var isSystem = Repository.DbContext.Set<UserEntity>().Find(userId)?.IsSystem ?? false;
        if (isSystem)
        {
            // System users get every permission sorted by SortNumber, projected to DTOs in SQL.
            return Repository.Set().OrderBy(e => e.SortNumber).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToList();
        }
        // No Distinct is applied, so a permission granted by two enabled roles of the user comes
        // back once per role.
        var q = from user in Repository.DbContext.Set<UserEntity>()
                where user.IsEnable
                where user.Id == userId
                from role in user.UserRoles.Select(e => e.Role).Where(e => e.IsEnable)
                from rolePermission in role.RolePermissions
                let permission = rolePermission.Permission
                where permission.IsEnable
                select permission;
        return q.OrderBy(e => e.SortNumber).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToList();
    }

    /// <summary>
    /// 通过UserId获取数据
    /// </summary>
    public async Task<List<PermissionDto>> GetListByUserIdAsync(string userId)
    {
        var isSystem = (await Repository.DbContext.Set<UserEntity>().FindAsync(userId))?.IsSystem ?? false;
        if (isSystem)
        {
            // Unlike the synchronous version, this loads entities first and maps them in memory,
            // so the mapping only sees navigation data that is already loaded.
            var entities = await Repository.Set().OrderBy(e => e.SortNumber).ToListAsync();
            return Mapper.Map<List<PermissionDto>>(entities);
        }
        var q = from user in Repository.DbContext.Set<UserEntity>()
                where user.IsEnable
                where user.Id == userId
                from role in user.UserRoles.Select(e => e.Role).Where(e => e.IsEnable)
                from rolePermission in role.RolePermissions
                let permission = rolePermission.Permission
                where permission.IsEnable
                select permission;
        var permissions = await q.OrderBy(e => e.SortNumber).ToListAsync();
        return Mapper.Map<List<PermissionDto>>(permissions);
    }

    /// <summary>
    /// 通过UserId获取树状数据
    /// </summary>
    public List<Permission> GetTreeByUserId(string userId, string parentId = "Root")
    {
        // The whole permission list is loaded once and the tree is built from it in memory.
        var permissions = GetListByUserId(userId);
        return GetTreeByParentId(permissions, parentId);
    }

    /// <summary>
    /// 通过UserId获取树状数据
    /// </summary>
    public async Task<List<Permission>> GetTreeByUserIdAsync(string userId, string parentId = "Root")
    {
        var permissions = await GetListByUserIdAsync(userId);
        return GetTreeByParentId(permissions, parentId);
    }

    /// <summary>
    /// 通过ParentId获取树状数据
    /// </summary>
    private List<Permission> GetTreeByParentId(List<PermissionDto> permissions, string parentId)
    {
        // Each matching node recursively collects its own children from the same flat list. Every
        // call scans the full list, so the cost grows with the square of the list size. With the
        // default "Root", the top level is the permissions whose ParentId equals "Root".
        return permissions.Where(e => e.ParentId == parentId).Select(e =>
        {
            var children = GetTreeByParentId(permissions, e.Id).ToList();
            // Nodes are always marked open and unchecked. IsParent is true only when at least one
            // child was found.
            return new Permission
            {
                Data = e,
                Id = e.Id,
                Code = e.Code,
                Name = e.Name,
                Icon = e.Icon,
                Target = e.Target,
                Enable = e.IsEnable,
                Open = true,
                Checked = false,
                IsParent = children.Count > 0,
                Children = children.Count > 0 ? children : [],
            };
        }).ToList();
    }

    /// <summary>
    /// 获取所有子级菜单ID(含自己)
    /// </summary>
    public List<string> GetChildrenIds(List<string> keyValues)
    {
        // All permissions are loaded without a filter, so descendants are found across the whole
        // table.
        var dtos = ToList(e => true);
        // Results for each requested id are concatenated without removing duplicates. For example,
        // passing both A and its child B yields B's subtree twice.
        return keyValues.SelectMany(e => GetChildrenIdsByParentId(dtos, e)).ToList();
    }

    /// <summary>
    /// 获取所有子级菜单ID(含自己)
    /// </summary>
    public async Task<List<string>> GetChildrenIdsAsync(List<string> keyValues)
    {
        var dtos = await ToListAsync(e => true);
        return keyValues.SelectMany(e => GetChildrenIdsByParentId(dtos, e)).ToList();
    }

    /// <summary>
    /// 获取子级菜单ID(含自己)
    /// </summary>
    private IEnumerable<string> GetChildrenIdsByParentId(List<PermissionDto> permissions, string parentId)
    {
        // Descendants are yielded before the id itself. If A has child B and B has child C, the
        // order is C, B, A. The id passed in is yielded even when no permission has it.
        var children = permissions.Where(e => e.ParentId == parentId);
        foreach (var child in children)
        {
            foreach (var keyValue in GetChildrenIdsByParentId(permissions, child.Id))
            {
                yield return keyValue;
            }
        }
        yield return parentId;
    }

    /// <summary>
    /// 通过UserId和Target获取数据
    /// </summary>
    public async Task<List<PermissionDto>> GetTargetAsync(string userId, string target)
    {
        var isSystem = (await Repository.DbContext.Set<UserEntity>().FindAsync(userId))?.IsSystem ?? false;
        if (isSystem)
        {
            // For system users only the target is matched, and IsEnable is not checked.
            return await Repository.Set().Where(e => e.Target == target).ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToListAsync();
        }
        var q = from user in Repository.DbContext.Set<UserEntity>()
                where user.IsEnable
                where user.Id == userId
                from role in user.UserRoles.Select(e => e.Role).Where(e => e.IsEnable)
                from rolePermission in role.RolePermissions
                let permission = rolePermission.Permission
                where permission.IsEnable
                where permission.Target == target
                select permission;
        return await q.ProjectTo<PermissionDto>(Mapper.ConfigurationProvider).ToListAsync();
    }

    /// <summary>
    /// 通过UserId和Target检查是否有权限
    /// </summary>
    public async Task<bool> CheckTargetAsync(string userId, string target)
    {
        var isSystem = (await Repository.DbContext.Set<UserEntity>().FindAsync(userId))?.IsSystem ?? false;
        if (isSystem)
        {
            // A system user passes only if at least one permission with this target exists.
            return await Repository.Set().AnyAsync(e => e.Target == target);
        }
        var q = from user in Repository.DbContext.Set<UserEntity>()
                where user.IsEnable
                where user.Id == userId
                from role in user.UserRoles.Select(e => e.Role).Where(e => e.IsEnable)
                from rolePermission in role.RolePermissions
                let permission = rolePermission.Permission
                where permission.IsEnable
                where permission.Target == target
                select permission;
        // AnyAsync lets the database stop at the first match instead of loading the rows.
        return await q.AnyAsync();
    }
}
