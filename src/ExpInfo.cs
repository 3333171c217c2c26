/// <summary>
/// 经验信息（UIInfo的列表元素）。
/// </summary>
public class ExpInfo
{
}
