using System.Drawing;
using OpenTK.Graphics;
using FENVETIA.SlimeAI.Rendering;
using FENVETIA.SlimeAI.Resource;

namespace FENVETIA.SlimeAI.Scene.Component
{
	/// <summary>
	/// 보드의 타일
	/// 색이 바뀌면 효과(Normal: 가운데에서 커짐, Flip: 모서리에서 돌며 덮음)를 보이고, 효과가 끝나면 EffectEnd를 호출한다.
	/// </summary>
	public class Tile : Node
	{
		/// <summary>
		/// 효과의 길이(초)
		/// </summary>
		public const double EffectLength = 0.3;

		private static readonly Color4[] Colors =
		{
			new Color4(0.91f, 0.45f, 0.45f, 1.0f),
			new Color4(0.45f, 0.6f, 0.95f, 1.0f),
			new Color4(0.3f, 0.3f, 0.3f, 1.0f)
		};

		/// <summary>
		/// 효과가 끝났을 때 호출된다.
		/// </summary>
		public event TileEffectEndHandler EffectEnd = (self) => { return; };

		public TileColorState ColorState { get; private set; }
		public TileEffectState EffectState { get; private set; }

		private TileColorState previousColorState;
		private double effectTime;
		private Texture texture;

		public Tile(Rectangle area, TileColorState colorState)
		{
			Area = area;
			ColorState = previousColorState = colorState;
			texture = GameSystem.TextureCache.GetTexture(ResourcePath.White);
		}

		/// <summary>
		/// 타일의 색을 바꾼다. GameSystem.AnimationFlag가 꺼져 있으면 효과 없이 바로 바뀐다.
		/// </summary>
		public void SetColorState(TileColorState colorState, TileEffectState effect)
		{
			previousColorState = ColorState;
			ColorState = colorState;
			EffectState = GameSystem.AnimationFlag ? effect : TileEffectState.None;
			effectTime = 0;
		}

		/// <summary>
		/// 효과를 진행시킨다.
		/// </summary>
		/// <param name="elapsed">지난 시간(초)</param>
		public void Update(double elapsed)
		{
			if (EffectState == TileEffectState.None)
				return;
			effectTime += elapsed;
			if (effectTime < EffectLength)
				return;
			EffectState = TileEffectState.None;
			EffectEnd(this);
		}

		public override void Render(Renderer renderer)
		{
			if (EffectState == TileEffectState.None)
			{
				renderer.DrawTexture(texture, Area, Colors[(int)ColorState]);
				return;
			}

			float progress = (float)(effectTime / EffectLength);
			renderer.DrawTexture(texture, Area, Colors[(int)previousColorState]);
			if (EffectState == TileEffectState.Normal)
				renderer.DrawTexture(texture, Area, Colors[(int)ColorState], progress, 0, DrawScaleAnchor.M);
			else
				renderer.DrawTexture(texture, Area, Colors[(int)ColorState], progress, 90 * (1 - progress), DrawScaleAnchor.LB);
		}
	}
}
