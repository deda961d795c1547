/*
 * A control that fills its whole area with one colour and repaints as soon as Color is assigned.
 */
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
			Refresh();
		}
	}
	protected override void OnPaint(PaintEventArgs e) {
		base.OnPaint(e);
		using (SolidBrush brush = new SolidBrush(color))
			e.Graphics.FillRectangle(brush, new Rectangle(0, 0, Width, Height));
	}
}
