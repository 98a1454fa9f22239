/// <summary>
/// A per-difficulty trial entry that pairs the table row looked up by id with the player's star,
/// kill, power and unlock values.
/// </summary>
public class TrialData
{
	public RefTrial refData;

	public int star;

	public int killNum;

	public int power;

	public bool isUnLock = true;

	public TrialData(int _id, int _star, int _killNum, int _power, bool _isUnLock)
	{
		this.refData = RefTrial.GetRefdata(_id);
		this.star = _star;
		this.killNum = _killNum;
		this.power = _power;
		this.isUnLock = _isUnLock;
	}
}
