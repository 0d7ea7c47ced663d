namespace FENVETIA.SlimeAI.Resource
{
	/// <summary>
	/// 리소스 파일 경로
	/// </summary>
	public static class ResourcePath
	{
		/// <summary>
		/// 흰색 이미지. 색을 입혀 도형과 타일을 그린다.
		/// </summary>
		public const string White = "Resource/white.png";

		/// <summary>
		/// 팀별 슬라임 이미지
		/// </summary>
		public static readonly string[] Slime = { "Resource/Images/RedSlime.png", "Resource/Images/BlueSlime.png" };
	}
}
