namespace FENVETIA.SlimeAI.Rendering.VertexType
{
	/// <summary>
	/// 버텍스 세팅시 호출되는 함수 포인터
	/// </summary>
	/// <param name="shaderProgram">셰이더 프로그램</param>
	public delegate void VertexSetupFunction(int shaderProgram);

}
