namespace FENVETIA.SlimeAI.Scene.Component
{
	/// <summary>
	/// 텍스트 정렬 타입
	/// </summary>
	public enum TextAlignment
	{
		/// <summary>
		/// Left is zero, so a Label whose Alignment is never set is left-aligned.
		/// </summary>
		Left,
		Center,
		Right
	}

}
