using System.Collections.Generic;

/// <summary>
/// 符文合成关系树的一个节点：id 为道具id，children 为合成所需的材料（与配方顺序一致），根节点的 parent.id 为 -1
/// </summary>
public class RelationQueueItem
{
    public int id;
    public RelationQueueItem parent;
    public List<RelationQueueItem> children = new List<RelationQueueItem>();
}
