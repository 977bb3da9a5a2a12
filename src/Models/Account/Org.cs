using Common.Frame.Dtos.Account;

namespace Common.Frame.Models.Account;

/// <summary>
/// 组织模型
/// </summary>
public class Org
{
    #region 属性

    /// <summary>
    /// 数据
    /// </summary>
    public OrgDto Data { get; set; } = null!;

    /// <summary>
    /// 标识
    /// </summary>
    public required string Id { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    public required string Code { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// 是否启用
    /// </summary>
    public bool Enable { get; set; }

    /// <summary>
    /// 是否展开
    /// </summary>
    public bool Open { get; set; }

    /// <summary>
    /// 是否选中
    /// </summary>
    public bool Checked { get; set; }

    /// <summary>
    /// 是否父节点
    /// </summary>
    public bool IsParent { get; set; }

    /// <summary>
    /// 子节点
    /// </summary>
    public List<Org> Children { get; set; } = [];

    #endregion
}
