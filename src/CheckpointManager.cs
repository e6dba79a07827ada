/// <summary>
/// A level's checkpoints; the level content is not in this project.
/// </summary>
public class CheckpointManager
{
}
