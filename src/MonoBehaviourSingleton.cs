/*
 * Generic lazy singleton for MonoBehaviour components. The first read of Instance looks for
 * existing T components in the scene, keeps the first one, and destroys any extra components. If
 * none exist, it creates a new GameObject named after the type and adds T to it. Later reads
 * return the cached reference.
 */
using UnityEngine;


public class MonoBehaviourSingleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
	#region Private static fields

	// Lock synchronization object
	private static readonly object mLock = new object();

	#endregion

	#region Private static fields

	// Singleton instance
	private static T mInstance  = null;

	#endregion

	#region Singleton public pattern

	// Singleton instance return
	public static T Instance
	{
		get //attention: auto generate in editor if somehow there is no instance
		{
			lock(mLock)
			{
				// Unity's overloaded null check also treats a destroyed object as null, so after
				// the cached instance is destroyed the next read searches the scene again.
				if (mInstance == null)
				{
					// Get all instances
					var instances = FindObjectsOfType(typeof(T)) as T[];

					if (instances == null || instances.Length == 0)
					{
						var singletonObject = new GameObject("(Singleton) " + typeof(T));
						mInstance = singletonObject.AddComponent<T>();
					}
					else
					{
						if (instances.Length > 1)
						{
							Debug.LogWarning("[Singleton]: There is more than one instance of `" + typeof(T) + "` in your scene. Destroying all, keeping only one...");

							for (int i=1,  c = instances.Length; i < c; i++)
							{
								// Only the extra components are destroyed, not their GameObjects.
								Destroy(instances[i]);
							}
						}

						mInstance = instances[0];
					}
				}

				return mInstance;
			}
		}
	}

	#endregion
}
