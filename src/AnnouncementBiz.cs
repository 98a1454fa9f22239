/*
 * Holds announcement entries as a list, each entry pairing a type string with its content, inside
 * a CatBizBase object.
 */
using System.Collections.Generic;

public struct AnnouncementConent{
	public string type;
	public string content;

	public AnnouncementConent(string _type, string _content){
		type = _type;
		content = _content;
	}
}

public class AnnouncementBiz : CatBizBase {
	public List<AnnouncementConent> conentList;

	public AnnouncementBiz(List<AnnouncementConent> _contentList) {
		conentList = _contentList;
	}
}
