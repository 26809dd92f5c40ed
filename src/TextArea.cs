/*
 * Keeps a single-line text and a cursor in step with an on-screen keyboard string. Tick compares
 * the filtered keyboard string with the previous one and splices the added or removed characters
 * in at the cursor, and a touch inside the field moves the cursor. Draw shows the text and a
 * blinking cursor bar placed from measured text widths. After SetFirstTick, the next Tick clears
 * the text and feeds the old text back in as fresh input, so the cursor ends after it.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class TextArea
{
	public void Init()
	{
		this.m_textLabel.Init();
		this.m_style.font = this.m_textLabel.GetFont();
		this.m_rect = Util.ConvertToScreen(new Vector2(this.m_position.x, this.m_position.y), new Vector2(this.m_position.width, this.m_position.height));
		this.m_style.normal.textColor = this.m_textLabel.GetTextColor();
		this.m_style.alignment = this.m_alignment;
		this.m_cursor.Init(SingletonGameObject<FrontendManager>.Instance().GetFrontendAtlas());
	}

	public void Draw()
	{
		// Hides the built-in GUI cursor, since this class draws its own.
		GUI.skin.settings.cursorColor = Color.clear;
		GUI.skin.settings.selectionColor = this.m_selectionColor;
		this.m_textLabel.SetText(this.m_text);
		this.m_textLabel.Draw(this.m_rect);
		// The cursor is visible for the first half of each m_flashSpeed period. Tick advances the
		// timer and this branch resets it after a full period; e.g. a period of 1 shows the cursor
		// from 0 to 0.5 seconds and hides it until past 1 second.
		if (this.m_curTime <= this.m_flashSpeed / 2f)
		{
			if (this.m_showCursor)
			{
				Rect rect = this.m_cursor.GetRect();
				// Measures the whole text and the part before the cursor. The cursor x is then the
				// left edge of the text, worked out as if it were centred in the rect, plus the
				// width of that prefix.
				Vector2 textSize = this.m_textLabel.CalcSize(this.m_content);
				this.m_textLabel.SetText(this.m_text.Substring(0, this.m_cursorPos));
				Vector2 prefixSize = this.m_textLabel.CalcSize(this.m_content);
				this.m_textLabel.SetText(this.m_text);
				rect.x = this.m_rect.x + (this.m_rect.width - textSize.x) / 2f + prefixSize.x;
				rect.y += this.m_rect.y + 0.024f * Screen.height;
				this.m_cursor.Draw(rect);
			}
		}
		else if (this.m_curTime > this.m_flashSpeed)
		{
			this.m_curTime = 0f;
		}
	}

	public void SetFirstTick()
	{
		this.m_firstTick = true;
	}

	public string Tick(string keyboardText, bool keyboardActive)
	{
		if (this.m_firstTick)
		{
			this.m_firstTick = false;
			keyboardText = this.m_text;
			this.m_text = string.Empty;
			this.m_prevKeyboardText = string.Empty;
			this.m_cursorPos = this.m_text.Length;
			this.m_showCursor = true;
		}
		if (keyboardActive)
		{
			this.m_curTime += Time.deltaTime;
			if (Input.touchCount > 0)
			{
				Vector2 position = Input.touches[0].position;
				// Touch y counts up from the bottom of the screen while GUI y counts down from the
				// top, so it is flipped.
				position.y = Screen.height - position.y;
				if (this.m_rect.Contains(position))
				{
					Vector2 textSize = this.m_textLabel.CalcSize(this.m_content);
					float textLeft = this.m_rect.x + (this.m_rect.width - textSize.x) / 2f;
					Rect rect = new Rect(textLeft, this.m_rect.y, textSize.x, this.m_rect.height);
					if (rect.Contains(position))
					{
						// Treats all characters as equal width; e.g. 10 characters across 200
						// pixels and a touch 45 pixels in give cursor 2.
						this.m_cursorPos = Mathf.FloorToInt((position.x - textLeft) / textSize.x * this.m_text.Length);
					}
					else if (position.x < textLeft)
					{
						this.m_cursorPos = 0;
					}
					else
					{
						this.m_cursorPos = this.m_text.Length;
					}
				}
			}
			// Removes newlines, spaces and '^', then characters the font lacks, then cuts to
			// m_maxLength.
			string text = keyboardText.Replace("\n", string.Empty).Replace(" ", string.Empty).Replace("^", string.Empty);
			text = this.CheckCharacters(text);
			if (text.Length > this.m_maxLength)
			{
				text = text.Substring(0, this.m_maxLength);
			}
			if (text != this.m_prevKeyboardText)
			{
				// The change is found only from the length difference with the previous keyboard
				// string.
				int lengthDiff = text.Length - this.m_prevKeyboardText.Length;
				if (lengthDiff > 0)
				{
					// Inserts the new tail of the keyboard string at the cursor; e.g. "ab" with
					// the cursor at 1 and "c" typed becomes "acb", with the cursor moving to 2.
					this.m_text = this.m_text.Substring(0, this.m_cursorPos) + text.Substring(this.m_prevKeyboardText.Length, lengthDiff) + this.m_text.Substring(this.m_cursorPos, this.m_text.Length - this.m_cursorPos);
				}
				else if (Mathf.Abs(lengthDiff) >= this.m_cursorPos)
				{
					// A deletion at least as long as the text before the cursor removes all of
					// that text.
					this.m_text = this.m_text.Substring(this.m_cursorPos, this.m_text.Length - this.m_cursorPos);
				}
				else
				{
					// Removes |lengthDiff| characters just before the cursor; e.g. "abcd" with the
					// cursor at 3 and one deleted becomes "abd", with the cursor at 2.
					this.m_text = this.m_text.Substring(0, this.m_cursorPos + lengthDiff) + this.m_text.Substring(this.m_cursorPos, this.m_text.Length - this.m_cursorPos);
				}
				this.m_cursorPos = Mathf.Clamp(this.m_cursorPos + lengthDiff, 0, this.m_text.Length);
				// The edited text, not the raw keyboard string, becomes the baseline for the next
				// comparison.
				this.m_prevKeyboardText = this.m_text;
			}
			this.m_showCursor = true;
		}
		else
		{
			// While the keyboard is inactive the cursor is hidden and the blink timer stops.
			this.m_showCursor = false;
		}
		return this.m_text;
	}

	private string CheckCharacters(string text)
	{
		char[] chars = text.ToCharArray();
		// The builder is reused between calls, so it is emptied first. The input string is
		// returned unchanged when no character was dropped.
		this.m_sbuilder.Remove(0, this.m_sbuilder.Length);
		bool removed = false;
		for (int i = 0; i < chars.Length; i++)
		{
			if (this.m_textLabel.GetFont().HasCharacter(chars[i]))
			{
				this.m_sbuilder.Append(chars[i]);
			}
			else
			{
				removed = true;
			}
		}
		if (removed)
		{
			return this.m_sbuilder.ToString();
		}
		return text;
	}

	public Rect GetRect()
	{
		return this.m_rect;
	}

	public void SetRect(Rect rect)
	{
		this.m_rect = rect;
	}

	public string GetText()
	{
		return this.m_text;
	}

	public void SetText(string text)
	{
		this.m_text = text;
	}

	[SerializeField]
	private Label m_textLabel;

	[SerializeField]
	private Rect m_position;

	[SerializeField]
	private int m_maxLength = 20;

	[SerializeField]
	private SimpleImage m_cursor;

	[SerializeField]
	private TextAnchor m_alignment;

	[SerializeField]
	private Color m_selectionColor;

	[SerializeField]
	private float m_flashSpeed;

	private string m_text = string.Empty;

	private Rect m_rect = default(Rect);

	private GUIStyle m_style = new GUIStyle();

	private float m_curTime;

	private bool m_showCursor;

	private int m_cursorPos;

	private string m_prevKeyboardText;

	private bool m_firstTick = true;

	private StringBuilder m_sbuilder = new StringBuilder(20);

	private GUIContent m_content = new GUIContent();
}
