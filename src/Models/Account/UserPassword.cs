namespace Common.Frame.Models.Account;

/// <summary>
/// 用户密码模型
/// </summary>
public class UserPassword
{
    #region 属性

    /// <summary>
    /// 旧密码
    /// </summary>
    public required string PasswordOld { get; set; }

    /// <summary>
    /// 新密码
    /// </summary>
    public required string PasswordNew { get; set; }

    #endregion
}
