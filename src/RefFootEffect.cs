/// <summary>
/// Footstep effect rows keyed by Id, giving walk and run effect names and a walk sound event for a
/// ground material; a missing id is logged and an empty row returned.
/// </summary>
public class RefFootEffect : CatConfigDataBase<RefFootEffect>
{
    [PrimaryKey]
    public int   Id;
    public int GroundMaterial;
    public string   WalkEffect;
    public string   RunEffect;
	public string	WalkSoundEvent;
	
	public static RefFootEffect GetRefData(int _id)
    {
        RefFootEffect k_ret = null;
        k_ret = GetDataByKey(_id);

        if (k_ret == null)
        {
            CatDebugger.LogError(string.Format("RefFootEffect doesn't exist key : {0}", _id));
            k_ret = new RefFootEffect();
        }

        return k_ret;
    }

    /// <summary>
    /// Returns the base table's full array of rows.
    /// </summary>
    public static RefFootEffect[] GetAllFootEffect()
    {
        return GetAll();
    }
}
