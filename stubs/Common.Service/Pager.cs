// 替代开发方自有库 Common.Service（无法获取）：分页，只含本库调用的成员。
using Common.Service.Pager.Models;
using Microsoft.EntityFrameworkCore;

namespace Common.Service.Pager.Models
{
    /// <summary>
    /// 分页参数
    /// </summary>
    public class Page
    {
        /// <summary>
        /// 页码，从 1 开始
        /// </summary>
        public int Index { get; set; } = 1;

        /// <summary>
        /// 每页条数
        /// </summary>
        public int Size { get; set; } = 20;
    }
}

namespace Common.Service.Pager
{
    /// <summary>
    /// 分页数据
    /// </summary>
    public interface IPage<T>
    {
        /// <summary>
        /// 本页数据
        /// </summary>
        List<T> Items { get; }

        /// <summary>
        /// 总条数
        /// </summary>
        int Total { get; }

        /// <summary>
        /// 分页参数
        /// </summary>
        Page Page { get; }
    }

    /// <summary>
    /// 分页扩展
    /// </summary>
    public static class PageExtensions
    {
        /// <summary>
        /// 异步分页查询
        /// </summary>
        public static async Task<IPage<T>> ToPageAsync<T>(this IQueryable<T> query, Page page) =>
            new PageData<T>(await query.Skip((page.Index - 1) * page.Size).Take(page.Size).ToListAsync(), await query.CountAsync(), page);

        private record PageData<T>(List<T> Items, int Total, Page Page) : IPage<T>;
    }
}
