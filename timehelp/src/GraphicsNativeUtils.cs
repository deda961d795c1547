using System.Drawing;
using System.Windows.Forms;

public class GraphicsNativeUtils
{
	/// <summary>
	/// Draws an inverted frame on the screen; a second identical call erases it. The points are
	/// screen points: Preview is maximized without a border, so its client points are the same.
	/// </summary>
	public static void MyDrawReversibleFrame(Graphics g, int x, int y, int width, int height)
	{
		Rectangle rect = new Rectangle(x, y, width, height);
		// A frame dragged up or to the left has a negative size.
		if (width < 0)
		{
			rect.X += width;
			rect.Width = -width;
		}
		if (height < 0)
		{
			rect.Y += height;
			rect.Height = -height;
		}
		ControlPaint.DrawReversibleFrame(rect, Color.Black, FrameStyle.Dashed);
	}
}
