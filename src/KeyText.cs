using System;

// нажать клавишу буква
using System.Windows.Forms;

class KeyText : TextBox
{
	public static bool IsValid(Keys keyCode)
	{
		// Only A through Z are accepted as key codes.
		return (int)keyCode >= (int)Keys.A && (int)keyCode <= (int)Keys.Z;
	}

	public KeyText()
	{
		MaxLength = 1;
		TextAlign = HorizontalAlignment.Center;
		CharacterCasing = CharacterCasing.Upper;
	}

	public Keys Item
	{
		get { return Common.GetKeys(Text); }
		// Keys.None is shown as an empty box, and an empty box reads back as Keys.None.
		set { Text = value == Keys.None ? "" : value.ToString(); }
	}

	protected override bool IsInputKey(Keys keyData)
	{
		bool canDel = keyData == Keys.Delete || keyData == Keys.Back;
		// Delete and Backspace clear the box at once instead of editing it.
		if (canDel) Text = "";

		return canDel || IsValid(keyData);
	}

	protected override void OnKeyPress(KeyPressEventArgs ea)
	{
		char key = ea.KeyChar;
		// Every typed character is swallowed; a Latin letter replaces the whole text, so the box
		// always holds at most one upper-case letter.
		ea.Handled = true;

		if (Char.IsLetter(key) && key < 128) Text = new String(key, 1);
	}
}
