/*
 * Loads a game's remote configuration at startup and caches it so later launches can work without
 * network. Update starts LoadXml once IsServerGoing is set and Plugin_Miririo has reported its
 * MD5, channel name and SIM key. LoadXml first fetches ad values and callbacks from the ad API,
 * then reads a manifest whose meta-data values become the base URLs stored as F1, F2 and so on.
 * When the manifest loads and its version changed or the last full download did not finish, each
 * Load step fetches one XML file, saves its values in PlayerPrefs and fills static lists;
 * otherwise the Offline twins rebuild the same statics from PlayerPrefs and cached image files.
 * Other code reads the results from public static fields, with ServerProgress and LoadFailed
 * reporting progress and errors, while getswitchvalue and getpid start separate one-off requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System.Xml;
using SimpleJSON;

public class Server_Miririo : MonoBehaviour {

	/// <summary>
	/// Cache for Instance; filled lazily by the first scene lookup.
	/// </summary>
	static Server_Miririo sInstance;

	/// <summary>
	/// Manifest URL fetched by LoadXMLLocation; its meta-data values become the base URLs F1 to F5
	/// used by the later steps.
	/// </summary>
	public string webforall = "http://config.example/settings.xml";
	/// <summary>
	/// LoadTime parses the whole response body from this URL as a DateTime.
	/// </summary>
	public string time = "http://config.example/settings.xml";
	public string exchange ="https://203.0.113.15//op/index.php/Api/Excode/verify";

	public bool isWeekOnlineGame;

	/// <summary>
	/// Each name is appended to the F3 base URL, and its array index is the row it fills in
	/// Online_GameSetting_List, so there can be at most 20 entries.
	/// </summary>
	public string[] GameSettingList = { "/coin.xml", "/pet1.xml", "/plan.xml" };
	/// <summary>
	/// Outer loop bound in LoadAdSetting; it indexes the first dimension of the 10x10 ad maps, so
	/// it must stay at 10 or below.
	/// </summary>
	public int AdEventNumber = 3; //广告时间数 3
	/// <summary>
	/// Inner loop bound in LoadAdSetting; it indexes the second dimension of the 10x10 ad maps, so
	/// it must stay at 10 or below.
	/// </summary>
	public int AdShowTypeNumber = 5; // 广告位置个数 5

	
	public string channelname = string.Empty;
	public string vName = string.Empty;

    public string UnityAppId="YOUR_APP_ID"; // 应用  ID
    public string UnityAppSecret = "YOUR_APP_SECRET";//appSecret
	public static string Unityaccesstoken = string.Empty;

        public static string LoadFailedWord = string.Empty; // 获取网络失败，提示信息

        public static Texture[] texture = new Texture[10];

        /// <summary>
        /// Summed by every loading step, mostly in steps of 10, so callers can show a loading bar.
        /// </summary>
        public static int ServerProgress = 0;
        /// <summary>
        /// Identifies the failing step: 1 manifest, 2 main.xml, 3 channel_all.xml, 4 channel file,
        /// 5 game setting file, 6 pid file, 7 key.xml.
        /// </summary>
        public static int LoadFailedNumber = -1;

        public static int ADcount = 0; // 广告数量
	
        public static bool IsSDKChannel = false; // SDK 或积分墙
        public static bool LoadFailed = false; // 网络  获取  失败
	
        public static bool IsOnline = false; // 联网成功
        public static bool IsServerGoing = false; // 服务器  更新开关  
        /// <summary>
        /// After LoadXMLLocation this holds the version stored before the run, while PlayerPrefs
        /// versionCode holds the new one, so a difference means a new version.
        /// </summary>
        public static string versioncode = "-1"; //控制是否更新的version判断   

        public static ArrayList AdLocation = new ArrayList(); // 广告  文件路径
        public static ArrayList Online_Switch_List = new ArrayList(); // 通道  文件  channels/
        public static ArrayList Online_All_Switch_List = new ArrayList(); // channel_all 文件中各个 配置

        /// <summary>
        /// Row is the GameSettingList index and column is the meta-data position. LoadGameSetting
        /// stops at 40 columns.
        /// </summary>
        public static string[,] Online_GameSetting_List = new string[20,40]; // pet1.xml,coin.xml 中的开关的值

        /// <summary>
        /// Compared with "1" in MD5_Keystore, together with scuritylockChannel.
        /// </summary>
        public static string scuritylockAll = string.Empty; // channel_all 文件的 第一个值
        public static string scuritylockChannel = string.Empty; // channel/{渠道}.xml 的 第一个值
        public static string channellock = string.Empty; // 是否是sdk渠道         
        public static string channelkey = string.Empty;//cpkey=
        public static string channelvalue = string.Empty;//cpvalue=

        public static ArrayList Pid_List = new ArrayList(); // pid  channel  pricefloat  描述信息
        public static ArrayList Pricefloat_List = new ArrayList();
        public static ArrayList Des_List = new ArrayList();

        public static string keymd5 = string.Empty;
        public static ArrayList key_list = new ArrayList();

        public static ArrayList pid_list = new ArrayList();
        public static bool isOnlineTime = false; // 网络  时间  有效
        public static bool istoday = false; // 今天广告开关

        public static ArrayList LoadAdValueArrayList = new ArrayList(); // 广告  价值+回调

        public static string Ad_platform = string.Empty;
        /// <summary>
        /// Indexed [event j, show type i] by LoadAdValue. A cell stays 0 when its request fails.
        /// </summary>
        public static int[,] Server_AdMap= new int[10,10]; // 价值
        public static string[,] Server_AdCallBackMap= new string[10,10]; // 回调

        public static bool isADUpdata = false; // 广告   更新

        public static string reward_type = "-1";// 礼包key
        public static string reward_num = "-1";// 礼包 value
        public static bool isGetValueOfSwitch = false;
        /// <summary>
        /// Holds the key to query until GetValueOfSwitch runs, then is overwritten with the
        /// server's answer.
        /// </summary>
        public static string ValueOfSwitch = string.Empty;

    /// <summary>
    /// Each flag is cleared before its coroutine starts, so one setting of the flag causes exactly
    /// one run even though Update polls every frame.
    /// </summary>
    void Update () {
		if (IsServerGoing && Plugin_Miririo.SaveAppMD5 != string.Empty && Plugin_Miririo.channelname != string.Empty && Plugin_Miririo.SimKey != string.Empty) {
			IsServerGoing = false;
			StartCoroutine(LoadXml ());

		}
		if (isGetValueOfSwitch) {
			isGetValueOfSwitch = false;
			StartCoroutine (GetValueOfSwitch (ValueOfSwitch));
		}
	}

	/// <summary>
	/// Found once with FindObjectOfType and then cached; it returns null when no Server_Miririo is
	/// in the scene.
	/// </summary>
	public static Server_Miririo Instance {
		get {
			if (sInstance == null) {
				sInstance = FindObjectOfType<Server_Miririo>();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// The steps run one after another because later ones read PlayerPrefs keys such as F1 to F5
	/// that earlier ones write.
	/// </summary>
	private IEnumerator LoadXml() {

		//load ad setting

		yield return StartCoroutine(LoadAdSetting()); // 广告开关


		ServerProgress += 10;
        yield return StartCoroutine(LoadXMLLocation(webforall)); // 下载 配置xml , 取得 value值 存入 PlayerPrefs

        ServerProgress += 10;
        PrintLocal("versioncode="+ versioncode+ "----PlayerPrefs.GetString(versionCode)="+ PlayerPrefs.GetString("versionCode"));
	


		// A full download happens only when the manifest loaded and either the version changed or
		// isDownload was never set to "true" by LoadSocial. Otherwise cached values are used even
		// when online.
		if (IsOnline && (versioncode != PlayerPrefs.GetString("versionCode") || PlayerPrefs.GetString ("isDownload") != "true")) {

                            //load online
                            print("->Load");
				yield return StartCoroutine(LoadAD()); // 下载 main.xml , 获取广告信息, 找到广告位置，写入硬盘，存到PlayerPrefs
				yield return StartCoroutine(LoadAllChannelInfo()); // channel_all.xml 中
				yield return StartCoroutine(LoadChannelInfo(Plugin_Miririo.channelname));// channels/{渠道}.xml 中
				for (int i = 0; i < GameSettingList.Length; i++) {
					
					yield return StartCoroutine(LoadGameSetting(GameSettingList[i],i));
					
				}

				ServerProgress += 10;
				yield return StartCoroutine(LoadPid(Plugin_Miririo.channelname));
				yield return StartCoroutine(LoadSecurity()); // 验证码开关 // key.xml
                yield return StartCoroutine(LoadSocial());
			} 
			else  {
				
				PrintLocal("->Offline_Load");
				
			
				// Each Offline step adds the same progress as its online twin, so the bar reaches
				// a similar total on either path.
				yield return StartCoroutine(Offline_LoadAD());
				yield return StartCoroutine(Offline_LoadAllChannelInfo());
				yield return StartCoroutine(Offline_LoadChannelInfo());
				for (int i = 0; i < GameSettingList.Length; i++) {
					
					yield return StartCoroutine(Offline_LoadGameSetting(GameSettingList[i],i));
					
				}
				
				ServerProgress += 10;
				yield return StartCoroutine(Offline_LoadPid(Plugin_Miririo.channelname));
				yield return StartCoroutine(Offline_LoadSecurity());
				yield return StartCoroutine(Offline_LoadSocial());

			}

		}


	/// <summary>
	/// Leaves IsOnline, versioncode and PlayerPrefs versionCode in the state that LoadXml's branch
	/// test depends on.
	/// </summary>
	private IEnumerator LoadXMLLocation(string webstr) // 下载 配置xml , 取得 value值 存入 PlayerPrefs
	{
		// When network use is off for this build, no request is made and the run is treated as a
		// failed connection.
		if (!isWeekOnlineGame)
		{
			ServerProgress += 10;
			IsOnline = false;
			LoadFailed = true;
			LoadFailedNumber = 1;
			LoadFailedWord = "1:don't use network";
			yield return null;
		}
		
		else
		{
			// The request uses the webforall field, and webstr appears only in the failure text.
			WWW w = new WWW(webforall);
			
			yield return w;	//加载out	
			
			if (w.isDone && w.error == null)
            {
				ServerProgress += 10;
				if (w.text != string.Empty)
                {
					IsOnline = true;

                   
					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.LoadXml(w.text);
					XmlElement root = xmlDoc.DocumentElement;
					// Values are read from the second attribute of each meta-data element, which
					// is assumed to hold the value.
					XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
					XmlNode xns2 = xmlDoc.SelectSingleNode("manifest");
					int find = 0;

					// The XmlNodeList indexer returns null past the last element, which ends the
					// loop. Values are saved as F1, F2 and so on in document order.
					while (xnslist[find] != null)
					{
                        			string temp1 = xnslist[find].Attributes.Item(1).InnerText; // Value 值
						PlayerPrefs.SetString("F" + (find + 1), temp1);
						find++;
					}
				
					// SelectSingleNode("manifest") expects the root element to be named manifest,
					// with an android:versionCode attribute.
					int ifind = 0;
					while (ifind < xns2.Attributes.Count)
					{
						if ("android:versionCode" == xns2.Attributes.Item(ifind).Name)
						{
							// The old stored value is read before the new one is written. Example:
							// stored "3" and manifest "4" gives versioncode "3" and stored "4".
							versioncode = PlayerPrefs.GetString("versionCode");
							string tempversioncode = xns2.Attributes.Item(ifind).InnerText;
							PlayerPrefs.SetString("versionCode", tempversioncode);
						}
						ifind++;
					}
				
					
				}
				PrintLocal("->LoadXMLLocation(versionCode)="+ PlayerPrefs.GetString("versionCode"));
				yield return StartCoroutine (LoadTime());
			} else
			{
				//没网
				ServerProgress += 10;
				IsOnline = false;
				LoadFailed = true;
				LoadFailedNumber = 1;
				LoadFailedWord = "1:" + webstr + "\n2:" + w.isDone.ToString() + "\n3:" + w.error;
				yield return StartCoroutine (Offline_LoadTime());
			}
		}
		// A changed version clears isDownload, so the online branch reloads everything. When the
		// manifest has no versionCode, versioncode stays at its previous value.
		if (versioncode != PlayerPrefs.GetString("versionCode")) {
			PlayerPrefs.SetString ("isDownload", "false");
		}
	}

	/// <summary>
	/// Image URLs come from main.xml under the F1 base. Each image is cached as A{n}.qinsorce in
	/// persistentDataPath, and AdLocation lists the files that exist.
	/// </summary>
	private IEnumerator LoadAD() // 下载 main.xml , 获取广告信息, 找到广告位置，写入硬盘，存到PlayerPrefs
	{
		WWW w =  new WWW(PlayerPrefs.GetString("F1") + "/main.xml");
		
		yield return w;	//加载out	
		
		if (w.isDone && w.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			xmlDoc.LoadXml(w.text);
			root = xmlDoc.DocumentElement;
			xnslist = root.GetElementsByTagName("meta-data");
			int find1 = 0;
			while (xnslist[find1] != null)
			{
				ADcount++;
                        		string temp3 = xnslist[find1].Attributes.Item(1).InnerText;
				
				// A URL different from the stored one marks ads as updated and deletes the cached
				// image, so the loop below downloads it again.
				if (PlayerPrefs.GetString("A" + (find1 + 1)) != temp3)
				{
					isADUpdata = true;
					if (File.Exists(Application.persistentDataPath + "/A" + (find1 + 1) + ".qinsorce"))
					{
						File.Delete(Application.persistentDataPath + "/A" + (find1 + 1) + ".qinsorce");
					}
				}
				PlayerPrefs.SetString("A" + (find1 + 1), temp3);

                

                find1++;
			}
			// ADcount is static and is never reset here, so a second run in the same session
			// counts the new entries on top of the old ones.
			for (int i = 0; i < ADcount; i++)
			{
				string tmpstr = Application.persistentDataPath + "/A" + (i + 1) + ".qinsorce";
				if (!File.Exists(tmpstr))
				{
					string web = PlayerPrefs.GetString("A" + (i + 1));
					w = new WWW(web);
					yield return w;
					if (w.texture != null)
					{
						// This is integer division: with 3 ads each step adds 3, and with 11 or
						// more ads each step adds 0.
						float temp = 10 / ADcount;
						ServerProgress += (int)temp;
						// A failed download is not stored as the ad.
						if (w.error == null)
						{
							// The image is re-encoded as PNG whatever its source format, then
							// written to the cache path.
							byte[] bytes = w.texture.EncodeToPNG();
							File.WriteAllBytes(tmpstr, bytes);//存入硬盘
							AdLocation.Add(tmpstr);
						}
					}
				}
				else
				{
					
					float temp = 10 / ADcount;
					ServerProgress += (int)temp;
					AdLocation.Add(tmpstr);
				}
			}
			// This tops up the rounding loss. With 1, 2 or 5 ads the steps sum to exactly 10, and
			// with 3 ads they sum to 9 and this adds 1.
			if (ADcount != 1 && ADcount != 2 && ADcount != 5)//若没有一二五，则加1
				{
					ServerProgress++;
				}

		}
		else
		{
			LoadFailed = true;
			LoadFailedNumber = 2;
		}
	}

	/// <summary>
	/// Scans A1, A2 and so on and stops at the first missing file, so a gap hides every later
	/// cached ad.
	/// </summary>
	private IEnumerator Offline_LoadAD()
	{
		ServerProgress += 10;
		bool isnext = true;
		int adcount = 0;
		while (isnext)
		{
			adcount++;
			string str = Application.persistentDataPath + "/A" + adcount + ".qinsorce";
			if (File.Exists(str))
			{
					AdLocation.Add(str);
			}
			else
            {
				isnext = false;
			}
		}
        yield return null;
	}

	private IEnumerator LoadAllChannelInfo() // channel_all.xml 中
	{
		string webtest = PlayerPrefs.GetString("F2") + "/channel_all.xml";
		WWW w = new WWW(webtest);
		yield return w;	//加载out	
		if (w.isDone && w.error == null)
		{
            ServerProgress += 10;
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			
			int find1 = 0;
			find1 = 0;
			while (xnslist[find1] != null)
			{
                		string temp3 = xnslist[find1].Attributes.Item(1).InnerText;
				PlayerPrefs.SetString("ALLCF" + (find1 + 1), temp3);
				
				find1++;
			}
			// The count lets Offline_LoadAllChannelInfo rebuild the list to the same length
			// without network.
			PlayerPrefs.SetInt("ALLCFLength", find1);
			int sw = 0;
			// Empty values become "0" so every position in Online_All_Switch_List has a usable
			// string.
			while (sw < find1)//如果不是空才赋值
			{
                
				string CFtmp = PlayerPrefs.GetString("ALLCF" + (sw + 1));
				if (CFtmp != string.Empty)
				{
					Online_All_Switch_List.Add(CFtmp);
				}
				else
				{
					Online_All_Switch_List.Add("0");
				}
				
				sw++;
			}
			// The first channel_all value doubles as the global security lock read by
			// MD5_Keystore.
			scuritylockAll = PlayerPrefs.GetString("ALLCF1");
		}
		else
		{
			LoadFailed = true;
			LoadFailedNumber = 3;
            LoadFailedWord = w.error;
		}
	}

	private IEnumerator Offline_LoadAllChannelInfo()
	{
		ServerProgress += 10;
		int swmax = 0;
		int CFLTmp = PlayerPrefs.GetInt("ALLCFLength");
		// A length of 0 means nothing was ever stored. Ten slots are then assumed, and each
		// missing one becomes "0".
		if (CFLTmp == 0)
		{
			swmax = 10;
		}
		else
		{
			swmax = CFLTmp;
		}
		int sw = 0;
		while (sw < swmax)
		{
			string CFtmp = PlayerPrefs.GetString("ALLCF" + (sw + 1));
			if (CFtmp != string.Empty)
			{
				Online_All_Switch_List.Add(CFtmp);
			}
			else
			{
				Online_All_Switch_List.Add("0");
			}
			
			sw++;
		}
		scuritylockAll = PlayerPrefs.GetString("ALLCF1");
		yield return null;
	}

	/// <summary>
	/// Works like LoadAllChannelInfo but for this channel's own file, using the CF keys and
	/// Online_Switch_List.
	/// </summary>
	private IEnumerator LoadChannelInfo(string channelname)
	{
		string webtest = PlayerPrefs.GetString("F2") + "/channels/" + channelname + ".xml";
		WWW w = new WWW(webtest);
		yield return w;	//加载out	
		if (w.isDone && w.error == null)
        {
            ServerProgress += 10;
            
			
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			
			int find1 = 0;
			find1 = 0;
			while (xnslist[find1] != null)
			{
                		string temp3 = xnslist[find1].Attributes.Item(1).InnerText;
				PlayerPrefs.SetString("CF" + (find1 + 1), temp3);
				
				find1++;
			}

			PlayerPrefs.SetInt("CFLength", find1);
			int sw = 0;
			while (sw < find1)//如果不是空才赋值
			{
                
				string CFtmp = PlayerPrefs.GetString("CF" + (sw + 1));
				if (CFtmp != string.Empty)
				{
					Online_Switch_List.Add(CFtmp);
				}
				else
				{
					Online_Switch_List.Add("0");
				}
				
				sw++;
			}
			// The first channel value is the per-channel security lock read by MD5_Keystore.
			scuritylockChannel = PlayerPrefs.GetString("CF1");
		}
		else
		{
			LoadFailed = true;
			LoadFailedNumber = 4;
			LoadFailedWord = webtest;
		}
	}

	private IEnumerator Offline_LoadChannelInfo()
	{
		ServerProgress += 10;
		int swmax = 0;
		int CFLTmp = PlayerPrefs.GetInt("CFLength");
		// With no stored length, ten "0" entries are produced, unless leftover CF keys supply
		// values.
		if (CFLTmp == 0)
		{
			swmax = 10;
		}
		else
		{
			swmax = CFLTmp;
		}
		int sw = 0;
		while (sw < swmax)
		{
			string CFtmp = PlayerPrefs.GetString("CF" + (sw + 1));
			if (CFtmp != string.Empty)
			{
				Online_Switch_List.Add(CFtmp);
			}
			else
			{
				Online_Switch_List.Add("0");
			}
			
			sw++;
		}
		scuritylockChannel = PlayerPrefs.GetString("CF1");
		yield return null;
	}

        private IEnumerator LoadGameSetting(string xmlname, int code)  // from webforall
	{
		// xmlname already begins with "/", so it is appended directly to the F3 base.
		WWW w = new WWW(PlayerPrefs.GetString("F3") + xmlname);

		yield return w;	//加载out	
		if (w.isDone && w.error == null)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			
			int find1 = 0;
            find1 = 0;
			while (xnslist[find1] != null)
			{
                // More than 40 elements would overflow the array's second dimension. Leaving here
                // also skips saving STLength, so the offline path uses an older stored length or
                // 20.
                if (find1 >= 40)
                {
                    yield break;
                }
                
                string temp3 = xnslist[find1].Attributes.Item(1).InnerText;
				PlayerPrefs.SetString(xmlname + "ST" + (find1 + 1), temp3);
				Online_GameSetting_List[code,find1] = temp3;
				
				find1++;
			}
            
            PlayerPrefs.SetInt(xmlname + "STLength", find1);
		}
		else
		{
			LoadFailed = true;
			LoadFailedNumber = 5;
		}
	}

        private IEnumerator Offline_LoadGameSetting(string xmlname,int code)
	{
		int lamax = 0;
		
		int CFLTmp = PlayerPrefs.GetInt(xmlname + "STLength");
		if (CFLTmp == 0)
		{
			// With no stored length, 20 columns are read, and missing values become "0".
			lamax = 20;
		}
		else
		{
			lamax = CFLTmp;
		}
		for (int i = 0; i < lamax; i++)
		{
			string getlg = PlayerPrefs.GetString(xmlname + "ST" + (i + 1));
			if (getlg != string.Empty)
			{
				Online_GameSetting_List[code, i] = getlg;
			}
			else
			{
				Online_GameSetting_List[code, i] = "0";
			}
			
			
		}
		yield return null;
	}

        private IEnumerator LoadPid(string channelname)
	{
		// The pid file is named after the channel under the F4 base URL.
		WWW w = new WWW(PlayerPrefs.GetString("F4") + "/" + channelname + ".xml");	
		yield return w;	//加载out	
		if (w.isDone && w.error == null)
		{
            ServerProgress += 10;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			
			int find1 = 0;
			find1 = 0;
			while (xnslist[find1] != null)
			{
				// The first element carries channel flags in attributes 1 to 3, and every later
				// element carries pid, pricefloat and description in the same attributes.
				if (find1 == 0)
				{
                    string strchannellock= channellock = xnslist[0].Attributes.Item(1).InnerText;
					string strchannelkey = channelkey= xnslist[0].Attributes.Item(2).InnerText;
					string strchannelvalue = channelvalue = xnslist[0].Attributes.Item(3).InnerText;
					PlayerPrefs.SetString("channellock", strchannellock);
					PlayerPrefs.SetString("channelkey", strchannelkey);
					PlayerPrefs.SetString("channelvalue", strchannelvalue);
					
				}
				else if (find1 > 0)
				{
                			string pid = xnslist[find1].Attributes.Item(1).InnerText;
                			string pricefloat = xnslist[find1].Attributes.Item(2).InnerText;
                			string des= xnslist[find1].Attributes.Item(3).InnerText; 
					// Keys start at pid1 because element 0 holds the channel flags, so stored
					// index n matches element n.
					PlayerPrefs.SetString("pid" + find1, pid);
					PlayerPrefs.SetString("pricefloat" + find1, pricefloat);
					
					Des_List.Add(des);
					// Only the PlayerPrefs copy is URL-escaped. Des_List keeps the raw text, and
					// Offline_LoadPid unescapes the stored copy.
					des = WWW.EscapeURL(des);
					PlayerPrefs.SetString("des" + find1, des);
					
					Pid_List.Add(pid);
					Pricefloat_List.Add(pricefloat);
					
				}
				find1++;
				
			}
			// The stored count includes the flags element, so offline reads indices 1 to count-1.
			PlayerPrefs.SetInt(channelname + "ChannelLength", find1);

			// Only the exact string "true" marks an SDK channel. Any other value leaves
			// IsSDKChannel unchanged.
			if (PlayerPrefs.GetString("channellock") == "true")
			{
				IsSDKChannel = true;
			}

		}
		else
		{
            ServerProgress += 10;
			LoadFailed = true;
			LoadFailedNumber = 6;
			LoadFailedWord = "  1:"+ PlayerPrefs.GetString("F4") + "/" + channelname + ".xml   2:" + w.isDone.ToString() + " 3:" + w.error + " \n 可以忽略，游戏配置按照默认配置";
		}
	}

	private IEnumerator Offline_LoadPid(string channelname)
	{
	      
		ServerProgress += 10;
		
		int lamax = 0;
		
		int CFLTmp = PlayerPrefs.GetInt(channelname + "ChannelLength");
		if (CFLTmp == 0)
		{
			// With no stored count, indices 1 to 19 are read. Missing keys add empty strings to
			// the lists.
			lamax = 20;
		}
		else
		{
			lamax = CFLTmp;
		}
		
		for (int i = 0; i < lamax; i++)
		{
			if (i == 0)
			{
				
				channellock = PlayerPrefs.GetString("channellock");
				channelkey = PlayerPrefs.GetString("channelkey");
				channelvalue = PlayerPrefs.GetString("channelvalue");
			}
			
			else if (i > 0)
			{
				
				Pid_List.Add(PlayerPrefs.GetString("pid" + i));
				Pricefloat_List.Add(PlayerPrefs.GetString("pricefloat" + i));
				string desstr = PlayerPrefs.GetString("des" + i);
				desstr = WWW.UnEscapeURL(desstr);
				Des_List.Add(desstr);
			}
			
		}
		if (PlayerPrefs.GetString("channellock") == "true")
		{
			IsSDKChannel = true;
		}
		
		yield return null;
	}

	private IEnumerator LoadSecurity() // from webforall
	{
		WWW w = new WWW(PlayerPrefs.GetString("F5") + "/key.xml");	
		yield return w;	//加载out	
		if (w.isDone && w.error == null)
		{
            ServerProgress += 10;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(w.text);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList xnslist = root.GetElementsByTagName("meta-data");
			
			int find1 = 0;
			find1 = 0;
			
			// Each element overwrites keymd5, so the first attribute of the last meta-data element
			// wins.
			while (xnslist[find1] != null)
			{
				keymd5 = xnslist[find1].Attributes.Item(0).InnerText;
				PlayerPrefs.SetString("scuritykey", keymd5);
				
				find1++;
			}
		}
		else
		{
			LoadFailed = true;
			LoadFailedNumber = 7;
		}
	}

	private IEnumerator Offline_LoadSecurity()
	{
		ServerProgress += 10;
		keymd5 = PlayerPrefs.GetString("scuritykey");
		yield return null;
	}

	private IEnumerator LoadSocial()
	{
		ServerProgress += 10;
		// This is the last online step, so isDownload becomes "true" only after every earlier step
		// has finished. The next launch with the same version then takes the cached path.
		PlayerPrefs.SetString ("isDownload", "true");
		yield return null;
	}

	private IEnumerator Offline_LoadSocial()
	{
		ServerProgress += 10;
		yield return null;
	}

	private IEnumerator LoadTime()
	{
		string s = time;
		
		WWW w = new WWW(s);
		yield return w;	//加载out	
		if (w.isDone && w.error == null)
		{
			
			DateTime serverDT = Convert.ToDateTime(w.text);
			TimeSpan ts = serverDT - System.DateTime.Now;
			// TimeSpan.Days truncates toward zero, so any gap under one day either way counts as
			// today. For example, a server clock 20 hours ahead gives Days 0.
			if (ts.Days == 0)
			{
				istoday = true;
			}
			else
			{
				istoday = false;
			}
			isOnlineTime = true;
		}
		else
		{
			
			isOnlineTime = false;
		}
		
	}

	private IEnumerator Offline_LoadTime()
	{
		isOnlineTime = false;
		yield return null;
	}
	
	/// <summary>
	/// The token must load before the platform and values because every later request sends
	/// Unityaccesstoken.
	/// </summary>
	private IEnumerator LoadAdSetting()
	{
		string adv_type_string= string.Empty;
		yield return StartCoroutine(LoadAccessToken());
		yield return StartCoroutine(GetAdvPlatform());
		
		// Only "1", "2" and "3" are accepted. Any other platform leaves adv_type_string empty, so
		// adv_type is just the zero-padded index.
		switch (Ad_platform)
		{
		case "1":
			adv_type_string = "1";
			break;
		case "2":
			adv_type_string = "2";
			break;
		case "3":
			adv_type_string = "3";
			break;
		}

			// With the defaults this makes 3 x 5 x 2 = 30 sequential requests before the manifest
			// is fetched.
			for (int j = 0; j < AdEventNumber; j++)
			{
				for (int i = 0; i < AdShowTypeNumber; i++)
				{
					yield return StartCoroutine(LoadAdValue(j, i, adv_type_string));
					yield return StartCoroutine(LoadAdCallBackValue(j, i, adv_type_string));
				}
			}
		
	}
	
	private IEnumerator LoadAccessToken()
	{

		string url = "https://203.0.113.15/adv/index.php/Api/Adv/getAccesstoken";
		WWWForm form = new WWWForm();
		form.AddField( "appid" , UnityAppId);
		form.AddField( "appsecret" , UnityAppSecret);
		WWW getData = new WWW(url, form);
		yield return getData;
		// On error the token keeps its previous value, which starts as an empty string.
		if (getData.error != null)
		{

			
		}
		else
		{
			
			JSONNode N = JSON.Parse(getData.text);
			Unityaccesstoken = N["accesstoken"].Value;
			string errorcodeString = N["errorcode"].Value;
			string errmsgString = N["errmsg"].Value;
		}
	}

	private IEnumerator GetAdvPlatform()
	{
		string url = "https://203.0.113.15/adv/index.php/Api/Adv/getAdvPlatform";
		WWWForm form = new WWWForm();
		form.AddField( "appid" , UnityAppId);
		form.AddField( "accesstoken" , Unityaccesstoken);
		form.AddField( "channel" , Plugin_Miririo.channelname);
		form.AddField( "game_version" , vName);
		WWW getData = new WWW(url, form);
		yield return getData;
		if (getData.error != null)
		{
			
			
		}
		else
		{
			JSONNode N = JSON.Parse(getData.text);
			
			string errorcodeString = N["errorcode"].Value;
			// Ad_platform and isadneed change only when errorcode is "0". Any other answer leaves
			// the defaults.
			if (errorcodeString == "0")
            {
				Ad_platform = N["adv_platform"].Value;
				string errmsgString = N["errmsg"].Value;
				
	        	Plugin_Miririo.isadneed = true;
			}
		}
	}

	private IEnumerator LoadAdValue(int j , int i ,string adv_type_string)
	{
		string game_value = string.Empty ;
		// For j below 10 the event is "10" plus j, so j=2 gives "102". Because the later branches
		// test i > 10, i equal to 10 matches none and sends an empty game_event.
		if (i < 10 && j < 10)
		{
			game_value = "10" + j;
		}
		else if (i < 10 && j >= 10)
		{
			game_value = "1" + j;
		}
		else if (i > 10 && j < 10)
		{
			game_value = "" + i + "" + j;
		}
		else if (i > 10 && j >= 10)
		{
			game_value = "" + i + "" + j;
		}

		string ad_value = string.Empty;
		// The type is the platform digit plus i padded to two digits, so platform "2" and i=4 give
		// "204".
		if (i < 10 && j < 10)
		{
			ad_value = adv_type_string + "0" + i ;
		}
		else if (i < 10 && j >= 10)
		{
			ad_value = adv_type_string + "0" + i ;
		}
		else if (i >= 10 && j < 10)
		{
			ad_value =  adv_type_string + i ;
		}
		else if (i >= 10 && j >= 10)
		{
			ad_value =  adv_type_string + i  ;
		}
		string url = "https://203.0.113.15/adv/index.php/Api/Adv/getValue";
		WWWForm form = new WWWForm();
		form.AddField( "appid" , UnityAppId);
		form.AddField( "accesstoken" , Unityaccesstoken);
		form.AddField( "channel" , Plugin_Miririo.channelname);
		form.AddField( "game_version" , vName);
		form.AddField( "game_event" , game_value);
		form.AddField( "adv_type" , ad_value);
		WWW getData = new WWW(url, form);
		yield return getData;
		string Ad_String = "0";
		if (getData.error != null)
		{
			
			
		}
		else
		{
			JSONNode N = JSON.Parse(getData.text);
			string errorcodeString = N["errorcode"].Value;
			if (errorcodeString == "0")
			{
				string errmsgString = N["errmsg"].Value;
				Ad_String = N["value"].Value;
			}
			else
			{
				
				Ad_String = "0";
			}

			// Any errorcode other than "0" stores 0. The value must parse as an integer, and a
			// network error leaves the cell untouched.
			Server_AdMap [j, i] = int.Parse(Ad_String);
		}
	}

	private IEnumerator LoadAdCallBackValue(int j ,int i , string adv_type_string)
	{
		string game_value = string.Empty;

		if (i < 10 && j < 10)
		{
			game_value = "10" + j;
		}
		else if (i < 10 && j >= 10)
		{
			game_value = "1" + j;
		}
		else if (i > 10 && j < 10)
		{
			// Unlike LoadAdValue, this branch puts "0" between i and j.
			game_value = "" + i + "0" + j;
		}
		else if (i > 10 && j >= 10)
		{
			game_value = "" + i + "" + j;
		}
		string ad_value = string.Empty;
		if (i < 10 && j < 10)
		{
			ad_value = adv_type_string + "0" + i ;
		}
		else if (i < 10 && j >= 10)
		{
			ad_value = adv_type_string + "0" + i ;
		}
		else if (i >= 10 && j < 10)
		{
			ad_value =  adv_type_string + i ;
		}
		else if (i >= 10 && j >= 10)
		{
			ad_value =  adv_type_string + i  ;
		}
		string url = "https://203.0.113.15/adv/index.php/Api/Adv/getCallback";
		WWWForm form = new WWWForm();
		form.AddField( "appid" , UnityAppId);
		form.AddField( "accesstoken" , Unityaccesstoken);
		form.AddField( "channel" , Plugin_Miririo.channelname);
		form.AddField( "game_version" , vName);
		form.AddField( "game_event" , game_value);
		form.AddField( "adv_type" , ad_value);

		WWW getData = new WWW(url, form);
		yield return getData;
		string AdCallBack_String = "0";
		if (getData.error != null)
		{
			
		}
		else
		{
			JSONNode N = JSON.Parse(getData.text);

			string errorcodeString = N["errorcode"].Value;
			string CallBackvalue = "0";
			if (errorcodeString== "0")
			{
				CallBackvalue = N["callback"].Value;
				AdCallBack_String = CallBackvalue;
			}
			else
			{
				
				AdCallBack_String = "0";
			}

			// A network error leaves the previous callback string, and an errorcode other than "0"
			// stores "0".
			Server_AdCallBackMap [j, i] = AdCallBack_String;
		}
	}

	/// <summary>
	/// The key to query arrives through ValueOfSwitch, and the answer is written back to the same
	/// field, so callers read it after the request finishes.
	/// </summary>
	private IEnumerator GetValueOfSwitch(string keyvalue)
	{
		string url = "https://203.0.113.15/adv/index.php/Api/Set/GetValue";
		WWWForm form = new WWWForm();
		form.AddField( "appid" , UnityAppId);
		form.AddField( "accesstoken" , Unityaccesstoken);
		form.AddField( "channel" , Plugin_Miririo.channelname);
		form.AddField( "game_version" , vName);
		form.AddField( "key" , keyvalue);
		WWW getData = new WWW(url, form);
		yield return getData;
		if (getData.error != null)
		{


		}
		else
		{
			JSONNode N = JSON.Parse(getData.text);

			string errorcodeString = N["errorcode"].Value;

			if (errorcodeString== "0")
			{
				
				ValueOfSwitch = N["value"].Value; 
				
			}
			else
			{

				ValueOfSwitch = "0"; 

			}

		}
	}

	/// <summary>
	/// Only sets flags. Update starts the request on its next frame.
	/// </summary>
	public void getswitchvalue(string value)
	{
		isGetValueOfSwitch = true;
		ValueOfSwitch = value;
	}

	/// <summary>
	/// Verifies a gift code. On success reward_type and reward_num are set, and otherwise they keep
	/// their previous values, "-1" at first, which callers can poll.
	/// </summary>
	public IEnumerator Gift_GetPid(string code){
		string url = "https://203.0.113.15//op/index.php/Api/Excode/verify";
								  //获取礼包
			WWWForm form = new WWWForm();
			form.AddField( "appid" , UnityAppId);
			form.AddField( "accesstoken" , Unityaccesstoken);
			form.AddField( "code" , code );
			WWW getData = new WWW(url, form);
			yield return getData;
			if (getData.error != null)
			{
				yield return null;
			}
			else
			{                
				JSONNode N = JSON.Parse(getData.text);
				
				string errorcodeString = N["errorcode"].Value;
				if (errorcodeString == "0")
				{
					reward_type = N["reward_type"].Value;
					reward_num = N["reward_num"].Value;
					print ("valueString=" + reward_type+"errmsgString="+reward_num);
				}
				else
				{
					yield return null;
					
				}
			}
			yield return null;
	}

	public void getpid(string code)
	{	
		StartCoroutine (Gift_GetPid(code));
	}

    public static bool MD5_Keystore(string md5)
    {
		// The key check is enforced only when both the global lock and the channel lock are "1".
		// In any other case every md5 passes.
		if (scuritylockChannel == "1" && scuritylockAll == "1")
        {
            if (md5 == keymd5)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The body is empty, so every PrintLocal message is discarded.
    /// </summary>
    public void PrintLocal(string msg)
    {
    }
}
