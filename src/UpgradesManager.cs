using System.Xml;
using UnityEngine;

/// <summary>
/// Upgrade costs and icons from Config/Upgrades, and purchases of location grades (money) and
/// kitchen upgrades (ladles). Grades live in Profile's ProfileUpgrades.
/// </summary>
public class UpgradesManager : SingletonGameObject<UpgradesManager>
{
    private const int sm_maxGrade = 3;

    // [location, item, grade - 1]: the price of reaching that grade.
    private int[,,] m_costs = new int[5, 8, sm_maxGrade];
    private string[,] m_iconNames = new string[5, 8];
    private string[] m_atlasImages = new string[5];
    private int[] m_kitchenCosts = new int[3];
    private string m_atlasXml;
    private float m_gradeTimeBonus;

    private TextureAtlas m_atlas;
    private int m_atlasLocation = -1;
    private SimpleImage[] m_icons = new SimpleImage[8];

    protected override void Init()
    {
        TextAsset config = Resources.Load("Config/Upgrades") as TextAsset;
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(config.text);

        XmlNode root = doc["Upgrades"];
        m_atlasXml = root.Attributes["icons"].Value;
        m_gradeTimeBonus = float.Parse(root.Attributes["gradeTimeBonus"].Value, System.Globalization.CultureInfo.InvariantCulture);

        int location = 0;
        int kitchen = 0;
        foreach (XmlNode node in root.ChildNodes)
        {
            if (node.Name == "Kitchen")
            {
                m_kitchenCosts[kitchen++] = int.Parse(node.Attributes["cost"].Value);
            }
            else if (node.Name == "Location")
            {
                m_atlasImages[location] = node.Attributes["image"].Value;

                int item = 0;
                foreach (XmlNode itemNode in node.ChildNodes)
                {
                    if (itemNode.Name != "Item")
                        continue;

                    m_iconNames[location, item] = itemNode.Attributes["icon"].Value;

                    // "100 200 400": the prices of grades 1, 2 and 3.
                    string[] costs = itemNode.Attributes["cost"].Value.Split(' ');
                    for (int grade = 0; grade < sm_maxGrade; grade++)
                    {
                        m_costs[location, item, grade] = int.Parse(costs[grade]);
                    }
                    item++;
                }
                location++;
            }
        }
    }

    public void Load()
    {
        SingletonGameObject<Profile>.Instance().Upgrades().Load();
    }

    public void Save()
    {
        SingletonGameObject<Profile>.Instance().Upgrades().Save();
    }

    /// <summary>
    /// Frees the icon atlas; the next LoadAtlas loads it again.
    /// </summary>
    public void Clean()
    {
        if (m_atlas != null)
        {
            m_atlas.Unload();
        }

        m_atlas = null;
        m_atlasLocation = -1;
        m_icons = new SimpleImage[8];
    }

    /// <summary>
    /// Seconds added to a customer's patience: gradeTimeBonus for each grade bought in the current
    /// location.
    /// </summary>
    public float GetTimeBonus()
    {
        int location = SingletonGameObject<MainManager>.Instance().GetCurrentLocation();
        int grades = 0;

        for (int i = 0; i < 8; i++)
        {
            grades += GetGrade(location, i);
        }

        return grades * m_gradeTimeBonus;
    }

    public int GetGrade(int location, int item)
    {
        return SingletonGameObject<Profile>.Instance().Upgrades().GetGrade(location, item);
    }

    public SimpleImage GetIcon(int location, int item)
    {
        LoadAtlas(location);

        return m_icons[item];
    }

    /// <summary>
    /// The price of the item's next grade.
    /// </summary>
    public int GetUpgradeCost(int location, int item)
    {
        return m_costs[location, item, GetGrade(location, item)];
    }

    /// <summary>
    /// The kitchen upgrade's price in ladles.
    /// </summary>
    public int GetUpgradeCost(int kitchenUpgrade)
    {
        return m_kitchenCosts[kitchenUpgrade];
    }

    /// <summary>
    /// Rebuilds the icons from the loaded atlas, sized for the current screen.
    /// </summary>
    public void ResetIcons()
    {
        if (m_atlas == null)
            return;

        for (int i = 0; i < m_icons.Length; i++)
        {
            m_icons[i] = new SimpleImage();
            m_icons[i].Init(m_atlas, m_iconNames[m_atlasLocation, i]);
        }
    }

    /// <summary>
    /// Loads the location's icon atlas in place of the one loaded before.
    /// </summary>
    public void LoadAtlas(int location)
    {
        if (location == m_atlasLocation)
            return;

        Clean();

        TextAsset xml = Resources.Load(m_atlasXml) as TextAsset;
        Texture2D image = Resources.Load(m_atlasImages[location]) as Texture2D;

        m_atlas = new TextureAtlas(xml, image);
        m_atlasLocation = location;

        ResetIcons();
    }

    /// <summary>
    /// Buys newGrade of the item when the money covers its price.
    /// </summary>
    public bool BuyLocationUpgrade(int location, int item, int newGrade)
    {
        ProfilePlayers players = SingletonGameObject<Profile>.Instance().Players();
        int cost = m_costs[location, item, newGrade - 1];

        if (players.GetMoney() < cost)
            return false;

        players.AddMoney(-cost);
        SingletonGameObject<Profile>.Instance().Upgrades().SetGrade(location, item, newGrade);

        return true;
    }

    public bool GetKitchenUpgrade(int index)
    {
        return SingletonGameObject<Profile>.Instance().Upgrades().GetKitchenUpgrade(index);
    }

    /// <summary>
    /// Buys the kitchen upgrade when the ladles cover its price.
    /// </summary>
    public bool SetKitchenUpgrade(int index)
    {
        ProfilePlayers players = SingletonGameObject<Profile>.Instance().Players();

        if (players.GetScoops() < m_kitchenCosts[index])
            return false;

        players.AddScoops(-m_kitchenCosts[index]);
        SingletonGameObject<Profile>.Instance().Upgrades().SetKitchenUpgrade(index, true);

        return true;
    }

    /// <summary>
    /// True once any item of any location has a grade.
    /// </summary>
    public bool IsHaveAnyGrade()
    {
        for (int location = 0; location < 5; location++)
        {
            for (int item = 0; item < 8; item++)
            {
                if (GetGrade(location, item) > 0)
                    return true;
            }
        }

        return false;
    }
}
