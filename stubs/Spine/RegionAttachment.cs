// Stand-in for the Spine runtime: a region attachment that keeps its settings; nothing is drawn.
namespace Spine {
	public class RegionAttachment : Attachment {
		public object RendererObject { get; set; }
		public string Path { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Rotation { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		public float Width { get; set; }
		public float Height { get; set; }
		public float RegionOffsetX { get; set; }
		public float RegionOffsetY { get; set; }
		public float RegionWidth { get; set; }
		public float RegionHeight { get; set; }
		public float RegionOriginalWidth { get; set; }
		public float RegionOriginalHeight { get; set; }

		internal float[] uvs = new float[4];
		internal bool rotate;

		public RegionAttachment (string name) : base(name) {
		}

		public void SetUVs (float u, float v, float u2, float v2, bool rotate) {
			uvs = new[] { u, v, u2, v2 };
			this.rotate = rotate;
		}

		/// <summary>There are no vertices to place, as nothing is drawn.</summary>
		public void UpdateOffset () {
		}
	}
}
