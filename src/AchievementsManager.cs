/// <summary>
/// The player's achievements; no achievement service is in this project.
/// </summary>
public class AchievementsManager
{
	public void Init()
	{
	}
}
