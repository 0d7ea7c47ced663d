using System.Drawing;
using FENVETIA.SlimeAI.Rendering;

namespace FENVETIA.SlimeAI.Scene
{
	/// <summary>
	/// 화면에 그려지는 요소의 기본 클래스
	/// 영역의 원점은 왼쪽 아래이다.
	/// </summary>
	public abstract class Node
	{
		private Rectangle area;

		/// <summary>
		/// 그려질 영역. 바뀌면 OnAreaChanged가 호출된다.
		/// </summary>
		public Rectangle Area
		{
			get { return area; }
			set
			{
				area = value;
				OnAreaChanged();
			}
		}

		public int X
		{
			get { return area.X; }
			set { Area = new Rectangle(value, area.Y, area.Width, area.Height); }
		}

		public int Y
		{
			get { return area.Y; }
			set { Area = new Rectangle(area.X, value, area.Width, area.Height); }
		}

		public int Width
		{
			get { return area.Width; }
			set { Area = new Rectangle(area.X, area.Y, value, area.Height); }
		}

		public int Height
		{
			get { return area.Height; }
			set { Area = new Rectangle(area.X, area.Y, area.Width, value); }
		}

		/// <summary>
		/// 회전 각도(도)
		/// </summary>
		public float Angle;

		public abstract void Render(Renderer renderer);

		/// <summary>
		/// 영역이 바뀌었을 때 호출된다.
		/// </summary>
		protected virtual void OnAreaChanged()
		{
		}
	}
}
