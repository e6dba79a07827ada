/// <summary>
/// The device's performance level, which Game reads to tune settings when it starts a level load.
/// </summary>
public class PerformanceManager
{
	public enum ePerformanceLevel
	{
		kLow,
		kMedium,
		kHigh
	}

	private static PerformanceManager m_instance;

	public ePerformanceLevel m_performanceLevel = ePerformanceLevel.kHigh;

	public static PerformanceManager Instance
	{
		get
		{
			if (null == m_instance)
			{
				m_instance = new PerformanceManager();
			}
			return m_instance;
		}
	}

	public ePerformanceLevel PerformanceLevel
	{
		get
		{
			return m_performanceLevel;
		}
	}
}
