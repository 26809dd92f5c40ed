// Stand-in for the Amazon GameCircle plugin's achievement record (AGSAchievement).
public class AGSAchievement
{
    public string id;
}
