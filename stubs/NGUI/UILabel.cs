// Stand-in for the NGUI UI library's UILabel: a widget showing a text.
public class UILabel : UIWidget
{
	public string text { get; set; } = string.Empty;
}
