/*
 * Drives a start and debug screen: each frame it copies server loading progress, errors and a
 * shared message string onto UI texts. It also switches between a wait blocker, a Tencent login
 * button and a touch-to-start button from static login flags on Plugin_Miririo. Static flags
 * shared across instances ensure the one-time reveal and the login presses happen once per
 * session. Button handlers forward purchases, ads, sharing, login and exit to Plugin_Miririo, and
 * screenshot sharing waits in a coroutine until the image file exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

/// <summary>
/// Start screen and debug panel. Update polls static state on Server_Miririo and Plugin_Miririo
/// each frame and switches which start buttons are visible.
/// </summary>
public class DebugCanvas : MonoBehaviour
{
    public Text ResultText; //检查连接的服务器
    public Text ResultText2; //显示WEB服务器的访问结果
    public Text ResultBuy; //计费返回消息
    public Text SDKPay; //SDK计费按钮
    public Text WaitBlockerTextButton;
    public Text WaitBlockerText;



    /// <summary>
    /// ShowAD writes this and Update displays it in ResultBuy every frame.
    /// </summary>
    public static string resultstring = "无";//抓取到的消息

    /// <summary>
    /// Index into Server_Miririo.AdLocation used by ShowAD; it cycles 0, 1, 2.
    /// </summary>
    public static int ad = 0;

    public GameObject PanelTestButton;
    public GameObject TencentButton;
    public GameObject WaitBlocker;
    public GameObject TouchToStartButton;

    public bool isPanelTestButton = false;//是否显示测试按钮
    public bool isTencentButton = false; //是否要登录QQ或者微信
    /// <summary>
    /// Static, so once cleared by Update the one-time login reveal does not run again, even for a
    /// new DebugCanvas instance.
    /// </summary>
    public static bool tencentbuttonlock = true;
    /// <summary>
    /// Set by the WeChat or QQ login handlers so that only the first press calls TencentLogin;
    /// nothing in this class clears it.
    /// </summary>
    public static bool isbuttonpress = false;
    /// <summary>
    /// Latches true once either diff login flag is seen; it is never reset here.
    /// </summary>
    public static bool isshowdiff = false;

    /// <summary>
    /// Counter for LoadWords, stepping 0 to 3 and wrapping.
    /// </summary>
    private int point = 0;

    private bool isSDKpay = true; //调试用变量，沙盒模式下，交易是不是用运营商。

    /// <summary>
    /// Shared instance used by the login, logout and ad handlers; the purchase, share and exit
    /// handlers build their own.
    /// </summary>
    public Plugin_Miririo plugin = new Plugin_Miririo();

    /// <summary>
    /// Cleared by either reveal block in Update so the wait blocker is hidden only once.
    /// </summary>
    private bool WaitBlockerLock = true;
    // Use this for initialization
    void Start()
    {
        if (isPanelTestButton)
        {
            PanelTestButton.SetActive(true);


        }
        else
        {
            PanelTestButton.SetActive(false);
        }

        TencentButton.SetActive(false);
        TouchToStartButton.SetActive(false);
        // Calls LoadWords immediately, then every half second.
        InvokeRepeating("LoadWords", 0, 0.5f);


    }

    // Update is called once per frame
    void Update()
    {
        ResultText.text = "Progress:" + Server_Miririo.ServerProgress.ToString() + "%";

        WaitBlockerTextButton.text = Server_Miririo.ServerProgress.ToString() + "%";
        if (Server_Miririo.LoadFailed == true)
        {
            ResultText2.text = "Progress:网络错误:" + Server_Miririo.LoadFailedNumber + ":" + Server_Miririo.LoadFailedWord;
        }
        ResultBuy.text = resultstring;


        //测试服务器连接的
        if (tencentbuttonlock == true && Server_Miririo.ServerProgress == 100 && isTencentButton == true)
        {
            WaitBlockerLock = false;
            WaitBlocker.SetActive(false);
            tencentbuttonlock = false;

            if (Plugin_Miririo.isQQlogin == false &&
               Plugin_Miririo.iswechatlogin == false) //如果默认没有登陆
            {
                //按钮显示
                TencentButton.SetActive(true);

            }
            else if (Plugin_Miririo.isdiffQQlogin == true || Plugin_Miririo.isdiffwechatlogin == true)
            {
                TencentButton.SetActive(true);
            }
            else if (Plugin_Miririo.isdiffQQlogin == false && Plugin_Miririo.isdiffwechatlogin==false)
            {
                TencentButton.SetActive(true);
            }
            else
            {
                TouchToStartButton.SetActive(true);

            }
            
        }
        // Path taken when Tencent login is disabled: at 100% the blocker goes and the start button
        // appears.
        if (WaitBlockerLock == true && Server_Miririo.ServerProgress == 100 && isTencentButton == false)
        {
            WaitBlockerLock = false;
            WaitBlocker.SetActive(false);
            TouchToStartButton.SetActive(true);
        }
        // These two checks run every frame after the one-shot blocks, so they override them
        // whenever exactly one of QQ or WeChat is logged in. Equal diff flags show the start
        // button, and differing diff flags show the login button.
        if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin&& Plugin_Miririo.isdiffQQlogin ==Plugin_Miririo.isdiffwechatlogin)
        {
            TouchToStartButton.SetActive(true);
            TencentButton.SetActive(false);
        }
        if (Plugin_Miririo.isQQlogin != Plugin_Miririo.iswechatlogin && Plugin_Miririo.isdiffQQlogin != Plugin_Miririo.isdiffwechatlogin)
        {
            TencentButton.SetActive(true);
            TouchToStartButton.SetActive(false);
        }
        if (isshowdiff == false)
        {
            if (Plugin_Miririo.isdiffQQlogin == true || Plugin_Miririo.isdiffwechatlogin == true)
            {
                isshowdiff = true;
            }
        }

    }

    public void LoadWords()
    {
        // Text is set only when point is 0, so once every four calls, which is every two seconds.
        if (point == 0)
        {
            WaitBlockerText.text = "加载中";
        }
        point = point + 1;
        if (point == 4)
        {
            point = 0;
        }
    }

    public void DeteleData()
    {
        PlayerPrefs.DeleteAll();
    }

    public void ShowShare()
    {
        ResultText2.text = "MD5:" + Plugin_Miririo.MD5March;
    }

    public void ShowAD()
    {
        // Reads the current index before advancing it; for example ad = 2 shows "AD2:..." then 3
        // wraps back to 0.
        resultstring = "AD" + ad + ":" + Server_Miririo.AdLocation[ad];
        ad = ad + 1;
        if (ad == 3)
        {
            ad = 0;
        }
        print("resultstring=" + resultstring);
    }

    public void SDKpay()
    {
        // The button label itself holds the mode; any label other than "SDKMode" switches back to
        // SDKMode.
        if ("SDKMode" == SDKPay.text)
        {
            SDKPay.text = "CarriersMode";
            isSDKpay = false;
        }
        else
        {
            SDKPay.text = "SDKMode";
            isSDKpay = true;
        }
    }

    public void pid01()
    {
        // Each pid handler passes its own product string and the current isSDKpay mode to Buy.
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny1", isSDKpay);
    }

    public void pid02()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny2", isSDKpay);
    }

    public void pid03()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny3", isSDKpay);
    }

    public void pid04()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny4", isSDKpay);
    }

    public void pid05()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny5", isSDKpay);
    }

    public void pid06()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny6", isSDKpay);
    }

    public void pid07()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Buy("Moeny7", isSDKpay);
    }

    public void sharepicture(string path)
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.SharePNG("/storage/emulated/0/Android/data/com.example.arcade/files/screencapture.png", false);
    }

    public void Exit()
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        plugin.Exit(isSDKpay);
    }
    public void ScreenShare()
    {

        // The screenshot may not be on disk yet, so the share is deferred to CorSharePNG.
        Application.CaptureScreenshot("screencapture.png");
        string path = string.Empty;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //Android & iPhone
            path = Application.persistentDataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            //Window7
            path = Application.dataPath;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            //Editor
            path = Application.dataPath;
            // In the editor dataPath ends in /Assets; removing it points at the project folder.
            path = path.Replace("/Assets", "");
        }

        // On platforms not listed above path is still empty, so this becomes "/screencapture.png".
        path += "/screencapture.png";

        StartCoroutine(CorSharePNG(path));
    }

    public void TouchToStart()
    {
        Application.LoadLevelAsync("Init");
        PrintLocal("Plugin_Miririo.isQQlogin=" + Plugin_Miririo.isQQlogin + " Plugin_Miririo.iswechatlogin=" + Plugin_Miririo.iswechatlogin);
        PrintLocal("Plugin_Miririo.isdiffQQlogin=" + Plugin_Miririo.isdiffQQlogin + " Plugin_Miririo.isdiffwechatlogin=" + Plugin_Miririo.isdiffwechatlogin);

    }

    public void PrintLocal(string msg)
    {


    }


    IEnumerator CorSharePNG(string imagePath)
    {
        Plugin_Miririo plugin = new Plugin_Miririo();
        //waiting image create  complate
        while (!System.IO.File.Exists(imagePath))
            yield return new WaitForSeconds(1.0f);

        plugin.SharePNG(imagePath, true);

        yield return null;
    }

    public void Login_Visitor()
    {
        // Unlike the WeChat and QQ handlers, this has no isbuttonpress guard and starts loading
        // the Init scene before calling TencentLogin.
        Plugin_Miririo.Instance.TencentAccount(string.Empty);
        Application.LoadLevelAsync("Init");
        plugin.TencentLogin(0);

    }

    public void Login_WeChat()
    {
        if (isbuttonpress == true)
        {
            return;
        }
        // Code 1 is sent by the WeChat handler and 2 by the QQ handler; isbuttonpress is set only
        // after the call.
        plugin.TencentLogin(1);
        isbuttonpress = true;
        
    }

    public void Login_QQ()
    {
        if (isbuttonpress == true)
        {
            return;
        }
        plugin.TencentLogin(2);
        isbuttonpress = true;

    }

    public void Loginout()
    {
        plugin.TencentLoginOut();
    }

    public void ButtonADEvent0()
    {
        // Each ad button calls ShowAd and then RewardAd with the same index.
        plugin.ShowAd(0);
        plugin.RewardAd(0);
    }

    public void ButtonADEvent1()
    {
        plugin.ShowAd(1);
        plugin.RewardAd(1);
    }

    public void ButtonADEvent2()
    {
        plugin.ShowAd(2);
        plugin.RewardAd(2);
    }

    public void ButtonADEvent3()
    {
        plugin.ShowAd(3);
        plugin.RewardAd(3);
    }

    public void ButtonExchange()
    {
        Plugin_Miririo.Exchange();
    }
}
