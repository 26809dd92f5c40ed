/*
 * Draws a numeric string using digit images from an atlas, centred in a fixed screen rect. Init
 * loads the images m_name plus 0 to 9 into slots 0 to 9, and, when m_name is not empty, "Minus"
 * and "Plus" into slots 10 and 11. SetText turns each character into a slot index, and Draw lays
 * the slots out in a row of equal cells spaced by m_digitOffset of the screen width. Init must run
 * before Draw.
 */
using System;
using UnityEngine;

[Serializable]
public class StrokedFont
{
	public void Init(TextureAtlas atlas)
	{
		// Slots 10 and 11 stay null unless the name check below passes, so '-' or '+' then has no
		// image.
		this.m_digits = new SimpleImage[12];
		for (int i = 0; i < 10; i++)
		{
			this.m_digits[i] = new SimpleImage();
			this.m_digits[i].Init(atlas, this.m_name + i.ToString());
		}
		if (this.m_name != string.Empty)
		{
			this.m_digits[10] = new SimpleImage();
			this.m_digits[10].Init(atlas, this.m_name + "Minus");
			this.m_digits[11] = new SimpleImage();
			this.m_digits[11].Init(atlas, this.m_name + "Plus");
		}
		this.m_rect = Util.ConvertToScreen(this.m_position, this.m_size);
		// Every cell takes the size of the "0" image, so all glyphs are drawn at that size.
		this.m_currentRect.width = this.m_digits[0].GetRect().width;
		this.m_currentRect.height = this.m_digits[0].GetRect().height;
		this.m_currentRect.y = this.m_rect.y;
	}

	public void DeInit()
	{
		this.m_digits = null;
	}

	public void SetAlpha(float a)
	{
		this.m_opacity = a;
	}

	public void SetText(string text)
	{
		// The index array is rebuilt only when the text differs from the last one set.
		if (this.m_text != text)
		{
			this.m_array = new int[text.Length];
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				switch (c)
				{
				case '0':
					this.m_array[i] = 0;
					break;
				case '1':
					this.m_array[i] = 1;
					break;
				case '2':
					this.m_array[i] = 2;
					break;
				case '3':
					this.m_array[i] = 3;
					break;
				case '4':
					this.m_array[i] = 4;
					break;
				case '5':
					this.m_array[i] = 5;
					break;
				case '6':
					this.m_array[i] = 6;
					break;
				case '7':
					this.m_array[i] = 7;
					break;
				case '8':
					this.m_array[i] = 8;
					break;
				case '9':
					this.m_array[i] = 9;
					break;
				// Characters other than digits, '-' and '+' match neither switch and keep the
				// default index 0, so they are drawn as "0".
				default:
					switch (c)
					{
					case '-':
						this.m_array[i] = 10;
						break;
					case '+':
						this.m_array[i] = 11;
						break;
					}
					break;
				}
			}
			this.m_text = text;
		}
	}

	public void SetOffset(Vector2 v)
	{
		this.m_offset = v;
	}

	public void Draw()
	{
		// Alpha is applied only below 1, and afterwards it is set to 1 rather than to its earlier
		// value.
		if (this.m_opacity < 1f)
		{
			Color color = GUI.color;
			color.a = this.m_opacity;
			GUI.color = color;
		}
		if (this.m_array != null)
		{
			for (int i = 0; i < this.m_array.Length; i++)
			{
				// E.g. a rect 200 wide, three digits 30 wide and a spacing of 5 pixels: the row is
				// 3 × 30 + 2 × 5 = 100, the left padding is (200 − 100) / 2 = 50, and digit i
				// starts at x + 50 + 35i.
				this.m_currentRect.x = this.m_rect.x + this.m_offset.x + (this.m_rect.width - this.m_currentRect.width * this.m_array.Length - this.m_digitOffset * Screen.width * (this.m_array.Length - 1)) / 2f + (this.m_currentRect.width + this.m_digitOffset * Screen.width) * i;
				this.m_currentRect.y = this.m_rect.y + this.m_offset.y;
				this.m_digits[this.m_array[i]].Draw(this.m_currentRect);
			}
		}
		if (this.m_opacity < 1f)
		{
			Color color = GUI.color;
			color.a = 1f;
			GUI.color = color;
		}
	}

	public Vector2 GetPos()
	{
		return this.m_position;
	}

	public Rect GetRect()
	{
		return this.m_rect;
	}

	public void SetPos(Vector2 pos)
	{
		// Moves the drawn rect only; m_position is unchanged, so GetPos still returns the
		// configured value.
		this.m_rect.x = pos.x;
		this.m_rect.y = pos.y;
	}

	[SerializeField]
	private float m_digitOffset;

	private SimpleImage[] m_digits;

	[SerializeField]
	private string m_name;

	[SerializeField]
	private Vector2 m_position;

	[SerializeField]
	private Vector2 m_size;

	private int[] m_array;

	private float m_opacity = 1f;

	private Vector2 m_offset;

	private Rect m_rect;

	private Rect m_currentRect;

	private string m_text;
}
