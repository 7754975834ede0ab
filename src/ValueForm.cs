/*
 * Shows a text in a single borderless, topmost popup in the bottom-right corner and hides it by
 * timer once WaitTime seconds have passed. The label, timer and form are static and are created on
 * first use. Later calls reuse them and push the deadline forward. A click on the label ends the
 * wait early. On the next tick, a left click shows the main window and a right click opens mode
 * selection. Every change to the deadline and the clicked button happens under a lock on the
 * timer.
 */
using System;

// Форма-сообщение, появляющаяся и скрывающаяся по таймеру

using System.Drawing;
using System.Windows.Forms;

// щелчок левой или правой кнопкой мыши по тексту выбирает дальнейшее действие
class ValueForm : Form
{
	internal static Label label;
	internal static Timer timer;
	private static MouseButtons button = MouseButtons.None;
	private static ValueForm form;

	public static void ShowValue(string text)
	{
		if (Common.IsEmpty(text)) return;

		var frm = form;
		var tmr = timer;

		if (frm == null)
		{
			// The label has to exist before the form, because the constructor attaches it.
			label = new Label();
			timer = tmr = new Timer();
			form = frm = new ValueForm();

			tmr.Tick += Timer_Tick;
			// The timer ticks every 500 ms, so hiding comes up to half a second after the
			// deadline.
			tmr.Interval = 500;
		}

		lock(tmr)
		{
			time = DateTime.Now + TimeSpan.FromSeconds((double)WaitTime);
			label.Text = text;
			frm.SetFormSize();
			frm.Visible = true;
			tmr.Start();
		}
	}
	private static void Timer_Tick(object sender, EventArgs ea)
	{
		lock(timer)
		{
			if (form.Visible && DateTime.Now > time)
			{
				timer.Stop();
				form.Visible = false;

				// Resetting to MaxValue keeps later ticks idle until ShowValue sets a new
				// deadline.
				time = DateTime.MaxValue;
				var main = MainForm.TheForm;

				if (button == MouseButtons.Left) main.ShowWindow(true);
				if (button == MouseButtons.Right) main.SelectForMode(false, false, false);
				button = MouseButtons.None;
			}
		}
	}

	public static int WaitTime = 3;
	public static double MOpacity = 0.9;
	public static Color

		ColorText = Color.Black,
		ColorLine = Color.DimGray,
		ColorBack = Color.WhiteSmoke;
	public static Font TextFont = new Font("Arial", 10f);

	private static DateTime time = DateTime.MaxValue;
	private ValueForm()
	{
		Label l = label;
		l.Parent = this;
		l.Font = TextFont;
		l.Location = new Point(1, 1);
		l.MouseClick += Label_MouseClick;
		l.TextAlign = ContentAlignment.MiddleCenter;

		StartPosition = FormStartPosition.Manual;
		FormBorderStyle = FormBorderStyle.None;
		AllowTransparency = true;
		ShowInTaskbar = false;

		ForeColor = ColorText;
		BackColor = ColorBack;

		Opacity = MOpacity;
		TopMost = true;
	}

	private void SetFormSize()
	{
		Label l = label;
		if (!Common.IsEmpty(l.Text))
		{
			// The label is padded by 16 by 8, and the form is 2 pixels larger so the label at
			// (1,1) sits inside a one-pixel frame.
			Common.SetSize(l, new Size(16, 8));
			Common.Location(this, l.Size + new Size(2, 2));
		}
	}

	protected override void OnPaint(PaintEventArgs ea)
	{
		Rectangle r = ClientRectangle;
		// DrawRectangle covers one extra pixel on the right and bottom, so shrinking keeps the
		// frame inside the client area.
		r.Width -= 1;
		r.Height -= 1;

		Pen p = new Pen(ColorLine);
		ea.Graphics.DrawRectangle(p, r);
		p.Dispose(); 
	}

	protected override void OnLoad(EventArgs ea)
	{
		base.OnLoad(ea);
		SetFormSize();
	}

	private void Label_MouseClick(object sender, MouseEventArgs ea)
	{
		if (MainForm.made) lock(timer)
		{
			// Moving the deadline to now makes the next tick hide the form and act on the stored
			// button.
			time = DateTime.Now;
			button = ea.Button;
		}
	}
}
