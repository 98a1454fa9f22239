using LitJson;

/// <summary>
/// The login announcement as the web server sends it: when it shows, and the notices by language
/// (each with its "content" list of typed lines).
/// </summary>
public class AnnouncementJson
{
    public string beginTime;
    public string endTime;
    public JsonData noticeList;
}
