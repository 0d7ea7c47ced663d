namespace FENVETIA.SlimeAI.Rendering
{
	/// <summary>
	/// 드로우 시 기준점을 나타내는 열거형
	/// M: MIDDLE, LT: LEFT_TOP, LB: LEFT_BOTTOM, RT: RIGHT_TOP, RB: RIGHT_BOTTOM
	/// </summary>
	public enum DrawScaleAnchor
	{
		/// <summary>
		/// M comes first, so it is the zero default value of this enum.
		/// </summary>
		M,
		LT,
		LB,
		RT,
		RB,
	}
}
