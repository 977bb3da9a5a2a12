/*
 * Organisation service that extends the generic audited service with organisation tree building,
 * descendant Id lookup and management of the links between organisations and users. Tree and
 * descendant queries load every organisation once and recurse over that in-memory list by
 * ParentId. User link changes go through UserOrgEntity rows and run between BeginAsync and
 * CommitAsync. On any exception they call RollbackAsync and rethrow.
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

namespace Common.Frame.Services.Account
{
    /// <summary>
    /// 组织项目 服务
    /// </summary>
    public class OrgService(IRepository<FrameContext, OrgEntity> repository, IMapper mapper, IValidator<OrgDto> validator) : AuditService<FrameContext, OrgEntity, OrgDto>(repository, mapper, validator), IOrgService
    {
        /// <inheritdoc/>
        public override OrgDto FirstOrDefault(string keyValue)
        {
            // Overrides the base lookup to include the Parent navigation, so the mapped DTO can
            // carry the parent organisation's data.
            var entity = Repository.Set<OrgEntity>().Where(e => e.Id == keyValue).Include(e => e.Parent).FirstOrDefault();
            return Mapper.Map<OrgDto>(entity);
        }

        /// <inheritdoc/>
        public override async Task<OrgDto> FirstOrDefaultAsync(string keyValue)
        {
            // Asynchronous counterpart of FirstOrDefault, with the same Parent include.
            var entity = await Repository.Set<OrgEntity>().Where(e => e.Id == keyValue).Include(e => e.Parent).FirstOrDefaultAsync();
            return Mapper.Map<OrgDto>(entity);
        }

        /// <summary>
        /// 根据组织 Id 获取树型结构组织列表
        /// </summary>
        /// <param name="parentId">指定 Id, parentId = "Root" 表示根节点</param>
        /// <returns>指定 Id 的树型结构组织列表</returns>
        public List<Org> GetTree(string parentId = "Root")
        {
            // Loads every organisation, because the recursion looks up each node's children in
            // this single list.
            var orgs = ToList(e => true);
            return GetTreeByParentId(orgs, parentId);
        }

        /// <summary>
        /// 根据组织 Id 异步获取树型结构组织列表
        /// </summary>
        /// <param name="parentId">指定 Id, parentId = "Root" 表示根节点</param>
        /// <returns>指定 Id 的树型结构组织列表</returns>
        public async Task<List<Org>> GetTreeAsync(string parentId = "Root")
        {
            var orgs = await ToListAsync(e => true);
            return GetTreeByParentId(orgs, parentId);
        }

        /// <summary>
        /// 获取组织树型结构列表
        /// </summary>
        /// <param name="orgs">组织列表</param>
        /// <param name="parentId">父级 Id</param>
        /// <returns>指定 Id 的树型结构组织列表</returns>
        private List<Org> GetTreeByParentId(List<OrgDto> orgs, string parentId)
        {
            // Collects the nodes whose ParentId equals parentId, then recurses on each node's Id
            // to fill its children. Each level rescans the whole list, and the recursion depth
            // equals the tree depth.
            return [.. orgs.Where(e => e.ParentId == parentId).Select(e =>
            {
                var children = GetTreeByParentId(orgs, e.Id!).ToList();
                // Children is never null: a leaf gets an empty list and IsParent false. Open is
                // true on every node and Checked false.
                return new Org
                {
                    Data = e,
                    Id = e.Id!,
                    Code = e.Code,
                    Name = e.Name,
                    Enable = e.IsEnable,
                    Open = true,
                    Checked = false,
                    IsParent = children.Count > 0,
                    Children = children.Count > 0 ? children : [],
                };
            })];
        }

        /// <summary>
        /// 获取指定组织及其所有子级组织的 Id
        /// </summary>
        /// <param name="keyValues">指定组织 Id 列表</param>
        /// <returns>指定组织及其所有子级组织 Id 的列表</returns>
        public List<string> GetChildrenIds(List<string> keyValues)
        {
            var dtos = ToList(e => true);
            // Descendants are gathered separately for each requested Id and concatenated without
            // de-duplication. If keyValues holds both A and its child B, B's subtree appears
            // twice.
            return keyValues.SelectMany(e => GetChildrenIdsByParentId(dtos, e)).ToList();
        }

        /// <summary>
        /// 根据组织 Id 异步获取指定和其所有子级组织 Id 的列表
        /// </summary>
        /// <param name="keyValues">指定组织 Id 列表</param>
        /// <returns>指定组织及其所有子级组织 Id 的列表</returns>
        public async Task<List<string>> GetChildrenIdsAsync(List<string> keyValues)
        {
            var dtos = await ToListAsync(e => true);
            // The spread enumerates the lazy iterators here, while dtos is already loaded.
            return [.. keyValues.SelectMany(e => GetChildrenIdsByParentId(dtos, e))];
        }

        /// <summary>
        /// 获取指定组织及其所有子级组织的 Id
        /// </summary>
        /// <param name="orgs">组织列表</param>
        /// <param name="parentId">指定父级组织 Id</param>
        /// <returns>指定组织及其所有子级组织 Id 的列表</returns>
        private IEnumerable<string> GetChildrenIdsByParentId(List<OrgDto> orgs, string parentId)
        {
            // Iterator that yields in post-order: all descendants first, the given Id last. For A
            // → B → C, calling it with A yields C, B, A. The given Id is always yielded, even when
            // no organisation has that Id.
            IEnumerable<OrgDto> children = orgs.Where(e => e.ParentId == parentId);
            foreach (var org in children)
            {
                foreach (string id in GetChildrenIdsByParentId(orgs, org.Id!)) yield return id;
            }
            yield return parentId;
        }

        /// <summary>
        /// 根据组织 Id 异步分页查询组织拥有的用户列表
        /// </summary>
        /// <param name="keyValue">指定 Id</param>
        /// <param name="page">分页对象</param>
        /// <returns>分页对象列表</returns>
        public async Task<IPage<UserDto>> UserGetPageAsync(string keyValue, Page page)
        {
            // Goes from the organisation through its UserOrgs join rows to each User. ProjectTo
            // runs the mapping inside the query, and AsNoTracking skips change tracking. An
            // unknown keyValue matches no organisation, so no users are returned.
            return await Repository.Set<OrgEntity>().AsNoTracking().Where(e => e.Id == keyValue).SelectMany(e => e.UserOrgs).Select(e => e.User!).ProjectTo<UserDto>(Mapper.ConfigurationProvider).ToPageAsync(page);
        }

        /// <summary>
        /// 组织添加用户
        /// </summary>
        /// <param name="keyValue">组织 Id</param>
        /// <param name="userIds">用户 Id 数组</param>
        /// <returns>成功个数</returns>
        public async Task<int> UserAddAsync(string keyValue, List<string> userIds)
        {
            try
            {
                await Repository.BeginAsync();
                // Loads the organisation's existing links so that already-linked users are skipped
                // below.
                var anyEntities = await Repository.GetRepository<UserOrgEntity>().ToListAsync(e => e.OrgId == keyValue);
                // Builds a link for each requested user not yet in the organisation. For example,
                // with existing {u1} and requested [u1, u2], only u2 is added.
                var entities = userIds.Select(e => new UserOrgEntity { OrgId = keyValue, UserId = e }).Where(e1 => !anyEntities.Any(e2 => e2.UserId == e1.UserId)).ToList();
                await Repository.GetRepository<UserOrgEntity>().AddAsync(entities);
                // Returns the value from CommitAsync, which the summary calls the success count.
                return await Repository.CommitAsync();
            }
            catch
            {
                // Undoes the open transaction before rethrowing, so the caller still sees the
                // original exception.
                await Repository.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// 组织移除用户
        /// </summary>
        /// <param name="keyValue">组织 Id</param>
        /// <param name="userIds">用户 Id 数组</param>
        /// <returns>成功数</returns>
        public async Task<int> UserDeleteAsync(string keyValue, List<string> userIds)
        {
            try
            {
                await Repository.BeginAsync();
                // Reads all links of the organisation, then filters them in memory to the
                // requested users. Requested Ids with no link are ignored.
                var entities = (await Repository.GetRepository<UserOrgEntity>().ToListAsync(e => e.OrgId == keyValue)).Where(e1 => userIds.Any(e2 => e2 == e1.UserId)).ToList();
                await Repository.GetRepository<UserOrgEntity>().DeleteAsync(entities);
                return await Repository.CommitAsync();
            }
            catch
            {
                // Rolls back on failure so no partial deletion is committed.
                await Repository.RollbackAsync();
                throw;
            }
        }

        /// <summary>
        /// 组织更新用户
        /// </summary>
        /// <param name="keyValue">组织 Id</param>
        /// <param name="userIds">用户 Id 数组</param>
        /// <returns>成功数</returns>
        public async Task<int> UserUpdateAsync(string keyValue, List<string> userIds)
        {
            try
            {
                await Repository.BeginAsync();
                // Replaces the membership: every existing link of the organisation is deleted
                // before the new ones are added. An empty userIds leaves the organisation with no
                // users.
                await Repository.GetRepository<UserOrgEntity>().DeleteAsync(e => e.OrgId == keyValue);
                // Runs in the same transaction as the delete, so a failure here also rolls back
                // the deletion.
                await Repository.GetRepository<UserOrgEntity>().AddAsync(userIds.Select(e => new UserOrgEntity { UserId = e, OrgId = keyValue }).ToList());
                return await Repository.CommitAsync();
            }
            catch
            {
                // Restores the previous links when either the delete or the add fails.
                await Repository.RollbackAsync();
                throw;
            }
        }
    }
}
