/*
 * Holds share data and converts it to a parameter dictionary for a share call. Initialize,
 * FacebookShare and LogEvent have empty bodies.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialHandler
{
	public class ShareData
	{
		public string link;
		public string name;
		public string picture;
		public string caption;
		public string description;
        public static string appid = "YOUR_FACEBOOK_APP_ID";

        /// <summary>
        /// Adds only non-null fields and renames some keys: link becomes contentURL, picture
        /// becomes imageURL and caption becomes title. Because appid is static, every instance
        /// carries the same app_id.
        /// </summary>
        public Dictionary<string, object> DataConvertToShareObjectParameters()
        {
			var args = new Dictionary<string, object>();
          if (appid != null) args.Add("app_id", appid);
           if (link != null)  args.Add("contentURL", link);
           if (name != null)  args.Add("name", name);
           if (picture != null)  args.Add("imageURL", picture);
           if (caption != null)  args.Add("title", caption);
           if (description != null)  args.Add("description", description);
           return args;
        }
        public override string ToString()
        {
    	    // The string leaves out appid.
    	    return string.Format("ShareData: URL: {0}, name: {1}, image: {2}, caption: {3}, desc: {4}", link, name, picture, caption, description);
        }
    }

	public static void Initialize()
	{
		{}
	}

    public static void FacebookShare(ShareData shareData)
    {
        {}
    }

	public static void LogEvent(string name, Dictionary<string, string> dictionary = null)
	{
	}

}
