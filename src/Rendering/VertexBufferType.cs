using OpenTK.Graphics.OpenGL;

namespace FENVETIA.SlimeAI.Rendering
{
    /// <summary>
    /// 버텍스 버퍼 타입을 표현한다.
    /// 버텍스 버퍼 타입의 종류로는 정적(Static), 동적(Dynamic)이 있다.
    /// </summary>
	public enum VertexBufferType
    {
        /// <summary>
        /// Static is zero, so an unset field of this type means Static.
        /// </summary>
        Static, Dynamic
    }

}
