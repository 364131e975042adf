namespace renvaRia.Graphics
{
	/// <summary>
	/// Text alignment on either axis: the near edge (Left, Top, Low, Start), the centre, or the far
	/// edge (High, End).
	/// </summary>
	public enum TextAlign
	{
		Left,
		Top = Left,
		Low = Left,
		Start = Left,
		Center,
		High,
		End = High
	}
}
