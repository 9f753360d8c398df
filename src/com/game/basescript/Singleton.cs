/*
 * Holds one T per type argument, created by new T() at type initialization.
 */
using UnityEngine;

namespace com.game.basescript{
	public class Singleton<T> where T :new()
	{       
		private static T instance = new T ();    
		public static T Instance {
			get {     
				return instance; 
			}
		}
		protected Singleton()
		{
		} 
	}
}
