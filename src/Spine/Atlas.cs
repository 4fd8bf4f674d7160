/*
 * Defines texture wrap modes and an interface that loads atlas pages and unloads textures.
 */
using System;

namespace Spine {
	public enum TextureWrap {
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}

	public interface TextureLoader {
		void Load (AtlasPage page, String path);
		void Unload (object texture);
	}
}
