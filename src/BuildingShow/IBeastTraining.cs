namespace BuildingShow
{
    /// <summary>
    /// 野兽训练
    /// </summary>
    public interface IBeastTraining
    {
    }
}
