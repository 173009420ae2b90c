/*
 * Lets a caller ask whether an object uses a sprite collection, and force that object to rebuild.
 */
using UnityEngine;

namespace tk2dRuntime 
{
	public interface ISpriteCollectionForceBuild {
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}
