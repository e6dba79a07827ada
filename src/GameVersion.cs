/*
 * Holds the build's version numbers and build-type flags and formats them into version strings.
 * Game keeps one static instance and reads the flags and strings from it. The genuine tag is
 * currently always "*" because getCanCheckGenuine returns false.
 */
using System;
using UnityEngine;


/// <summary>
/// Calculates our various version strings to be displayed in the game
/// </summary>
public class GameVersion
{
	public bool m_devBuild = false;
	private int m_major = 1;
	private int m_minor = 8;
	private int m_build = 157;
	private int m_changelist = 276372;
    public bool m_isLiteVersion = true;
    public bool m_isAmazonBuild = false;
    public bool m_isDreamSkyBuild = true;


	public GameVersion()
	{
	}

	public string getVersion()
	{
		// With the shown values this yields "1.8.157.276372.*", since getGenuineTag falls through
		// to "*".
		return String.Format("{0}.{1}.{2}.{3}.{4}", m_major, m_minor, m_build, m_changelist, getGenuineTag());
	}

	public string getVersionNoCheck()
	{
		return String.Format("{0}.{1}.{2}.{3}", m_major, m_minor, m_build, m_changelist);
	}

	public string getVersionExternal()
	{
		// Short form with major and minor only, for example "1.8".
		return String.Format("{0}.{1}", m_major, m_minor);
	}

	public string getBundleIdentifer()
	{
		return BundleIdentifier.Id;
	}

	public string getBundleVersion()
	{
		return BundleIdentifier.Version;
	}

	public string getGenuineTag()
	{
		if (getCanCheckGenuine())
		{    
            return getGenuine() ? "+" : "-"; //'+' for genuine version, '-' for non-genuine version, '*' where there's no check.
		}
        else
        {
            return "*";
        }
	}

    public bool getCanCheckGenuine()
    {
        return false;
    }

	public bool getGenuine()
	{
        return true;
	}
}
