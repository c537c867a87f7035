/*
 * Lazy singleton: Instance finds a scene object of type T on first use and caches it.
 */
using UnityEngine;

public class SMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	private static  T instance;
	public static T Instance{

		get{
			if(instance == null){
				instance = (T)FindObjectOfType(typeof(T));
				Debug.Log(typeof(T) + " is nothing");
			}
			return instance;
		}
	}
}
