namespace FENVETIA.SlimeAI.Scene.Component
{
	/// <summary>
	/// 텍스트 세로 정렬 타입
	/// </summary>
	public enum TextVAlignment
	{
		/// <summary>
		/// Top is zero, but Label sets Bottom itself, so unset labels do not get Top.
		/// </summary>
		Top, Center, Bottom
	}

}
