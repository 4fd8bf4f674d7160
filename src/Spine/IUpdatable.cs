/*
 * Interface for Spine objects that have one parameterless Update method.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
