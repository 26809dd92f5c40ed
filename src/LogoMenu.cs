/*
 * Shows a sequence of logo images one after another, fading each in and out, then hands control to
 * the main menu. Start touches several singletons so they are created early. It then copies up to
 * five logo PNGs out of the application archive into the temporary cache and builds a centred
 * SimpleImage for each cached file. Update moves one timer per screen through appear, show and
 * hide phases and computes the opacity that OnGUI draws with; a tap can skip to the hide phase.
 * Images are initialised on the second frame, and drawing starts only after that.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LogoMenu : MonoBehaviour
{
    private List<SimpleImage> m_screens;
    private Vector2 m_pos;
    private Vector2 m_size;
    [SerializeField]
    private float m_appearTime;
    [SerializeField]
    private float m_hideTime;
    [SerializeField]
    private float m_showTime;
    [SerializeField]
    private float m_minShowTime;

    private float m_curOpacity = 0.0f;
    private float m_curTime = 0.0f;
    private int m_curScreen = 0;

    private int m_frame = 0;

    private bool m_enabled = true;

    private void Start()
    {
        m_enabled = true;

        MinimizePlugin.Init();

        SingletonGameObject<Profile>.Instance();
        Singleton<StoreManager>.Instance();
        SingletonGameObject<MainManager>.Instance();

        string url = Application.dataPath;
        int n = 0;

        string puth = Application.temporaryCachePath+"/";

        // Indices must be contiguous: the loop stops at the first logo it cannot fetch, and n
        // counts only the ones before it, so logo_3 is not shown if logo_2 fails.
        for (int i = 0; i < 5; i++)
        {
            if (!File.Exists(puth + "logo_" + i + ".png"))
            {
                // The jar URL reads from the assets folder inside the archive at
                // Application.dataPath; the empty loop blocks the frame until the request
                // finishes.
                WWW w = new WWW("jar:file://" + url + "!/assets/Logos/logo_" + i + ".png");
                while (!w.isDone) { }
                if (!string.IsNullOrEmpty(w.error))
                {
                    break;
                }
                else
                {
                    n++;
                    File.WriteAllBytes(puth + "logo_" + i + ".png", w.bytes);
                }
            }
            else
            {
                n++;
            }
        }

        url = Application.temporaryCachePath+"/logo_";

        m_screens = new List<SimpleImage>(n);
        for (int i = 0; i < n; i++)
        {
            FileStream stream = null;
            // A .jpg with the same index is opened when no .png is cached.
            if (File.Exists(url + i + ".png"))
            {
                stream = File.OpenRead(url + i + ".png");
            }
            else
            {
                stream = File.OpenRead(url + i + ".jpg");
            }
            byte[] file = new byte[stream.Length];

            stream.Read(file, 0, file.Length);

            // LoadImage replaces the 4x4 starting size with the file's real dimensions.
            Texture2D tex = new Texture2D(4, 4);
            tex.LoadImage(file);

            // Size is a fraction of the default resolution, and the position centres the image;
            // e.g. a 512-wide image at a default width of 1024 is 0.5 wide at x 0.25.
            m_size.x = tex.width / Util.GetDefaultRes().x;
            m_size.y = tex.height / Util.GetDefaultRes().y;
            m_pos.x = (1.0f - m_size.x) / 2.0f;
            m_pos.y = (1.0f - m_size.y) / 2.0f;
            SimpleImage logo = new SimpleImage(tex, m_pos, m_size);
            m_screens.Add(logo);

            stream.Close();
        }

        Singleton<TextHelper>.Instance().GetLanguage();
        SingletonGameObject<InternetChecker>.Instance();
    }

    private void Init()
    {
        foreach (SimpleImage i in m_screens)
        {
            i.Init();
        }
    }

    private void Update()
    {
        if (m_frame == 1)
        {
            Init();
        }

        m_frame++;

        m_curTime += Time.deltaTime;

        float sumTime = m_appearTime + m_showTime + m_hideTime;

        // Holding the button after m_minShowTime but before the hide phase jumps the timer to the
        // start of hiding, so a fade-out still plays.
        if (Input.GetMouseButton(0) &&
            m_curTime >= m_minShowTime &&
            m_curTime < (m_appearTime + m_showTime))
        {
            m_curTime = (m_appearTime + m_showTime);
        }
        else if (m_curTime > (sumTime))
        {
            m_curScreen += 1;
            m_curTime = 0;

            // After the last screen, drawing is switched off and the list is dropped; OnGUI checks
            // m_enabled first, so it does not read the null list.
            if (m_curScreen >= m_screens.Count)
            {
                m_enabled = false;

                m_screens = null;
                Resources.UnloadUnusedAssets();

                SingletonGameObject<MainManager>.Instance().LoadMenu();
            }
        }

        if (m_curTime > m_appearTime + m_showTime)
        {
            // Example with appear 0.5, show 2 and hide 0.5: at 2.75 s the opacity is (3 − 2.75) /
            // 0.5 = 0.5, and at 0.25 s it is 0.25 / 0.5 = 0.5. During the show phase the last
            // computed value is kept.
            m_curOpacity = (sumTime - m_curTime) / m_hideTime;
        }
        else if (m_curTime <= m_appearTime)
        {
            m_curOpacity = m_curTime / m_appearTime;
        }
    }

    private void OnGUI()
    {
        // Waits until after frame 1, so images are drawn only once Init has run.
        if (m_frame > 1 && m_enabled)
        {
            GUI.depth = 11;
            if (m_curScreen < m_screens.Count)
            {
                m_screens[m_curScreen].Draw(m_curOpacity);
            }
        }
    }
}
