/*
 * Static helpers that treat null strings as empty, read the current modifier keys, parse numbers
 * and key names from text, size a control to its text and keep a form inside the screen working
 * area. The two Location overloads work together: the sized overload places the form at the
 * bottom-right corner, and the one-argument overload then clamps it back into the working area.
 */
using System;
using System.Text;

// процедуры по работе со строками

using System.Drawing;
using System.Windows.Forms;

static class Common
{
	/// <summary>
	/// Each property reads Control.ModifierKeys when it is called, so it shows the keys held at
	/// that moment.
	/// </summary>
	public static bool IsNone { get { return Control.ModifierKeys == Keys.None; } }
	public static bool IsAlt { get { return (Control.ModifierKeys & Keys.Alt) != 0; } }
	public static bool IsShift { get { return (Control.ModifierKeys & Keys.Shift) != 0; } }
	public static bool IsControl { get { return (Control.ModifierKeys & Keys.Control) != 0; } }

	public static string ToString(object data)
	{
		if (data == null) return null;
		return data.ToString();
	}
	public static string Trim(string str)
	{
		if (str == null) return str;
		return str.Trim();
	}

	public static int Length(string str)
	{
		if (str == null) return 0;
		return str.Length;
	}
	/// <summary>
	/// True for null, an empty string or a string of only whitespace.
	/// </summary>
	public static bool IsEmpty(string str)
	{
		return Length(Trim(str)) == 0;
	}

	/// <summary>
	/// Joins two values with a separator only when both are non-empty: ("a", "b", ", ") gives "a,
	/// b", ("", "b", ", ") gives "b", and an empty next returns left unchanged, which may be null.
	/// </summary>
	public static string AddNext(object left, object next, string plus)
	{
		string l = ToString(left), n = ToString(next);
		if (!IsEmpty(n)) return IsEmpty(l) ? n : l + plus + n;
		return l;
	}

	/// <summary>
	/// Adds each delimiter only if it is missing, so ("x]", '[', ']') gives "[x]"; null or blank
	/// input is returned as is.
	/// </summary>
	public static string Enclose(string str, char left, char next)
	{
		if (!IsEmpty(str))
		{
			if (str[0] != left) str = left + str;
			if (str[str.Length - 1] != next) str = str + next;
		}
		return str;
	}

	/// <summary>
	/// The third argument is an exclusive end index, not a length: ("hello", 1, 3) gives "el".
	/// </summary>
	public static string Substring(string str, int left, int next)
	{
		return str.Substring(left, next - left);
	}
	public static string Substring(string str, int count)
	{
		if (Length(str) <= count) return str;
		return str.Substring(0, count);
	}

	
	// преобразовать в число
	public static int Parse(string str)
	{
		// Keeps every digit from anywhere in the string, plus a minus only as the first kept
		// character: "a-1b2" becomes "-12". An empty result or a lone "-" gives 0.
		StringBuilder sb = new StringBuilder(8);
		foreach (char c in str) if (Char.IsDigit(c) || c == '-' && sb.Length == 0) sb.Append(c);
		return sb.Length == 0 || sb.Length == 1 && sb[0] == '-' ? 0 : Int32.Parse(sb.ToString());
	}

	// клавишу из строки
	public static Keys GetKeys(string data)
	{
		// Parsing ignores case, so "a" and "A" both give Keys.A.
		if (!IsEmpty(data)) return (Keys)Enum.Parse(typeof(Keys), data, true);
		return Keys.None;
	}

	// c отступами размеры контрола
	public static void SetSize(Control control, Size plus)
	{
		// An empty padding size falls back to 2 pixels of extra width.
		using (Graphics g = control.CreateGraphics())
			control.Size = Size.Round(g.MeasureString(control.Text, control.Font)) + (plus.IsEmpty ? new Size(2, 0) : plus);
	}

	// форма в окружающей рабочей области
	public static void Location(Form form)
	{
		Point p = form.Location;
		Rectangle r = SystemInformation.WorkingArea;
		Version ovi = Environment.OSVersion.Version;
		// On Windows 6.2 or later with a bordered form, the area grows by the frame width less 2:
		// its width by the whole amount, and its height and left edge by half of it.
		if (ovi >= new Version(6, 2) && form.FormBorderStyle != FormBorderStyle.None)
		{
			int w = form.Width - form.ClientSize.Width - 2;
			r.Width += w;
			w /= 2;
			r.Height += w;
			r.X -= w;
		}

		// Clamping on an axis happens only when the form fits on that axis; a larger form keeps
		// its position there.
		if (form.Width <= r.Width)
		{
			if (p.X < r.Left) p.X = r.Left;
			if (p.X + form.Width > r.Right) p.X = r.Right - form.Width;
		}

		if (form.Height <= r.Height)
		{
			if (p.Y < r.Top) p.Y = r.Top;
			if (p.Y + form.Height > r.Bottom) p.Y = r.Bottom - form.Height;
		}

		form.Location = p;
	}

	// задать размер и поместить форму в правый нижний угол рабочей области
	public static void Location(Form form, Size size)
	{
		form.Size = size;

		// начальная координата в нижнем правом углу
		Rectangle r = SystemInformation.WorkingArea;
		// The form starts past the bottom-right corner so that the clamp below pulls it back to
		// sit exactly in that corner.
		form.Location = new Point(r.Right, r.Bottom);

		Location(form);
	}
}
