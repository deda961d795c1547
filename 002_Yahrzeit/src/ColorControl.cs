using System.Windows.Forms;
using System.Drawing;

public class ColorControl : Control {
	private Color color = Color.Empty;
	public Color Color {
		get {
			return color;
		}
		set {
			color = value;
			// Repaints at once so the new color shows immediately.
			Refresh();
		}
	}
	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		e.Graphics.FillRectangle(new SolidBrush(color), new Rectangle(0, 0, Width, Height));
	}
}
