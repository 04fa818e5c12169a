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
				if (mInstance == null)
				{
					// Get all instances
					var oInstances = FindObjectsOfType(typeof(T)) as T[];

					if (oInstances == null || oInstances.Length == 0)
					{
						var lInstance = new GameObject("(Singleton) " + typeof(T));
						mInstance = lInstance.AddComponent<T>();
					}
					else
					{
						if (oInstances.Length > 1)
						{
							Debug.LogWarning("[Singleton]: There is more than one instance of `" + typeof(T) + "` in your scene. Destroying all, keeping only one...");

							for (int i=1,  c = oInstances.Length; i < c; i++)
							{
								Destroy(oInstances[i]);
							}
						}

						mInstance = oInstances[0];
					}
				}

				return mInstance;
			}
		}
	}

	#endregion
}
