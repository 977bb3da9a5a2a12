using Common.Service.Dtos;

namespace Common.Frame.Dtos.Account;

/// <summary>
/// 用户数据传输对象
/// </summary>
public class UserDto : AuditDto
{
    /// <summary>
    /// 用户名
    /// </summary>
    public string Username { get; set; } = null!;

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public string? Password { get; set; }

    /// <summary>
    /// 是否系统用户
    /// </summary>
    public bool IsSystem { get; set; }

    /// <summary>
    /// 所属组织
    /// </summary>
    public List<OrgDto> Orgs { get; set; } = [];
}
