// Stand-in for the NGUI UI library's UISprite: a widget showing a sprite of an atlas, known by name.
public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}
