/// <summary>
/// Breakable glass in a level; the level content is not in this project.
/// </summary>
public class GlassManager
{
	public void PlayerDied()
	{
	}

	public void CheckpointReached()
	{
	}
}
