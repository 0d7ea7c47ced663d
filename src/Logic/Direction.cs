using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace FENVETIA.SlimeAI.Logic
{
	/// <summary>
	/// 방향을 가리키는 열거형
	/// </summary>
	public enum Direction
	{
		/// <summary>
		/// Default is -1, so the four real directions keep the values 0 to 3.
		/// </summary>
		Default = -1,
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3,
	}

}
