/*
 * Draws an analog clock face with hour and minute hands inside a box given by two corner points,
 * using GDI+ on the supplied Graphics. GetStandardValues computes such a box as a square below a
 * date label, centered horizontally, and its four outputs match the box arguments of Draw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class AnalogClock
{
	public static void Draw(Graphics g, int hour, int minute, int x1, int y1, int x2, int y2, Color color, int fontSizeOrg, float prop)
	{
		// Integer division means a fontSizeOrg below 5 gives 0, and the Font constructor rejects a
		// size of 0.
		int fontSize = fontSizeOrg/5;
		
		int centerx = (x1+x2)/2;
		int centery = (y1+y2)/2;
		// The radius comes from the width alone, so for a box that is not square the circle is
		// sized by its width.
		int radius = (x2-x1)/2;
		
		// One pen, brush and font serve the whole face and are disposed at the end.
		Pen pen = new Pen(color, 5);
		SolidBrush brush = new SolidBrush(color);
		Font font = new Font("Arial", fontSize);
		g.DrawEllipse(pen, centerx - radius, centery - radius, 2*radius, 2*radius); // Rand	
		g.FillEllipse(brush, centerx - 5, centery - 5, 10, 10); // Mitte
		
		// Ticks, numerals and hands sit inside this inner radius, which shrinks as prop falls; for
		// radius 200 and prop 1 it is 180.
		int radiusXminuter = Convert.ToInt32(radius-(20/prop));
		
		for (int i=1; i<=60; i++)
		{
			// Angles run clockwise from twelve at 6 degrees per minute step. x adds the sine and y
			// subtracts the cosine because screen y grows downward.
			double rad = (i*6*Math.PI/180);
			int startx = centerx + Convert.ToInt32(Math.Sin(rad)*radiusXminuter);
			int starty = centery- Convert.ToInt32(Math.Cos(rad)*radiusXminuter);
			int stopx = centerx + Convert.ToInt32(Math.Sin(rad)*radiusXminuter/1.1);
			int stopy = centery- Convert.ToInt32(Math.Cos(rad)*radiusXminuter/1.1);

			if (i % 5 == 0 || i==0)
			{							
				g.DrawLine(pen, startx, starty, stopx, stopy);

				// Numerals come from i/5, so they run 1 through 12, with i=60 giving 12. They are
				// pulled inward by the tick length plus 20 px, and the final -20 shifts the
				// string's top-left corner.
				int hypoteneuse = (int)Math.Sqrt(Math.Pow(startx-stopx,2) + Math.Pow(starty-stopy,2))+20;

				startx = centerx + Convert.ToInt32(Math.Sin(rad)*(radiusXminuter-hypoteneuse))-20;
				starty = centery - Convert.ToInt32(Math.Cos(rad)*(radiusXminuter-hypoteneuse))-20;
				if (i/5==0 || i/5==6) startx += 4;
				g.DrawString( Convert.ToString(i/5), font, brush, startx, starty );

			}
			else
			{
				g.FillEllipse(brush, startx, starty, 5, 5);
			}

		}

		// Zeiger
		// (60 Min = 360 Grad)
		double radMinute = (360*minute)/60*Math.PI/180;
		// The hour hand advances with the minutes: at 3:30 it points at (3 + 0.5) * 30 = 105
		// degrees, and hour 15 gives the same angle through %12.
		double radHour = (360*(hour%12 + minute/60.0))/12.0*Math.PI/180.0;
		
		// The hour hand is half the inner radius long, and the minute hand is the full inner
		// radius.
		int radiusX2 = Convert.ToInt32(Math.Sin(radHour)*radiusXminuter/2.0);
		int radiusY2 = Convert.ToInt32(Math.Cos(radHour)*radiusXminuter/2.0);

		int startx2 = centerx + radiusX2;
		int starty2 = centery - radiusY2;

		int radiusX = Convert.ToInt32(Math.Sin(radMinute)*radiusXminuter);
		int radiusY = Convert.ToInt32(Math.Cos(radMinute)*radiusXminuter);

		g.DrawLine(pen, centerx, centery, centerx+radiusX, centery-radiusY);
		// The width changes after the minute hand is drawn, so the same pen draws a thicker hour
		// hand.
		pen.Width = 10;
		g.DrawLine(pen, centerx, centery, startx2, starty2);
		pen.Dispose();
		brush.Dispose();
		font.Dispose();

	}
	
	public static void GetStandardValues(Graphics g, Label labelDate, System.Drawing.Size ClientSize, float prop, out int x1, out int y1, out int x2, out int y2)
	{
		int sizey = (int)g.MeasureString(labelDate.Text, labelDate.Font).Height;
		int difftop = labelDate.Location.Y + sizey + 30;
		int half = Convert.ToInt32(ClientSize.Height/(2*prop));
		int xmiddle = ClientSize.Width/2;
		int ymiddle = difftop + half;
		x1 = xmiddle - half;
		y1 = ymiddle - half;
		x2 = xmiddle + half;
		y2 = ymiddle + half;
	
	}
}
