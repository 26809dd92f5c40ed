/*
 * Requests a signed cross-promotion response from a server, parses its flat key/value body into
 * ParamPair records, and uses them to pay out coins, unlock free levels and load a cached banner.
 * GetCrossPromo runs 3 seconds after Init, on resume, and when a level gate needs the banner. The
 * reply flows through WaitForRespond and FetchRespond into the FetchCoins and FetchBanner
 * coroutines. Spent points go back in the same signed request with a spend field added. The class
 * also times buy-full, rate-us, subscription and upgrade prompts through one-shot OnSelected
 * handlers, and records free-level grants as decimal digits of st_levels_free.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System;

/// <summary>
/// When the store is NONE, Init returns before setting m_active, so DeInit, Update and the menu
/// hook stay inert for the life of the object.
/// </summary>
public class CrossPromoHelper : SingletonGameObject<CrossPromoHelper>
{
    #region events
    public delegate void OnDestroyDelegate();
    /// <summary>
    /// Raised from DeInit, and only when Init had activated the helper.
    /// </summary>
    static public event OnDestroyDelegate OnDestroy;
    #endregion

    #region consts
    /// <summary>
    /// One endpoint serves both the promo fetch and the spend reports.
    /// </summary>
    static string m_urlServer = "https://server1.dortarex.com/UDS/update_hd.php";
    #endregion

    #region dynamicdata
    /// <summary>
    /// Cached device ID. Empty means not fetched yet, so a failed lookup is tried again on the next
    /// GetOdin1 call.
    /// </summary>
    string m_odin1 = string.Empty;
    /// <summary>
    /// The unescaped response body that FindStart and FetchPair index into; each FetchRespond
    /// overwrites it.
    /// </summary>
    string m_respond = string.Empty;
    /// <summary>
    /// Image, link and text are set together only when FetchBanner succeeds; a failure nulls just
    /// the image.
    /// </summary>
    Texture2D m_bannerImage;
    string m_bannerLink;
    string m_bannerText;
    /// <summary>
    /// Pairs from the latest response. They are cleared at the start of each FetchRespond and read
    /// by FetchCoins and FetchBanner.
    /// </summary>
    List<ParamPair> m_params = new List<ParamPair>(20);
    /// <summary>
    /// True from the moment a request is sent until the response or banner load finishes or fails.
    /// ShowBanner and HandleFreeLevel refuse the banner while it is set.
    /// </summary>
    bool m_proccessingBanner;
    bool m_hasBanner;
    /// <summary>
    /// Coins granted by the server but not yet paid out; OnCheckCanShow pays them when the main
    /// menu is current.
    /// </summary>
    bool m_hasCoins;
    int m_coins;
    bool m_active;
    /// <summary>
    /// Levels-played count at the last buy-full prompt, or at Init. OnCheckBuyFull prompts again
    /// after two more levels.
    /// </summary>
    int m_playedForFullGame;
    /// <summary>
    /// Set once CheckLevelAvailable shows the trio prompt. From then on each response also starts
    /// FetchBanner.
    /// </summary>
    bool m_needBanner;
    /// <summary>
    /// True from choosing the free-level option until HandleFreeLevel runs a second later;
    /// CheckLevelAvailable returns false meanwhile.
    /// </summary>
    bool m_waitingForBanner;
    /// <summary>
    /// Folder holding downloaded banners as PNG files, named by the last segment of their URL.
    /// </summary>
    string m_pathImages = Application.persistentDataPath + "/cachedbanners";
    #endregion

    protected override void Init()
    {
        if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.NONE)
            return;

        m_active = true;
        // The first fetch is deferred by 3 seconds; the cache folder below exists before any
        // FetchBanner can write to it.
        SingletonGameObject<ScheduleHelper>.Instance().ScheduleAction(GetCrossPromo, 3.0f);
        if (!Directory.Exists(m_pathImages))
            Directory.CreateDirectory(m_pathImages);

        AdColonyHelper.Init();
        TapjoyHelper.Init();
        FlurryHelper.Init();
        ChartboostHelper.Init();

        SingletonGameObject<FrontendManager>.Instance().OnChangeMenu += OnCheckCanShow;

        // Baseline for OnCheckBuyFull, so the buy-full prompt counts only levels played after this
        // point.
        m_playedForFullGame = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_played];
    }

    protected override void DeInit()
    {
        if (!m_active)
            return;

        // IsAlive is checked first because FrontendManager may already be torn down.
        if (SingletonGameObject<FrontendManager>.IsAlive())
            SingletonGameObject<FrontendManager>.Instance().OnChangeMenu -= OnCheckCanShow;

        if (OnDestroy != null)
            OnDestroy();

        m_active = false;
    }

    #region interface
    public void GetCrossPromo()
    {
        if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.NONE)
        {
            Debug.Log("CrossPromoHelper::GetCrossPromo No store -- no need for banner");
            m_proccessingBanner = false;
            return;
        }

        // Without a connection nothing is sent, and both banner flags keep their previous values.
        if (InternetConnection.Have())
        {
            // Marks a fetch in progress and drops the old banner, so ShowBanner won't display it
            // until the new response is handled.
            m_proccessingBanner = true;
            m_hasBanner = false;
            // Zero means the request carries no spend field.
            string requestString = CreateRequestString(0);
            WWW www = CreateRequest(requestString);
            StartCoroutine(WaitForRespond(www));
        }
    }

    /// <summary>
    /// Asks a Java class, through JNI, for an ID tied to the current Android activity. Any
    /// exception is logged and yields an empty string.
    /// </summary>
    public string GetOdin1()
    {
        if (m_odin1 != string.Empty)
            return m_odin1;

        string odin = string.Empty;
        try
        {
            AndroidJavaClass cls_Unity = new AndroidJavaClass("com.velririo.AndroidID");
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            
            odin = cls_Unity.CallStatic<string>("GetID", obj_Activity);
        }
        catch (System.Exception e)
        {
            Debug.Log("Android_ID : Exception : " + e.Message);
        }
        m_odin1 = odin;
        return odin;
    }

    private void OnCheckCanShow()
    {
        // Coins are paid only outside gameplay (no GameManager), with no system message open and
        // the main menu current; otherwise they wait for the next menu change.
        if (m_hasCoins && !SingletonGameObject<GameManager>.IsAlive())
        {
            if (!SingletonGameObject<SystemMessageManager>.Instance().IsActive() && 
                    SingletonGameObject<FrontendManager>.Instance().CurrentMenu == FrontendManager.Menu.MainMenu)
            {
                // Copied before the fields are reset, so the amount shown, added and reported is
                // the same.
                int coins = m_coins;
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.gotCoins, coins.ToString());
                SingletonGameObject<Profile>.Instance().Players().AddMoney(coins);
                m_hasCoins = false;
                m_coins = 0;
                // Reports the paid amount back as a spend request; the result is only logged.
                SendApprovePoints(coins);
            }
        }
    }

    /// <summary>
    /// Builds the signed POST body. Example with withCoins 5: the plain text ends in
    /// ';lang=&lt;language&gt;;spend=5' and is ASCII-encoded, then Base64-encoded. The result is
    /// 'data=&lt;base64&gt;&amp;s=&lt;sha1&gt;', where sha1 is the 40-digit lowercase hex SHA-1 of
    /// the fixed prefix plus that Base64 text.
    /// </summary>
    private string CreateRequestString(int withCoins)
    {
        string stringToSend = "cm=ss;did=";
        // Any store other than AMAZON_STORE sends no store field.
        if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.AMAZON_STORE)
            stringToSend = "app=HappyChef2Android;store=amazon;" + stringToSend;
        else 
            stringToSend = "app=HappyChef2Android;" + stringToSend;
        
        string odin = GetOdin1();
        string language = Singleton<TextHelper>.Instance().GetLanguage();
        stringToSend += odin + ";lang=" + language;

        if (withCoins > 0)
            stringToSend += ";spend=" + withCoins;

        // Encoding.ASCII replaces any non-ASCII character in the ID or language with '?'.
        byte[] bytes = Encoding.ASCII.GetBytes(stringToSend);
        string encodedtext = Convert.ToBase64String(bytes);
        string data = "data=" + encodedtext;

        //calculate sha1
        //sha1 code len = 40
        string stringToCalculate = "YOUR_SIGNING_SALT" + encodedtext;
        // The hash covers the Base64 text, not the plain text, so any change to the data field
        // changes the signature.
        byte[] bytes1 = Encoding.UTF8.GetBytes(stringToCalculate);

        byte[] sha1;

        SHA1 shaM = new SHA1CryptoServiceProvider();
        sha1 = shaM.ComputeHash(bytes1);

        // BitConverter yields upper-case byte pairs joined by '-'. Stripping the dashes and
        // lower-casing gives 40 hex digits for the 20-byte hash.
        string val = System.BitConverter.ToString(sha1);
        val = val.Replace("-", string.Empty);
        string resultsha1 = val.ToLower();
        string toSignRequest = data + "&s=" + resultsha1;
        return toSignRequest;
    }

    /// <summary>
    /// Posts the already form-shaped string as raw ASCII bytes with a form content type; passing a
    /// body makes WWW send a POST.
    /// </summary>
    private WWW CreateRequest(string requestString)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(requestString);
        Hashtable headerHashtable = new Hashtable();
        headerHashtable["Content-Type"] = "application/x-www-form-urlencoded";

        WWW www = new WWW(m_urlServer, bytes, headerHashtable);
        return www;
    }

    private IEnumerator WaitForRespond(WWW www)
    {
        yield return www;
        // A transport error only clears the in-progress flag, so m_hasBanner stays false until a
        // later fetch succeeds.
        if (www.error == null)
            FetchRespond(www.text);
        else
            m_proccessingBanner = false;

    }
    #endregion

    #region inner
    /// <summary>
    /// Key and value text cut from inclusive index ranges of the source, with every double quote
    /// removed. Example: in "Points":"15", key range 0..7 and value range 9..12 give key Points and
    /// value 15.
    /// </summary>
    class ParamPair
    {
        public string m_key;
        public string m_value;
        public ParamPair(int keystart, int keyend, int valuestart, int valueend, string source)
        {
            m_key = source.Substring(keystart, keyend - keystart + 1);
            m_key = m_key.Replace("\"", string.Empty);
            m_value = source.Substring(valuestart, valueend - valuestart + 1);
            m_value = m_value.Replace("\"", string.Empty);
        }
    }
    #endregion

    /// <summary>
    /// Needs FeatureImage, FeatureLink and FeatureText, and backslashes are stripped from the two
    /// URLs. If any of the three is missing or empty, the banner is cleared and processing ends.
    /// </summary>
    private IEnumerator FetchBanner(List<ParamPair> paramslist)
    {
        string imagelink = string.Empty;
        string link = string.Empty;
        string text = string.Empty;
        foreach (var pair in paramslist)
        {
            if (pair.m_key == "FeatureImage")
                imagelink = pair.m_value.Replace("\\", string.Empty);
            else if (pair.m_key == "FeatureLink")
                link = pair.m_value.Replace("\\", string.Empty);
            else if (pair.m_key == "FeatureText")
                text = pair.m_value;
        }
        if (imagelink == string.Empty || link == string.Empty || text == string.Empty)
        {
            Debug.LogWarning("CrossPromoHelper::FetchBanner not enought params in respond");
            m_hasBanner = false;
            m_proccessingBanner = false;
            yield break;
        }

        // The file name is the text after the last '/'. With no slash, LastIndexOf gives -1 and
        // the whole link becomes the name.
        int impos = imagelink.LastIndexOf('/');

        string imagename = imagelink.Substring(impos + 1);
        string imagePath = m_pathImages + "/" + imagename;
        // Images are cached by file name only, so a name seen before is loaded from disk and never
        // downloaded again.
        if (!File.Exists(imagePath))
        {
            WWW image = new WWW(imagelink);
            yield return image;
            Texture2D texture = image.texture;
            // Both an error and a null texture count as failure; either one leaves m_bannerImage
            // null and clears both flags.
            if (!string.IsNullOrEmpty(image.error) || texture == null)
            {
                Debug.LogError("CrossPromoHelper::FetchBanner image load fail");
                m_bannerImage = null;
                m_hasBanner = false;
                m_proccessingBanner = false;
                yield break;
            }

            // The cached file is PNG whatever format was downloaded; LoadImage reads it back on a
            // later fetch.
            var bytes = texture.EncodeToPNG();
            File.WriteAllBytes(m_pathImages + "/" + imagename, bytes);

            m_bannerImage = texture;
            m_bannerLink = link;
            m_bannerText = text;
            m_hasBanner = true;
            m_proccessingBanner = false;
        }
        else
        {
            // Any exception while reading or decoding the cached file is logged and leaves no
            // banner.
            try
            {
                byte[] bytes = File.ReadAllBytes(imagePath);
                // LoadImage replaces the 1x1 size with the stored image's dimensions.
                Texture2D tex = new Texture2D(1, 1);
                tex.LoadImage(bytes);

                m_bannerImage =  tex;
                m_bannerLink = link;
                m_bannerText = text;
                m_hasBanner = true;
                m_proccessingBanner = false;
            }
            catch (Exception ex)
            {
                Debug.Log("CrossPromoHelper::FetchBanner error opening image:\n" + imagePath);
                Debug.Log(ex.Message);
                m_bannerImage = null;
                m_hasBanner = false;
                m_proccessingBanner = false;
            }
        }
            
    }

    /// <summary>
    /// Reads the first Points pair. Values that don't parse or fall outside 0..10,000,000 are
    /// rejected and zero is ignored. A valid value replaces any pending coins rather than adding to
    /// them.
    /// </summary>
    private IEnumerator FetchCoins(List<ParamPair> paramslist)
    {
        string points = string.Empty;
        foreach (var pair in paramslist)
        {
            if (pair.m_key == "Points")
            {
                points = pair.m_value;
                break;
            }
        }
        if (points == string.Empty)
        {
            Debug.LogWarning("CrossPromoHelper::FetchBanner no Points in respond");
            yield break;
        }

        int coins = -1;
        bool result = Int32.TryParse(points, out coins);
        if (!result || coins < 0 || coins > 10000000)
        {
            Debug.LogError("CrossPromoHelper::FetchBanner bad Points value: " + points);
            yield break;
        }
        if (coins == 0)
        {
            Debug.Log("CrossPromoHelper::FetchBanner Points value==Zero");
            yield break;
        }
        m_coins = coins;
        m_hasCoins = true;
        // A non-zero last digit marks a level unlock. Example: Points 25 unlocks a level, reports
        // 5 back and leaves 20 pending for the next menu change. Points 20 goes straight to
        // OnCheckCanShow.
        if (coins % 10 > 0)
            UnlockLevelForCoins(true);
        else
            OnCheckCanShow();
    }

    /// <summary>
    /// Consumes the last digit of m_coins as a level unlock: the ones digit of st_levels_free
    /// becomes 1 and the higher digits stay. Example: free 23 and coins 25 give free 21 and m_coins
    /// 20, and 5 is reported when sendAppr is true.
    /// </summary>
    private void UnlockLevelForCoins(bool sendAppr)
    {
        if (m_coins % 10 == 0)
            return;

        int free = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free];
        free = (free / 10) * 10 + 1;
        SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free] = free;
        // Saved immediately, independently of the pending coin payout.
        SingletonGameObject<Profile>.Instance().ProfStatistics().Save();

        int num = m_coins % 10;
        m_coins = (m_coins / 10) * 10;
        // With nothing left to pay, OnCheckCanShow has no coins to award.
        if (m_coins == 0)
            m_hasCoins = false;

        if (sendAppr)
            SendApprovePoints(num);

        // Retries on a timer until the thanks message can be shown.
        ShowThanksDownloading();
    }

    private void SendApprovePoints(int coins)
    {
        StartCoroutine(SendApprovePoints_Coroutine(coins));
    }

    /// <summary>
    /// Uses the normal signed request with spend set; a non-positive amount sends no spend field.
    /// </summary>
    private IEnumerator SendApprovePoints_Coroutine(int coins)
    {
        var requestString = this.CreateRequestString(coins);

        WWW www = this.CreateRequest(requestString);

        yield return www;
        if (www.error != null)
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    /// <summary>
    /// Parses the response into m_params, then always starts FetchCoins. FetchBanner starts only
    /// after CheckLevelAvailable has set m_needBanner; otherwise the in-progress state ends here.
    /// </summary>
    private void FetchRespond(string respond)
    {
        if (respond == null)
        {
            Debug.Log("CrossPromoHelper::FetchRespond : respond is null");
            m_proccessingBanner = false;
            return;
        }

        //decode unicode characters
        respond = Regex.Unescape(respond);
        m_respond = respond;

        m_params.Clear();
        int pos = -1;
        // A malformed body makes FindStart or FetchPair index past the end. The exception is
        // caught and pairs parsed so far are kept; pos then holds the start of the pair that
        // failed.
        try
        {
            var pairpos = pos;
            pairpos = FindStart();
            pos = pairpos;
            // FetchPair returns false after the closing '}', so each iteration reads exactly one
            // pair.
            while (FetchPair(ref pairpos))
                pos = pairpos;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            Debug.Log("Can't fetch respond, error at " + pos);
            Debug.Log(respond);
        }
        StartCoroutine(FetchCoins(m_params));
        if (m_needBanner)
            StartCoroutine(FetchBanner(m_params));
        else
            m_proccessingBanner = false;
    }

    /// <summary>
    /// Returns the index just after the first '{'; any text before it is skipped.
    /// </summary>
    private int FindStart()
    {
        int pos = 0;
        while (m_respond[pos] != '{')
            ++pos;

        ++pos;
        return pos;
    }

    /// <summary>
    /// Scans one pair of a flat object from pos and records inclusive key and value ranges. The
    /// first two quotes bound the key, and the first ':' after them starts the value. A ',' outside
    /// a quoted value ends the pair with more to come; '}' ends it as the last pair.
    /// </summary>
    private bool FetchPair(ref int pos)
    {
        int i = pos;
        bool over = false;
        bool morepairs = true;
        bool firstkeys = true;
        bool processingData = false;
        bool processingValueString = false;
        int keystart = 0;
        int keyend = 0;
        int valuestart = 0;
        int valueend = 0;
        int quotes = 0;
        while (!over)
        {
            char ch = m_respond[i];
            switch (ch)
            {
                case '\"':
                    {
                        ++quotes;
                        if (firstkeys)
                        {
                            if (quotes == 1)
                                keystart = i;
                            else if (quotes == 2)
                            {
                                keyend = i;
                                firstkeys = false;
                            }
                        }
                        if (processingData && processingValueString && quotes == 2)
                            processingValueString = false;
                        break;
                    }
                case ':':
                    {
                        if (!firstkeys && !processingData)
                        {
                            processingData = true;
                            valuestart = i + 1;

                            // When the value opens with a quote, the count restarts. The value's
                            // own closing quote (count 2) then ends string mode, and commas inside
                            // the string are ignored.
                            if (m_respond[valuestart] == '\"')
                            {
                                processingValueString = true;
                                quotes = 0;
                            }
                        }
                        break;
                    }
                case ',':
                    if (!firstkeys && processingData)
                    {
                        if (!processingValueString)
                        {
                            processingData = false;

                            // Ranges are inclusive, so the value ends just before the delimiter;
                            // surrounding quotes stay in the range and ParamPair strips them.
                            valueend = i - 1;
                            over = true;
                            morepairs = true;
                        }
                    }
                    else
                        Debug.LogWarning("CrossPromoHelper::FetchPair ',' error at" + i + "\n\n" + m_respond);
                    break;
                case '}':
                    if (!firstkeys && processingData)
                    {
                        processingData = false;
                        valueend = i - 1;
                    }
                    else
                        Debug.LogWarning("CrossPromoHelper::FetchPair '}' error at" + i + "\n\n" + m_respond);

                    over = true;
                    morepairs = false;
                    break;
            }
            ++i;
        }

        // The pair is built only after the loop, so an exception while scanning adds nothing for
        // this pair.
        ParamPair pair = new ParamPair(keystart, keyend, valuestart, valueend, m_respond);
        m_params.Add(pair);

        // pos moves past the delimiter, ready for the next call.
        pos = i;
        return morepairs;
    }

    /// <summary>
    /// Returns the bytes of the first interface whose physical address is non-empty, or null when
    /// none has one.
    /// </summary>
    byte[] GetMacAddress()
    {
        var netifaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in netifaces)
        {
            var macaddress = ni.GetPhysicalAddress();
            if (macaddress.ToString() != string.Empty)
            {
                return macaddress.GetAddressBytes();
            }

        }

        return null;
    }

    void GetID()
    {
    }

    void Update()
    {
        if (!m_active)
            return;
    }


    /// <summary>
    /// Sets pending coins directly and unlocks a level when the last digit is non-zero, without
    /// reporting that spend. A multiple of ten is left pending for OnCheckCanShow, which does
    /// report it.
    /// </summary>
    public void SendCoins(int coins)
    {
        m_coins = coins;
        m_hasCoins = true;
        UnlockLevelForCoins(false);
    }

    public void ShowBanner()
    {
        // Only a fully loaded banner is shown, never one mid-fetch.
        if (!m_proccessingBanner && m_hasBanner)
            SingletonGameObject<SystemMessageManager>.Instance().ShowBanner(m_bannerImage, m_bannerText, m_bannerLink);
    }


    /// <summary>
    /// Returns true when the current level may be played; otherwise it shows a buy prompt and
    /// returns false. The trio prompt also sets m_needBanner and starts a fetch, and
    /// CheckLevelAvailableHandle deals with the choice later.
    /// </summary>
    public bool CheckLevelAvailable()
    {
        if (SingletonGameObject<Profile>.Instance().IsFullGame())
            return true;

        if (m_waitingForBanner)
            return false;

        int level = SingletonGameObject<MainManager>.Instance().GetCurrentLevel();
        int location = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        // Decimal digits of this value record grants: UnlockLevelForCoins sets the ones digit and
        // HandleSubscription sets the tens digit.
        int freelevels = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free];

        // go back from spaceship
        if (location == 0)
        {
            // In location 0, any grant or a level below 14 is enough. In location 1 only level 0
            // passes, and only when the value is above 10.
            if (freelevels > 0 || level < 14)
                return true;
        }
        else if (location == 1)
        {
            if (freelevels > 10 && level == 0)
                return true;
        }

        bool canshow = SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                        Singleton<CutsceneManager>.Instance().IsActive() == false &&
                        Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE;
        if (!canshow)
            return false;

        // The trio prompt needs a connection and a value of at most 10; location 1 at exactly 10
        // gets the plain buy prompt. Example: location 0, level 14, free 0 shows the trio, while
        // free 11 would already have returned true above.
        bool ishow = true;
        ishow &= InternetConnection.Have();
        ishow &= freelevels < 11;
        if (location == 1 && freelevels == 10)
            ishow = false;

        if (ishow)
        {
            // Each OnSelected handler removes itself when called, so one prompt triggers it once.
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += CheckLevelAvailableHandle;
            SingletonGameObject<SystemMessageManager>.Instance().ShowBannerBuyFullTrio();
            m_needBanner = true;
            GetCrossPromo();
        }
        else
        {
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += BuyFullHandle;
            SingletonGameObject<SystemMessageManager>.Instance().ShowBannerBuyFull();
        }

        return false;
    }

    /// <summary>
    /// Option 1 buys the full game. Option 2 schedules HandleFreeLevel one second later and blocks
    /// CheckLevelAvailable until it runs.
    /// </summary>
    private void CheckLevelAvailableHandle(int selected)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= CheckLevelAvailableHandle;
        if (selected == 1)
            Schedule.Action(BuyFullGame, 0.01f);

        if (selected == 2)
        {
            SingletonGameObject<ScheduleHelper>.Instance().ScheduleAction(HandleFreeLevel, 1.0f);
            m_waitingForBanner = true;
        }
    }

    private void BuyFullGame()
    {        
        // The wait indicator is shown before the FULL_GAME purchase starts.
        SingletonGameObject<SystemMessageManager>.Instance().StartWait();
        Singleton<StoreManager>.Instance().BuyProduct((int)ProductIDs.FULL_GAME);
    }

    /// <summary>
    /// Prompts to buy the full game every two levels played since the last prompt or Init, except
    /// in location 1 or at level 14 and above in location 0. Example: baseline 3 and played 5 give
    /// count 2 and a prompt, and the baseline then becomes 5.
    /// </summary>
    public void OnCheckBuyFull()
    {
        bool ishow = SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                        Singleton<CutsceneManager>.Instance().IsActive() == false &&
                        Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE &&
                        SingletonGameObject<TutorialManager>.Instance().Active() == false;
        if (!ishow)
            return;

        bool needbuy = false;
        int count = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_played] - m_playedForFullGame;
        bool isfull = SingletonGameObject<Profile>.Instance().IsFullGame();
        
        if (count >= 2 && !isfull)
            needbuy = true;

        if (SingletonGameObject<MainManager>.Instance().GetCurrentLocation() == 1)
            needbuy = false;

        // go back from spaceship
        if (SingletonGameObject<MainManager>.Instance().GetCurrentLocation() == 0)
        {
            int level = SingletonGameObject<MainManager>.Instance().GetCurrentLevel();
            if (level >= 14)
                needbuy = false;
        }

        if (needbuy)
        {
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += BuyFullHandle;
            SingletonGameObject<SystemMessageManager>.Instance().ShowBannerBuyFull();
            m_playedForFullGame = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_played];
        }
    }

    private void BuyFullHandle(int selected)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= BuyFullHandle;
        if (selected == 1)
            Schedule.Action(BuyFullGame, 0.01f);
    }



    /// <summary>
    /// The first prompt comes once five levels are played. Later prompts need more than three quits
    /// since the last one, up to five prompts in all.
    /// </summary>
    public void OnCheckRateUs()
    {
        bool ishow = SingletonGameObject<Profile>.Instance().IsRated == false &&
                        SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                        Singleton<CutsceneManager>.Instance().IsActive() == false &&
                        Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE &&
                        SingletonGameObject<TutorialManager>.Instance().Active() == false;
        if (!ishow)
            return;

        bool needrate = false;
        int shows = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_rateus_shown];
        int quits = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_quits_after_rateus];
        int played = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_played];

        // more than five then never ask
        if (shows >= 5)
            return;

        if (shows == 0 && played >= 5)
            needrate = true;
        else if (shows > 0 && quits > 3)
            needrate = true;

        if (needrate)
        {
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += RateUsHandle;
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.rateUs);
            // The prompt is counted and quits are zeroed before saving, so the next prompt waits
            // for four new quits.
            SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_rateus_shown] = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_rateus_shown] + 1;
            SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_quits_after_rateus] = 0;
            SingletonGameObject<Profile>.Instance().ProfStatistics().Save();
        }
    }

    private void RateUsHandle(int selected)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= RateUsHandle;
        if (selected == 1)
        {
            // 10 is above the limit of 5 checked in OnCheckRateUs, so accepting ends all future
            // prompts.
            SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_rateus_shown] = 10; // prevent asking
            SingletonGameObject<Profile>.Instance().IsRated = true;
            // The reward is granted on accept, before the store listing for the current store
            // opens.
            SingletonGameObject<Profile>.Instance().Players().AddMoney(500);
            
            if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.AMAZON_STORE)
                Util.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.dortarex.happychef2&ref=mas_pm_Happy_Chef_2");
            else if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.GOOGLE_PLAY_BUILD)
                Util.OpenURL("https://play.google.com/store/apps/details?id=com.dortarex.happychef2");
            
            Schedule.Action(ShowThanksRateUs, 0.1f);            
        }
    }

    /// <summary>
    /// Opens the review page, then calls ResolutionHelper.UnSetTempWindowed one second later.
    /// </summary>
    private void OpenRateUsUrl()
    {
        Util.OpenURL("https://itunes.apple.com/us/app/happy-chef-2/idAPP_STORE_ID?ls=1&mt=12");
        Schedule.Action(ResolutionHelper.UnSetTempWindowed, 1.0f);
    }

     
    /// <summary>
    /// Runs one second after the free-level choice. With ones digit 0 and a loaded banner it shows
    /// the banner; otherwise, with tens digit 0, it offers a subscription. Example: free 10 with no
    /// banner shows nothing, because tens is 1. Free 11 shows neither.
    /// </summary>
    void HandleFreeLevel()
    {
        int free = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free];
        if ((free % 10) < 1 && !m_proccessingBanner && m_hasBanner)
        {
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += HandleBanner;
            SingletonGameObject<SystemMessageManager>.Instance().ShowBanner(m_bannerImage, m_bannerText, m_bannerLink);
        }
        else if (((free / 10) % 10) < 1)
        {
            SingletonGameObject<SystemMessageManager>.Instance().OnSelected += HandleSubscription;
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.subscribe);
        }

        // Cleared in every case, so CheckLevelAvailable works again.
        m_waitingForBanner = false;
    }

    private void HandleBanner(int choise)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= HandleBanner;
    }

    /// <summary>
    /// On accept, sets the tens digit of st_levels_free to 1 while keeping the hundreds and ones,
    /// then opens a pre-filled mail containing the device ID. Example: free 23 becomes 13, and free
    /// 105 becomes 115.
    /// </summary>
    private void HandleSubscription(int choise)
    {
        SingletonGameObject<SystemMessageManager>.Instance().OnSelected -= HandleSubscription;
        if (choise == 1)
        {
            // When offline, nothing is granted and only an error message is shown.
            if (!InternetConnection.Have())
            {
                SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.failedConection);
                return;
            }

            string odin = GetOdin1();
            int free = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free];
            SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free] = ((free / 100) * 100) + (free % 10) + 10;
            SingletonGameObject<Profile>.Instance().ProfStatistics().Save();
            string mailsubj = Util.Translate("msg_email_subject");
            string mailbody = Util.Translate("msg_email_body");
            // Replaces the {id} token in the translated body with the device ID, which may be
            // empty.
            mailbody = mailbody.Replace("{id}", odin);
            mailsubj = WWW.EscapeURL(mailsubj);
            mailbody = WWW.EscapeURL(mailbody);            
            string url = "mailto:subscribe@dortarex.com?subject=" + mailsubj + "&body=" + mailbody;
            // it's a Unity bug that doesn't recognize '+' when escaping url
            url = url.Replace("+", "%20");
            Application.OpenURL(url);
            // The thanks message retries every 5 seconds until it can be shown.
            Schedule.Action(ShowThanks, 0.4f);
        }
    }

    /// <summary>
    /// Grants the same tens-digit unlock and opens the same mail as HandleSubscription, then calls
    /// ResolutionHelper.UnSetTempWindowed after one second.
    /// </summary>
    private void OpenSubscriptionMac()
    {
        string odin = GetOdin1();
        int free = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free];
        SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_levels_free] = ((free / 100) * 100) + (free % 10) + 10;
        string mailsubj = Util.Translate("msg_email_subject");
        string mailbody = Util.Translate("msg_email_body");
        mailbody = mailbody.Replace("{id}", odin);
        mailsubj = WWW.EscapeURL(mailsubj);
        mailbody = WWW.EscapeURL(mailbody);
        string url = "mailto:subscribe@dortarex.com?&subject=" + mailsubj + "&body=" + mailbody;
        // it's a Unity bug that doesn't recognize '+' when escaping url
        url = url.Replace("+", "%20");
        Application.OpenURL(url);
        Schedule.Action(ResolutionHelper.UnSetTempWindowed, 1.0f);
    }

    /// <summary>
    /// Waits inside a live HUD that has no current panel. It also waits while any message, cutscene
    /// or tutorial is active or no store is set, retrying every 5 seconds without limit.
    /// </summary>
    private void ShowThanks()
    {
        bool insideplay = true;
        if (SingletonGameObject<HudManager>.IsAlive() && HudManager.Instance().GetCurrentPanel() == null)
            insideplay = false;

        bool canshow = insideplay;
        if (canshow)
        {
            canshow = SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                            Singleton<CutsceneManager>.Instance().IsActive() == false &&
                            Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE &&
                            SingletonGameObject<TutorialManager>.Instance().Active() == false;
        }

        if (!canshow)
        {
            Schedule.Action(ShowThanks, 5.0f);
        }
        else
        {
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.thanksSubscription);
        }
    }

    /// <summary>
    /// With a HUD alive it requires the HUD's play menu; outside a game it also requires the main
    /// or play front-end menu. Otherwise it retries every 4.5 seconds during a game and every 0.4
    /// seconds outside one.
    /// </summary>
    private void ShowThanksDownloading()
    {
        bool canshow = true;
        if (SingletonGameObject<HudManager>.IsAlive() && !HudManager.Instance().IsPlayMenu())
            canshow = false;

        if (canshow)
        {
            canshow = SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                            Singleton<CutsceneManager>.Instance().IsActive() == false &&
                            Singleton<StoreManager>.Instance().CurrentStore != StoreManager.Store.NONE &&
                            SingletonGameObject<TutorialManager>.Instance().Active() == false;
        }

        if (canshow && !SingletonGameObject<GameManager>.IsAlive() &&
            SingletonGameObject<FrontendManager>.Instance().CurrentMenu != FrontendManager.Menu.MainMenu &&
            SingletonGameObject<FrontendManager>.Instance().CurrentMenu != FrontendManager.Menu.PlayMenu)
            canshow = false;

        if (!canshow)
        {
            if (SingletonGameObject<GameManager>.IsAlive())
                Schedule.Action(ShowThanksDownloading, 4.5f);
            else
                Schedule.Action(ShowThanksDownloading, 0.4f);
        }
        else
        {
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.thanksDownloading);
        }
    }

    private void ShowThanksRateUs()
    {
        SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.thanksRateUs);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // A false pauseStatus means the app resumed, which triggers a fresh fetch.
        if (!pauseStatus)
            GetCrossPromo();
    }

    /// <summary>
    /// Shows the buy-upgrades hint once, the first time the loss chain exceeds 1, then sets the
    /// flag to 1 so later calls skip it.
    /// </summary>
    public static void OnCheckBuyUpgrades(int loseschain)
    {
        bool ishow = SingletonGameObject<SystemMessageManager>.Instance().IsActive() == false &&
                        Singleton<CutsceneManager>.Instance().IsActive() == false;
        
        if (!ishow)
            return;

        bool needbuy = false;
        int number = loseschain;
        int showed = SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_buy_upgrades];

        if (number > 1 && showed == 0)
            needbuy = true;

        
        if (needbuy)
        {
            SingletonGameObject<SystemMessageManager>.Instance().ShowMessage(SystemMessageManager.Type.buyUpgrades);
            SingletonGameObject<Profile>.Instance().ProfStatistics().GetStatistics()[Statistics.Key.st_buy_upgrades] = 1;
        }
    }
}
