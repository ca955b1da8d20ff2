using UnityEngine;
using System.Text;

/// <summary>
/// Word-wrapping text on the TextMesh of the same object.
/// </summary>
public class FUILabel : MonoBehaviour
{
	// A character is taken to be about 5 * characterSize units wide (the font's average advance).
	private const float CHARACTER_WIDTH = 5f;

	public float _Width = 560;

	public void SetText(string text)
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		int lineChars = Mathf.Max(1, Mathf.FloorToInt(_Width / (textMesh.characterSize * CHARACTER_WIDTH)));
		StringBuilder wrapped = new StringBuilder();
		int lineLength = 0;

		foreach(string word in (text ?? "").Split(new char[] { ' ', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			if(lineLength > 0 && lineLength + 1 + word.Length > lineChars)
			{
				wrapped.Append('\n');
				lineLength = 0;
			}
			else if(lineLength > 0)
			{
				wrapped.Append(' ');
				lineLength++;
			}
			wrapped.Append(word);
			lineLength += word.Length;
		}
		textMesh.text = wrapped.ToString();
	}
}
