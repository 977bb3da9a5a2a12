// 替代开发方自有库 Common.AspNetCore（无法获取）：用户身份与声明转换，只含本库调用的成员。
using System.Security.Claims;
using Common.AspNetCore.Models;

namespace Common.AspNetCore.Models
{
    /// <summary>
    /// 用户身份
    /// </summary>
    public class UserIdentity
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string Id { get; set; } = null!;

        /// <summary>
        /// 用户名
        /// </summary>
        public string Username { get; set; } = null!;

        /// <summary>
        /// 名称
        /// </summary>
        public string? Name { get; set; }

        /// <summary>
        /// 是否系统用户
        /// </summary>
        public bool IsSystem { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; } = null!;
    }
}

namespace Common.AspNetCore.Helpers
{
    /// <summary>
    /// 身份帮助类
    /// </summary>
    public static class IdentityHelper
    {
        /// <summary>
        /// 把用户身份的每个值转换为一个声明
        /// </summary>
        public static List<Claim> ToClaims(UserIdentity identity) =>
        [
            new(nameof(identity.Id), identity.Id),
            new(nameof(identity.Username), identity.Username),
            new(nameof(identity.Name), identity.Name ?? string.Empty),
            new(nameof(identity.IsSystem), identity.IsSystem.ToString()),
            new(nameof(identity.Time), identity.Time),
        ];
    }
}
