using AutoMapper;
using AutoMapper.QueryableExtensions;
using Common.EntityFramework.Extensions;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Frame;
using Common.Frame.Entities.Frame;
using Common.Frame.Services.Frame.Interfaces;
using Common.Service.Pager;
using Common.Service.Pager.Models;
using Common.Service.Service;
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace Common.Frame.Services.Frame
{
    /// <summary>
    /// 字典子项 服务
    /// </summary>
    public class DictItemService : AuditService<FrameContext, DictItemEntity, DictItemDto>, IDictItemService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="mapper"></param>
        /// <param name="validator"></param>
        public DictItemService(IRepository<FrameContext, DictItemEntity> repository, IMapper mapper,
            IValidator<DictItemDto> validator)
            : base(repository, mapper, validator)
        {
        }

        /// <summary>
        /// 分页字典子项列表视图模型
        /// </summary>
        /// <param name="dictId">字典ID</param>
        /// <param name="page">分页模型</param>
        /// <returns>分页字典子项列表视图模型</returns>
        public async Task<IPage<DictItemDto>> ToPageAsync(string dictId, Page page) => await Repository.Set<DictItemEntity>().Include(e => e.Dict).ProjectTo<DictItemDto>(Mapper.ConfigurationProvider).Where(e => e.DictId == dictId).ToPageAsync(page);

        /// <summary>
        /// 字典子项列表视图模型
        /// </summary>
        /// <param name="whereExpressionDto">过滤条件</param>
        /// <returns>字典子项列表视图模型</returns>
        public override List<DictItemDto> ToList(Expression<Func<DictItemDto, bool>> whereExpressionDto) => Repository.Set<DictItemEntity>().Include(e => e.Dict).ProjectTo<DictItemDto>(Mapper.ConfigurationProvider).Where(whereExpressionDto).OrderBy(e => e.SortNumber).ToList();

        /// <summary>
        /// 字典子项列表视图模型
        /// </summary>
        /// <param name="whereExpressionDto">过滤条件</param>
        /// <returns>字典子项列表视图模型</returns>
        public override async Task<List<DictItemDto>> ToListAsync(Expression<Func<DictItemDto, bool>> whereExpressionDto) => await Repository.Set<DictItemEntity>().Include(e => e.Dict).ProjectTo<DictItemDto>(Mapper.ConfigurationProvider).Where(whereExpressionDto).OrderBy(e => e.SortNumber).ToListAsync();

        /// <summary>
        /// 字典子项
        /// </summary>
        /// <param name="whereExpressionDto">过滤条件</param>
        /// <returns>字典子项</returns>
        public override DictItemDto? FirstOrDefault(Expression<Func<DictItemDto, bool>> whereExpressionDto) => Repository.Set<DictItemEntity>().Include(e => e.Dict).ProjectTo<DictItemDto>(Mapper.ConfigurationProvider).FirstOrDefault(whereExpressionDto);

        /// <summary>
        /// 字典子项
        /// </summary>
        /// <param name="whereExpressionDto">过滤条件</param>
        /// <returns>字典子项</returns>
        public override async Task<DictItemDto?> FirstOrDefaultAsync(Expression<Func<DictItemDto, bool>> whereExpressionDto) => await Repository.Set<DictItemEntity>().Include(e => e.Dict).ProjectTo<DictItemDto>(Mapper.ConfigurationProvider).FirstOrDefaultAsync(whereExpressionDto);
    }
}
