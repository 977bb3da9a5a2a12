namespace Common.Frame.Models.Account;

/// <summary>
/// 用户认证模型
/// </summary>
public class UserAuth
{
    #region 属性

    /// <summary>
    /// 用户名
    /// </summary>
    public required string Username { get; set; }

    /// <summary>
    /// 密码
    /// </summary>
    public required string Password { get; set; }

    /// <summary>
    /// 验证码是否启用
    /// </summary>
    public bool CaptchaEnable { get; set; }

    /// <summary>
    /// 验证码Key
    /// </summary>
    public string? CaptchaKey { get; set; }

    /// <summary>
    /// 验证码
    /// </summary>
    public string? CaptchaCode { get; set; }

    #endregion
}
