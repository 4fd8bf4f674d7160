/*
 * Lists the kinds of Spine attachment: region, bounding box, mesh, linked mesh and path.
 */
using System.IO;

namespace Spine {
	public enum AttachmentType {
		Region,
		Boundingbox,
		Mesh,
		Linkedmesh,
		Path
	}
}
