// An achievement: texts, icon, goal and progress; it registers itself with MissionMaster.
public class AchievementVO
{
    public string title;
    public string description;
    public string id;
    public string icon;
    public int goal;
    public int progress;

    public AchievementVO(string title, string description, string id, string icon, int goal)
    {
        this.title = title;
        this.description = description;
        this.id = id;
        this.icon = icon;
        this.goal = goal;
        MissionMaster.add(this);
    }
}
