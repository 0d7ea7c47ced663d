/*
 * Shows a time value as a green bar inside a white border, with the number centered near the top.
 * OnAreaChanged rebuilds the border, fill and label from Area. The Time setter narrows the fill in
 * proportion to time over maxTime.
 */
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using FENVETIA.SlimeAI.Rendering;
using FENVETIA.SlimeAI.Resource;

namespace FENVETIA.SlimeAI.Scene.Component
{
	public class TimeBar : Node
	{
		private int maxTime;
		private int time;
		private int maxWidth;
		private RectangleShape border;
		private RectangleShape fill;
        private Label timeLabel;
        
		public TimeBar(int maxTime, Rectangle area)
		{
			// Area must be set before UpdateTime runs, because fill and timeLabel exist only after
			// OnAreaChanged builds them. If assigning Area runs OnAreaChanged, maxTime is still 0
			// at that point, so its guard skips UpdateTime and the division.
			Area = area;
			this.maxTime = maxTime;
			time = maxTime;

			UpdateTime();
		}
		public override void Render(Renderer renderer)
		{
			// The fill is drawn first, then the border and the label on top of it.
			this.fill.Render(renderer);
			this.border.Render(renderer);
			this.timeLabel.Render(renderer);
		}

		protected override void OnAreaChanged()
		{
			this.border = new RectangleShape()
				{
                    Area = this.Area,
					BorderThickness = 4,
					BorderColor = new Color4(1.0f, 1.0f, 1.0f, 1.0f),
					FillColor = new Color4(0.0f, 0.0f, 0.0f, 0.0f)
				};
			this.fill = new RectangleShape()
				{
                    Area = new System.Drawing.Rectangle(this.Area.X + this.border.BorderThickness, this.Area.Y + this.border.BorderThickness, this.Area.Width - 2 * this.border.BorderThickness, this.Area.Height - 2 * this.border.BorderThickness),
					BorderThickness = 0,
					FillColor = new Color4(0.57f, 0.82f, 0.31f, 1.0f)
				};

			// maxWidth is the full inner width; for example, a 200-wide area leaves 192 after two
			// 4-pixel borders.
			this.maxWidth = this.fill.Width;
            var font = GameSystem.FontManager.GetFont(20);
			this.timeLabel = new Label("0", new Rectangle(this.Area.X + this.Area.Width / 2 - 100, this.Area.Y + 4, 200, this.Area.Height - 8), font);
			this.timeLabel.Alignment = TextAlignment.Center;
			this.timeLabel.VAlignment = TextVAlignment.Top;
			// 시간이 정해진 뒤 영역이 바뀌면 현재 시간을 다시 보여준다.
			if (this.maxTime > 0)
				UpdateTime();
		}

		private void UpdateTime()
		{
			this.timeLabel.Text = time.ToString();
			// Multiplying before dividing keeps integer precision: maxWidth 192, time 30 and
			// maxTime 60 give 96.
			this.fill.Width = this.maxWidth * this.time / this.maxTime;
		}

		public int Time
		{
			set
			{
				this.time = value;
				this.UpdateTime();
			}
			get
			{
				return this.time;
			}
		}
	}
}
