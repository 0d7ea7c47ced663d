using System;
using System.Drawing;

namespace FENVETIA.SlimeAI.Scene.Component
{
	/// <summary>
	/// 슬라임. 한 턴 동안 이전 위치에서 새 위치로 미끄러지듯 움직인다.
	/// </summary>
	public class Slime : Sprite
	{
		/// <summary>
		/// 이동 속도 곡선
		/// </summary>
		public MoveSpeedType MoveSpeedType = MoveSpeedType.linear;

		private Point from;
		private Point to;
		private double moveTime;
		private double moveLength;

		/// <param name="path">이미지 경로</param>
		/// <param name="position">처음 위치(픽셀, 왼쪽 아래)</param>
		public Slime(string path, Point position) : base(path)
		{
			Move(position, 0);
		}

		/// <summary>
		/// 지금 위치에서 새 위치로 움직이기 시작한다.
		/// length가 0이거나 GameSystem.AnimationFlag가 꺼져 있으면 바로 옮긴다.
		/// </summary>
		/// <param name="position">새 위치(픽셀, 왼쪽 아래)</param>
		/// <param name="length">움직이는 시간(초)</param>
		public void Move(Point position, double length)
		{
			from = Area.Location;
			to = position;
			moveTime = 0;
			moveLength = GameSystem.AnimationFlag ? length : 0;
			Update(0);
		}

		/// <summary>
		/// 움직임을 진행시킨다.
		/// </summary>
		/// <param name="elapsed">지난 시간(초)</param>
		public void Update(double elapsed)
		{
			moveTime += elapsed;
			double t = moveLength > 0 ? Math.Min(1, moveTime / moveLength) : 1;
			// concave_curve: 빠르게 출발해 천천히 도착, convex_curve: 천천히 출발해 빠르게 도착
			if (MoveSpeedType == MoveSpeedType.concave_curve)
				t = 1 - (1 - t) * (1 - t);
			else if (MoveSpeedType == MoveSpeedType.convex_curve)
				t = t * t;
			Area = new Rectangle((int)Math.Round(from.X + (to.X - from.X) * t), (int)Math.Round(from.Y + (to.Y - from.Y) * t), Width, Height);
		}
	}
}
