using UnityEngine;

/// <summary>
/// Small helpers for tinting and sizing EZ GUI sprites and texts.
/// </summary>
public static class UIUtils
{
	/// <summary>
	/// Keeps the colour and sets only its alpha.
	/// </summary>
	public static void SetAlpha( SpriteRoot sprite, float alpha )
	{
		Color color = sprite.color;
		color.a = alpha;
		sprite.SetColor( color );
	}

	public static void SetAlpha( SpriteText text, float alpha )
	{
		Color color = text.color;
		color.a = alpha;
		text.SetColor( color );
	}

	public static void SetColor( SpriteRoot sprite, Color color )
	{
		sprite.SetColor( color );
	}

	public static void SetSize( SpriteRoot sprite, float width, float height )
	{
		sprite.SetSize( width, height );
	}
}
