using UnityEngine;

/// <summary>
/// The loading text on the Game object, shown while a level loads.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public enum State
	{
		Hidden,
		Visible
	};

	public SpriteText m_text;

	public void SetState( State destState )
	{
		m_text.Hide( destState == State.Hidden );
	}
}
