/// <summary>
/// Sequence modes that decide whether AI nodes break on true, break on false, or all run.
/// </summary>
public enum EAIActionSequenceType
{
    BREAK_IF_TRUE,  // 条件满足时进，执行下一节点，不满足则退需要执行上级节点
    BREAK_IF_FALSE,  // 条件不满足时进，执行下一节点，满足则退需要执行上级节点
    EXECUTE_ALL,  // 满添加的节点逐次执行，即每次都进
}
