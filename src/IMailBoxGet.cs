/// <summary>
/// Claims the reward of, or reads, one mail by its id.
/// </summary>
public interface IMailBoxGet
{   
    void GetRewAward(int _mailid);
    void ReadMail(int _mailid);
}
