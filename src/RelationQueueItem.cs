using System.Collections.Generic;

/// <summary>
/// 符文合成关系树的一个节点：id 为物品ID，根节点的 parent.id 为 -1
/// </summary>
public class RelationQueueItem
{
    public int id;
    public RelationQueueItem parent;
    public List<RelationQueueItem> children = new List<RelationQueueItem>();
}
