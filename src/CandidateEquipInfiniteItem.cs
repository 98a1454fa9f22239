/// <summary>
/// 可替换装备列表中循环使用的一行，所属的滚动列表由 scrollRect 指定
/// </summary>
public class CandidateEquipInfiniteItem : InfiniteItem
{
    protected CandidateEquipScrollRect candidateEquipScrollRect
    {
        get { return scrollRect as CandidateEquipScrollRect; }
    }
}
