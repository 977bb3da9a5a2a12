using AutoMapper;
using Common.EntityFramework.Services.Interfaces;
using Common.Frame.Contexts;
using Common.Frame.Dtos.Frame;
using Common.Frame.Entities.Frame;
using Common.Frame.Services.Frame.Interfaces;
using Common.Service.Service;
using FluentValidation;

namespace Common.Frame.Services.Frame
{
    /// <summary>
    /// 字典 服务
    /// </summary>
    public class DictService : AuditService<FrameContext, DictEntity, DictDto>, IDictService
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="mapper"></param>
        /// <param name="validator"></param>
        public DictService(IRepository<FrameContext, DictEntity> repository, IMapper mapper,
            IValidator<DictDto> validator)
            : base(repository, mapper, validator)
        {
        }
    }
}
