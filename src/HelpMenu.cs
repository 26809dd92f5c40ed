/*
 * Shows paged help. Init unpacks each help_screen_N.png from the application archive into the
 * temporary cache once, then loads the cached files as textures. Show turns the fractional layouts
 * in m_positions into one HelpScreenItem per page with translated texts, and Tick and Draw move
 * through the pages with arrow buttons. Show must run before Draw or Tick, because it creates the
 * item list that Hide clears when the back button leaves. Pages take images in order, one or two
 * each.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HelpMenu : FrontendPanel
{
    [SerializeField]
    private DynamicButton m_backButton;
    [SerializeField]
    private DynamicButton m_arrowDown;
    [SerializeField]
    private DynamicButton m_arrowUp;
    [SerializeField]
    private ScrollList m_list;
    [SerializeField]
    private Label m_descLabel;
    [SerializeField]
    private Label m_nameLabel;
    [SerializeField]
    private HelpScreenItem.HelpItemPositions[] m_positions;
    /// <summary>
    /// Number of help_screen_N.png files to load; it should equal the total number of images the
    /// pages consume in Show.
    /// </summary>
    [SerializeField]
    private int m_tipsCount;
    private List<IScrollListItem> m_scrollItems;
    private List<Texture2D> m_images;

    public override void Init(TextureAtlas atlas)
    {
        base.Init(atlas);

        AudioSource effectSource = SingletonGameObject<FrontendManager>.Instance().GetFrontendEffectSource();
        m_backButton.Init(atlas, effectSource);
        // The list is sized to the number of pages, one per m_positions entry.
        m_list.Init(m_positions.Length, atlas);
        
        m_descLabel.Init();
        m_nameLabel.Init();
        
        m_arrowDown.Init(atlas, effectSource);
        m_arrowDown.SetType(true);
        m_arrowUp.Init(atlas, effectSource);
        m_arrowUp.SetType(true);
        
        m_images = new List<Texture2D>(m_tipsCount);
        for (int i = 0; i < m_tipsCount; ++i)
        {
            byte[] bytes = null;

            string fileName = "help_screen_" + i;
            string filePath = Application.temporaryCachePath + "/";

            string unpackPath = Application.dataPath;

            // The archive is only read when no cached copy exists, so later runs load straight
            // from the cache.
            if (!File.Exists(filePath + fileName + ".png"))
            {
                WWW www = new WWW("jar:file://" + unpackPath + "!/assets/HelpScreens/" + fileName + ".png");
                // Blocks the main thread until the read finishes; an error is only logged, and the
                // returned bytes are still written.
                while (!www.isDone) { }
                if (www.error != null) Debug.Log("HelpMenu::Init file not found: " + www.url);
                File.WriteAllBytes(filePath + fileName + ".png", www.bytes);
            }

            unpackPath = filePath + fileName;

            FileStream fs = null;
            if (File.Exists(unpackPath + ".png"))
            {
                fs = File.OpenRead(unpackPath + ".png");
            }
            else
            {
                Debug.LogError("IO: not found " + unpackPath + ".png");
                // Returning here stops loading the remaining images, so m_images holds only those
                // read so far.
                return;
            }

            bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);

            // When LoadImage succeeds, the 4x4 size is replaced by the decoded PNG's own size.
            Texture2D image = new Texture2D(4, 4);
            image.LoadImage(bytes);

            fs.Close();

            m_images.Add(image);
        }
    }

    public void DeInit()
    {
        // Only empties the list; the textures themselves are not destroyed here.
        m_images.Clear();
    }

    public override void Show()
    {
        m_scrollItems = new List<IScrollListItem>(m_positions.Length);

        int index = 0;
        
        // Layout values are fractions of the list frame; e.g. x = 0.25 in an 800-pixel-wide frame
        // becomes 200 pixels, and height = 0.5 in a 600-pixel-high frame becomes 300.
        Vector2 frameSize = new Vector2(m_list.GetFrame().width, m_list.GetFrame().height);
        for (int i = 0; i < m_positions.Length; ++i)
        {
            HelpScreenItem item = null;
            HelpScreenItem.HelpItemPositions correctedPositions = new HelpScreenItem.HelpItemPositions();
            
            correctedPositions.m_imagePosition1.x = m_positions[i].m_imagePosition1.x * frameSize.x;
            correctedPositions.m_imagePosition1.y = m_positions[i].m_imagePosition1.y * frameSize.y;
            correctedPositions.m_imagePosition1.width = m_positions[i].m_imagePosition1.width * frameSize.x;
            correctedPositions.m_imagePosition1.height = m_positions[i].m_imagePosition1.height * frameSize.y;
            
            correctedPositions.m_namePos1.x = m_positions[i].m_namePos1.x * frameSize.x;
            correctedPositions.m_namePos1.y = m_positions[i].m_namePos1.y * frameSize.y;
            correctedPositions.m_namePos1.width = m_positions[i].m_namePos1.width * frameSize.x;
            correctedPositions.m_namePos1.height = m_positions[i].m_namePos1.height * frameSize.y;
            
            correctedPositions.m_descPos1.x = m_positions[i].m_descPos1.x * frameSize.x;
            correctedPositions.m_descPos1.y = m_positions[i].m_descPos1.y * frameSize.y;
            correctedPositions.m_descPos1.width = m_positions[i].m_descPos1.width * frameSize.x;
            correctedPositions.m_descPos1.height = m_positions[i].m_descPos1.height * frameSize.y;
            
            correctedPositions.m_imagePosition2.x = m_positions[i].m_imagePosition2.x * frameSize.x;
            correctedPositions.m_imagePosition2.y = m_positions[i].m_imagePosition2.y * frameSize.y;
            correctedPositions.m_imagePosition2.width = m_positions[i].m_imagePosition2.width * frameSize.x;
            correctedPositions.m_imagePosition2.height = m_positions[i].m_imagePosition2.height * frameSize.y;
            
            correctedPositions.m_namePos2.x = m_positions[i].m_namePos2.x * frameSize.x;
            correctedPositions.m_namePos2.y = m_positions[i].m_namePos2.y * frameSize.y;
            correctedPositions.m_namePos2.width = m_positions[i].m_namePos2.width * frameSize.x;
            correctedPositions.m_namePos2.height = m_positions[i].m_namePos2.height * frameSize.y;
            
            correctedPositions.m_descPos2.x = m_positions[i].m_descPos2.x * frameSize.x;
            correctedPositions.m_descPos2.y = m_positions[i].m_descPos2.y * frameSize.y;
            correctedPositions.m_descPos2.width = m_positions[i].m_descPos2.width * frameSize.x;
            correctedPositions.m_descPos2.height = m_positions[i].m_descPos2.height * frameSize.y;
            
            if (i == m_positions.Length - 1)
            {
                // On the last page the second description moves right by 80% of its scaled x; e.g.
                // 200 becomes 360.
                correctedPositions.m_descPos2.x *= 1.8f;
            }

            // A zero-width second image slot marks a one-image page. Otherwise two images are
            // taken, lower index first, because C# evaluates arguments left to right.
            if (m_positions[i].m_imagePosition2.width == 0)
            {
                item = new HelpScreenItem(m_descLabel, m_nameLabel, m_images[index++], null, correctedPositions);
            }
            else
            {
                item = new HelpScreenItem(m_descLabel, m_nameLabel, m_images[index++], m_images[index++], correctedPositions);
            }

            // Keys follow hlp_name_<page>_<slot> and hlp_desc_<page>_<slot>, with slots 1 and 2.
            string name1 = Util.Translate("hlp_name_" + i + "_" + 1);
            string name2 = Util.Translate("hlp_name_" + i + "_" + 2);

            string desc1 = Util.Translate("hlp_desc_" + i + "_" + 1);
            string desc2 = Util.Translate("hlp_desc_" + i + "_" + 2);

            // The last page's second slot shows the developer id label and the CrossPromoHelper
            // value, or nothing when no store is set.
            if (i == m_positions.Length - 1)
            {
                if (Singleton<StoreManager>.Instance().CurrentStore == StoreManager.Store.NONE)
                {
                    name2 = string.Empty;
                    desc2 = string.Empty;
                }
                else
                {
                    name2 = Util.Translate("dev_id");
                    desc2 = SingletonGameObject<CrossPromoHelper>.Instance().GetOdin1();
                }
            }

            // A translation result that still contains the key pattern is treated as having no
            // text and is shown empty.
            if (name1.Contains("_name_")) name1 = string.Empty;
            if (name2.Contains("_name_")) name2 = string.Empty;
            if (desc1.Contains("_desc_")) desc1 = string.Empty;
            if (desc2.Contains("_desc_")) desc2 = string.Empty;

            item.SetText(desc1, desc2, name1, name2);

            m_scrollItems.Add(item);
        }

        m_backButton.SetState(false);
    }

    /// <summary>
    /// Drops the built pages; Show rebuilds them on the next visit.
    /// </summary>
    private void Hide()
    {
        m_scrollItems.Clear();
    }

    public override void Draw()
    {
        base.Draw();
        m_backButton.Draw();
        m_list.Draw(m_scrollItems);
        // Arrows are hidden at the ends of the list, matching the checks in Tick.
        if (!m_list.IsTheFirst())
        {
            m_arrowUp.Draw();
        }

        if (!m_list.IsTheLast())
        {
            m_arrowDown.Draw();
        }
    }

    public override FrontendManager.Action Tick(float delta)
    {
        m_list.Tick(delta);

        // Each arrow reacts only when the list is not already at that end, and moves the current
        // item by one.
        if (!m_list.IsTheFirst())
        {
            if (m_arrowUp.Tick(delta))
            {
                m_list.SetCurItem(m_list.GetCurItem() - 1);
            }
        }

        if (!m_list.IsTheLast())
        {
            if (m_arrowDown.Tick(delta))
            {
                m_list.SetCurItem(m_list.GetCurItem() + 1);
            }
        }

        if (m_backButton.Tick(delta))
        {
            Hide();

            // Returns to the pause menu when the screen was opened from a paused game or during
            // the tutorial, otherwise to the main menu.
            if (SingletonGameObject<MainManager>.Instance().IsPause() || SingletonGameObject<TutorialManager>.Instance().Active())
            {
                return FrontendManager.Action.Pause;
            }
            else
            {
                return FrontendManager.Action.MainMenu;
            }
        }

        return FrontendManager.Action.Default;
    }
}
